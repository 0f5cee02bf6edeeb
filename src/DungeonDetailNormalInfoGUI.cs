using UnityEngine;

/// <summary>
/// The dungeon details panel of the ordinary dungeons (world map, daily, lost island, nightmare and
/// tower of god event dungeons): the dungeon's name, number, goal and cost, its clear grade and
/// how often it was cleared, the first clear reward while it is not cleared, its missions
/// (uiMissionInfo) and the team that will play it (uiAttackTeam). The enter button sends the start
/// request of the dungeon's kind: the tower of god event's, the library in the sky's, the infinity
/// dungeon's or the ordinary one (with the recommended mercenaries asked for).
/// </summary>
public class DungeonDetailNormalInfoGUI : DungeonDetailPanelGUI
{
    [SerializeField]
    private UILabel uiRegionName;
    [SerializeField]
    private UISprite uiGrade;
    [SerializeField]
    private UILabel uiClearCountTitle;
    [SerializeField]
    private UILabel uiClearCount;
    [SerializeField]
    private UILabel uiFirstRewardTitle;
    [SerializeField]
    private GameObject uiFirstRewardParent;
    [SerializeField]
    public DungeonDetailInfoMissionGUI uiMissionInfo;
    [SerializeField]
    public DungeonDetailInfoAttackTeamGUI uiAttackTeam;

    private RewardIcon uiFirstRewardIcon;

    protected override void Awake()
    {
        base.Awake();
        if (uiClearCountTitle != null)
            uiClearCountTitle.text = StringTableManager.GetString(UIText.DungeonClearCountTitle);
        if (uiFirstRewardTitle != null)
            uiFirstRewardTitle.text = StringTableManager.GetString(UIText.DungeonFirstRewardTitle);
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        if (uiFirstRewardIcon != null)
            Destroy(uiFirstRewardIcon.gameObject);
    }

    /// <summary>
    /// Shows a dungeon.
    /// </summary>
    public void InitDungeonDetailInfo(DungeonData dungeon)
    {
        ShowDungeon(dungeon);
        if (dungeon == null)
            return;

        RegionData region = RegionDataManager.GetData(dungeon.regionId);
        if (uiRegionName != null)
            uiRegionName.text = region != null ? region.regionName : string.Empty;

        DungeonClear dungeonClear = DungeonManager.instance.GetDungeonClear(dungeon.dgId);
        if (uiGrade != null)
        {
            bool hasGrade = dungeonClear != null && dungeonClear.scoreGrade != (int)ScoreGradeType.None;
            uiGrade.gameObject.SetActive(hasGrade);
            if (hasGrade)
                uiGrade.spriteName = SpriteManager.GetScoreGradeSprite((ScoreGradeType)dungeonClear.scoreGrade);
        }
        if (uiClearCount != null)
            uiClearCount.text = string.Format(StringTableManager.GetString(UIText.StatInteger), dungeonClear != null ? dungeonClear.clearCount : 0);

        UpdateFirstReward(dungeon);

        if (uiMissionInfo != null)
            uiMissionInfo.UpdateDisplay(dungeon);
        if (uiAttackTeam != null)
            uiAttackTeam.SetTeam(AttackTeamManager.instance, dungeon.combatpower, true);
    }

    /// <summary>
    /// The first clear reward shows while the dungeon is not cleared and has one.
    /// </summary>
    private void UpdateFirstReward(DungeonData dungeon)
    {
        FirstRewardData firstReward = FirstRewardDataManager.GetData(dungeon.dgId);
        bool show = firstReward != null && DungeonManager.instance.isClearDungeon(dungeon.dgId) == false;

        if (uiFirstRewardTitle != null)
            uiFirstRewardTitle.gameObject.SetActive(show);
        if (uiFirstRewardParent == null)
            return;

        uiFirstRewardParent.SetActive(show);
        if (show == false)
            return;

        if (uiFirstRewardIcon == null)
        {
            WidgetGUIPrefabs widgetGUIPrefabs = GUIManager.instance.GetWindow(WindowType.WidgetGUIPrefabs) as WidgetGUIPrefabs;
            if (widgetGUIPrefabs == null || widgetGUIPrefabs.rewardIconPrefab == null)
                return;
            uiFirstRewardIcon = Instantiate(widgetGUIPrefabs.rewardIconPrefab) as RewardIcon;
            UtilFunc.SetTransform(uiFirstRewardIcon.gameObject, uiFirstRewardParent.transform, widgetGUIPrefabs.rewardIconPrefab.transform);
            uiFirstRewardIcon.transform.localPosition = Vector3.zero;
        }

        uiFirstRewardIcon.UpdateDisplayAtReward(firstReward, true);
        uiFirstRewardIcon.gameObject.SetActive(true);
    }

    protected override bool SendStartGame()
    {
        int dungeonId = currentDungeon.dgId;
        int regionId = currentDungeon.regionId;

        if (GameRule.instance.IsTOGEventRegion(regionId))
            return NetworkManager.instance.SendEventTowerDungeonStartGame(dungeonId, true);
        if (GameRule.instance.IsDefenseDungeon(regionId))
            return NetworkManager.instance.SendDefenseStartGame(dungeonId, true);
        if (GameRule.instance.IsInfinityDungeon(regionId))
            return NetworkManager.instance.SendInfinityDungeonStartGame(dungeonId, true);

        return NetworkManager.instance.SendStartGame(dungeonId, true);
    }
}
