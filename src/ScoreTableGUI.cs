using System.Collections;
using UnityEngine;

/// <summary>
/// The score table of the dungeons that count a score (ScoreManager, told through
/// EventGenerator.UpdateScoreTable) and the turn being played. At the start of each character's
/// turn a bubble tells the turn for a moment; a score ball can fly into the score when points are
/// won (DirectScoreWithScoreBall).
/// </summary>
public class ScoreTableGUI : InGamePanelGUI
{
    /// <summary>
    /// Seconds the turn bubble shows.
    /// </summary>
    public const float TurnInfoShowTime = 2f;

    public UILabel uiScoreLabel;
    public UILabel uiTurnLabel;
    public GameObject uiTurnInfoRoot;
    public UILabel uiTurnInfoLabel;

    [System.NonSerialized]
    public int score;

    [System.NonSerialized]
    public bool isPlaying;

    private EventGenerator subscribedGenerator;
    private Coroutine turnInfoCoroutine;

    protected override void Awake()
    {
        uiTurnInfoRoot.SetActive(false);
    }

    protected override void OnDestroy()
    {
        Unsubscribe();
    }

    public void StartGame()
    {
        isPlaying = true;
        Subscribe();

        SetScore(ScoreManager.instance.totalScore);
        ChangeTurn();
        uiTurnInfoRoot.SetActive(false);

        if (GameStage.instance.IsShowScoreTableDungeon())
            ShowPanel();
    }

    public void EndGame()
    {
        isPlaying = false;
        Unsubscribe();
        CloseTurnInfo();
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

    public void DirectScoreWithScoreBall()
    {
        if (gameObject.activeInHierarchy == false)
            return;

        EmitScoreBall(uiScoreLabel.transform);
    }

    private IEnumerator CloseTurnInfoAfter(float seconds)
    {
        yield return new WaitForSeconds(seconds);
        turnInfoCoroutine = null;
        uiTurnInfoRoot.SetActive(false);
    }

    private void SetScore(int value)
    {
        score = value;
        uiScoreLabel.text = string.Format(StringTableManager.GetString(UIText.InGameScore), value);
    }

    private void OnUpdateScoreTable(ScoreTableType scoreTableType, int value)
    {
        if (scoreTableType == ScoreTableType.Score)
            SetScore(value);
    }

    private void Subscribe()
    {
        if (subscribedGenerator == EventGenerator.instance)
            return;

        Unsubscribe();
        subscribedGenerator = EventGenerator.instance;
        if (subscribedGenerator != null)
            subscribedGenerator.OnUpdateScoreTable += OnUpdateScoreTable;
    }

    private void Unsubscribe()
    {
        if (subscribedGenerator != null)
            subscribedGenerator.OnUpdateScoreTable -= OnUpdateScoreTable;
        subscribedGenerator = null;
    }
}
