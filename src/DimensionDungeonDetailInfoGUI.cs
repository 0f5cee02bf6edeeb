using UnityEngine;

/// <summary>
/// The dungeon details panel of a dimension break stage: the stage's number on the route, its
/// dungeon, the dimension break team (kept on the device) with its combat power, the stamina
/// potions left, and the opponent already met at this stage, if any. The enter button asks the
/// server for an opponent at this stage (SendReqDimensionStageMatching).
/// </summary>
public class DimensionDungeonDetailInfoGUI : DungeonDetailPanelGUI
{
    [SerializeField]
    private UILabel uiStageNumber;
    [SerializeField]
    private UILabel uiPotionTitle;
    [SerializeField]
    private UILabel uiPotionCount;
    [SerializeField]
    private UILabel uiOpponentPowerTitle;
    [SerializeField]
    private UILabel uiOpponentPower;
    [SerializeField]
    public DungeonDetailInfoAttackTeamGUI uiAttackTeam;

    private int stageNo = -1;

    protected override void Awake()
    {
        base.Awake();
        if (uiPotionTitle != null)
            uiPotionTitle.text = StringTableManager.GetString(UIText.DimensionBreakPotionTitle);
        if (uiOpponentPowerTitle != null)
            uiOpponentPowerTitle.text = StringTableManager.GetString(UIText.DimensionBreakOpponentPower);
    }

    /// <summary>
    /// Shows a stage of the dimension break.
    /// </summary>
    public void InitDungeonInfo(DungeonData dungeon)
    {
        ShowDungeon(dungeon);
        if (dungeon == null)
            return;

        RouteData route = RouteDataManager.GetRouteAtDungeonId(dungeon.dgId);
        stageNo = route != null ? route.routeId : dungeon.dgNo;
        if (uiStageNumber != null)
            uiStageNumber.text = string.Format(StringTableManager.GetString(UIText.DimensionBreakStageNumber), stageNo);

        DimensionBreakManager dimensionBreak = DimensionBreakManager.instance;
        if (uiPotionCount != null)
            uiPotionCount.text = string.Format(StringTableManager.GetString(UIText.StatInteger), dimensionBreak.potionCount);

        DimensionBreakManager.DimensionStageInfo stageInfo = dimensionBreak.currentDimensionStageInfo;
        bool hasOpponent = stageInfo != null && stageInfo.dungeonId == dungeon.dgId && Global.IsValidValue(stageInfo.oppLordIdx);
        if (uiOpponentPower != null)
            uiOpponentPower.text = hasOpponent ? string.Format(StringTableManager.GetString(UIText.StatInteger), stageInfo.oppCombatPower) : "-";

        if (uiAttackTeam != null)
            uiAttackTeam.SetTeam(dimensionBreak.myDimensionTeam, hasOpponent ? stageInfo.oppCombatPower : dungeon.combatpower, false);
    }

    protected override bool SendStartGame()
    {
        float teamCP = DimensionBreakManager.instance.myDimensionTeam.GetTeamCP();
        return NetworkManager.instance.SendReqDimensionStageMatching(stageNo, currentDungeon.dgId, teamCP, false);
    }
}
