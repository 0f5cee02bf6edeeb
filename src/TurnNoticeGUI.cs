using System.Collections;
using UnityEngine;

/// <summary>
/// The notice of the turns left in a dungeon with a turn limit, shown for a moment when fewer than
/// three are left (GameGUI.ChangeTurnCount); the last turn has a notice of its own.
/// </summary>
public class TurnNoticeGUI : InGamePanelGUI
{
    /// <summary>
    /// Seconds the notice shows.
    /// </summary>
    public const float ShowTime = 2f;

    public UILabel uiNoticeLabel;

    /// <summary>
    /// Turns left, the one being played counted; 0 or less means there is no turn left to tell of
    /// (a dungeon without a limit) and nothing shows.
    /// </summary>
    public void ShowTurnNotice(int remainTurn)
    {
        if (remainTurn <= 0)
            return;

        if (remainTurn == 1)
            uiNoticeLabel.text = StringTableManager.GetString(UIText.InGameTurnNoticeLast);
        else
            uiNoticeLabel.text = string.Format(StringTableManager.GetString(UIText.InGameTurnNoticeRemain), remainTurn);

        ShowPanel();
        StopAllCoroutines();
        StartCoroutine(CloseAfter(ShowTime));
    }

    private IEnumerator CloseAfter(float seconds)
    {
        yield return new WaitForSeconds(seconds);
        CloseWindow();
    }
}
