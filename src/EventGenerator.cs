/*
 * Connects senders and listeners through one shared EventGenerator instance: a sender calls one of
 * its raising methods, which checks for subscribers and invokes the matching event with the
 * arguments unchanged. Handlers run synchronously on the caller's thread, in subscription order,
 * before the raising method returns. The only state is the subscriber lists held by the events.
 * Because the instance is static, a subscriber stays registered until it removes itself, as
 * EventDailyAchievePopupGUI does in OnDisable. OnUpdatePostAfterReqGuildInfo is the exception to
 * plain forwarding: its subscribers run at most once and are then cleared.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Passes game events from the network replies and windows to whoever listens: each Update…
/// method (and the few named …Event) raises the event its listeners subscribe to, with the
/// arguments it was given. An event nobody listens to is simply not raised.
/// </summary>
public class EventGenerator
{
    /// <summary>
    /// Each delegate fixes the argument list one event's listeners receive; changing a signature
    /// breaks every handler subscribed to that event at compile time.
    /// </summary>
    public delegate void DelegateAttackTeamBack(AttackTeamTransferMenuType type);

    /// <summary>
    /// The same invenEvent value can arrive with isSuccess true or false, so handlers must check
    /// isSuccess and not only the event type.
    /// </summary>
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

    public delegate void DelegateHideGuideQuestUI();

    public delegate void DelegateInvenvoryGUI(InventoryGUISortEventType invenEvent);

    /// <summary>
    /// Achievement, arcade, dimension break and PVP replies share this shape, so a failed reply and
    /// a successful one reach listeners through the same event, told apart only by errorCode.
    /// </summary>
    public delegate void DelegateAchievementNetwork(AchievementNetworkEventType eventType, ErrorCodes errorCode);

    public delegate void DelegateAchievementReward(int managedAchievementId);

    public delegate void DelegateArcadeNetwork(ArcadeNetworkEventType eventType, ErrorCodes errorCode);

    public delegate void DelegateChangeEventCoin(CoinEventStateType stateType);

    public delegate void DelegateChattingGuildNewAlram(bool isNew);

    /// <summary>
    /// Lists are passed by reference, so every listener sees the caller's list object, and any
    /// change a listener makes is visible to later listeners and to the caller.
    /// </summary>
    public delegate void DelegateContentsShopBuyAll(ContentsShopEvent contentsShopEvent, List<int> shopIDList);

    public delegate void DelegateContentsShop(ContentsShopEvent contentsShopEvent, int shopID, int itemID);

    /// <summary>
    /// creatureInstanceID is 0 when the lord wears or takes off the costume.
    /// </summary>
    public delegate void DelegateCostume(CostumeEvent costumeEvent, int costumeID, long costumeInstanceID, long creatureInstanceID);

    public delegate void DelegateDimensionBreakNetwork(DimensionBreakNetworkEventType eventType, ErrorCodes errorCode);

    public delegate void DelegateEndComposeDirect(ComposeTypes type);

    public delegate void DelegateEquipInventory(EquipInventoryEventType invenEvent, long instanceID, bool isSuccess, long creatureInstanceID);

    public delegate void DelegateEquipmentMenuBack(EquipmentMenuTransferType type);

    public delegate void DelegateGameAgreement(GameAgreementEvent agreementEvent);

    public delegate void DelegateGUIEvent(GUIEventType guiEvent, WindowType windowType);

    public delegate void DelegateInfinityDungeonEvent(InfinityDungeonEvent dungeonEvent, bool isShowAlram);

    /// <summary>
    /// itemData is the item's new state, or null when the event removes it.
    /// </summary>
    public delegate void DelegateItemInventory(ItemInventoryEventType invenEvent, int itemID, InventoryItemData itemData);

    public delegate void DelegateLordInfo(LordFlag flag, LordFlagParameter parameter);

    public delegate void DelegateMultipleEquipInventory(MultipleEquipInventoryEventType invenEvent, List<long> instanceIdList, bool isSuccess, List<long> creatureInstanceIdList);

    public delegate void DelegateMultipleRuneInventory(MultipleRuneInventoryEventType invenEvent, List<long> instanceIdList, bool isSuccess, List<long> creatureInstanceIdList);

    public delegate void DelegatePVPNetwork(PVPNetworkEventType eventType, ErrorCodes errorCode);

    public delegate void DelegateRuneInventory(RuneInventoryEventType invenEvent, long instanceID, bool isSuccess, long creatureInstanceID);

    public delegate void DelegateSellShopItem();

    public delegate void DelegateShopBuyComplete(int shopID, Result_SHOP_BUY buyResult);

    public delegate void DelegateShopEvent(ShopEvent shopEvent, int shopID, int itemID);

    public delegate void DelegateTutorialEquipExtractPopup();

    public delegate void DelegateUpdateAttackTeamSave(AttackTeamSaveKind kind);

    public delegate void DelegateUpdateEquipmentDictionary();

    public delegate void DelegateUpdateItem(int itemID);

    public delegate void DelegateUpdateMasteryController(LordSkillMsteryEventType type);

    public delegate void DelegateUpdateWorldBoss(WorldBossEvent worldBossEvent);

    public delegate void DelegateUseInvenItem(ItemInfo itemInfo);

    public delegate void DelegateDungeonEvent(DungeonEvent dungeonEvent);

    public delegate void DelegateLordEvent(LordEventType lordEvent);

    public delegate void DelegateOnlineRewardEvent(OnlineRewardEvent onlineRewardEvent, int slotIdx);

    /// <summary>
    /// soulGearID and soulGearInstanceID are -1 when the event is about no one soul gear
    /// (a failed grade up).
    /// </summary>
    public delegate void DelegateSoulGearEvent(SoulGearEvent soulGearEvent, int soulGearID, long soulGearInstanceID);

    public delegate void DelegateUpdateAttackTeam();

    public delegate void DelegateUpdateCloseMainLobbyEnterGuildEvent();

    public delegate void DelegateUpdateCreatureLevelUP(int creatureID, int beforeLevel, int afterLevel, int grade);

    public delegate void DelegateUpdateDailyData();

    public delegate void DelegateUpdateDimensionBreakRouteDirection();

    public delegate void DelegateUpdateDungeonClear(int dungeonID, bool isFirstClear);

    public delegate void DelegateUpdateDungeonClearAlram(DungeonType dungeonType);

    /// <summary>
    /// shopID is the shop the piece came from (gacha), or -1.
    /// </summary>
    public delegate void DelegateUpdateEquipGoodsGet(EquipGoodsGetType getType, long instanceID, int shopID);

    /// <summary>
    /// userID is the lord the event is about, or -1 when it is about the lists.
    /// </summary>
    public delegate void DelegateUpdateFriend(FriendEventType friendEvent, long userID);

    public delegate void DelegateUpdateGetGuildRaidMercenary();

    public delegate void DelegateUpdateGuildAttendanceNewMark(int rewardCount);

    public delegate void DelegateUpdateGuildDirectingEvent();

    public delegate void DelegateUpdateGuildEvent(GuildEventType guildEvent);

    public delegate void DelegateUpdateGuildLobbyClose();

    /// <summary>
    /// The guild mark travels as object, so each listener must cast it to the type
    /// ParsingGuildMarkData returns.
    /// </summary>
    public delegate void DelegateUpdateGuildMarkComplete(object guildMarkData);

    public delegate void DelegateUpdateGuildMasterRequestMember(GuildManageType manageType);

    public delegate void DelegateUpdateGuildNameComplete(string guildName);

    public delegate void DelegateUpdateGuildNewMark(List<LordFriend> requestList);

    /// <summary>
    /// noticeIndex is the notice slot (0 or 1) that now holds message.
    /// </summary>
    public delegate void DelegateUpdateGuildNotice(int noticeIndex, string message);

    public delegate void DelegateUpdateGuildNoticeEvent(GuildEvent guildEvent, GuildReserveEventData reserveData);

    public delegate void DelegateUpdateGuildOpenLobby(GuildUserType userType);

    public delegate void DelegateUpdateGuildOpenTab(GuildNoMemberTabType tabType);

    public delegate void DelegateUpdateGuildRaidEvent(GuildRaidEventType raidEvent);

    public delegate void DelegateUpdateGuildRaidRankEvent(GuildRaidRankEventType rankEvent);

    public delegate void DelegateUpdateGuildRecommendGuild();

    public delegate void DelegateUpdateGuildRequstErrorProcess(ErrorCodes errorCode);

    public delegate void DelegateUpdateInviteMemberList();

    public delegate void DelegateUpdateMail(MailEventType mailEvent, long mailIdx);

    public delegate void DelegateUpdateMenuNotify(MenuNotifyType notifyType, bool isShow);

    public delegate void DelegateUpdateMonsterInventory(MonsterInventoryEventType invenEvent);

    public delegate void DelegateUpdateNewUserAttendanceButtonEvent();

    public delegate void DelegateUpdateOnTimeEvent();

    public delegate void DelegateUpdatePostAfterReqGuildInfo();

    public delegate void DelegateUpdatePostAttendanceEvent();

    public delegate void DelegateUpdatePotentialRestore(PotentialRestoreResultType resultType);

    public delegate void DelegateUpdatePVPPopupGUIClosed(WindowType windowType);

    public delegate void DelegateUpdateRebirthMaxAlram(int creatureID);

    public delegate void DelegateUpdateRequestMember();

    public delegate void DelegateUpdateRequestNewMarkEvent();

    public delegate void DelegateUpdateRequstInviteNewMark(bool isNew);

    public delegate void DelegateUpdateScoreTable(ScoreTableType scoreTableType, int value);

    /// <summary>
    /// requestType tells which request changed the mercenaries: 2 a full set, 1 one day, 0 a fetch.
    /// </summary>
    public delegate void DelegateUpdateSetGuildRaidMercenaryEvent(int requestType);

    public delegate void DelegateUpdateSubScenarioEvent(SubScenarioEvent subScenarioEvent, int subScenarioID);

    /// <summary>
    /// character is the stage's Character that was just registered.
    /// </summary>
    public delegate void DelegateUpdateTriggerRegisterCharacter(StageObjectType objectType, MonoBehaviour character);

    /// <summary>
    /// Created once when the type is first used and shared by all callers; the field is public and
    /// writable, so every subscriber and sender must reach the same instance for events to arrive.
    /// </summary>
    public static EventGenerator instance = new EventGenerator();

    // Events the windows and managers subscribe to.
    public event DelegateAchievementNetwork OnAchievementNetworkEvent;
    /// <summary>
    /// Because these are C# events, code outside this class can only add or remove handlers;
    /// invoking or clearing them is possible only inside EventGenerator, which is why all raising
    /// goes through its methods.
    /// </summary>
    public event DelegateAchievementReward OnAchievementRewardEvent;
    public event DelegateArcadeNetwork OnArcadeNetworkEvent;
    public event DelegateAttackTeamBack OnAttackTeamBackEvent;
    public event DelegateChangeEventCoin OnChangeEventCoin;
    public event DelegateChattingGuildNewAlram OnChattingGuildNewAlram;
    public event DelegateContentsShopBuyAll OnContentsShopBuyAllEvent;
    public event DelegateContentsShop OnContentsShopEvent;
    public event DelegateCostume OnCostume;
    public event DelegateDimensionBreakDirectionPopupCompleted OnDimensionBreakDirectionPopupCompletedEvent;
    public event DelegateDimensionBreakNetwork OnDimensionBreakNetworkEvent;
    public event DelegateEndComposeDirect OnEndComposeDirect;
    public event DelegateEquipInventory OnEquipInventory;
    public event DelegateEquipmentMenuBack OnEquipmentMenuMenuEvent;
    public event DelegateFriendBack OnFriendBackEvent;
    public event DelegateGameAgreement OnGameAgreementEvent;
    public event DelegateGuideQuestSubClear OnGuideQuestSubClearEvent;
    public event DelegateGuideQuestSubReward OnGuideQuestSubRewardEvent;
    public event DelegateGUIEvent OnGUIEvent;
    public event DelegateHeroInfoMenuBack OnHeroInfoMenuEvent;
    public event DelegateHideGuideQuestUI OnHideGuideQuestUIEvent;
    public event DelegateInfinityDungeonEvent OnInfinityDungeonEvent;
    public event DelegateCreatureInventory OnInventoryCreature;
    public event DelegateInvenvoryGUI OnInvenvoryGUISortEvent;
    public event DelegateItemInventory OnItemInventory;
    public event DelegateLordInfo OnLordInfo;
    public event DelegateMultipleEquipInventory OnMultipleEquipInventory;
    public event DelegateMultipleRuneInventory OnMultipleRuneInventory;
    public event DelegateNormalStartGameCompleted OnNormalStartGameCompletedEvent;
    public event DelegatePVPNetwork OnPVPNetworkEvent;
    public event DelegateRuneInventory OnRuneInventory;
    public event DelegateSellShopItem OnSellShopItem;
    public event DelegateShopBuyComplete OnShopBuyComplete;
    public event DelegateShopEvent OnShopEvent;
    public event DelegateShopOpenComplete OnShopOpenComplete;
    public event DelegateTOGDungeonEvent OnTOGDungeonEvent;
    public event DelegateTutorialEquipExtractPopup OnTutorialEquipExtractPopup;
    public event DelegateUpdateAttackTeamSave OnUpdateAttackTeamSave;
    public event DelegateUpdateEquipmentDictionary OnUpdateEquipmentDictionary;
    public event DelegateUpdateExpedition OnUpdateExpedition;
    public event DelegateUpdateItem OnUpdateItem;
    public event DelegateUpdateMasteryController OnUpdateMasteryController;
    public event DelegateUpdateWorldBoss OnUpdateWorldBoss;
    public event DelegateUseInvenItem OnUseInvenItemEvent;

    // Events of the methods whose listeners are not part of this code yet: each is named On and
    // the name of the method that raises it.
    public event DelegateDungeonEvent OnDungeonEvent;
    public event DelegateLordEvent OnLordEvent;
    public event DelegateOnlineRewardEvent OnOnlineRewardEvent;
    public event DelegateSoulGearEvent OnSoulGearEvent;
    public event DelegateUpdateAttackTeam OnUpdateAttackTeam;
    public event DelegateUpdateCloseMainLobbyEnterGuildEvent OnUpdateCloseMainLobbyEnterGuildEvent;
    public event DelegateUpdateCreatureLevelUP OnUpdateCreatureLevelUP;
    public event DelegateUpdateDailyData OnUpdateDailyData;
    public event DelegateUpdateDimensionBreakRouteDirection OnUpdateDimensionBreakRouteDirection;
    public event DelegateUpdateDungeonClear OnUpdateDungeonClear;
    public event DelegateUpdateDungeonClearAlram OnUpdateDungeonClearAlram;
    public event DelegateUpdateEquipGoodsGet OnUpdateEquipGoodsGet;
    public event DelegateUpdateFriend OnUpdateFriend;
    public event DelegateUpdateGetGuildRaidMercenary OnUpdateGetGuildRaidMercenary;
    public event DelegateUpdateGuildAttendanceNewMark OnUpdateGuildAttendanceNewMark;
    public event DelegateUpdateGuildDirectingEvent OnUpdateGuildDirectingEvent;
    public event DelegateUpdateGuildEvent OnUpdateGuildEvent;
    public event DelegateUpdateGuildLobbyClose OnUpdateGuildLobbyClose;
    public event DelegateUpdateGuildMarkComplete OnUpdateGuildMarkComplete;
    public event DelegateUpdateGuildMasterRequestMember OnUpdateGuildMasterRequestMember;
    public event DelegateUpdateGuildNameComplete OnUpdateGuildNameComplete;
    public event DelegateUpdateGuildNewMark OnUpdateGuildNewMark;
    public event DelegateUpdateGuildNotice OnUpdateGuildNotice;
    public event DelegateUpdateGuildNoticeEvent OnUpdateGuildNoticeEvent;
    public event DelegateUpdateGuildOpenLobby OnUpdateGuildOpenLobby;
    public event DelegateUpdateGuildOpenTab OnUpdateGuildOpenTab;
    public event DelegateUpdateGuildRaidEvent OnUpdateGuildRaidEvent;
    public event DelegateUpdateGuildRaidRankEvent OnUpdateGuildRaidRankEvent;
    public event DelegateUpdateGuildRecommendGuild OnUpdateGuildRecommendGuild;
    public event DelegateUpdateGuildRequstErrorProcess OnUpdateGuildRequstErrorProcess;
    public event DelegateUpdateInviteMemberList OnUpdateInviteMemberList;
    public event DelegateUpdateMail OnUpdateMail;
    public event DelegateUpdateMenuNotify OnUpdateMenuNotify;
    public event DelegateUpdateMonsterInventory OnUpdateMonsterInventory;
    public event DelegateUpdateNewUserAttendanceButtonEvent OnUpdateNewUserAttendanceButtonEvent;
    public event DelegateUpdateOnTimeEvent OnUpdateOnTimeEvent;
    public event DelegateUpdatePostAttendanceEvent OnUpdatePostAttendanceEvent;
    public event DelegateUpdatePotentialRestore OnUpdatePotentialRestore;
    public event DelegateUpdatePVPPopupGUIClosed OnUpdatePVPPopupGUIClosed;
    public event DelegateUpdateRebirthMaxAlram OnUpdateRebirthMaxAlram;
    public event DelegateUpdateRequestMember OnUpdateRequestMember;
    public event DelegateUpdateRequestNewMarkEvent OnUpdateRequestNewMarkEvent;
    public event DelegateUpdateRequstInviteNewMark OnUpdateRequstInviteNewMark;
    public event DelegateUpdateScoreTable OnUpdateScoreTable;
    public event DelegateUpdateSetGuildRaidMercenaryEvent OnUpdateSetGuildRaidMercenaryEvent;
    public event DelegateUpdateSubScenarioEvent OnUpdateSubScenarioEvent;
    public event DelegateUpdateTriggerRegisterCharacter OnUpdateTriggerRegisterCharacter;

    /// <summary>
    /// The actions waiting for the next guild info reply (REQ guild info). Each runs once:
    /// UpdatePostAfterReqGuildInfo runs and forgets them, RemovePostAfterReqGuildInfo forgets
    /// them unrun.
    /// </summary>
    public event DelegateUpdatePostAfterReqGuildInfo OnUpdatePostAfterReqGuildInfo;

    #region Windows

    /// <summary>
    /// Asks the window manager to create, destroy or change a window (OnGUIEvent). The trailing
    /// arguments are the original's optional window arguments; no caller passes one and the
    /// listeners take only the event and the window.
    /// </summary>
    public void UpdateGUI(GUIEventType guiEvent, WindowType windowType, params object[] windowArgs)
    {
        // With no listener the request is dropped silently, and no window is created or changed.
        if (OnGUIEvent != null)
            OnGUIEvent(guiEvent, windowType);
    }

    public void UpdateEndComposeDirect(ComposeTypes composeType)
    {
        // composeType tells listeners which kind of compose finished its direction.
        if (OnEndComposeDirect != null)
            OnEndComposeDirect(composeType);
    }

    public void UpdateShopBuyComplete(int shopID, Result_SHOP_BUY buyResult)
    {
        // Every listener receives the same buyResult value in subscription order.
        if (OnShopBuyComplete != null)
            OnShopBuyComplete(shopID, buyResult);
    }

    public void UpdateInvenvoryGUISortEvent(InventoryGUISortEventType invenEvent)
    {
        // The method name keeps the Invenvory spelling of its event, so searches must use that
        // spelling.
        if (OnInvenvoryGUISortEvent != null)
            OnInvenvoryGUISortEvent(invenEvent);
    }

    public void UpdateDimensionBreakDirectionPopupCompleted()
    {
        // A parameterless completion signal; listeners learn only that the popup finished.
        if (OnDimensionBreakDirectionPopupCompletedEvent != null)
            OnDimensionBreakDirectionPopupCompletedEvent();
    }

    public void UpdateAchievementNetwork(AchievementNetworkEventType eventType, ErrorCodes errorCode)
    {
        // EventDailyAchievePopupGUI subscribes here and redraws on every call while open,
        // including calls carrying an error code.
        if (OnAchievementNetworkEvent != null)
            OnAchievementNetworkEvent(eventType, errorCode);
    }

    public void UpdateAchievementReward(int managedAchievementId)
    {
        // This is a separate event from the network one; the daily mission popup does not listen
        // to it, so raising only this does not redraw that popup.
        if (OnAchievementRewardEvent != null)
            OnAchievementRewardEvent(managedAchievementId);
    }

    public void UpdateContentsShop(ContentsShopEvent contentsShopEvent, int shopID, int itemID)
    {
        // shopID and itemID identify a single purchase; buying several shops at once goes through
        // UpdateContentsShopBuyAll instead.
        if (OnContentsShopEvent != null)
            OnContentsShopEvent(contentsShopEvent, shopID, itemID);
    }

    public void UpdateContentsShopBuyAll(ContentsShopEvent contentsShopEvent, List<int> shopIDList)
    {
        // shopIDList is handed to listeners as the same list object the caller passed.
        if (OnContentsShopBuyAllEvent != null)
            OnContentsShopBuyAllEvent(contentsShopEvent, shopIDList);
    }

    public void UpdateDimensionBreakNetwork(DimensionBreakNetworkEventType eventType, ErrorCodes errorCode)
    {
        // Same pattern as the achievement reply: one event per reply, with the error code passed
        // through.
        if (OnDimensionBreakNetworkEvent != null)
            OnDimensionBreakNetworkEvent(eventType, errorCode);
    }

    public void UpdateEquipmentDictionary()
    {
        // No arguments, so listeners must re-read the equipment dictionary themselves to see what
        // changed.
        if (OnUpdateEquipmentDictionary != null)
            OnUpdateEquipmentDictionary();
    }

    public void UpdateGameAgreement(GameAgreementEvent agreementEvent)
    {
        // agreementEvent is forwarded unchanged; the generator keeps no record of agreement state.
        if (OnGameAgreementEvent != null)
            OnGameAgreementEvent(agreementEvent);
    }

    public void UpdateGuideQuestSubClear(int guideQuestSubId)
    {
        // Clearing a guide quest step and taking its reward are separate events with the same id
        // argument; a listener to one does not hear the other.
        if (OnGuideQuestSubClearEvent != null)
            OnGuideQuestSubClearEvent(guideQuestSubId);
    }

    public void UpdateGuideQuestSubReward(int guideQuestSubId)
    {
        // guideQuestSubId is the same kind of id as in the clear event, so a listener can match a
        // reward to an earlier clear.
        if (OnGuideQuestSubRewardEvent != null)
            OnGuideQuestSubRewardEvent(guideQuestSubId);
    }

    public void UpdateSellShopItem()
    {
        // No arguments are passed, so listeners must read what was sold from elsewhere.
        if (OnSellShopItem != null)
            OnSellShopItem();
    }

    public void UpdateUseInvenItem(ItemInfo itemInfo)
    {
        // itemInfo is passed as given; with no listener the use notice is dropped.
        if (OnUseInvenItemEvent != null)
            OnUseInvenItemEvent(itemInfo);
    }

    public void UpdateShopOpenComplete()
    {
        // A parameterless completion signal for the shop opening.
        if (OnShopOpenComplete != null)
            OnShopOpenComplete();
    }

    public void UpdateAttackTeamBack(AttackTeamTransferMenuType type)
    {
        // The three …Back methods below each raise their own event with the menu to return to;
        // their event names differ from the method names.
        if (OnAttackTeamBackEvent != null)
            OnAttackTeamBackEvent(type);
    }

    public void UpdateHeroInfoMenuBack(HeroInfoMenuTrasnferType type)
    {
        // Raises OnHeroInfoMenuEvent, not an event named after this method.
        if (OnHeroInfoMenuEvent != null)
            OnHeroInfoMenuEvent(type);
    }

    public void UpdateEquipmentMenuBack(EquipmentMenuTransferType type)
    {
        // Raises OnEquipmentMenuMenuEvent, with the doubled Menu in its name.
        if (OnEquipmentMenuMenuEvent != null)
            OnEquipmentMenuMenuEvent(type);
    }

    /// <summary>
    /// Shows (isShow) or clears the new mark of a menu. Opening a hero inventory clears the
    /// new-hero mark, which is why isShow defaults to false.
    /// </summary>
    public void UpdateMenuNotify(MenuNotifyType notifyType, bool isShow = false)
    {
        // A call with only notifyType, such as UpdateMenuNotify(type), reaches listeners as (type,
        // false) and so clears the mark.
        if (OnUpdateMenuNotify != null)
            OnUpdateMenuNotify(notifyType, isShow);
    }

    public void UpdatePVPPopupGUIClosed(WindowType windowType)
    {
        // windowType tells listeners which PVP popup closed.
        if (OnUpdatePVPPopupGUIClosed != null)
            OnUpdatePVPPopupGUIClosed(windowType);
    }

    public void UpdateDimensionBreakRouteDirection()
    {
        // A parameterless signal; listeners receive nothing about the route itself.
        if (OnUpdateDimensionBreakRouteDirection != null)
            OnUpdateDimensionBreakRouteDirection();
    }

    public void UpdateScoreTable(ScoreTableType scoreTableType, int value)
    {
        // value is forwarded as given; the generator does not interpret it per scoreTableType.
        if (OnUpdateScoreTable != null)
            OnUpdateScoreTable(scoreTableType, value);
    }

    public void UpdateTriggerRegisterCharacter(StageObjectType objectType, MonoBehaviour character)
    {
        // The character arrives typed as MonoBehaviour, so listeners cast it to the concrete type
        // they need.
        if (OnUpdateTriggerRegisterCharacter != null)
            OnUpdateTriggerRegisterCharacter(objectType, character);
    }

    #endregion

    #region Lord, items and inventories

    /// <summary>
    /// The lord's values named by flag have changed.
    /// </summary>
    public void UpdateLordInfo(LordFlag flag, LordFlagParameter parameter = LordFlagParameter.None)
    {
        // A call with only a flag reaches listeners with LordFlagParameter.None.
        if (OnLordInfo != null)
            OnLordInfo(flag, parameter);
    }

    public void LordEvent(LordEventType lordEvent)
    {
        // Named LordEvent rather than Update…; it raises OnLordEvent.
        if (OnLordEvent != null)
            OnLordEvent(lordEvent);
    }

    public void UpdateMasteryController(LordSkillMsteryEventType type)
    {
        // type tells the mastery listeners which change happened.
        if (OnUpdateMasteryController != null)
            OnUpdateMasteryController(type);
    }

    /// <summary>
    /// The count of the item itemID has changed.
    /// </summary>
    public void UpdateItem(int itemID)
    {
        // UpdateItem and UpdateItemInventory are separate events; a listener to one is not told of
        // the other.
        if (OnUpdateItem != null)
            OnUpdateItem(itemID);
    }

    /// <summary>
    /// itemData is the item's new state for UpdateItem, null for RemoveItem.
    /// </summary>
    public void UpdateItemInventory(ItemInventoryEventType invenEvent, int itemID, InventoryItemData itemData = null)
    {
        // UpdateItemInventory(e, 7) with no third argument reaches listeners as (e, 7, null).
        if (OnItemInventory != null)
            OnItemInventory(invenEvent, itemID, itemData);
    }

    public void UpdateInventoryCreature(CreatureInventoryEventType invenEvent, long instanceID, bool isSuccess)
    {
        // Raises OnInventoryCreature; the method and event names differ in word order.
        if (OnInventoryCreature != null)
            OnInventoryCreature(invenEvent, instanceID, isSuccess);
    }

    public void UpdateCreatureLevelUP(int creatureID, int beforeLevel, int afterLevel, int grade)
    {
        if (OnUpdateCreatureLevelUP != null)
            OnUpdateCreatureLevelUP(creatureID, beforeLevel, afterLevel, grade);
    }

    public void UpdateRebirthMaxAlram(int creatureID)
    {
        // creatureID names the creature whose rebirth reached the maximum.
        if (OnUpdateRebirthMaxAlram != null)
            OnUpdateRebirthMaxAlram(creatureID);
    }

    public void UpdatePotentialRestore(PotentialRestoreResultType resultType)
    {
        // resultType carries the outcome of the restore to listeners.
        if (OnUpdatePotentialRestore != null)
            OnUpdatePotentialRestore(resultType);
    }

    public void UpdateMonsterInventory(MonsterInventoryEventType invenEvent)
    {
        // Only the event type is passed; listeners read the monster inventory themselves.
        if (OnUpdateMonsterInventory != null)
            OnUpdateMonsterInventory(invenEvent);
    }

    /// <summary>
    /// instanceID is the equipment the event is about (-1 for none); isSuccess is false only for
    /// a failed upgrade; creatureInstanceID is the hero that wears it (-1 for none).
    /// </summary>
    public void UpdateEquipInventory(EquipInventoryEventType invenEvent, long instanceID = -1, bool isSuccess = true, long creatureInstanceID = -1)
    {
        // With defaults, UpdateEquipInventory(e, 5) reaches listeners as (e, 5, true, -1): a
        // success on equipment 5 worn by no hero.
        if (OnEquipInventory != null)
            OnEquipInventory(invenEvent, instanceID, isSuccess, creatureInstanceID);
    }

    public void UpdateMultipleEquipInventory(MultipleEquipInventoryEventType invenEvent, List<long> instanceIdList, bool isSuccess, List<long> creatureInstanceIdList)
    {
        if (OnMultipleEquipInventory != null)
            OnMultipleEquipInventory(invenEvent, instanceIdList, isSuccess, creatureInstanceIdList);
    }

    /// <summary>
    /// Same arguments as UpdateEquipInventory, for a rune.
    /// </summary>
    public void UpdateRuneInventory(RuneInventoryEventType invenEvent, long instanceID = -1, bool isSuccess = true, long creatureInstanceID = -1)
    {
        // UpdateRuneInventory(e) alone reaches listeners as (e, -1, true, -1), a success about no
        // particular rune.
        if (OnRuneInventory != null)
            OnRuneInventory(invenEvent, instanceID, isSuccess, creatureInstanceID);
    }

    public void UpdateMultipleRuneInventory(MultipleRuneInventoryEventType invenEvent, List<long> instanceIdList, bool isSuccess, List<long> creatureInstanceIdList)
    {
        // As with equipment, both lists reach listeners as the caller's own list objects.
        if (OnMultipleRuneInventory != null)
            OnMultipleRuneInventory(invenEvent, instanceIdList, isSuccess, creatureInstanceIdList);
    }

    public void UpdateEquipGoodsGet(EquipGoodsGetType getType, long instanceID, int shopID = -1)
    {
        // A call without a shop, e.g. UpdateEquipGoodsGet(t, 12), reaches listeners with shopID
        // -1.
        if (OnUpdateEquipGoodsGet != null)
            OnUpdateEquipGoodsGet(getType, instanceID, shopID);
    }

    /// <summary>
    /// creatureInstanceID is 0 when the costume is the lord's, as the costume data keeps it.
    /// </summary>
    public void CostumeEvent(CostumeEvent costumeEvent, int costumeID, long costumeInstanceID, long creatureInstanceID = 0)
    {
        // Unlike the equipment and rune events, the no-hero value here is 0, not -1, so costume
        // listeners must test for 0.
        if (OnCostume != null)
            OnCostume(costumeEvent, costumeID, costumeInstanceID, creatureInstanceID);
    }

    public void SoulGearEvent(SoulGearEvent soulGearEvent, int soulGearID = -1, long soulGearInstanceID = -1)
    {
        // SoulGearEvent(e) alone reaches listeners as (e, -1, -1).
        if (OnSoulGearEvent != null)
            OnSoulGearEvent(soulGearEvent, soulGearID, soulGearInstanceID);
    }

    public void UpdateAttackTeam()
    {
        // A parameterless signal; listeners must read the attack team themselves.
        if (OnUpdateAttackTeam != null)
            OnUpdateAttackTeam();
    }

    public void UpdateAttackTeamSave(AttackTeamSaveKind kind)
    {
        // kind tells listeners which attack team save happened.
        if (OnUpdateAttackTeamSave != null)
            OnUpdateAttackTeamSave(kind);
    }

    public void UpdateEventCoinChangeState(CoinEventStateType stateType)
    {
        // Raises OnChangeEventCoin, whose name does not follow the method's; search by the event
        // name to find listeners.
        if (OnChangeEventCoin != null)
            OnChangeEventCoin(stateType);
    }

    #endregion

    #region Dungeons

    public void DungeonEvent(DungeonEvent dungeonEvent)
    {
        // Named DungeonEvent rather than Update…; it raises OnDungeonEvent.
        if (OnDungeonEvent != null)
            OnDungeonEvent(dungeonEvent);
    }

    public void UpdateNormalStartGameCompleted()
    {
        // A parameterless signal that a normal game start completed.
        if (OnNormalStartGameCompletedEvent != null)
            OnNormalStartGameCompletedEvent();
    }

    public void UpdateDungeonClear(int dungeonID, bool isFirstClear)
    {
        // isFirstClear lets listeners treat a first clear differently from a repeat clear of
        // dungeonID.
        if (OnUpdateDungeonClear != null)
            OnUpdateDungeonClear(dungeonID, isFirstClear);
    }

    public void UpdateDungeonClearAlram(DungeonType dungeonType)
    {
        // Only the dungeon type is passed, not the dungeon id.
        if (OnUpdateDungeonClearAlram != null)
            OnUpdateDungeonClearAlram(dungeonType);
    }

    public void UpdateInfinityDungeonEvent(InfinityDungeonEvent dungeonEvent, bool isShowAlram = false)
    {
        // A call without the flag reaches listeners with isShowAlram false.
        if (OnInfinityDungeonEvent != null)
            OnInfinityDungeonEvent(dungeonEvent, isShowAlram);
    }

    public void UpdateExpeditionEvent(ExpeditionEvent expeditionEvent, long param)
    {
        // param has no default, so callers must pass -1 themselves when the event is not about one
        // slot; the event raised is OnUpdateExpedition.
        if (OnUpdateExpedition != null)
            OnUpdateExpedition(expeditionEvent, param);
    }

    public void UpdatePVPNetwork(PVPNetworkEventType eventType, ErrorCodes errorCode)
    {
        // PVP replies follow the same shape as the other network events: event type plus error
        // code, passed through.
        if (OnPVPNetworkEvent != null)
            OnPVPNetworkEvent(eventType, errorCode);
    }

    public void UpdateWorldBossRaid(WorldBossEvent worldBossEvent)
    {
        // Raises OnUpdateWorldBoss; the method name adds Raid.
        if (OnUpdateWorldBoss != null)
            OnUpdateWorldBoss(worldBossEvent);
    }

    public void UpdateSubScenarioEvent(SubScenarioEvent subScenarioEvent, int subScenarioID)
    {
        // subScenarioID identifies which sub scenario the event concerns.
        if (OnUpdateSubScenarioEvent != null)
            OnUpdateSubScenarioEvent(subScenarioEvent, subScenarioID);
    }

    #endregion

    #region Daily data, attendance, mail and friends

    public void UpdateDailyData()
    {
        // A parameterless signal; listeners reload daily data themselves.
        if (OnUpdateDailyData != null)
            OnUpdateDailyData();
    }

    /// <summary>
    /// The timed event table has been received again (EventManager holds it).
    /// </summary>
    public void UpdateOnTimeEvent()
    {
        if (OnUpdateOnTimeEvent != null)
            OnUpdateOnTimeEvent();
    }

    public void UpdatePostAttendanceEvent()
    {
        // Attendance events carry no arguments; listeners read the attendance state themselves.
        if (OnUpdatePostAttendanceEvent != null)
            OnUpdatePostAttendanceEvent();
    }

    public void UpdateNewUserAttendanceButtonEvent()
    {
        // Same pattern for the new-user attendance button.
        if (OnUpdateNewUserAttendanceButtonEvent != null)
            OnUpdateNewUserAttendanceButtonEvent();
    }

    public void OnlineRewardEvent(OnlineRewardEvent onlineRewardEvent, int slotIdx)
    {
        // Named OnlineRewardEvent; it raises OnOnlineRewardEvent with the reward slot index.
        if (OnOnlineRewardEvent != null)
            OnOnlineRewardEvent(onlineRewardEvent, slotIdx);
    }

    public void UpdateMail(MailEventType mailEvent, long mailIdx)
    {
        // mailIdx identifies the mail the event is about.
        if (OnUpdateMail != null)
            OnUpdateMail(mailEvent, mailIdx);
    }

    public void UpdateFriend(FriendEventType friendEvent, long userID = -1)
    {
        // UpdateFriend(e) alone reaches listeners as (e, -1), the list-wide case.
        if (OnUpdateFriend != null)
            OnUpdateFriend(friendEvent, userID);
    }

    #endregion

    #region Guild

    public void UpdatePostAfterReqGuildInfo()
    {
        // The handlers are copied and the event is cleared before they run, so each waiting action
        // runs once: with A and B subscribed, the first call runs both and a second call runs
        // nothing.
        DelegateUpdatePostAfterReqGuildInfo handler = OnUpdatePostAfterReqGuildInfo;
        // Clearing first also means an action that subscribes again while it runs is kept for the
        // next reply instead of being wiped.
        OnUpdatePostAfterReqGuildInfo = null;
        if (handler != null)
            handler();
    }

    public void RemovePostAfterReqGuildInfo()
    {
        // Pending actions are dropped unrun; they run only if subscribed again before the next
        // UpdatePostAfterReqGuildInfo.
        OnUpdatePostAfterReqGuildInfo = null;
    }

    public void UpdateCloseMainLobbyEnterGuildEvent()
    {
        // A parameterless signal to the main lobby's guild entry listeners.
        if (OnUpdateCloseMainLobbyEnterGuildEvent != null)
            OnUpdateCloseMainLobbyEnterGuildEvent();
    }

    public void UpdateGuildAttendanceNewMark(int rewardCount)
    {
        // rewardCount is forwarded as given; the generator does not decide whether a mark shows.
        if (OnUpdateGuildAttendanceNewMark != null)
            OnUpdateGuildAttendanceNewMark(rewardCount);
    }

    public void UpdateGuildDirectingEvent()
    {
        // A parameterless signal for guild directing.
        if (OnUpdateGuildDirectingEvent != null)
            OnUpdateGuildDirectingEvent();
    }

    public void UpdateGuildEvent(GuildEventType guildEvent)
    {
        // guildEvent tells guild listeners which change happened.
        if (OnUpdateGuildEvent != null)
            OnUpdateGuildEvent(guildEvent);
    }

    public void UpdateGuildLobbyClose()
    {
        // A parameterless signal that the guild lobby closed.
        if (OnUpdateGuildLobbyClose != null)
            OnUpdateGuildLobbyClose();
    }

    /// <summary>
    /// guildMarkData is what the stored guild info's ParsingGuildMarkData gives.
    /// </summary>
    public void UpdateGuildMarkComplete(object guildMarkData)
    {
        // Listeners receive the mark data as the same object the caller passed.
        if (OnUpdateGuildMarkComplete != null)
            OnUpdateGuildMarkComplete(guildMarkData);
    }

    public void UpdateGuildMasterRequestMember(GuildManageType manageType)
    {
        // manageType tells listeners which member management action applies.
        if (OnUpdateGuildMasterRequestMember != null)
            OnUpdateGuildMasterRequestMember(manageType);
    }

    public void UpdateGuildNameComplete(string guildName)
    {
        // guildName is the string the caller passed, forwarded unchanged.
        if (OnUpdateGuildNameComplete != null)
            OnUpdateGuildNameComplete(guildName);
    }

    public void UpdateGuildNewMark(List<LordFriend> requestList)
    {
        // requestList is passed by reference; listeners see the caller's list, not a copy.
        if (OnUpdateGuildNewMark != null)
            OnUpdateGuildNewMark(requestList);
    }

    public void UpdateGuildNotice(int noticeIndex, string message)
    {
        // noticeIndex selects which of the notice slots the message replaces.
        if (OnUpdateGuildNotice != null)
            OnUpdateGuildNotice(noticeIndex, message);
    }

    public void UpdateGuildNoticeEvent(GuildEvent guildEvent, GuildReserveEventData reserveData)
    {
        // reserveData is forwarded with guildEvent as given.
        if (OnUpdateGuildNoticeEvent != null)
            OnUpdateGuildNoticeEvent(guildEvent, reserveData);
    }

    public void UpdateGuildOpenLobby(GuildUserType userType)
    {
        // userType tells the lobby listeners which kind of guild user opened it.
        if (OnUpdateGuildOpenLobby != null)
            OnUpdateGuildOpenLobby(userType);
    }

    public void UpdateGuildOpenTab(GuildNoMemberTabType tabType)
    {
        // tabType selects the tab shown to a user with no guild.
        if (OnUpdateGuildOpenTab != null)
            OnUpdateGuildOpenTab(tabType);
    }

    public void UpdateGuildRaidEvent(GuildRaidEventType raidEvent)
    {
        // Guild raid events carry only the event type.
        if (OnUpdateGuildRaidEvent != null)
            OnUpdateGuildRaidEvent(raidEvent);
    }

    public void UpdateGuildRaidRankEvent(GuildRaidRankEventType rankEvent)
    {
        // Rank events are separate from the raid events above.
        if (OnUpdateGuildRaidRankEvent != null)
            OnUpdateGuildRaidRankEvent(rankEvent);
    }

    public void UpdateGuildRecommendGuild()
    {
        // A parameterless signal; listeners read the recommended guilds themselves.
        if (OnUpdateGuildRecommendGuild != null)
            OnUpdateGuildRecommendGuild();
    }

    public void UpdateGuildRequstErrorProcess(ErrorCodes errorCode)
    {
        // Guild request failures arrive here as the raw error code.
        if (OnUpdateGuildRequstErrorProcess != null)
            OnUpdateGuildRequstErrorProcess(errorCode);
    }

    public void UpdateInviteMemberList()
    {
        // A parameterless signal that the invite member list changed.
        if (OnUpdateInviteMemberList != null)
            OnUpdateInviteMemberList();
    }

    public void UpdateRequestMember()
    {
        // A parameterless signal that the member request list changed.
        if (OnUpdateRequestMember != null)
            OnUpdateRequestMember();
    }

    public void UpdateRequestNewMarkEvent()
    {
        // A parameterless signal for the request new mark.
        if (OnUpdateRequestNewMarkEvent != null)
            OnUpdateRequestNewMarkEvent();
    }

    public void UpdateRequstInviteNewMark(bool isNew)
    {
        // isNew shows or clears the invite new mark.
        if (OnUpdateRequstInviteNewMark != null)
            OnUpdateRequstInviteNewMark(isNew);
    }

    public void UpdateGetGuildRaidMercenary()
    {
        // A parameterless signal that the mercenary fetch finished.
        if (OnUpdateGetGuildRaidMercenary != null)
            OnUpdateGetGuildRaidMercenary();
    }

    public void UpdateSetGuildRaidMercenaryEvent(int requestType)
    {
        // requestType is a plain int, so listeners compare it against those literal values
        // themselves.
        if (OnUpdateSetGuildRaidMercenaryEvent != null)
            OnUpdateSetGuildRaidMercenaryEvent(requestType);
    }

    #endregion
}
