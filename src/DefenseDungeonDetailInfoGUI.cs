using UnityEngine;

/// <summary>
/// The dungeon details panel of the library in the sky (defense) dungeons, also used by the arcade
/// dungeons: the dungeon's name, goal and cost, the player's best score and grade in it, how often
/// it was cleared today, and the team that will defend. The enter button sends the defense start
/// request (the ordinary one for an arcade dungeon), with the recommended mercenaries asked for.
/// </summary>
public class DefenseDungeonDetailInfoGUI : DungeonDetailPanelGUI
{
    [SerializeField]
    private UILabel uiRegionName;
    [SerializeField]
    private UILabel uiBestScoreTitle;
    [SerializeField]
    private UILabel uiBestScore;
    [SerializeField]
    private UISprite uiGrade;
    [SerializeField]
    private UILabel uiTodayClearTitle;
    [SerializeField]
    private UILabel uiTodayClear;
    [SerializeField]
    public DungeonDetailInfoAttackTeamGUI uiAttackTeam;

    protected override void Awake()
    {
        base.Awake();
        if (uiBestScoreTitle != null)
            uiBestScoreTitle.text = StringTableManager.GetString(UIText.DungeonBestScoreTitle);
        if (uiTodayClearTitle != null)
            uiTodayClearTitle.text = StringTableManager.GetString(UIText.DungeonTodayClearTitle);
    }

    /// <summary>
    /// Shows a defense (or arcade) dungeon.
    /// </summary>
    public void UpdateDisplay(DungeonData dungeon)
    {
        ShowDungeon(dungeon);
        if (dungeon == null)
            return;

        RegionData region = RegionDataManager.GetData(dungeon.regionId);
        if (uiRegionName != null)
            uiRegionName.text = region != null ? region.regionName : string.Empty;

        DungeonClear dungeonClear = DungeonManager.instance.GetDungeonClear(dungeon.dgId);
        if (uiBestScore != null)
            uiBestScore.text = dungeonClear != null ? string.Format(StringTableManager.GetString(UIText.StatInteger), dungeonClear.dungeonScore) : "-";
        if (uiGrade != null)
        {
            bool hasGrade = dungeonClear != null && dungeonClear.scoreGrade != (int)ScoreGradeType.None;
            uiGrade.gameObject.SetActive(hasGrade);
            if (hasGrade)
                uiGrade.spriteName = SpriteManager.GetScoreGradeSprite((ScoreGradeType)dungeonClear.scoreGrade);
        }

        int todayClear;
        DungeonManager.instance.dailyDungeonClearCounts.TryGetValue(dungeon.dgId, out todayClear);
        if (uiTodayClear != null)
            uiTodayClear.text = string.Format(StringTableManager.GetString(UIText.StatInteger), todayClear);

        if (uiAttackTeam != null)
            uiAttackTeam.SetTeam(AttackTeamManager.instance, dungeon.combatpower, true);
    }

    protected override bool SendStartGame()
    {
        if (GameRule.instance.IsDefenseDungeon(currentDungeon.regionId))
            return NetworkManager.instance.SendDefenseStartGame(currentDungeon.dgId, true);
        return NetworkManager.instance.SendStartGame(currentDungeon.dgId, true);
    }
}
