using UnityEngine;

/// <summary>
/// The dungeon details panel of the world boss: the boss's dungeon with the boss's level and the
/// HP it has left in this cycle, the player's rank, score and grade, the ship's HP and the raid
/// team. A dungeon opened from the practice popup (WorldBossRaidManager.isPracticeMode) is marked
/// as practice. The enter button starts the raid of the cycle (SendStartWorldBossRaid).
/// </summary>
public class WorldBossDungeonDetailInfoGUI : DungeonDetailPanelGUI
{
    [SerializeField]
    private UILabel uiBossLevel;
    [SerializeField]
    private UISlider uiBossHpSlider;
    [SerializeField]
    private UILabel uiBossHpLabel;
    [SerializeField]
    private UILabel uiMyRankTitle;
    [SerializeField]
    private UILabel uiMyRank;
    [SerializeField]
    private UILabel uiMyScoreTitle;
    [SerializeField]
    private UILabel uiMyScore;
    [SerializeField]
    private UISprite uiMyGradeSprite;
    [SerializeField]
    private UISprite uiMyGradePlusSprite;
    [SerializeField]
    private UISlider uiShipHpSlider;
    [SerializeField]
    private UILabel uiShipHpLabel;
    [SerializeField]
    private GameObject uiPracticeMark;
    [SerializeField]
    private UILabel uiPracticeLabel;
    [SerializeField]
    public DungeonDetailInfoAttackTeamGUI uiAttackTeam;

    protected override void Awake()
    {
        base.Awake();
        if (uiMyRankTitle != null)
            uiMyRankTitle.text = StringTableManager.GetString(UIText.WorldBossMyRankText);
        if (uiMyScoreTitle != null)
            uiMyScoreTitle.text = StringTableManager.GetString(UIText.WorldBossMyScoreText);
        if (uiPracticeLabel != null)
            uiPracticeLabel.text = StringTableManager.GetString(UIText.WorldBossDungeonDetailInfoPractice);
    }

    protected override void OnEnable()
    {
        EventGenerator.instance.OnUpdateWorldBoss += OnUpdateWorldBoss;
    }

    protected override void OnDisable()
    {
        if (EventGenerator.instance != null)
            EventGenerator.instance.OnUpdateWorldBoss -= OnUpdateWorldBoss;
    }

    /// <summary>
    /// Shows the world boss's dungeon.
    /// </summary>
    public void InitDungeonDetailInfo(DungeonData dungeon)
    {
        ShowDungeon(dungeon);
        if (dungeon == null)
            return;

        UpdateWorldBossInfo();

        if (uiPracticeMark != null)
            uiPracticeMark.SetActive(WorldBossRaidManager.instance.isPracticeMode);
        if (uiAttackTeam != null)
            uiAttackTeam.SetTeam(WorldBossRaidManager.instance.myTeam, -1, false);

        // The raid is entered while the cycle's battle runs; practice at any time.
        if (uiEnterButton != null)
        {
            bool canEnter = WorldBossRaidManager.instance.isPracticeMode || WorldBossRaidManager.instance.worldBossRaidInfo.cycleState == WorldBossCycleState.Battle;
            uiEnterButton.state = canEnter ? ButtonState.On : ButtonState.Off;
        }
    }

    private void UpdateWorldBossInfo()
    {
        WorldBossRaidManager raid = WorldBossRaidManager.instance;
        WorldBossRaidInfo raidInfo = raid.worldBossRaidInfo;

        if (uiBossLevel != null)
            uiBossLevel.text = string.Format(StringTableManager.GetString(UIText.InGameLevel), raidInfo.bossLevel);
        if (uiBossHpSlider != null)
            uiBossHpSlider.value = raidInfo.bossMaxHp > 0 ? Mathf.Clamp01((float)raidInfo.bossHp / raidInfo.bossMaxHp) : 0f;
        if (uiBossHpLabel != null)
            uiBossHpLabel.text = string.Format("{0}/{1}", raidInfo.bossHp, raidInfo.bossMaxHp);

        if (uiMyRank != null)
            uiMyRank.text = raid.myRankInfo.rank <= 0 ? "-" : GameRule.instance.GetRankingString(raid.myRankInfo.rank);
        if (uiMyScore != null)
            uiMyScore.text = string.Format(StringTableManager.GetString(UIText.StatInteger), raid.myRankInfo.score);

        WorldBossScoreGradeType gradeType = raid.GetGradeTypeAsWorldBossScore(raid.myRankInfo.score);
        if (uiMyGradeSprite != null)
            uiMyGradeSprite.spriteName = SpriteManager.GetSpriteAsWorldBossScoreGrade(gradeType);
        if (uiMyGradePlusSprite != null)
            uiMyGradePlusSprite.spriteName = SpriteManager.GetSpriteAsWorldBossScoreGradePlus(gradeType);

        WorldBossShipInfo shipInfo = raid.worldBossShipInfo;
        if (uiShipHpSlider != null)
            uiShipHpSlider.value = shipInfo.maxShipHp > 0 ? Mathf.Clamp01((float)raid.currentShipHp / shipInfo.maxShipHp) : 0f;
        if (uiShipHpLabel != null)
            uiShipHpLabel.text = string.Format("{0}/{1}", raid.currentShipHp, shipInfo.maxShipHp);
    }

    protected override bool SendStartGame()
    {
        return NetworkManager.instance.SendStartWorldBossRaid(string.Format("{0:X}", currentDungeon.dgId));
    }

    /// <summary>
    /// New world boss info (rank, ship, boss) is shown at once; a start the server refused leaves
    /// the details as they are.
    /// </summary>
    private void OnUpdateWorldBoss(WorldBossEvent worldBossEvent)
    {
        if (currentDungeon == null)
            return;

        switch (worldBossEvent)
        {
            case WorldBossEvent.WorldBossGetWorldBossInfo:
            case WorldBossEvent.WorldBossGetWorldBossRankInfo:
            case WorldBossEvent.SHIP_INFO:
            case WorldBossEvent.SHIP_REPAIR_USE_CASH:
            case WorldBossEvent.SHIP_REPAIR_USE_TIME:
                UpdateWorldBossInfo();
                break;
        }
    }
}
