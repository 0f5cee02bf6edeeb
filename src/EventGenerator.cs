/// <summary>
/// Passes game events from the network replies and windows to whoever listens. So far only the
/// delegate types of its events are declared here.
/// </summary>
public class EventGenerator
{
    public delegate void DelegateAttackTeamBack(AttackTeamTransferMenuType type);

    public delegate void DelegateCreatureInventory(CreatureInventoryEventType invenEvent, long instanceID, bool isSuccess);

    public delegate void DelegateDimensionBreakDirectionPopupCompleted();

    public delegate void DelegateFriendBack(FriendMenuTransferType transferType);

    public delegate void DelegateGuideQuestSubClear(int guideQuestSubId);

    public delegate void DelegateGuideQuestSubReward(int guideQuestSubId);

    public delegate void DelegateHeroInfoMenuBack(HeroInfoMenuTrasnferType type);

    public delegate void DelegateNormalStartGameCompleted();

    public delegate void DelegateShopOpenComplete();

    public delegate void DelegateTOGDungeonEvent(TOGDungeonEvent dungeonEvent, bool isShowAlram);

    /// <summary>
    /// param is the expedition slot, or -1 when the event is not about one slot.
    /// </summary>
    public delegate void DelegateUpdateExpedition(ExpeditionEvent expeditionEvent, long param);
}
