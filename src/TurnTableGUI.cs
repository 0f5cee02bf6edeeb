using UnityEngine;

/// <summary>
/// The turn table: the turn being played, out of the dungeon's turn limit when it has one
/// (GameStage.maxTurnNo above 0); the last turns are marked. GameGUI gives the turn one-based.
/// </summary>
public class TurnTableGUI : InGamePanelGUI
{
    /// <summary>
    /// From this many turns left (the one being played counted) the table is marked.
    /// </summary>
    public const int WarningRemainTurn = 3;

    public UILabel uiTurnLabel;
    public GameObject uiWarningMark;

    [System.NonSerialized]
    public int currentTurn;

    [System.NonSerialized]
    public bool isPlaying;

    public void StartGame()
    {
        isPlaying = true;
        ShowPanel();
        // Turn numbers are kept zero-based by the stage and shown one-based.
        ShowTurn(GameStage.instance.currentTurnNo + 1);
    }

    public void EndGame()
    {
        isPlaying = false;
        currentTurn = 0;
        uiWarningMark.SetActive(false);
    }

    public void ChangeTurn(byte turn)
    {
        ShowTurn(turn);
    }

    private void ShowTurn(int turn)
    {
        currentTurn = turn;

        int maxTurn = GameStage.instance.maxTurnNo;
        if (maxTurn > 0)
        {
            uiTurnLabel.text = string.Format(StringTableManager.GetString(UIText.InGameTurnOfMax), turn, maxTurn);
            uiWarningMark.SetActive(maxTurn - turn + 1 <= WarningRemainTurn);
        }
        else
        {
            uiTurnLabel.text = string.Format(StringTableManager.GetString(UIText.InGameTurn), turn);
            uiWarningMark.SetActive(false);
        }
    }
}
