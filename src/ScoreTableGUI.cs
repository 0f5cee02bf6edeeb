using UnityEngine;

/// <summary>
/// The score table of the dungeons that count a score (ScoreManager, told through
/// EventGenerator.UpdateScoreTable) and the turn being played. At the start of each character's
/// turn a bubble tells the turn for a moment; a score ball can fly into the score when points are
/// won (DirectScoreWithScoreBall).
/// </summary>
public class ScoreTableGUI : TurnInfoPanelGUI
{
    public UILabel uiScoreLabel;

    [System.NonSerialized]
    public int score;

    private EventGenerator subscribedGenerator;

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

    public void DirectScoreWithScoreBall()
    {
        if (gameObject.activeInHierarchy == false)
            return;

        EmitScoreBall(uiScoreLabel.transform);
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
