using UnityEngine;

/// <summary>
/// The score of a world boss raid battle: the points earned so far
/// (WorldBossRaidManager.raidScoreManager), the grade they reach and the points of the next grade.
/// The ship's HUD (WorldBossShipHUDGUI) is part of this window, on the same GameObject.
/// </summary>
[RequireComponent(typeof(WorldBossShipHUDGUI))]
public class WorldBossRaidScoreGUI : InGamePanelGUI
{
    public UILabel uiScoreTitleLabel;
    public UILabel uiScoreLabel;
    public UILabel uiGradeLabel;
    public UILabel uiNextScoreLabel;

    [System.NonSerialized]
    public int currentPoint;

    private RaidScoreManager subscribedScoreManager;

    protected override void Awake()
    {
        uiScoreTitleLabel.text = StringTableManager.GetString(UIText.WorldBossMyScoreText);
    }

    protected override void OnDestroy()
    {
        Unsubscribe();
    }

    public override bool OpenWindow()
    {
        bool result = base.OpenWindow();

        Subscribe();
        SetPoint(WorldBossRaidManager.instance.raidScoreManager.currentPoint);
        return result;
    }

    public override bool CloseWindow()
    {
        Unsubscribe();
        return base.CloseWindow();
    }

    private void SetPoint(int point)
    {
        currentPoint = point;
        uiScoreLabel.text = string.Format(StringTableManager.GetString(UIText.InGameScore), point);

        // Grades are numbers of the grade table; below the first there is none to show.
        WorldBossScoreGradeType grade = WorldBossRaidManager.instance.GetGradeTypeAsWorldBossScore(point);
        uiGradeLabel.gameObject.SetActive(grade != WorldBossScoreGradeType.None);
        uiGradeLabel.text = string.Format(StringTableManager.GetString(UIText.InGameWorldBossGrade), (int)grade);

        double nextScore = WorldBossRaidManager.instance.GetNextScoreAsWorldBossScore(point);
        uiNextScoreLabel.gameObject.SetActive(nextScore > 0d);
        uiNextScoreLabel.text = string.Format(StringTableManager.GetString(UIText.WorldBossNextScoreText), nextScore);
    }

    private void OnUpdateScore(int currentPoint, int point)
    {
        SetPoint(currentPoint);
    }

    private void Subscribe()
    {
        RaidScoreManager scoreManager = WorldBossRaidManager.instance.raidScoreManager;
        if (subscribedScoreManager == scoreManager)
            return;

        Unsubscribe();
        subscribedScoreManager = scoreManager;
        subscribedScoreManager.OnUpdateScoreEvent += OnUpdateScore;
    }

    private void Unsubscribe()
    {
        if (subscribedScoreManager != null)
            subscribedScoreManager.OnUpdateScoreEvent -= OnUpdateScore;
        subscribedScoreManager = null;
    }
}
