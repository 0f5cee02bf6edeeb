using System.Collections;
using UnityEngine;

/// <summary>
/// What the battle tables that tell the turn share (the score table, the stage table): a label
/// with the turn being played (ChangeTurn) and, while the game is played, a bubble that tells the
/// turn for a moment at the start of each character's turn (StartTurn). The bubble is hidden when
/// the panel wakes and when CloseTurnInfo is called.
/// </summary>
public abstract class TurnInfoPanelGUI : InGamePanelGUI
{
    /// <summary>
    /// Seconds the turn bubble shows.
    /// </summary>
    public const float TurnInfoShowTime = 2f;

    public UILabel uiTurnLabel;
    public GameObject uiTurnInfoRoot;
    public UILabel uiTurnInfoLabel;

    [System.NonSerialized]
    public bool isPlaying;

    private Coroutine turnInfoCoroutine;

    protected override void Awake()
    {
        uiTurnInfoRoot.SetActive(false);
    }

    /// <summary>
    /// The turn count changed: the table shows the turn being played.
    /// </summary>
    public void ChangeTurn()
    {
        uiTurnLabel.text = string.Format(StringTableManager.GetString(UIText.InGameTurn), GameStage.instance.currentTurnNo + 1);
    }

    /// <summary>
    /// A character's turn begins: the bubble tells the turn for a moment.
    /// </summary>
    public void StartTurn()
    {
        if (isPlaying == false)
            return;

        uiTurnInfoLabel.text = string.Format(StringTableManager.GetString(UIText.InGameTurn), GameStage.instance.currentTurnNo + 1);
        uiTurnInfoRoot.SetActive(true);

        if (turnInfoCoroutine != null)
            StopCoroutine(turnInfoCoroutine);
        turnInfoCoroutine = gameObject.activeInHierarchy ? StartCoroutine(CloseTurnInfoAfter(TurnInfoShowTime)) : null;
    }

    public void CloseTurnInfo()
    {
        if (turnInfoCoroutine != null)
            StopCoroutine(turnInfoCoroutine);
        turnInfoCoroutine = null;
        uiTurnInfoRoot.SetActive(false);
    }

    private IEnumerator CloseTurnInfoAfter(float seconds)
    {
        yield return new WaitForSeconds(seconds);
        turnInfoCoroutine = null;
        uiTurnInfoRoot.SetActive(false);
    }
}
