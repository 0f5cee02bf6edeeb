using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The reply handlers the sending parts name and no other part declares: achievements, team
/// presets, the shop, the defense dungeon and the sweep, the dimension break, PVP, the boards,
/// attendance missions and events, the guide quest, the laboratory, and the smaller requests of
/// the lobby. Each reads the request it answers and the server's reply, tells the player an error
/// as the neighbouring handlers do, and otherwise applies the reply to the managers and raises the
/// events the windows wait for. The handlers of the login's batch of lobby requests go on with the
/// login (networkContentHelper.ProcessLogin) whatever the reply.
/// </summary>
public partial class NetworkManager : MonoBehaviour
{
    #region Common

    /// <summary>
    /// Products whose purchase plays the capsule direction (the windows start it with the reply),
    /// so the shop's done notice is not shown for them.
    /// </summary>
    private static readonly ServerResourceType[] CapsuleResourceTypes =
    {
        ServerResourceType.Gacha,
        ServerResourceType.GachaSet,
        ServerResourceType.GuildGacha,
        ServerResourceType.GachaRune,
        ServerResourceType.TicketGacha,
    };

    /// <summary>
    /// Whether a reply comes while the login still gathers the lobby's information (the lobby is
    /// not entered yet): such a reply only fills the managers, it opens nothing.
    /// </summary>
    private static bool IsLoginBatchReply()
    {
        return GameApp.instance == null || GameApp.instance.gameSceneType == GameSceneType.None;
    }

    /// <summary>
    /// The lord's values after the request, when the reply brings them, announced to the windows.
    /// </summary>
    private static void ApplyLordInfo(LordInfo lordInfo, bool isCheckLevelUp = false)
    {
        if (lordInfo == null)
        {
            return;
        }

        LordFlag flag = LordUserManager.instance.UpdateServerData(lordInfo, isCheckLevelUp);
        EventGenerator.instance.UpdateLordInfo(flag);
    }

    /// <summary>
    /// The achievements a reply reports as completed (notified once, after all are queued) and the
    /// event achievement lists it brings, as the dungeon and reward replies apply them.
    /// </summary>
    private static void ApplyAchievements(List<DailyAchieve> dailyAchieves, bool isDailyReset, List<PermanentAchieve> permanentAchieves,
        List<AchievementEventInfo> activateEventAchieve, List<AchievementEventInfo> activateProcessAchieve, List<AchievementEventRewardInfo> rewardInfo)
    {
        bool hasSubjected = false;
        if (dailyAchieves != null)
        {
            foreach (DailyAchieve daily in dailyAchieves)
            {
                if (daily != null && daily.daily_achieve)
                {
                    SystemNotificationManager.instance.Enqueue(
                        AchievementManager.instance.SetAchievementToSubjected(DataFunc.ConvertHexU32(daily.acv_daily_code)));
                    hasSubjected = true;
                }
            }
        }

        // The flag is only ever set here, never cleared: the achievement window asks for the
        // daily update once it opens.
        if (isDailyReset)
        {
            AchievementManager.instance.isDailyAchieveReset = true;
        }

        if (permanentAchieves != null)
        {
            foreach (PermanentAchieve permanent in permanentAchieves)
            {
                if (permanent != null && permanent.permanent_achieve)
                {
                    SystemNotificationManager.instance.Enqueue(
                        AchievementManager.instance.SetAchievementToSubjected(DataFunc.ConvertHexU32(permanent.acv_permanent_code)));
                    hasSubjected = true;
                }
            }
        }

        if (activateEventAchieve != null)
        {
            AchievementEventManager.instance.UpdateAchievementEventList(activateEventAchieve, true);
        }
        if (activateProcessAchieve != null)
        {
            AchievementEventManager.instance.UpdateAchievementEventList(activateProcessAchieve, false);
        }
        if (rewardInfo != null)
        {
            AchievementEventManager.instance.UpdateAchievementEventRewardInfo(rewardInfo);
        }

        if (hasSubjected)
        {
            SystemNotificationManager.instance.Notify();
            EventGenerator.instance.UpdateMenuNotify(MenuNotifyType.ShowNewAchieve, true);
        }
    }

    /// <summary>
    /// Puts what a reply gave into the inventories, as a reward mail does: the item stacks spent
    /// and given (their new totals), equipment, runes, monsters, heroes (shown by the reward
    /// popup), costumes, soul gears, genes, the dictionary entries the equipment unlocked, event
    /// coins and the capsule mileage. reason names the source in the statistics.
    /// </summary>
    private static void ApplyGoods(Result_SHOP_BUY result, string reason)
    {
        if (result == null)
        {
            return;
        }

        // The stacks spent are the server's totals, so taking them again after the purchase path
        // changes nothing.
        if (result.use_items != null)
        {
            foreach (ItemInfo usedItem in result.use_items)
            {
                if (usedItem == null)
                    continue;

                InventoryItemManager.instance.UpdateItem(usedItem);
                EventGenerator.instance.UpdateItem(DataFunc.ConvertHexU32(usedItem.item_code));
            }
        }

        if (result.items != null)
        {
            foreach (ItemInfo item in result.items)
            {
                if (item == null)
                    continue;

                InventoryItemManager.instance.UpdateItem(item);
                int itemCode = DataFunc.ConvertHexU32(item.item_code);
                // The two gene capsules are also marked as newly obtained genes.
                if (itemCode == 0x30001 || itemCode == 0x30002)
                {
                    InventoryItemManager.instance.SaveNewGeneOptain(itemCode);
                }
                EventGenerator.instance.UpdateItem(itemCode);
            }
        }

        if (result.equipments != null)
        {
            foreach (EquipmentInfo info in result.equipments)
            {
                if (info == null)
                    continue;

                InventoryEquipmentData equipment = new InventoryEquipmentData(info);
                InventoryEquipmentManager.instance.AddItem(equipment);
                InventoryEquipmentManager.instance.SaveNewEquipmentOptain(equipment.instanceId);
                GameStatistics.instance.OptainEquipment(reason, info);
            }
        }

        if (result.equip_books != null)
        {
            foreach (EquipBook book in result.equip_books)
            {
                if (book != null)
                    EquipmentDictionaryManager.instance.AddEquipmentDataID(book.equip_code, book.book_idx);
            }
            EquipmentDictionaryManager.instance.SaveEquipmentDictionary();
        }

        if (result.runes != null)
        {
            foreach (RuneInfo info in result.runes)
            {
                if (info == null)
                    continue;

                InventoryRuneData rune = new InventoryRuneData(info);
                InventoryRuneManager.instance.AddItem(rune);
                InventoryRuneManager.instance.SaveNewRuneOptain(rune.instanceId);
                GameStatistics.instance.OptainRune(reason, info);
            }
        }

        if (result.monsters != null)
        {
            foreach (MonsterInfo info in result.monsters)
            {
                if (info == null)
                    continue;

                InventoryMonsterData monster = new InventoryMonsterData(info);
                InventoryMonsterManager.instance.AddItem(monster);
                InventoryMonsterManager.instance.SaveNewCreatureOptain(monster.instanceId);
                GameStatistics.instance.OptainMonster(reason, info);
            }
        }

        // Costumes and soul gears come before the heroes, so that a hero given with them picks
        // them up.
        if (result.costumes != null)
        {
            foreach (CostumeInfo info in result.costumes)
            {
                if (info == null)
                    continue;

                InventoryCostumeData costume = new InventoryCostumeData(info);
                InventoryCostumeManager.instance.AddItem(costume);
                if (costume.data == null)
                    continue;

                if (GameRule.instance.IsLordTableID(costume.data.creatureId))
                {
                    LordUserManager.instance.lordData.AddRetentionCostumes(costume.data);
                }
                else
                {
                    InventoryCreatureData hero = InventoryCreatureManager.instance.GetItemAsSameCreature(costume.data.creatureId);
                    if (hero != null)
                        hero.AddRetentionCostumes(costume);
                }
            }
            InventoryCostumeManager.instance.UpdateGUIList();
        }

        if (result.soulgears != null)
        {
            foreach (SoulGearInfo info in result.soulgears)
            {
                if (info == null)
                    continue;

                InventorySoulGearData soulGear = new InventorySoulGearData(info, true);
                InventorySoulGearManager.instance.AddItem(soulGear);
                if (soulGear.data == null)
                    continue;

                InventoryCreatureData hero = InventoryCreatureManager.instance.GetItemAsSameCreature(soulGear.data.creatureId);
                if (hero != null)
                {
                    hero.AddRetentionSoulGear(soulGear);
                    hero.UpdateDynamicData();
                }
            }
        }

        if (result.genes != null)
        {
            foreach (GeneInfo gene in result.genes)
            {
                if (gene == null)
                    continue;

                GeneDataManager.instance.UpdateGene(gene);
                GameStatistics.instance.OptainGene(gene.gene_code);
            }
        }

        if (result.creatures != null && result.creatures.Count > 0)
        {
            foreach (CreatureInfo info in result.creatures)
            {
                if (info == null)
                    continue;

                InventoryCreatureData creature = new InventoryCreatureData(info, LordType.Local);
                InventoryCreatureManager.instance.AddItem(creature);

                // A new hero picks up the costumes and soul gears of the same creature already
                // held.
                GameRule.CreatureNumberingInfo numbering = GameRule.GetCreatureNumbering(creature.dataId);
                foreach (InventoryCostumeData costume in InventoryCostumeManager.instance.items)
                {
                    if (costume.data != null && numbering.IsSameCreature(GameRule.GetCreatureNumbering(costume.data.creatureId)))
                        creature.AddRetentionCostumes(costume);
                }
                foreach (InventorySoulGearData soulGear in InventorySoulGearManager.instance.items)
                {
                    if (soulGear.data != null && numbering.IsSameCreature(GameRule.GetCreatureNumbering(soulGear.data.creatureId)))
                        creature.AddRetentionSoulGear(soulGear);
                }

                RewardPopupManager.instance.AddRewardHero(creature, RecruitType.DNA);
                GameStatistics.instance.OptainCreature(reason, creature);
            }
            // Once, after every hero is queued, so that all of them show in one reward sequence.
            RewardPopupManager.instance.PlayReward();
        }

        if (result.event_coins != null && result.event_coins.Count > 0)
        {
            LordUser lordUser = LordUserManager.instance.lordUser;
            foreach (EventCoinInfo coin in result.event_coins)
            {
                if (coin != null)
                    lordUser.SetEventCoin(coin.ecoin_code, coin.ecoin_count);
            }
            EventGenerator.instance.UpdateLordInfo(LordFlag.EventCoin);
        }

        if (result.mileage >= 0)
        {
            MileageRewardManager.instance.currentMileage = result.mileage;
        }
    }

    /// <summary>
    /// The answer to an alarm that offered to send a failed request again: RESEND sends the request
    /// kept under cmd (AddPacketResend) once more.
    /// </summary>
    private MessageBoxData.DelegateResultHanlder ResendOnAnswer(string cmd)
    {
        return delegate (MessageBoxResult answer)
        {
            if (answer != null && answer.resultType == MessageBoxType.RESEND)
            {
                ResendPacket(cmd);
            }
        };
    }

    /// <summary>
    /// The product of a hex shop code; null when the shop table has none.
    /// </summary>
    private static ShopData GetShopData(string shopCode)
    {
        return string.IsNullOrEmpty(shopCode) ? null : ShopDataManager.GetData(DataFunc.ConvertHexU32(shopCode));
    }

    private static bool IsCapsuleProduct(ShopData shopData)
    {
        if (shopData == null)
        {
            return false;
        }

        ServerResourceType resourceType = EnumFunctions.instance.GetServerResourceType((ShopItemCategory)shopData.itemCategory);
        return Array.IndexOf(CapsuleResourceTypes, resourceType) >= 0;
    }

    #endregion

    #region Shop

    /// <summary>
    /// The shop list reply: the version of the shop list the server runs and, when it differs from
    /// the one held, its products, which replace the rows of the same shop id (new ones are added).
    /// Outside the login it then opens the shop the request was made for
    /// (ShopSuggestionTableManager.ShopType): the normal shop at ShopManager.ShopListTableID, the
    /// package shop at PackagePopUpTableManager.PackagePopUpTableID, or the event coin shop; each
    /// window tells the shop opened (UpdateShopOpenComplete) when it opens.
    /// </summary>
    void OnShopListData(string postString, string responseString)
    {
        // As after every list request, the client may ask again once the reply is in.
        PacketLockManager.instance.waitingServerTime = PacketLockManager.WaitingServerTimeDone;

        Packet_GET_SHOP_LIST packet = UtilFunc.JsonDeserialize<Packet_GET_SHOP_LIST>(postString);
        Result_GET_SHOP_LIST result = ParseRecievePacket<Result_GET_SHOP_LIST>(packet, responseString);
        bool isLogin = IsLoginBatchReply();
        if (result.ERROR != ErrorCodes.ERROR_NONE)
        {
            AlarmManager.instance.AlarmServerMessage(result.CMD, result);
            networkContentHelper.ProcessLogin();
            return;
        }

        if (result.shop_list != null && result.shop_list.Count > 0)
        {
            List<ShopData> rows = new List<ShopData>(ShopDataManager.instance.data ?? new ShopData[0]);
            foreach (ShopData product in result.shop_list)
            {
                if (product == null)
                    continue;

                int index = rows.FindIndex(row => row.shopId == product.shopId);
                if (index < 0)
                    rows.Add(product);
                else
                    rows[index] = product;
            }
            ShopDataManager.instance.data = rows.ToArray();
        }

        if (result.shop_time_idx >= 0)
        {
            ShopManager.instance.shopOpenTimeIdx = result.shop_time_idx;
        }

        if (isLogin)
        {
            networkContentHelper.ProcessLogin();
            return;
        }

        ShopManager.instance.ProcessEventOpen();
        switch (ShopSuggestionTableManager.instance.ShopType)
        {
            case ShopType.EventShop:
                GUIManager.instance.OpenWindow(WindowType.EventCoinShop);
                break;

            case ShopType.PackageShop:
            case ShopType.SpecialPackageShop:
                GUIManager.instance.OpenWindow(WindowType.PackageShop);
                break;

            default:
                GUIManager.instance.OpenWindow(WindowType.NormalShop);
                break;
        }

        // Outside the login this does nothing; it keeps every path of a batch reply alike.
        networkContentHelper.ProcessLogin();
    }

    /// <summary>
    /// A purchase in a shop list, a capsule shop or the package shop (SendShopBuy): the lord's
    /// currencies, the product's purchase limit and what the product gave are applied, and the
    /// windows hear of it (UpdateShopBuyComplete;
    /// the capsule windows play their direction with the reply). The shop's done notice names the
    /// product, except for a capsule (its direction shows what was drawn) and for the mastery
    /// points, whose window words its own.
    /// </summary>
    void OnShopBuy(string postString, string responseString)
    {
        Packet_SHOP_BUY packet = UtilFunc.JsonDeserialize<Packet_SHOP_BUY>(postString);
        Result_SHOP_BUY result = ParseRecievePacket<Result_SHOP_BUY>(packet, responseString);
        ShopData shopData = GetShopData(packet.shop_code);
        bool isCashPurchase = shopData != null && shopData.cashPrice >= 0;
        if (result.ERROR != ErrorCodes.ERROR_NONE)
        {
            AlarmManager.instance.AlarmServerMessage(result.CMD, result);
            return;
        }

        // The gauge of the capsule window rises from the mileage before this draw.
        MileageRewardManager.instance.preMileage = MileageRewardManager.instance.currentMileage;

        bool isShowCompletedMessage = IsCapsuleProduct(shopData) == false
            && GUIManager.instance.IsOpen(WindowType.LordMasteryPurchase) == false;
        OnUpdateShopBuy(packet.shop_code, result, isShowCompletedMessage, isCashPurchase);
        ApplyGoods(result, "상점");

        EventGenerator.instance.UpdateShopBuyComplete(DataFunc.ConvertHexU32(packet.shop_code), result);
    }

    /// <summary>
    /// A product of the contents (event coin) shop was bought: the coins and currencies spent, its
    /// purchase count and what it gave are applied, and the coin shop's rows hear of it.
    /// </summary>
    void OnContentsShopBuy(string postString, string responseString)
    {
        Packet_SHOP_BUY_CONTENTS packet = UtilFunc.JsonDeserialize<Packet_SHOP_BUY_CONTENTS>(postString);
        Result_SHOP_BUY_CONTENTS result = ParseRecievePacket<Result_SHOP_BUY_CONTENTS>(packet, responseString);
        if (result.ERROR != ErrorCodes.ERROR_NONE)
        {
            AlarmManager.instance.AlarmServerMessage(result.CMD, result);
            return;
        }

        OnUpdateShopBuy(packet.shop_code, result, true, false);
        ApplyGoods(result, "컨텐츠 상점");

        int shopId = DataFunc.ConvertHexU32(packet.shop_code);
        ShopData shopData = ShopDataManager.GetData(shopId);
        EventGenerator.instance.UpdateContentsShop(ContentsShopEvent.ResponseBuyContentShopItem, shopId, shopData != null ? shopData.itemId : -1);
    }

    /// <summary>
    /// Several products of the event coin shop bought at once (the buy-all popup): each product's
    /// purchase count, the coins spent and what they gave are applied, and the coin shop's rows
    /// of the products bought hear of it.
    /// </summary>
    void OnEventCoinShopBuyAll(string postString, string responseString)
    {
        Packet_SHOP_BUY_EVENT_ALL packet = UtilFunc.JsonDeserialize<Packet_SHOP_BUY_EVENT_ALL>(postString);
        Result_SHOP_BUY_EVENT_ALL result = ParseRecievePacket<Result_SHOP_BUY_EVENT_ALL>(packet, responseString);
        if (result.ERROR != ErrorCodes.ERROR_NONE)
        {
            AlarmManager.instance.AlarmServerMessage(result.CMD, result);
            return;
        }

        List<int> shopIdList = new List<int>();
        if (packet.shop_list != null)
        {
            foreach (Packet_SHOP_BUY_EVENT_ALL.Dailyeventshop product in packet.shop_list)
            {
                int shopId = DataFunc.ConvertHexU32(product.shop_code);
                shopIdList.Add(shopId);
                if (ShopManager.instance.IsHaveFirstPurchase(shopId) == false)
                {
                    ShopManager.instance.AddFirstPurchase(shopId);
                }
            }
        }

        // The lord, the coin items spent and a limit sent alone go the way of one purchase; the
        // limits of the other products follow.
        string firstShopCode = packet.shop_list != null && packet.shop_list.Count > 0 ? packet.shop_list[0].shop_code : string.Empty;
        OnUpdateShopBuy(firstShopCode, result, false, false);
        if (result.daily_limit_counts != null)
        {
            foreach (DailyCountInfo dailyCountInfo in result.daily_limit_counts)
            {
                if (dailyCountInfo == null)
                    continue;

                LimitCountInfo limitCountInfo = LimitCountManager.instance.GetLimitCountInfo(dailyCountInfo.daily_type, DataFunc.ConvertHexU64(dailyCountInfo.daily_code));
                if (limitCountInfo == null)
                    LimitCountManager.instance.AddLimitCount(dailyCountInfo);
                else
                    limitCountInfo.UpdateLimitCount(dailyCountInfo);
            }
        }
        ApplyGoods(result, "이벤트 코인 상점");

        EventGenerator.instance.UpdateContentsShopBuyAll(ContentsShopEvent.ResponseBuyContentShopItem, shopIdList);
    }

    /// <summary>
    /// The dungeon stamina refilled with rubies from the lord info bar: the stamina and rubies the
    /// server sends are applied, with the purchase's limit.
    /// </summary>
    void OnShopRechargeStamina(string postString, string responseString)
    {
        Packet_SHOP_BUY packet = UtilFunc.JsonDeserialize<Packet_SHOP_BUY>(postString);
        Result_SHOP_BUY result = ParseRecievePacket<Result_SHOP_BUY>(packet, responseString);
        if (result.ERROR != ErrorCodes.ERROR_NONE)
        {
            AlarmManager.instance.AlarmServerMessage(result.CMD, result);
            return;
        }

        OnUpdateShopBuy(packet.shop_code, result, false, false);
        EventGenerator.instance.UpdateLordInfo(LordFlag.Stamina);
        EventGenerator.instance.UpdateShopBuyComplete(DataFunc.ConvertHexU32(packet.shop_code), result);
    }

    /// <summary>
    /// The fallen team brought back in a dungeon for rubies (GameStage's resurrection box): the
    /// purchase is applied and the stage hears of it through UpdateShopBuyComplete. The request
    /// was kept to be sent again: it is dropped once it succeeded; a failure offers to send it
    /// again.
    /// </summary>
    void OnShopBuyDungeonResurrectionWithCash(string postString, string responseString)
    {
        Packet_SHOP_BUY packet = UtilFunc.JsonDeserialize<Packet_SHOP_BUY>(postString);
        Result_SHOP_BUY result = ParseRecievePacket<Result_SHOP_BUY>(packet, responseString);
        if (result.ERROR != ErrorCodes.ERROR_NONE)
        {
            AlarmManager.instance.AlarmServerMessage(result.CMD, result, ResendOnAnswer(packet.CMD), false);
            return;
        }

        RemovePacketResend(packet.CMD);
        OnUpdateShopBuy(packet.shop_code, result, false, false);
        EventGenerator.instance.UpdateShopBuyComplete(DataFunc.ConvertHexU32(packet.shop_code), result);
    }

    /// <summary>
    /// A region's clears of the day bought back: the region may be cleared its daily count again.
    /// </summary>
    void OnShopBuyRechageRegionCount(string postString, string responseString)
    {
        Packet_SHOP_BUY packet = UtilFunc.JsonDeserialize<Packet_SHOP_BUY>(postString);
        Result_SHOP_BUY result = ParseRecievePacket<Result_SHOP_BUY>(packet, responseString);
        if (result.ERROR != ErrorCodes.ERROR_NONE)
        {
            AlarmManager.instance.AlarmServerMessage(result.CMD, result);
            return;
        }

        // The reply's count entry is the region's own, not a purchase limit.
        result.daily_limit_count = null;
        OnUpdateShopBuy(packet.shop_code, result, false, false);

        int regionId = DataFunc.ConvertHexU32(packet.region_code);
        RegionClear regionClear = DungeonManager.instance.GetRegionClear(regionId);
        if (regionClear != null)
        {
            regionClear.clearCount = 0;
        }

        EventGenerator.instance.UpdateShopBuyComplete(DataFunc.ConvertHexU32(packet.shop_code), result);
    }

    /// <summary>
    /// A dungeon's clears of the day bought back: the dungeon may be cleared its daily count again.
    /// </summary>
    void OnShopBuyRechageDungeonCount(string postString, string responseString)
    {
        Packet_SHOP_BUY packet = UtilFunc.JsonDeserialize<Packet_SHOP_BUY>(postString);
        Result_SHOP_BUY result = ParseRecievePacket<Result_SHOP_BUY>(packet, responseString);
        if (result.ERROR != ErrorCodes.ERROR_NONE)
        {
            AlarmManager.instance.AlarmServerMessage(result.CMD, result);
            return;
        }

        result.daily_limit_count = null;
        OnUpdateShopBuy(packet.shop_code, result, false, false);

        int dungeonId = DataFunc.ConvertHexU32(packet.dungeon_code);
        DungeonManager.instance.dailyDungeonClearCounts.Remove(dungeonId);

        EventGenerator.instance.UpdateShopBuyComplete(DataFunc.ConvertHexU32(packet.shop_code), result);
    }

    /// <summary>
    /// The item that lets the dimension break match another opponent was bought (its stack comes
    /// with the reply); the stage's matching may be asked for again.
    /// </summary>
    void OnBuyStageRematchingItem(string postString, string responseString)
    {
        Packet_SHOP_BUY packet = UtilFunc.JsonDeserialize<Packet_SHOP_BUY>(postString);
        Result_SHOP_BUY result = ParseRecievePacket<Result_SHOP_BUY>(packet, responseString);
        if (result.ERROR != ErrorCodes.ERROR_NONE)
        {
            AlarmManager.instance.AlarmServerMessage(result.CMD, result);
            return;
        }

        OnUpdateShopBuy(packet.shop_code, result, false, false);
        ApplyGoods(result, "상점");
        EventGenerator.instance.UpdateShopBuyComplete(DataFunc.ConvertHexU32(packet.shop_code), result);
    }

    /// <summary>
    /// The nickname bought (ShopNickNamePopup): the lord is known under the new name from now on,
    /// and the popup, hearing UpdateShopBuyComplete, tells the player.
    /// </summary>
    void OnChangeNickName(string postString, string responseString)
    {
        Packet_SHOP_BUY packet = UtilFunc.JsonDeserialize<Packet_SHOP_BUY>(postString);
        Result_SHOP_BUY result = ParseRecievePacket<Result_SHOP_BUY>(packet, responseString);
        if (result.ERROR != ErrorCodes.ERROR_NONE)
        {
            AlarmManager.instance.AlarmServerMessage(result.CMD, result, null, false);
            return;
        }

        OnUpdateShopBuy(packet.shop_code, result, false, false);
        if (string.IsNullOrEmpty(packet.nick_name) == false)
        {
            LordUserManager.instance.lordUser.nickName = packet.nick_name;
            // The lord's labels are drawn again, the nickname among them.
            EventGenerator.instance.UpdateLordInfo(LordFlag.Lordpoint);
        }

        EventGenerator.instance.UpdateShopBuyComplete(DataFunc.ConvertHexU32(packet.shop_code), result);
    }

    /// <summary>
    /// Heroes, runes or equipment sold for gold: they leave their inventories, the gold comes
    /// with the lord, and the windows that sold them hear of it (the rune sale's result, the
    /// monster popup closing).
    /// </summary>
    void OnShopSellItem(string postString, string responseString)
    {
        Packet_SHOP_SELL packet = UtilFunc.JsonDeserialize<Packet_SHOP_SELL>(postString);
        Result_SHOP_SELL result = ParseRecievePacket<Result_SHOP_SELL>(packet, responseString);
        if (result.ERROR != ErrorCodes.ERROR_NONE)
        {
            AlarmManager.instance.AlarmServerMessage(result.CMD, result);
            return;
        }

        int previousGold = LordUserManager.instance.lordUser.gold;
        ApplyLordInfo(result.lord_info);
        if (result.lord_info != null && previousGold >= 0)
        {
            GameStatistics.instance.Gold("판매", LordUserManager.instance.lordUser.gold - previousGold);
        }

        List<long> soldIds = packet.stuff_array ?? new List<long>();
        switch (packet.sell_sutff_type)
        {
            case "mon":
                {
                    List<InventoryMonsterData> sold = new List<InventoryMonsterData>();
                    foreach (long instanceId in soldIds)
                    {
                        InventoryMonsterData monster = InventoryMonsterManager.instance.RemoveItem(instanceId);
                        if (monster != null)
                            sold.Add(monster);
                    }
                    GameStatistics.instance.RemoveMonster("판매", sold);
                    break;
                }

            case "rune":
                {
                    foreach (long instanceId in soldIds)
                    {
                        InventoryRuneManager.instance.RemoveItem(instanceId);
                    }
                    EventGenerator.instance.UpdateRuneInventory(RuneInventoryEventType.RuneSell);
                    break;
                }

            default:
                {
                    List<InventoryEquipmentData> sold = new List<InventoryEquipmentData>();
                    foreach (long instanceId in soldIds)
                    {
                        InventoryEquipmentData equipment = InventoryEquipmentManager.instance.RemoveItem(instanceId);
                        if (equipment != null)
                            sold.Add(equipment);
                    }
                    GameStatistics.instance.RemoveEquipment("판매", sold);
                    break;
                }
        }

        EventGenerator.instance.UpdateSellShopItem();
    }

    /// <summary>
    /// The server lets a real cash product be bought (SendShopEnableBuy): the order is asked for
    /// (SendShopInit).
    /// </summary>
    void OnShopEnableBuy(string postString, string responseString)
    {
        PacketLockManager.instance.waitingServerTime = PacketLockManager.WaitingServerTimeDone;

        Packet_SHOP_ENABLE_BUY packet = UtilFunc.JsonDeserialize<Packet_SHOP_ENABLE_BUY>(postString);
        ResultPacket result = ParseRecievePacket<ResultPacket>(packet, responseString);
        if (result.ERROR != ErrorCodes.ERROR_NONE)
        {
            AlarmManager.instance.AlarmServerMessage(result.CMD, result);
            return;
        }

        SendShopInit(packet.shop_code);
    }

    /// <summary>
    /// The order of a real cash purchase: its product and order number are kept for the delivery
    /// request (GetBuyCash), and the order goes to the sign-in SDK's payment (OnTryPurchase). The
    /// SDK answers through OnGetBuyCashAnd: paid asks the server for the product.
    /// </summary>
    void OnShopInit(string postString, string responseString)
    {
        Packet_REQ_SHOP_INIT packet = UtilFunc.JsonDeserialize<Packet_REQ_SHOP_INIT>(postString);
        Result_REQ_SHOP_INIT result = ParseRecievePacket<Result_REQ_SHOP_INIT>(packet, responseString);
        if (result.ERROR != ErrorCodes.ERROR_NONE)
        {
            AlarmManager.instance.AlarmServerMessage(result.CMD, result);
            return;
        }

        saveShopCode = packet.shop_code ?? string.Empty;
        saveOrderNumber = result.poid ?? string.Empty;
        requestLateLevel = 0;

        OnTryPurchase(saveShopCode, result.order_number, result.tsicburl, result.pitemid, result.poid, result.product_id, result.cusinfo);
    }

    /// <summary>
    /// The server took a store receipt (SendShopCashBuy): the product is asked for with the order
    /// the receipt names (ShopGetBuyCash keeps asking while it is not delivered). The request was
    /// kept to be sent again: it is dropped once it succeeded; a failure offers to send it again.
    /// </summary>
    void OnShopBuyCash(string postString, string responseString)
    {
        PacketLockManager.instance.waitingServerTime = PacketLockManager.WaitingServerTimeDone;

        Packet_SHOP_BUY_CASH_GOOGLE packet = UtilFunc.JsonDeserialize<Packet_SHOP_BUY_CASH_GOOGLE>(postString);
        Result_SHOP_BUY_CASH_AND_CN result = ParseRecievePacket<Result_SHOP_BUY_CASH_AND_CN>(packet, responseString);
        if (result.ERROR != ErrorCodes.ERROR_NONE)
        {
            AlarmManager.instance.AlarmServerMessage(result.CMD, result, ResendOnAnswer(packet.CMD), false);
            return;
        }

        RemovePacketResend(packet.CMD);
        saveShopCode = packet.shop_code ?? string.Empty;
        saveOrderNumber = string.IsNullOrEmpty(result.poid) ? (packet.oid ?? string.Empty) : result.poid;
        requestLateLevel = 0;
        ShopGetBuyCash(saveShopCode, saveOrderNumber);
    }

    /// <summary>
    /// The delivery of a real cash purchase: the product is applied as a cash purchase, the store's
    /// order is finished and the windows hear of it. A purchase the server cannot give yet is
    /// asked for again a few seconds later, up to the times OnGetBuyCashAnd allows.
    /// </summary>
    void OnGetBuyCash(string postString, string responseString)
    {
        Packet_GET_BUY_CASH_AND_CN packet = UtilFunc.JsonDeserialize<Packet_GET_BUY_CASH_AND_CN>(postString);
        Result_GET_BUY_CASH_AND_CN result = ParseRecievePacket<Result_GET_BUY_CASH_AND_CN>(packet, responseString);
        if (result.ERROR != ErrorCodes.ERROR_NONE)
        {
            // The store may not have told the server yet: the purchase is asked for again a few
            // times (OnGetBuyCashAnd), and the error is told once that stops.
            bool isAskedAgain = requestLateLevel <= 5;
            OnGetBuyCashAnd("1");
            if (isAskedAgain == false)
            {
                AlarmManager.instance.AlarmServerMessage(result.CMD, result);
            }
            return;
        }

        OnGetBuyCashAnd("0");
        string shopCode = string.IsNullOrEmpty(result.shop_code) ? packet.shop_code : result.shop_code;
        OnUpdateShopBuy(shopCode, result, true, true);
        ApplyGoods(result, "상점");
        InAppPurchaseManager.instance.Consume(shopCode, true);
        saveShopCode = string.Empty;
        saveOrderNumber = string.Empty;

        EventGenerator.instance.UpdateShopBuyComplete(DataFunc.ConvertHexU32(shopCode), result);
    }

    /// <summary>
    /// The login's shop sale events (GET_MY_SHOP_EVENT_INFO): they replace the ones held, and the
    /// one running now becomes the current sale.
    /// </summary>
    void OnGetMyShopEventInfo(string postString, string responseString)
    {
        Packet_GET_MY_SHOP_EVENT_INFO packet = UtilFunc.JsonDeserialize<Packet_GET_MY_SHOP_EVENT_INFO>(postString);
        Result_GET_MY_SHOP_EVENT_INFO result = ParseRecievePacket<Result_GET_MY_SHOP_EVENT_INFO>(packet, responseString);
        if (result.ERROR != ErrorCodes.ERROR_NONE)
        {
            AlarmManager.instance.AlarmServerMessage(result.CMD, result);
            networkContentHelper.ProcessLogin();
            return;
        }

        ShopManager.instance.eventInfoList.Clear();
        if (result.shop_event_list != null)
        {
            ShopManager.instance.eventInfoList.AddRange(result.shop_event_list.FindAll(info => info != null));
        }
        ShopManager.instance.ProcessEventOpen();

        networkContentHelper.ProcessLogin();
    }

    /// <summary>
    /// How often the package popups popped up today on the server's count (the account may play
    /// on several devices): each popup's count of the day is at least the server's, and a popup
    /// the server ended pops up no more today.
    /// </summary>
    void OnGetMyPackageShopPopupInfoWhenLogin(string postString, string responseString)
    {
        Packet_GET_MY_SHOP_POPUP_INFO packet = UtilFunc.JsonDeserialize<Packet_GET_MY_SHOP_POPUP_INFO>(postString);
        Result_GET_MY_SHOP_POPUP_INFO result = ParseRecievePacket<Result_GET_MY_SHOP_POPUP_INFO>(packet, responseString);
        if (result.ERROR != ErrorCodes.ERROR_NONE)
        {
            AlarmManager.instance.AlarmServerMessage(result.CMD, result);
            networkContentHelper.ProcessLogin();
            return;
        }

        if (result.popup_list != null)
        {
            foreach (ShopPopupInfo popupInfo in result.popup_list)
            {
                if (popupInfo == null)
                    continue;

                PackageEventControl control = PackageEventControlManager.GetData(popupInfo.popup_code);
                PackageShopManager.PopupShowData showData = PackageShopManager.instance.GetPopupShowDataWithReset(control);
                if (showData == null)
                    continue;

                int serverCount = popupInfo.expired ? control.popupCountPerDay : popupInfo.show_count;
                if (showData.showCount < serverCount)
                {
                    showData.showCount = serverCount;
                }
            }
        }

        networkContentHelper.ProcessLogin();
    }

    /// <summary>
    /// The server took note that a package popup was shown. The popup has already opened, so a
    /// failure is only logged (the next login brings the server's count again).
    /// </summary>
    void OnSetMyPackageShopPopupInfo(string postString, string responseString)
    {
        Packet_SET_MY_SHOP_POPUP_INFO packet = UtilFunc.JsonDeserialize<Packet_SET_MY_SHOP_POPUP_INFO>(postString);
        ResultPacket result = ParseRecievePacket<ResultPacket>(packet, responseString);
        if (result.ERROR != ErrorCodes.ERROR_NONE)
        {
            Debug.LogWarning("SET_MY_SHOP_POPUP_INFO " + packet.popup_code + " not kept: " + result.ERROR);
        }
    }

    /// <summary>
    /// The reward of a level-up package taken: what it gave is applied and the packages received
    /// are known, so the package shows as taken.
    /// </summary>
    void OnLevelupPackageRewardResult(string postString, string responseString)
    {
        Packet_REQ_LEVELUP_BONUS packet = UtilFunc.JsonDeserialize<Packet_REQ_LEVELUP_BONUS>(postString);
        Result_REQ_LEVELUP_BONUS result = ParseRecievePacket<Result_REQ_LEVELUP_BONUS>(packet, responseString);
        if (result.ERROR != ErrorCodes.ERROR_NONE)
        {
            AlarmManager.instance.AlarmServerMessage(result.CMD, result);
            return;
        }

        ApplyLordInfo(result.lord_info);
        ApplyGoods(result, "레벨업 패키지");
        if (result.levelup_bonus != null)
        {
            foreach (int received in result.levelup_bonus)
            {
                LordUserManager.instance.lordUser.SetLevelupPackageRewardReceived(received);
            }
        }

        int shopId = DataFunc.ConvertHexU32(result.shop_code);
        EventGenerator.instance.UpdateShopBuyComplete(shopId, result);
    }

    /// <summary>
    /// The birth date of a minor was logged before a purchase. The request was kept to be sent
    /// again: it is dropped once it succeeded; a failure offers to send it again.
    /// </summary>
    void OnKidLogShopBirthDay(string postString, string responseString)
    {
        Packet_LOG_SHOP_BIRTHDAY packet = UtilFunc.JsonDeserialize<Packet_LOG_SHOP_BIRTHDAY>(postString);
        ResultPacket result = ParseRecievePacket<ResultPacket>(packet, responseString);
        if (result.ERROR != ErrorCodes.ERROR_NONE)
        {
            AlarmManager.instance.AlarmServerMessage(result.CMD, result, ResendOnAnswer(packet.CMD), false);
            return;
        }

        RemovePacketResend(packet.CMD);
    }

    /// <summary>
    /// The birth date of an adult was logged (CheckAgeLimit): the age check completes when it hears
    /// ConfirmAdultAge. The request was kept to be sent again: it is dropped once it succeeded; a
    /// failure offers to send it again.
    /// </summary>
    void OnAdultLogShopBirthDay(string postString, string responseString)
    {
        Packet_LOG_SHOP_BIRTHDAY packet = UtilFunc.JsonDeserialize<Packet_LOG_SHOP_BIRTHDAY>(postString);
        ResultPacket result = ParseRecievePacket<ResultPacket>(packet, responseString);
        if (result.ERROR != ErrorCodes.ERROR_NONE)
        {
            AlarmManager.instance.AlarmServerMessage(result.CMD, result, ResendOnAnswer(packet.CMD), false);
            return;
        }

        RemovePacketResend(packet.CMD);
        EventGenerator.instance.UpdateGameAgreement(GameAgreementEvent.ConfirmAdultAge);
    }

    /// <summary>
    /// An item used from the inventory (SendUseInvenItem): the item's stack left, what it gave and
    /// the lord's values are applied, and the windows that show the item hear of it.
    /// </summary>
    void OnUseInvenItem(string postString, string responseString)
    {
        Packet_USE_ITEM packet = UtilFunc.JsonDeserialize<Packet_USE_ITEM>(postString);
        Result_USE_ITEM result = ParseRecievePacket<Result_USE_ITEM>(packet, responseString);
        if (result.ERROR != ErrorCodes.ERROR_NONE)
        {
            AlarmManager.instance.AlarmServerMessage(result.CMD, result);
            return;
        }

        ApplyLordInfo(result.lord_info);
        ApplyGoods(result, "아이템 사용");

        ItemInfo usedItem = result.use_item;
        if (usedItem == null)
        {
            // A reply without the stack still names the item used.
            usedItem = new ItemInfo();
            usedItem.item_code = packet.item_code;
            InventoryItemData held = InventoryItemManager.instance.GetItem(DataFunc.ConvertHexU32(packet.item_code));
            usedItem.item_idx = held != null ? held.instanceId : -1;
            usedItem.item_count = held != null ? held.count : 0;
        }
        else
        {
            InventoryItemManager.instance.UpdateItem(usedItem);
            EventGenerator.instance.UpdateItem(DataFunc.ConvertHexU32(usedItem.item_code));
        }

        EventGenerator.instance.UpdateUseInvenItem(usedItem);
    }

    #endregion

    #region Achievements

    /// <summary>
    /// Replaces the achievements of the tabs isReplaced picks with those the server listed. An
    /// achievement whose reward was taken is not listed again; a completed one waits for its
    /// reward. AchievementManager keeps its lists to itself, so they are rebuilt through its public
    /// members: the achievements of the other tabs are kept, the manager is cleared (its points
    /// and flags put back) and every achievement is added again in code order.
    /// </summary>
    private static void ReplaceAchievements(Predicate<AchievementType> isReplaced, List<AchieveInfo> infos, int achievePoint)
    {
        AchievementManager manager = AchievementManager.instance;
        List<Achievement> kept = new List<Achievement>();
        foreach (AchievementType type in Enum.GetValues(typeof(AchievementType)))
        {
            if (isReplaced(type))
                continue;

            int count = manager.GetCount(type);
            for (int i = 0; i < count; i++)
            {
                kept.Add(manager.GetAchievementAt(type, i));
            }
        }

        int point = achievePoint >= 0 ? achievePoint : manager.achievementPoint;
        bool isDailyAchieveReset = manager.isDailyAchieveReset;
        bool isRequestedPermanentAccount = manager.isRequestedPermanentAccount;
        manager.Clear();
        manager.achievementPoint = point;
        manager.isDailyAchieveReset = isDailyAchieveReset;
        manager.isRequestedPermanentAccount = isRequestedPermanentAccount;

        foreach (Achievement achievement in kept)
        {
            if (achievement != null)
                AddAchievement(achievement.managedId, achievement.isRewardable, achievement.subjectedConditionCount);
        }

        if (infos == null)
            return;

        foreach (AchieveInfo info in infos)
        {
            if (info == null || info.is_reward || string.IsNullOrEmpty(info.acv_code))
                continue;

            AddAchievement(DataFunc.ConvertHexU32(info.acv_code), info.is_complete, info.acv_count);
        }
    }

    /// <summary>
    /// Drops the achievements whose reward was just taken (by their hex codes).
    /// </summary>
    private static void RemoveRewardedAchievements(List<string> acvCodes, int achievePoint)
    {
        HashSet<int> rewarded = new HashSet<int>();
        if (acvCodes != null)
        {
            foreach (string code in acvCodes)
            {
                if (string.IsNullOrEmpty(code) == false)
                    rewarded.Add(DataFunc.ConvertHexU32(code));
            }
        }

        // Every tab is rebuilt; only the achievements rewarded are left out.
        List<AchieveInfo> remaining = new List<AchieveInfo>();
        foreach (AchievementType type in Enum.GetValues(typeof(AchievementType)))
        {
            int count = AchievementManager.instance.GetCount(type);
            for (int i = 0; i < count; i++)
            {
                Achievement achievement = AchievementManager.instance.GetAchievementAt(type, i);
                if (achievement == null || rewarded.Contains(achievement.managedId))
                    continue;

                AchieveInfo info = new AchieveInfo();
                info.acv_code = achievement.managedId.ToString("X6");
                info.acv_count = achievement.subjectedConditionCount;
                info.is_complete = achievement.isRewardable;
                remaining.Add(info);
            }
        }
        ReplaceAchievements(type => true, remaining, achievePoint);
    }

    private static void AddAchievement(int managedId, bool isRewardable, int count)
    {
        Achievement achievement = AchievementManager.instance.SetAchievementToSubjected(managedId);
        if (achievement == null)
            return;

        achievement.isRewardable = isRewardable;
        achievement.UpdateSubjectedConditionCount(count);
    }

    private static bool IsPermanentTab(AchievementType type)
    {
        return type != AchievementType.daily && type != AchievementType.normal;
    }

    /// <summary>
    /// The tabs a permanent list of acv_tap covers: the login's list (normal) covers every
    /// permanent tab, any other only its own.
    /// </summary>
    private static Predicate<AchievementType> GetPermanentTabs(int acvTap)
    {
        if (acvTap == (int)AchievementType.normal)
            return IsPermanentTab;

        return type => (int)type == acvTap;
    }

    /// <summary>
    /// The login's daily achievements after the server's daily update: they replace the daily tab.
    /// </summary>
    void OnUpdateDailyAchievementsWhenLogin(string postString, string responseString)
    {
        Packet_UPDATE_ACHIEVE_DAILY_LIST packet = UtilFunc.JsonDeserialize<Packet_UPDATE_ACHIEVE_DAILY_LIST>(postString);
        Result_UPDATE_ACHIEVE_DAILY_LIST result = ParseRecievePacket<Result_UPDATE_ACHIEVE_DAILY_LIST>(packet, responseString);
        if (result.ERROR != ErrorCodes.ERROR_NONE)
        {
            AlarmManager.instance.AlarmServerMessage(result.CMD, result);
            networkContentHelper.ProcessLogin();
            return;
        }

        ReplaceAchievements(type => type == AchievementType.daily, result.daily_list, result.achieve_point);
        AchievementManager.instance.isDailyAchieveReset = false;
        networkContentHelper.ProcessLogin();
    }

    /// <summary>
    /// The login's permanent achievements (every permanent tab).
    /// </summary>
    void OnUpdatePermanentAchievementsWhenLogin(string postString, string responseString)
    {
        Packet_GET_ACHIEVE_PERMANENT_LIST packet = UtilFunc.JsonDeserialize<Packet_GET_ACHIEVE_PERMANENT_LIST>(postString);
        Result_GET_ACHIEVE_PERMANENT_LIST result = ParseRecievePacket<Result_GET_ACHIEVE_PERMANENT_LIST>(packet, responseString);
        if (result.ERROR != ErrorCodes.ERROR_NONE)
        {
            AlarmManager.instance.AlarmServerMessage(result.CMD, result);
            networkContentHelper.ProcessLogin();
            return;
        }

        ReplaceAchievements(GetPermanentTabs(packet.acv_tap), result.permanent_list, result.achieve_point);
        networkContentHelper.ProcessLogin();
    }

    /// <summary>
    /// The daily tab asked for by the achievement window.
    /// </summary>
    void OnGetDailyAchievements(string postString, string responseString)
    {
        PacketLockManager.instance.waitingServerTime = PacketLockManager.WaitingServerTimeDone;

        Packet_GET_ACHIEVE_DAILY_LIST packet = UtilFunc.JsonDeserialize<Packet_GET_ACHIEVE_DAILY_LIST>(postString);
        Result_GET_ACHIEVE_DAILY_LIST result = ParseRecievePacket<Result_GET_ACHIEVE_DAILY_LIST>(packet, responseString);
        if (result.ERROR != ErrorCodes.ERROR_NONE)
        {
            AlarmManager.instance.AlarmServerMessage(result.CMD, result);
            EventGenerator.instance.UpdateAchievementNetwork(AchievementNetworkEventType.GetAchievementsFailed, result.ERROR);
            return;
        }

        ReplaceAchievements(type => type == AchievementType.daily, result.daily_list, result.achieve_point);
        EventGenerator.instance.UpdateAchievementNetwork(AchievementNetworkEventType.GetAchievementsSucceed, ErrorCodes.SUCCESS);
    }

    /// <summary>
    /// A permanent tab asked for by the achievement window.
    /// </summary>
    void OnGetPermanentAchievements(string postString, string responseString)
    {
        PacketLockManager.instance.waitingServerTime = PacketLockManager.WaitingServerTimeDone;

        Packet_GET_ACHIEVE_PERMANENT_LIST packet = UtilFunc.JsonDeserialize<Packet_GET_ACHIEVE_PERMANENT_LIST>(postString);
        Result_GET_ACHIEVE_PERMANENT_LIST result = ParseRecievePacket<Result_GET_ACHIEVE_PERMANENT_LIST>(packet, responseString);
        if (result.ERROR != ErrorCodes.ERROR_NONE)
        {
            AlarmManager.instance.AlarmServerMessage(result.CMD, result);
            EventGenerator.instance.UpdateAchievementNetwork(AchievementNetworkEventType.GetAchievementsFailed, result.ERROR);
            return;
        }

        ReplaceAchievements(GetPermanentTabs(packet.acv_tap), result.permanent_list, result.achieve_point);
        EventGenerator.instance.UpdateAchievementNetwork(AchievementNetworkEventType.GetAchievementsSucceed, ErrorCodes.SUCCESS);
    }

    /// <summary>
    /// Every tab, as the achievement window asks for them when it opens: the daily list and, in the
    /// same reply, the permanent one.
    /// </summary>
    void OnGetAllAchievements(string postString, string responseString)
    {
        PacketLockManager.instance.waitingServerTime = PacketLockManager.WaitingServerTimeDone;

        Packet_GET_ACHIEVE_DAILY_LIST packet = UtilFunc.JsonDeserialize<Packet_GET_ACHIEVE_DAILY_LIST>(postString);
        Result_GET_ACHIEVE_DAILY_LIST result = ParseRecievePacket<Result_GET_ACHIEVE_DAILY_LIST>(packet, responseString);
        if (result.ERROR != ErrorCodes.ERROR_NONE)
        {
            AlarmManager.instance.AlarmServerMessage(result.CMD, result);
            EventGenerator.instance.UpdateAchievementNetwork(AchievementNetworkEventType.GetAchievementsFailed, result.ERROR);
            return;
        }

        ReplaceAchievements(type => type == AchievementType.daily, result.daily_list, result.achieve_point);
        // A reply without the permanent list leaves the permanent tabs as the login loaded them.
        if (result.permanent_list != null)
        {
            ReplaceAchievements(IsPermanentTab, result.permanent_list, result.achieve_point);
        }
        EventGenerator.instance.UpdateAchievementNetwork(AchievementNetworkEventType.GetAchievementsSucceed, ErrorCodes.SUCCESS);
    }

    /// <summary>
    /// The daily achievements after a daily reset the server reported (the achievement window asks
    /// for it instead of the whole list): the reset is done and the daily tab replaced.
    /// </summary>
    void OnUpdateDailyAchievements(string postString, string responseString)
    {
        Packet_UPDATE_ACHIEVE_DAILY_LIST packet = UtilFunc.JsonDeserialize<Packet_UPDATE_ACHIEVE_DAILY_LIST>(postString);
        Result_UPDATE_ACHIEVE_DAILY_LIST result = ParseRecievePacket<Result_UPDATE_ACHIEVE_DAILY_LIST>(packet, responseString);
        if (result.ERROR != ErrorCodes.ERROR_NONE)
        {
            AlarmManager.instance.AlarmServerMessage(result.CMD, result);
            EventGenerator.instance.UpdateAchievementNetwork(AchievementNetworkEventType.GetAchievementsFailed, result.ERROR);
            return;
        }

        AchievementManager.instance.isDailyAchieveReset = false;
        ReplaceAchievements(type => type == AchievementType.daily, result.daily_list, result.achieve_point);
        EventGenerator.instance.UpdateAchievementNetwork(AchievementNetworkEventType.GetAchievementsSucceed, ErrorCodes.SUCCESS);
    }

    /// <summary>
    /// The reward of one achievement taken: what it gave is applied, the achievement leaves its
    /// tab, and the windows hear of it (the achievement window shows the reward popup).
    /// </summary>
    void OnReqAchievementReward(string postString, string responseString)
    {
        Packet_REQ_REWARD_ACHIEVE packet = UtilFunc.JsonDeserialize<Packet_REQ_REWARD_ACHIEVE>(postString);
        Result_REQ_REWARD_ACHIEVE result = ParseRecievePacket<Result_REQ_REWARD_ACHIEVE>(packet, responseString);
        if (result.ERROR != ErrorCodes.ERROR_NONE)
        {
            AlarmManager.instance.AlarmServerMessage(result.CMD, result);
            EventGenerator.instance.UpdateAchievementNetwork(AchievementNetworkEventType.GetAchievementRewardFailed, result.ERROR);
            return;
        }

        int previousCash = LordUserManager.instance.lordUser.cash;
        ApplyLordInfo(result.lord_info, true);
        if (result.lord_info != null && previousCash >= 0 && LordUserManager.instance.lordUser.cash > previousCash)
        {
            GameStatistics.instance.Cash("업적 보상", LordUserManager.instance.lordUser.cash - previousCash);
        }
        ApplyGoods(result, "업적 보상");

        RemoveRewardedAchievements(new List<string> { packet.acv_code }, result.achieve_point);
        ApplyAchievements(result.daily_achieve_arr, result.is_daily_reset, result.permanent_achieve_arr,
            result.activate_event_achieve, result.activate_process_achieve, result.reward_info);

        if (result.game_reward != null && result.game_reward.Count > 0)
        {
            EventGenerator.instance.UpdateMenuNotify(MenuNotifyType.MailNewRewardGet, true);
        }

        EventGenerator.instance.UpdateAchievementReward(DataFunc.ConvertHexU32(packet.acv_code));
        EventGenerator.instance.UpdateAchievementNetwork(AchievementNetworkEventType.GetAchievementRewardSucceeded, ErrorCodes.SUCCESS);
    }

    /// <summary>
    /// The rewards of several achievements taken at once (the achievement window's all button):
    /// what they gave is applied, they leave their tabs, and the rewards show in the all-reward
    /// window; those sent by mail raise the mail mark.
    /// </summary>
    void OnReqAchievementAllReward(string postString, string responseString)
    {
        Packet_REQ_REWARD_ACHIEVE_ALL packet = UtilFunc.JsonDeserialize<Packet_REQ_REWARD_ACHIEVE_ALL>(postString);
        Result_REQ_REWARD_ACHIEVE_ALL result = ParseRecievePacket<Result_REQ_REWARD_ACHIEVE_ALL>(packet, responseString);
        if (result.ERROR != ErrorCodes.ERROR_NONE)
        {
            AlarmManager.instance.AlarmServerMessage(result.CMD, result);
            EventGenerator.instance.UpdateAchievementNetwork(AchievementNetworkEventType.GetAchievementRewardFailed, result.ERROR);
            return;
        }

        ApplyLordInfo(result.lord_info, true);
        if (result.items != null)
        {
            foreach (ItemInfo item in result.items)
            {
                if (item == null)
                    continue;

                InventoryItemManager.instance.UpdateItem(item);
                EventGenerator.instance.UpdateItem(DataFunc.ConvertHexU32(item.item_code));
            }
        }
        if (result.genes != null)
        {
            foreach (GeneInfo gene in result.genes)
            {
                if (gene != null)
                    GeneDataManager.instance.UpdateGene(gene);
            }
        }
        if (result.reward_monsters != null)
        {
            foreach (MonsterInfo info in result.reward_monsters)
            {
                if (info == null)
                    continue;

                InventoryMonsterData monster = new InventoryMonsterData(info);
                InventoryMonsterManager.instance.AddItem(monster);
                InventoryMonsterManager.instance.SaveNewCreatureOptain(monster.instanceId);
                GameStatistics.instance.OptainMonster("업적 보상", info);
            }
        }
        if (result.reward_equipments != null)
        {
            foreach (EquipmentInfo info in result.reward_equipments)
            {
                if (info == null)
                    continue;

                InventoryEquipmentData equipment = new InventoryEquipmentData(info);
                InventoryEquipmentManager.instance.AddItem(equipment);
                InventoryEquipmentManager.instance.SaveNewEquipmentOptain(equipment.instanceId);
                GameStatistics.instance.OptainEquipment("업적 보상", info);
            }
        }

        List<string> rewardedCodes = packet.acv_code_list ?? new List<string>();
        RemoveRewardedAchievements(rewardedCodes, result.achieve_point);

        if (result.game_reward != null && result.game_reward.Count > 0)
        {
            EventGenerator.instance.UpdateMenuNotify(MenuNotifyType.MailNewRewardGet, true);
        }

        EventGenerator.instance.UpdateAchievementNetwork(AchievementNetworkEventType.GetAchievementRewardSucceeded, ErrorCodes.SUCCESS);

        if (result.view_list != null)
        {
            AchievementAllRewardGUI rewardWindow = GUIManager.instance.OpenAndReturnWindow(WindowType.AchievementAllReward) as AchievementAllRewardGUI;
            if (rewardWindow != null)
            {
                rewardWindow.SetRewardList(rewardedCodes, result);
            }
        }
    }

    /// <summary>
    /// The permanent achievement of a registered account, asked for once a login: the reply names
    /// it completed when it is.
    /// </summary>
    void OnReqAchievePermanentAccount(string postString, string responseString)
    {
        Packet_REQ_ACHIEVE_PERMANENT_ACCOUNT packet = UtilFunc.JsonDeserialize<Packet_REQ_ACHIEVE_PERMANENT_ACCOUNT>(postString);
        Result_REQ_ACHIEVE_PERMANENT_ACCOUNT result = ParseRecievePacket<Result_REQ_ACHIEVE_PERMANENT_ACCOUNT>(packet, responseString);
        if (result.ERROR != ErrorCodes.ERROR_NONE)
        {
            // The next login asks again.
            AchievementManager.instance.isRequestedPermanentAccount = false;
            AlarmManager.instance.AlarmServerMessage(result.CMD, result);
            return;
        }

        ApplyAchievements(null, false, result.permanent_achieve_arr, result.activate_event_achieve, result.activate_process_achieve, result.reward_info);
    }

    /// <summary>
    /// The login's schedule of event achievements (asked for with the version held): the version
    /// and the active event achievements are kept.
    /// </summary>
    void OnAchieveEventData(string postString, string responseString)
    {
        PacketLockManager.instance.waitingServerTime = PacketLockManager.WaitingServerTimeDone;

        Packet_GET_ACHIEVENT_SCHEDULE packet = UtilFunc.JsonDeserialize<Packet_GET_ACHIEVENT_SCHEDULE>(postString);
        Result_GET_ACHIEVENT_SCHEDULE result = ParseRecievePacket<Result_GET_ACHIEVENT_SCHEDULE>(packet, responseString);
        if (result.ERROR != ErrorCodes.ERROR_NONE)
        {
            AlarmManager.instance.AlarmServerMessage(result.CMD, result);
            networkContentHelper.ProcessLogin();
            return;
        }

        if (result.achieve_time_idx >= 0)
        {
            AchievementEventManager.instance.event_time_idx = result.achieve_time_idx;
        }
        // The login's lists raise no menu mark of their own.
        AchievementEventManager.instance.UpdateAchievementEventList(result.activate_event_achieve, true, false);
        AchievementEventManager.instance.UpdateAchievementEventList(result.activate_process_achieve, false, false);
        AchievementEventManager.instance.UpdateAchievementEventRewardInfo(result.reward_info);

        networkContentHelper.ProcessLogin();
    }

    #endregion

    #region Attendance missions

    /// <summary>
    /// The login's attendance missions (event achievements) and their reward entries.
    /// </summary>
    void OnGetAttendanceMissionList(string postString, string responseString)
    {
        Packet_REQ_ACHIEVE_EVENT_LIST packet = UtilFunc.JsonDeserialize<Packet_REQ_ACHIEVE_EVENT_LIST>(postString);
        Result_REQ_ACHIEVE_EVENT_LIST result = ParseRecievePacket<Result_REQ_ACHIEVE_EVENT_LIST>(packet, responseString);
        if (result.ERROR != ErrorCodes.ERROR_NONE)
        {
            AlarmManager.instance.AlarmServerMessage(result.CMD, result);
            networkContentHelper.ProcessLogin();
            return;
        }

        AchievementEventManager.instance.UpdateAchievementEventList(result.activate_event_achieve, true, false);
        AchievementEventManager.instance.UpdateAchievementEventList(result.activate_process_achieve, false, false);
        AchievementEventManager.instance.UpdateAchievementEventRewardInfo(result.reward_infos);

        networkContentHelper.ProcessLogin();
    }

    /// <summary>
    /// The reward of an attendance mission taken: the missions and reward entries after it are
    /// kept, and the reward, sent by mail, raises the mail mark.
    /// </summary>
    void OnGetAttendanceMissionReward(string postString, string responseString)
    {
        Packet_REQ_ACHIEVE_EVENT_REWARD packet = UtilFunc.JsonDeserialize<Packet_REQ_ACHIEVE_EVENT_REWARD>(postString);
        Result_REQ_ACHIEVE_EVENT_REWARD result = ParseRecievePacket<Result_REQ_ACHIEVE_EVENT_REWARD>(packet, responseString);
        if (result.ERROR != ErrorCodes.ERROR_NONE)
        {
            AlarmManager.instance.AlarmServerMessage(result.CMD, result);
            return;
        }

        AchievementEventManager.instance.UpdateAchievementEventList(result.activate_event_achieve, true);
        AchievementEventManager.instance.UpdateAchievementEventList(result.activate_process_achieve, false);
        AchievementEventManager.instance.UpdateAchievementEventRewardInfo(result.reward_info);

        EventGenerator.instance.UpdateMenuNotify(MenuNotifyType.MailNewRewardGet, true);
        // Every mission of the event rewarded: its final reward waits.
        if (result.is_complet_reward)
        {
            EventGenerator.instance.UpdateMenuNotify(MenuNotifyType.ShowNewAchieve, true);
        }
    }

    /// <summary>
    /// The final reward of the attendance missions taken (the reward chosen): the missions and
    /// reward entries after it are kept, and the reward, sent by mail, raises the mail mark.
    /// </summary>
    void OnGetAttendanceMissionRewardFinal(string postString, string responseString)
    {
        Packet_REQ_ACHIEVE_EVENT_REWARD_FINAL packet = UtilFunc.JsonDeserialize<Packet_REQ_ACHIEVE_EVENT_REWARD_FINAL>(postString);
        Result_REQ_ACHIEVE_EVENT_REWARD_FINAL result = ParseRecievePacket<Result_REQ_ACHIEVE_EVENT_REWARD_FINAL>(packet, responseString);
        if (result.ERROR != ErrorCodes.ERROR_NONE)
        {
            AlarmManager.instance.AlarmServerMessage(result.CMD, result);
            return;
        }

        AchievementEventManager.instance.UpdateAchievementEventList(result.activate_event_achieve, true);
        AchievementEventManager.instance.UpdateAchievementEventRewardInfo(result.reward_infos);
        EventGenerator.instance.UpdateMenuNotify(MenuNotifyType.MailNewRewardGet, true);
    }

    #endregion

    #region Presets

    /// <summary>
    /// Equipment and runes moved by applying a preset: each piece goes off the hero that wore it
    /// and onto the hero the reply names (none for a piece taken off), and the inventories hear
    /// of the heroes changed.
    /// </summary>
    private static void ApplyWornEquipments(List<EquipmentInfo> equipments, List<RuneInfo> runes)
    {
        if (equipments != null && equipments.Count > 0)
        {
            List<long> equipIds = new List<long>();
            List<long> creatureIds = new List<long>();
            foreach (EquipmentInfo info in equipments)
            {
                if (info == null)
                    continue;

                InventoryEquipmentData held = InventoryEquipmentManager.instance.GetItem(info.equip_idx);
                if (held != null && held.creatureInstanceID != info.crs_idx && held.isWeared())
                {
                    InventoryCreatureData previousOwner = InventoryCreatureManager.instance.GetItem(held.creatureInstanceID);
                    if (previousOwner != null)
                        previousOwner.UnSetEquipment(held.instanceId);
                    if (creatureIds.Contains(held.creatureInstanceID) == false)
                        creatureIds.Add(held.creatureInstanceID);
                }

                InventoryEquipmentData equipment = InventoryEquipmentManager.instance.UpdateItem(info);
                InventoryCreatureData owner = InventoryCreatureManager.instance.GetItem(info.crs_idx);
                if (owner != null)
                {
                    owner.SetEquipment(equipment.instanceId);
                    owner.UpdateModel();
                }
                equipIds.Add(equipment.instanceId);
                if (creatureIds.Contains(info.crs_idx) == false)
                    creatureIds.Add(info.crs_idx);
            }
            EventGenerator.instance.UpdateMultipleEquipInventory(MultipleEquipInventoryEventType.SetEquipments, equipIds, true, creatureIds);
        }

        if (runes != null && runes.Count > 0)
        {
            List<long> runeIds = new List<long>();
            List<long> creatureIds = new List<long>();
            foreach (RuneInfo info in runes)
            {
                if (info == null)
                    continue;

                InventoryRuneData held = InventoryRuneManager.instance.GetItem(info.rune_idx);
                if (held != null && held.creatureInstanceID != info.crs_idx && held.isWeared())
                {
                    InventoryCreatureData previousOwner = InventoryCreatureManager.instance.GetItem(held.creatureInstanceID);
                    if (previousOwner != null)
                        previousOwner.UnSetRune(held.instanceId);
                    if (creatureIds.Contains(held.creatureInstanceID) == false)
                        creatureIds.Add(held.creatureInstanceID);
                }

                InventoryRuneData rune = InventoryRuneManager.instance.UpdateItem(info);
                InventoryCreatureData owner = InventoryCreatureManager.instance.GetItem(info.crs_idx);
                if (owner != null)
                {
                    owner.SetRune(rune.instanceId);
                    owner.UpdateModel();
                }
                runeIds.Add(rune.instanceId);
                if (creatureIds.Contains(info.crs_idx) == false)
                    creatureIds.Add(info.crs_idx);
            }
            EventGenerator.instance.UpdateMultipleRuneInventory(MultipleRuneInventoryEventType.SetRunes, runeIds, true, creatureIds);
        }
    }

    /// <summary>
    /// The login's team presets. The presets themselves are kept by the server and the preset
    /// windows ask for them; the login only checks that they could be read.
    /// </summary>
    void OnGetPresetInfo(string postString, string responseString)
    {
        PacketLockManager.instance.waitingServerTime = PacketLockManager.WaitingServerTimeDone;

        Packet_GET_PRESET_INFO packet = UtilFunc.JsonDeserialize<Packet_GET_PRESET_INFO>(postString);
        Result_GET_PRESET_INFO result = ParseRecievePacket<Result_GET_PRESET_INFO>(packet, responseString);
        if (result.ERROR != ErrorCodes.ERROR_NONE)
        {
            AlarmManager.instance.AlarmServerMessage(result.CMD, result);
        }

        networkContentHelper.ProcessLogin();
    }

    /// <summary>
    /// The login's world boss team presets, read as the team presets are.
    /// </summary>
    void OnGetWorldBossPresetInfo(string postString, string responseString)
    {
        PacketLockManager.instance.waitingServerTime = PacketLockManager.WaitingServerTimeDone;

        Packet_WORLDBOSS_PRESET_INFO_GET packet = UtilFunc.JsonDeserialize<Packet_WORLDBOSS_PRESET_INFO_GET>(postString);
        Result_WORLDBOSS_PRESET_INFO_GET result = ParseRecievePacket<Result_WORLDBOSS_PRESET_INFO_GET>(packet, responseString);
        if (result.ERROR != ErrorCodes.ERROR_NONE)
        {
            AlarmManager.instance.AlarmServerMessage(result.CMD, result);
        }

        networkContentHelper.ProcessLogin();
    }

    /// <summary>
    /// A reply whose only effect is its error: a failure is told.
    /// </summary>
    void TellError(string postString, string responseString)
    {
        PacketCmd packet = UtilFunc.JsonDeserialize<PacketCmd>(postString);
        ResultPacket result = ParseRecievePacket<ResultPacket>(packet, responseString);
        if (result.ERROR != ErrorCodes.ERROR_NONE)
        {
            AlarmManager.instance.AlarmServerMessage(result.CMD, result);
        }
    }

    /// <summary>
    /// A team preset saved; a failure is told.
    /// </summary>
    void OnSetPresetInfo(string postString, string responseString)
    {
        TellError(postString, responseString);
    }

    /// <summary>
    /// A team preset renamed; a failure is told.
    /// </summary>
    void OnSetPresetName(string postString, string responseString)
    {
        TellError(postString, responseString);
    }

    /// <summary>
    /// A world boss team preset saved; a failure is told.
    /// </summary>
    void OnSetWorldBossPresetInfo(string postString, string responseString)
    {
        TellError(postString, responseString);
    }

    /// <summary>
    /// A world boss team preset renamed; a failure is told.
    /// </summary>
    void OnSetWorldBossPresetName(string postString, string responseString)
    {
        TellError(postString, responseString);
    }

    /// <summary>
    /// A preset applied to an attack team: its heroes fill the team's slots, the equipment and
    /// runes it names move to them, and the team windows hear of it.
    /// </summary>
    void OnApplyPresetInfo(string postString, string responseString)
    {
        Packet_APPLY_PRESET_INFO packet = UtilFunc.JsonDeserialize<Packet_APPLY_PRESET_INFO>(postString);
        Result_APPLY_PRESET_INFO result = ParseRecievePacket<Result_APPLY_PRESET_INFO>(packet, responseString);
        if (result.ERROR != ErrorCodes.ERROR_NONE)
        {
            AlarmManager.instance.AlarmServerMessage(result.CMD, result);
            return;
        }

        ApplyWornEquipments(result.equipments, result.runes);

        int teamIndex = packet.attack_team_slot_no;
        if (result.attack_team != null && teamIndex >= 0 && teamIndex < AttackTeamManager.instance.teamCount)
        {
            for (int pos = 0; pos < AttackTeamManager.instance.maxTeamMemberCount; pos++)
            {
                long instanceId = pos < result.attack_team.Length ? result.attack_team[pos] : Global.INVALID_VALUE;
                AttackTeamManager.instance.SetMember(teamIndex, pos, instanceId);
            }
        }

        EventGenerator.instance.UpdateAttackTeam();
    }

    /// <summary>
    /// A preset applied to the PVP attack team: the team the server registered, the equipment and
    /// runes moved, and the matching combat power of the new team.
    /// </summary>
    void OnApplyPresetInfoPVP(string postString, string responseString)
    {
        Packet_APPLY_PRESET_INFO_PVP packet = UtilFunc.JsonDeserialize<Packet_APPLY_PRESET_INFO_PVP>(postString);
        Result_APPLY_PRESET_INFO_PVP result = ParseRecievePacket<Result_APPLY_PRESET_INFO_PVP>(packet, responseString);
        if (result.ERROR != ErrorCodes.ERROR_NONE)
        {
            EventGenerator.instance.UpdatePVPNetwork(PVPNetworkEventType.RegisterPVPTeamFailed, result.ERROR);
            AlarmManager.instance.AlarmServerMessage(result.CMD, result);
            return;
        }

        ApplyWornEquipments(result.equipments, result.runes);
        if (result.pvp_attack_teams != null)
        {
            PVPManager.instance.SetMyPVPTeam(result.pvp_attack_teams);
        }
        PVPManager.instance.SetDimensionBreakMatchingCP(PVPManager.instance.myPVPTeam.GetTeamCP());
        EventGenerator.instance.UpdatePVPNetwork(PVPNetworkEventType.RegisterPVPTeamSucceeded, ErrorCodes.SUCCESS);
    }

    /// <summary>
    /// A preset applied to the PVP defence team: the team and the equipment saved with each member,
    /// as after registering the defence team.
    /// </summary>
    void OnApplyPresetInfoPVPDefense(string postString, string responseString)
    {
        Packet_APPLY_PRESET_INFO_PVP_DEFENSE packet = UtilFunc.JsonDeserialize<Packet_APPLY_PRESET_INFO_PVP_DEFENSE>(postString);
        Result_APPLY_PRESET_INFO_PVP_DEFENSE result = ParseRecievePacket<Result_APPLY_PRESET_INFO_PVP_DEFENSE>(packet, responseString);
        if (result.ERROR != ErrorCodes.ERROR_NONE)
        {
            EventGenerator.instance.UpdatePVPNetwork(PVPNetworkEventType.RegisterPVPDefenseTeamFailed, result.ERROR);
            AlarmManager.instance.AlarmServerMessage(result.CMD, result);
            return;
        }

        ApplyWornEquipments(result.equipments, result.runes);
        if (result.pvp_defense_teams != null)
        {
            // The defence team is whole again: it has lost no equipment.
            ES2.Save(false, Global.tagPVPDefenseTeamLostEquipment);
            PVPManager.instance.SetMyPVPDefenseTeam(result.pvp_defense_teams, result.pvp_defense_team_decks);
        }
        EventGenerator.instance.UpdatePVPNetwork(PVPNetworkEventType.RegisterPVPDefenseTeamSucceeded, ErrorCodes.SUCCESS);
    }

    /// <summary>
    /// A preset applied to the world boss raid team: the team the server sent and the equipment
    /// and runes moved.
    /// </summary>
    void OnApplyWorldBossPresetInfo(string postString, string responseString)
    {
        Packet_WORLDBOSS_PRESET_INFO_APPLY packet = UtilFunc.JsonDeserialize<Packet_WORLDBOSS_PRESET_INFO_APPLY>(postString);
        Result_WORLDBOSS_PRESET_INFO_APPLY result = ParseRecievePacket<Result_WORLDBOSS_PRESET_INFO_APPLY>(packet, responseString);
        if (result.ERROR != ErrorCodes.ERROR_NONE)
        {
            WorldBossRaidManager.instance.HandlingWorldBossErrorCode(result, WorldBossEvent.WorldBossSetTeamFailedEvent);
            return;
        }

        ApplyWornEquipments(result.equipments, result.runes);
        if (result.attack_team != null)
        {
            WorldBossRaidManager.instance.myTeam.SetMembers(result.attack_team);
        }
        EventGenerator.instance.UpdateWorldBossRaid(WorldBossEvent.WorldBossSetTeamSucceededEvent);
    }

    #endregion

    #region Defense dungeon and sweep

    /// <summary>
    /// The first start of a defense dungeon: as any dungeon start, the key and the recommended
    /// mercenaries are kept and the second start is sent for the defense dungeon.
    /// </summary>
    void OnDefenseStartGame(string postString, string responseString)
    {
        Packet_REQ_START_GAME_DEFENCE packet = UtilFunc.JsonDeserialize<Packet_REQ_START_GAME_DEFENCE>(postString);
        Result_REQ_START_GAME_DEFENCE result = ParseRecievePacket<Result_REQ_START_GAME_DEFENCE>(packet, responseString);
        if (result.ERROR != ErrorCodes.ERROR_NONE)
        {
            // The key is cleared so that a stale one is not sent with the next attempt.
            LordUserManager.instance.lordUser.dungeonKey = 0;
            RepeatPlayManager.instance.StopRepeat(RepeatPlayStopReason.ServerResponse);
            AlarmManager.instance.AlarmServerMessage(result.CMD, result);
            return;
        }

        RemovePacketResend(packet.CMD);
        OnStartGameWithFriend(packet, result);
    }

    /// <summary>
    /// The second start of a defense dungeon: stamina, the mercenary hired and the start reward are
    /// applied as for any dungeon, and the dungeon windows hand over to the battle.
    /// </summary>
    void OnDefenseStartGame2nd(string postString, string responseString)
    {
        Packet_REQ_START_GAME_DEFENCE_2ND packet = UtilFunc.JsonDeserialize<Packet_REQ_START_GAME_DEFENCE_2ND>(postString);
        Result_REQ_START_GAME_DEFENCE_2ND result = ParseRecievePacket<Result_REQ_START_GAME_DEFENCE_2ND>(packet, responseString);
        if (result.ERROR != ErrorCodes.ERROR_NONE)
        {
            DungeonData curDungeon = DungeonManager.instance.curDungeon;
            if (curDungeon != null && GameRule.instance.IsScenarioDungeonType((DungeonType)curDungeon.dgType))
            {
                LordUserManager.instance.lordUser.dungeonKey = 0;
            }

            RepeatPlayManager.instance.StopRepeat(RepeatPlayStopReason.ServerResponse);
            AlarmManager.instance.AlarmServerMessage(result.CMD, result);
            return;
        }

        RemovePacketResend(packet.CMD);
        GuildRaidManager.instance.isPracticeMode = false;
        OnStartGame2ndWithFriend(packet, result);
    }

    /// <summary>
    /// A wave of the defense dungeon reported: the key of the next wave and the lord's values the
    /// wave left are kept, and the wave's request, saved for a resend, is dropped. A request that
    /// did not reach the server offers to send it again (FallbackSendDefenseWaveGame).
    /// </summary>
    void OnDefenseWaveGame(string postString, string responseString)
    {
        Packet_REQ_WAVE_GAME_DEFENCE packet = UtilFunc.JsonDeserialize<Packet_REQ_WAVE_GAME_DEFENCE>(postString);
        Result_REQ_WAVE_GAME_DEFENCE result = ParseRecievePacket<Result_REQ_WAVE_GAME_DEFENCE>(packet, responseString);
        if (result.ERROR == ErrorCodes.ERROR_NOT_CONNECTED_NETWORK)
        {
            AlarmManager.instance.AlarmServerMessage(result.CMD, result, FallbackSendDefenseWaveGame, false);
            return;
        }

        ES2.Delete(Global.tagSave);
        if (result.ERROR != ErrorCodes.ERROR_NONE)
        {
            AlarmManager.instance.AlarmServerMessage(result.CMD, result);
            return;
        }

        if (result.dungeon_key > 0)
        {
            LordUserManager.instance.lordUser.dungeonKey = result.dungeon_key;
        }
        ApplyLordInfo(result.lord_info);
        ApplyAchievements(result.daily_achieve_arr, result.is_daily_reset, result.permanent_achieve_arr,
            result.activate_event_achieve, result.activate_process_achieve, result.reward_info);
    }

    /// <summary>
    /// The result of a defense dungeon, kept as every dungeon result is and applied at once when
    /// the game over window already waits for it (ExcuteDefenseDungeonResult). The run's save and
    /// snapshot are dropped unless the request did not reach the server.
    /// </summary>
    void OnDefenseGameResult(string postString, string responseString)
    {
        Packet_REQ_RESULT_GAME_DEFENCE packet = UtilFunc.JsonDeserialize<Packet_REQ_RESULT_GAME_DEFENCE>(postString);
        Result_GAME_RESULT result = ParseRecievePacket<Result_GAME_RESULT>(packet, responseString);
        KeepDungeonResult(postString, responseString, result.ERROR != ErrorCodes.ERROR_NOT_CONNECTED_NETWORK, ExcuteDefenseDungeonResult);
    }

    /// <summary>
    /// Applies the defense result kept (dungeonPostString/dungeonResponseString), as
    /// ExcuteDungeonResult does for a dungeon: a result that did not reach the server offers to
    /// send it again and returns false; any other error ends the run without rewards; otherwise
    /// the rewards of the waves cleared are applied (a run that cleared no wave counts as lost).
    /// </summary>
    public bool ExcuteDefenseDungeonResult()
    {
        Packet_REQ_RESULT_GAME_DEFENCE packet = UtilFunc.JsonDeserialize<Packet_REQ_RESULT_GAME_DEFENCE>(dungeonPostString);
        Result_GAME_RESULT result = ParseRecievePacket<Result_GAME_RESULT>(packet, dungeonResponseString);
        if (result.ERROR == ErrorCodes.ERROR_NOT_CONNECTED_NETWORK)
        {
            AlarmManager.instance.AlarmServerMessage(result.CMD, result, FallbackSendDefenseGameResult);
            return false;
        }

        if (result.ERROR != ErrorCodes.ERROR_SUCCESS)
        {
            AlarmManager.instance.AlarmServerMessage(result.CMD, result);

            LordUserManager.instance.lordUser.dungeonKey = 0;
            GameStatistics.instance.DungeonClear();
            LordUserManager.instance.dungeonServerReward.ReadyInfoOnRewardFail();
            LordUserManager.instance.dungeonClientReward.ReadyInfoOnRewardFail();
            GameConfig.instance.isUsedAuto = false;
            EventGenerator.instance.DungeonEvent(DungeonEvent.ReadyDungeonResultData);
            dungeonPostString = string.Empty;
            dungeonResponseString = string.Empty;
            return true;
        }

        bool isWin = packet.clear_stage != null && packet.clear_stage.score > 0;
        ExceuteDungeonReward(packet, result, isWin, true);
        return true;
    }

    /// <summary>
    /// The result of a defense run closed after a restore was given up (sent from the snapshot):
    /// it counts as lost, the lord's values are applied, and the save and snapshot are dropped
    /// unless the request did not reach the server, which offers to send it again.
    /// </summary>
    void OnDefenseGameResultForCancellation(string postString, string responseString)
    {
        Packet_REQ_RESULT_GAME_DEFENCE packet = UtilFunc.JsonDeserialize<Packet_REQ_RESULT_GAME_DEFENCE>(postString);
        Result_GAME_RESULT result = ParseRecievePacket<Result_GAME_RESULT>(packet, responseString);
        if (result.ERROR != ErrorCodes.ERROR_NOT_CONNECTED_NETWORK)
        {
            ES2.Delete(Global.tagSave);
            GameSnapShotSystem.instance.DestroySnapShot();
        }

        if (result.ERROR != ErrorCodes.ERROR_SUCCESS)
        {
            if (result.ERROR == ErrorCodes.ERROR_NOT_CONNECTED_NETWORK)
            {
                AlarmManager.instance.AlarmServerMessage(result.CMD, result, FallbackSendDefenseGameResultForCancellation);
            }
            else
            {
                LordUserManager.instance.lordUser.dungeonKey = 0;
                AlarmManager.instance.AlarmServerMessage(result.CMD, result);
            }
            return;
        }

        // The run was given up before its dungeon was entered again: the reward path reads the
        // dungeon of the request.
        int dungeonId = packet.clear_stage != null ? DataFunc.ConvertHexU32(packet.clear_stage.dg_code) : Global.INVALID_VALUE;
        if (Global.IsValidValue(dungeonId) && DungeonManager.instance.curDungeonId != dungeonId)
        {
            DungeonManager.instance.SetCurrentDungeon(dungeonId);
        }

        if (DungeonManager.instance.curDungeon != null && DungeonManager.instance.CurRegion != null)
        {
            ExceuteDungeonReward(packet, result, false, false);
        }
        else
        {
            LordUserManager.instance.lordUser.dungeonKey = 0;
            ApplyLordInfo(result.lord_info);
        }
    }

    /// <summary>
    /// The key check of a defense run to be restored: a run the server still knows is restored;
    /// otherwise its snapshot is dropped and the player told.
    /// </summary>
    void OnCheckDefenseDungeonKey(string postString, string responseString)
    {
        Packet_CHECK_DUNGEON_KEY_DEFENCE packet = UtilFunc.JsonDeserialize<Packet_CHECK_DUNGEON_KEY_DEFENCE>(postString);
        Result_CHECK_DUNGEON_KEY_DEFENCE result = ParseRecievePacket<Result_CHECK_DUNGEON_KEY_DEFENCE>(packet, responseString);
        if (result.ERROR != ErrorCodes.ERROR_NONE)
        {
            GameSnapShotSystem.instance.DestroySnapShot();
            AlarmManager.instance.AlarmServerMessage(result.CMD, result);
            return;
        }

        GameApp.instance.RestoreGameStage(result.use_reborn);
    }

    /// <summary>
    /// A sweep's result: the runs swept give their rewards through the dungeon reward path (the
    /// sweep's own capsule rewards included), and the sweep is over. A failed sweep ends it with
    /// nothing.
    /// </summary>
    void OnSweepResult(string postString, string responseString)
    {
        PacketLockManager.instance.waitingServerTime = PacketLockManager.WaitingServerTimeDone;

        PacketCmd sent = UtilFunc.JsonDeserialize<PacketCmd>(postString);
        Packet_SWEEP packet;
        if (sent != null && sent.CMD == new Packet_TOG_SWEEP_GAME().CMD)
            packet = UtilFunc.JsonDeserialize<Packet_TOG_SWEEP_GAME>(postString);
        else
            packet = UtilFunc.JsonDeserialize<Packet_DUNGEON_SWEEP>(postString);

        Result_SWEEP result = ParseRecievePacket<Result_SWEEP>(packet, responseString);
        if (result.ERROR != ErrorCodes.ERROR_NONE)
        {
            SweepPlayManager.instance.isSweeping = false;
            AlarmManager.instance.AlarmServerMessage(result.CMD, result);
            return;
        }

        int dungeonId = DataFunc.ConvertHexU32(packet.dg_code);
        if (Global.IsValidValue(dungeonId) && DungeonManager.instance.curDungeonId != dungeonId)
        {
            DungeonManager.instance.SetCurrentDungeon(dungeonId);
        }

        // A dungeon the tables do not know gives only the lord's values.
        if (DungeonManager.instance.curDungeon == null || DungeonManager.instance.CurRegion == null)
        {
            ApplyLordInfo(result.lord_info);
            SweepPlayManager.instance.OnSweepComplete(null);
            return;
        }

        // The result is a sweep's: the reward path keeps its rewards for the sweep result screen
        // (SweepPlayManager.OnSweepComplete), which ends the sweep.
        SweepPlayManager.instance.isSweeping = true;
        ExceuteDungeonReward(packet, result, true, false);
        SweepPlayManager.instance.isSweeping = false;
    }

    #endregion

    #region Dimension break

    /// <summary>
    /// The dimension break's stamina when a reply brings it (potions left and the seconds to the
    /// next reset; a negative count means not sent).
    /// </summary>
    private static void ApplyDimensionStamina(int potionCount, int leftSeconds)
    {
        if (potionCount < 0)
        {
            return;
        }

        Result_UPDATE_RESET_COUNT stamina = new Result_UPDATE_RESET_COUNT();
        stamina.potion_count = potionCount;
        stamina.left_seconds = leftSeconds;
        DimensionBreakManager.instance.SetMyDimensionStaminaInfo(stamina);
    }

    /// <summary>
    /// The stage a matching reply met: its number and dungeon, the lord met there and his team.
    /// </summary>
    private static void SetDimensionStage(int stageNo, string dgCode, Result_REQ_STAGE_MATCHING result)
    {
        DimensionBreakManager.DimensionStageInfo stageInfo = new DimensionBreakManager.DimensionStageInfo();
        stageInfo.stageNo = stageNo;
        stageInfo.dungeonId = DataFunc.ConvertHexU32(dgCode);
        if (result.opp_lord_info != null)
        {
            stageInfo.oppLordIdx = result.opp_lord_info.opp_lord_idx;
            stageInfo.oppDimensionTeam = new PVPOpponentTeam(result.opp_lord_info);
        }
        stageInfo.oppCombatPower = result.opp_combat_force;
        DimensionBreakManager.instance.currentDimensionStageInfo = stageInfo;
    }

    /// <summary>
    /// The login's dimension break state: its stamina.
    /// </summary>
    void OnGetDimensionStatInfo(string postString, string responseString)
    {
        Packet_GET_MY_HEROES packet = UtilFunc.JsonDeserialize<Packet_GET_MY_HEROES>(postString);
        Result_GET_MY_HEROES result = ParseRecievePacket<Result_GET_MY_HEROES>(packet, responseString);
        if (result.ERROR != ErrorCodes.ERROR_NONE)
        {
            AlarmManager.instance.AlarmServerMessage(result.CMD, result);
            networkContentHelper.ProcessLogin();
            return;
        }

        ApplyDimensionStamina(result.potion_count, result.left_seconds);
        networkContentHelper.ProcessLogin();
    }

    /// <summary>
    /// The dimension break's stamina asked for again (the potions and the time to their reset).
    /// </summary>
    void OnUpdateDimensionStaminaInfo(string postString, string responseString)
    {
        Packet_UPDATE_RESET_COUNT packet = UtilFunc.JsonDeserialize<Packet_UPDATE_RESET_COUNT>(postString);
        Result_UPDATE_RESET_COUNT result = ParseRecievePacket<Result_UPDATE_RESET_COUNT>(packet, responseString);
        if (result.ERROR != ErrorCodes.ERROR_NONE)
        {
            AlarmManager.instance.AlarmServerMessage(result.CMD, result);
            return;
        }

        DimensionBreakManager.instance.SetMyDimensionStaminaInfo(result);
    }

    /// <summary>
    /// The combat power the dimension break matches opponents against was kept by the server.
    /// </summary>
    void OnDimensionBreakMatchingPP(string postString, string responseString)
    {
        Packet_SET_SAVE_FORCE packet = UtilFunc.JsonDeserialize<Packet_SET_SAVE_FORCE>(postString);
        ResultPacket result = ParseRecievePacket<ResultPacket>(packet, responseString);
        if (result.ERROR != ErrorCodes.ERROR_NONE)
        {
            AlarmManager.instance.AlarmServerMessage(result.CMD, result);
            return;
        }

        PVPManager.instance.SetDimensionBreakMatchingCP(packet.combat_force);
    }

    /// <summary>
    /// The dimension break started again from its first stage (the restart button): the stages of
    /// the run are no longer cleared, no opponent is met, the stamina is the server's, and the
    /// dungeon list plays the restart (CompleteStartDimensionBreak).
    /// </summary>
    void OnReqDimensionBreakRestart(string postString, string responseString)
    {
        GUIManager.instance.CloseWindow(WindowType.InputBreaker);

        Packet_REQ_RESET_PENETRATION packet = UtilFunc.JsonDeserialize<Packet_REQ_RESET_PENETRATION>(postString);
        Result_REQ_RESET_PENETRATION result = ParseRecievePacket<Result_REQ_RESET_PENETRATION>(packet, responseString);
        if (result.ERROR != ErrorCodes.ERROR_NONE)
        {
            AlarmManager.instance.AlarmServerMessage(result.CMD, result);
            return;
        }

        foreach (DungeonData dungeon in DungeonManager.instance.GetDungeonsInRegion(DungeonRegion.PVPDimensionBreak))
        {
            DungeonManager.instance.dungeonClears.Remove(dungeon.dgId);
            DungeonManager.instance.dungeonClearFails.Remove(dungeon.dgId);
        }
        DimensionBreakManager.instance.currentDimensionStageInfo = new DimensionBreakManager.DimensionStageInfo();
        ApplyDimensionStamina(result.potion_count, result.left_seconds);
        ApplyLordInfo(result.lord_info);

        EventGenerator.instance.UpdateDimensionBreakNetwork(DimensionBreakNetworkEventType.CompleteStartDimensionBreak, ErrorCodes.SUCCESS);
    }

    /// <summary>
    /// The opponent of a dimension break stage (the stage's enter button): the stage and the lord
    /// met are kept and the stage is started against him. A failure is told by the dungeon list
    /// (StartDimensionBreakFailed).
    /// </summary>
    void OnReqDimensionStageMatching(string postString, string responseString)
    {
        GUIManager.instance.CloseWindow(WindowType.InputBreaker);

        Packet_REQ_STAGE_MATCHING packet = UtilFunc.JsonDeserialize<Packet_REQ_STAGE_MATCHING>(postString);
        Result_REQ_STAGE_MATCHING result = ParseRecievePacket<Result_REQ_STAGE_MATCHING>(packet, responseString);
        if (result.ERROR != ErrorCodes.ERROR_NONE)
        {
            EventGenerator.instance.UpdateDimensionBreakNetwork(DimensionBreakNetworkEventType.StartDimensionBreakFailed, result.ERROR);
            return;
        }

        SetDimensionStage(packet.stage, packet.dg_code, result);
        DimensionBreakManager.DimensionStageInfo stageInfo = DimensionBreakManager.instance.currentDimensionStageInfo;
        SendReqDimensionGameStart(stageInfo.oppLordIdx, stageInfo.stageNo, stageInfo.dungeonId);
    }

    /// <summary>
    /// Another opponent for a dimension break stage, bought with the rematching item (its stack
    /// comes with the reply): the stage is started against the new lord, as after a matching.
    /// </summary>
    void OnReqDimensionStageRematching(string postString, string responseString)
    {
        GUIManager.instance.CloseWindow(WindowType.InputBreaker);

        Packet_REQ_STAGE_REMATCHING packet = UtilFunc.JsonDeserialize<Packet_REQ_STAGE_REMATCHING>(postString);
        Result_REQ_STAGE_REMATCHING result = ParseRecievePacket<Result_REQ_STAGE_REMATCHING>(packet, responseString);
        if (result.ERROR != ErrorCodes.ERROR_NONE)
        {
            EventGenerator.instance.UpdateDimensionBreakNetwork(DimensionBreakNetworkEventType.StartDimensionBreakFailed, result.ERROR);
            return;
        }

        if (result.use_items != null)
        {
            foreach (ItemInfo item in result.use_items)
            {
                if (item == null)
                    continue;

                InventoryItemManager.instance.UpdateItem(item);
                EventGenerator.instance.UpdateItem(DataFunc.ConvertHexU32(item.item_code));
            }
        }

        SetDimensionStage(packet.stage, packet.dg_code, result);
        DimensionBreakManager.DimensionStageInfo stageInfo = DimensionBreakManager.instance.currentDimensionStageInfo;
        SendReqDimensionGameStart(stageInfo.oppLordIdx, stageInfo.stageNo, stageInfo.dungeonId);
    }

    /// <summary>
    /// A dimension break stage starts against the lord met there: the dungeon and the run's key
    /// are set, the potion spent is applied, and the dungeon windows hand over to the battle, as a
    /// PVP match does.
    /// </summary>
    void OnReqDimensionGameStart(string postString, string responseString)
    {
        Packet_REQ_STAGE_START packet = UtilFunc.JsonDeserialize<Packet_REQ_STAGE_START>(postString);
        Result_REQ_STAGE_START result = ParseRecievePacket<Result_REQ_STAGE_START>(packet, responseString);
        if (result.ERROR != ErrorCodes.ERROR_NONE)
        {
            LordUserManager.instance.lordUser.dungeonKey = 0;
            EventGenerator.instance.UpdateDimensionBreakNetwork(DimensionBreakNetworkEventType.StartDimensionBreakFailed, result.ERROR);
            return;
        }

        GUIManager.instance.CloseWindow(WindowType.InputBreaker);
        ApplyDimensionStamina(result.potion_count, result.left_seconds);
        ApplyLordInfo(result.lord_info);

        DungeonManager.instance.SetCurrentDungeon(DataFunc.ConvertHexU32(packet.dg_code));
        LordUserManager.instance.lordUser.dungeonKey = result.dungeon_key;
        LordUserManager.instance.lordUser.replay = result.replay;
        // Order matters, as for a PVP match: the dungeon and the opponent first, then the start of
        // the run, the scene, and the hand-over to the battle.
        LordUserManager.instance.dungeonClientReward.DungeonStart(null, false);
        BattleManager.instance.tagManager.ClearFriendInfoForMercenary();
        GameApp.instance.SetGameSceneType(GameSceneType.Dungeon);
        PVPManager.instance.OnStartGameCompleted();
    }

    /// <summary>
    /// The result of a dimension break stage, kept as every dungeon result is and applied at once
    /// when the game over window already waits for it (ExcuteDimensionGameResult). The result's
    /// save is dropped unless the request did not reach the server.
    /// </summary>
    void OnReqDimensionGameResult(string postString, string responseString)
    {
        Packet_REQ_STAGE_RESULT packet = UtilFunc.JsonDeserialize<Packet_REQ_STAGE_RESULT>(postString);
        Result_REQ_STAGE_RESULT result = ParseRecievePacket<Result_REQ_STAGE_RESULT>(packet, responseString);
        KeepDungeonResult(postString, responseString, result.ERROR != ErrorCodes.ERROR_NOT_CONNECTED_NETWORK, ExcuteDimensionGameResult);
    }

    /// <summary>
    /// Applies the dimension break result kept, as ExcuteDungeonResult does for a dungeon: a result
    /// that did not reach the server offers to send it again (FallbackSendReqDimensionGameResult)
    /// and returns false; any other error ends the run without rewards; otherwise the stage's
    /// rewards are applied, and a won stage is cleared, its opponent forgotten and the route
    /// pointed at the next stage.
    /// </summary>
    public bool ExcuteDimensionGameResult()
    {
        Packet_REQ_STAGE_RESULT packet = UtilFunc.JsonDeserialize<Packet_REQ_STAGE_RESULT>(dungeonPostString);
        Result_REQ_STAGE_RESULT result = ParseRecievePacket<Result_REQ_STAGE_RESULT>(packet, dungeonResponseString);
        if (result.ERROR == ErrorCodes.ERROR_NOT_CONNECTED_NETWORK)
        {
            AlarmManager.instance.AlarmServerMessage(result.CMD, result, FallbackSendReqDimensionGameResult);
            return false;
        }

        if (result.ERROR != ErrorCodes.ERROR_SUCCESS)
        {
            AlarmManager.instance.AlarmServerMessage(result.CMD, result);

            LordUserManager.instance.lordUser.dungeonKey = 0;
            LordUserManager.instance.dungeonServerReward.ReadyInfoOnRewardFail();
            LordUserManager.instance.dungeonClientReward.ReadyInfoOnRewardFail();
            GameConfig.instance.isUsedAuto = false;
            EventGenerator.instance.DungeonEvent(DungeonEvent.ReadyDungeonResultData);
            dungeonPostString = string.Empty;
            dungeonResponseString = string.Empty;
            return true;
        }

        // The stage result names its dungeon, key and gauge like a game result; its clear is the
        // stage won.
        Packet_GAME_RESULT_BASE gameResult = new Packet_GAME_RESULT_BASE();
        gameResult.CMD = packet.CMD;
        gameResult.dungeon_key = packet.dungeon_key;
        gameResult.now_lord_gauge = packet.now_lord_gauge;
        gameResult.clear_stage = new ClearStageInfo();
        gameResult.clear_stage.dg_code = packet.dg_code;
        gameResult.clear_stage.clear_cnt = packet.is_win ? 1 : 0;

        ExceuteDungeonReward(gameResult, result, packet.is_win, true);

        if (packet.is_win)
        {
            DimensionBreakManager.instance.currentDimensionStageInfo = new DimensionBreakManager.DimensionStageInfo();
            EventGenerator.instance.UpdateDimensionBreakRouteDirection();
        }
        return true;
    }

    #endregion

    #region PVP

    /// <summary>
    /// A ranked PVP match starts (or a revenge): the dungeon the server named, the run's key, the
    /// PVP stamina spent and the opponent are set, and the dungeon windows hand over to the battle.
    /// </summary>
    void OnReqPVPStart(string postString, string responseString)
    {
        Packet_REQ_START_PVP packet = UtilFunc.JsonDeserialize<Packet_REQ_START_PVP>(postString);
        Result_REQ_START_PVP result = ParseRecievePacket<Result_REQ_START_PVP>(packet, responseString);
        if (result.ERROR != ErrorCodes.ERROR_NONE)
        {
            LordUserManager.instance.lordUser.dungeonKey = 0;
            GUIManager.instance.CloseWindow(WindowType.InputBreaker);
            AlarmManager.instance.AlarmServerMessage(result.CMD, result);
            return;
        }

        GUIManager.instance.CloseWindow(WindowType.InputBreaker);

        if (result.left_stamina >= 0)
        {
            PVPStaminaInfo.Data stamina = new PVPStaminaInfo.Data();
            stamina.curValue = result.left_stamina;
            stamina.maxValue = result.max_stamina >= 0 ? result.max_stamina : PVPManager.instance.myPVPStaminaInfo.maxValue;
            PVPManager.instance.myPVPStaminaInfo.SetData(stamina);
            EventGenerator.instance.UpdatePVPNetwork(PVPNetworkEventType.UpdatePVPStaminaSucceeded, ErrorCodes.SUCCESS);
        }

        // The server names the arena; without one, any arena of the PVP region is played.
        int dungeonId = DataFunc.ConvertHexU32(result.dg_code);
        if (DungeonDataManager.GetData(dungeonId) == null)
        {
            List<DungeonData> arenas = DungeonManager.instance.GetDungeonsInRegion(DungeonRegion.PVPDimensionBreak);
            dungeonId = arenas.Count > 0 ? arenas[UnityEngine.Random.Range(0, arenas.Count)].dgId : Global.INVALID_VALUE;
        }
        DungeonManager.instance.SetCurrentDungeon(dungeonId);

        LordUserManager.instance.lordUser.dungeonKey = result.dungeon_key;
        LordUserManager.instance.lordUser.replay = result.replay;
        PVPManager.instance.SetOppPVPTeam(result.oppenent_lordinfo);
        // As for a friendly match: the dungeon and the opponent first, then the run, the scene
        // and the hand-over to the battle.
        LordUserManager.instance.dungeonClientReward.DungeonStart(null, false);
        BattleManager.instance.tagManager.ClearFriendInfoForMercenary();
        GameApp.instance.SetGameSceneType(GameSceneType.Dungeon);
        PVPManager.instance.OnStartGameCompleted();
    }

    /// <summary>
    /// The result of a ranked PVP match, kept as every dungeon result is and applied at once when
    /// the game over window already waits for it (ExcutePVPGameResult). The result's save is
    /// dropped unless the request did not reach the server.
    /// </summary>
    void OnReqPVPResult(string postString, string responseString)
    {
        Packet_REQ_RESULT_PVP packet = UtilFunc.JsonDeserialize<Packet_REQ_RESULT_PVP>(postString);
        Result_REQ_RESULT_PVP result = ParseRecievePacket<Result_REQ_RESULT_PVP>(packet, responseString);
        KeepDungeonResult(postString, responseString, result.ERROR != ErrorCodes.ERROR_NOT_CONNECTED_NETWORK, ExcutePVPGameResult);
    }

    /// <summary>
    /// Applies the PVP result kept: a result that did not reach the server offers to send it again
    /// (FallbackSendReqPVPResult) and returns false; otherwise the run ends (an error without
    /// rewards) and the result screen follows (ReadyDungeonResultData).
    /// </summary>
    public bool ExcutePVPGameResult()
    {
        Packet_REQ_RESULT_PVP packet = UtilFunc.JsonDeserialize<Packet_REQ_RESULT_PVP>(dungeonPostString);
        Result_REQ_RESULT_PVP result = ParseRecievePacket<Result_REQ_RESULT_PVP>(packet, dungeonResponseString);
        if (result.ERROR == ErrorCodes.ERROR_NOT_CONNECTED_NETWORK)
        {
            AlarmManager.instance.AlarmServerMessage(result.CMD, result, FallbackSendReqPVPResult);
            return false;
        }

        LordUserManager.instance.lordUser.dungeonKey = 0;
        if (result.ERROR != ErrorCodes.ERROR_SUCCESS)
        {
            AlarmManager.instance.AlarmServerMessage(result.CMD, result);
            LordUserManager.instance.dungeonServerReward.ReadyInfoOnRewardFail();
            LordUserManager.instance.dungeonClientReward.ReadyInfoOnRewardFail();
        }
        else
        {
            ApplyPVPResult(result);
        }

        GameConfig.instance.isUsedAuto = false;
        EventGenerator.instance.DungeonEvent(DungeonEvent.ReadyDungeonResultData);
        dungeonPostString = string.Empty;
        dungeonResponseString = string.Empty;
        return true;
    }

    /// <summary>
    /// What a PVP result gave: the lord's values, the items won, the honour point and standing,
    /// and the achievements it completed.
    /// </summary>
    private static void ApplyPVPResult(Result_REQ_RESULT_PVP result)
    {
        ApplyLordInfo(result.lord_info, true);
        if (result.items != null)
        {
            foreach (ItemInfo item in result.items)
            {
                if (item == null)
                    continue;

                InventoryItemManager.instance.UpdateItem(item);
                EventGenerator.instance.UpdateItem(DataFunc.ConvertHexU32(item.item_code));
            }
        }

        PVPRankInfo rankInfo = PVPManager.instance.myRankInfo;
        if (result.pvp_point >= 0)
        {
            rankInfo.honourPoint = result.pvp_point;
        }
        // The server's rank is zero-based; the client keeps it one-based.
        if (result.my_rank >= 0)
        {
            rankInfo.rank = result.my_rank + 1;
        }
        if (string.IsNullOrEmpty(result.grade_code) == false)
        {
            rankInfo.grade = DataFunc.ConvertHexU32(result.grade_code);
        }

        ApplyAchievements(result.daily_achieve_arr, result.is_daily_reset, result.permanent_achieve_arr,
            result.activate_event_achieve, result.activate_process_achieve, result.reward_info);
        EventGenerator.instance.UpdatePVPNetwork(PVPNetworkEventType.GetMyRankingInfoSucceeded, ErrorCodes.SUCCESS);
    }

    /// <summary>
    /// The result of a PVP match closed after a restore was given up: it counts as lost; the
    /// lord's values and standing are applied, and the save and snapshot are dropped unless the
    /// request did not reach the server, which offers to send it again.
    /// </summary>
    void OnReqPVPResultForCancelledRestoration(string postString, string responseString)
    {
        Packet_REQ_RESULT_PVP packet = UtilFunc.JsonDeserialize<Packet_REQ_RESULT_PVP>(postString);
        Result_REQ_RESULT_PVP result = ParseRecievePacket<Result_REQ_RESULT_PVP>(packet, responseString);
        if (result.ERROR != ErrorCodes.ERROR_NOT_CONNECTED_NETWORK)
        {
            ES2.Delete(Global.tagSave);
            GameSnapShotSystem.instance.DestroySnapShot();
        }

        if (result.ERROR == ErrorCodes.ERROR_NOT_CONNECTED_NETWORK)
        {
            AlarmManager.instance.AlarmServerMessage(result.CMD, result, FallbackSendReqPVPResultForCancelledRestoration);
            return;
        }

        LordUserManager.instance.lordUser.dungeonKey = 0;
        if (result.ERROR != ErrorCodes.ERROR_NONE)
        {
            AlarmManager.instance.AlarmServerMessage(result.CMD, result);
            return;
        }

        ApplyPVPResult(result);
    }

    /// <summary>
    /// The result of a friendly match, kept as every dungeon result is and applied at once when the
    /// game over window already waits for it (ExcuteFriendlyPVPResult).
    /// </summary>
    void OnReqFriendlyPVPResult(string postString, string responseString)
    {
        KeepDungeonResult(postString, responseString, false, ExcuteFriendlyPVPResult);
    }

    /// <summary>
    /// Keeps a run's result for its Excute… method (dungeonPostString/dungeonResponseString), drops
    /// the run's save and snapshot when dropSave says so, and applies the result at once when the
    /// game over window already waits for it.
    /// </summary>
    void KeepDungeonResult(string postString, string responseString, bool dropSave, Func<bool> apply)
    {
        dungeonPostString = postString;
        dungeonResponseString = responseString;

        if (dropSave)
        {
            ES2.Delete(Global.tagSave);
            GameSnapShotSystem.instance.DestroySnapShot();
        }

        GameOverGUI gameOverGUI = GUIManager.instance.GetWindow(WindowType.GameOver) as GameOverGUI;
        if (gameOverGUI != null && gameOverGUI.isExpectRefreshPacket)
        {
            apply();
        }
    }

    /// <summary>
    /// Applies the friendly match result kept: a friendly match gives nothing, it ends the run and
    /// the result screen follows; an error is told first.
    /// </summary>
    public bool ExcuteFriendlyPVPResult()
    {
        Packet_REQ_RESULT_FRIENDLYPVP packet = UtilFunc.JsonDeserialize<Packet_REQ_RESULT_FRIENDLYPVP>(dungeonPostString);
        ResultPacket result = ParseRecievePacket<ResultPacket>(packet, dungeonResponseString);
        if (result.ERROR != ErrorCodes.ERROR_NONE)
        {
            AlarmManager.instance.AlarmServerMessage(result.CMD, result);
            LordUserManager.instance.dungeonServerReward.ReadyInfoOnRewardFail();
            LordUserManager.instance.dungeonClientReward.ReadyInfoOnRewardFail();
        }

        LordUserManager.instance.lordUser.dungeonKey = 0;
        GameConfig.instance.isUsedAuto = false;
        EventGenerator.instance.DungeonEvent(DungeonEvent.ReadyDungeonResultData);
        dungeonPostString = string.Empty;
        dungeonResponseString = string.Empty;
        return true;
    }

    /// <summary>
    /// A PVP opponent's team, asked for to visit him: as a friend's visit, his guild is asked for
    /// next (its reply shows the visit), except for a guild member's visit, which shows at once.
    /// </summary>
    void OnVisitPVPUser(string postString, string responseString)
    {
        Packet_GET_VISIT_ATTACK_TEAM_PVP packet = UtilFunc.JsonDeserialize<Packet_GET_VISIT_ATTACK_TEAM_PVP>(postString);
        Result_GET_VISIT_ATTACK_TEAM_PVP result = ParseRecievePacket<Result_GET_VISIT_ATTACK_TEAM_PVP>(packet, responseString);
        if (result.ERROR != ErrorCodes.ERROR_NONE)
        {
            // No later reply handles a visit that failed, and the guild window opened for it is
            // given back.
            GUIManager.instance.visitReserveMode = VisitMode.None;
            GuildSystemManager.instance.PopWindowType();
            AlarmManager.instance.AlarmServerMessage(result.CMD, result, null, false);
            return;
        }

        if (GUIManager.instance.visitReserveMode != VisitMode.VisitGuildMember)
        {
            GuildSystemManager.instance.SetGuildVisitInfo(null, result, packet.req_lord_idx);
            // 1: the reply goes to the PVP guild handler, which shows the visit.
            SendRequestUnknownUserGuildInfo(packet.req_lord_idx, 1);
        }
        else
        {
            ProcessVisitUser(GUIManager.instance.visitReserveMode, packet.req_lord_idx, result.f_lord_info, result.creatures, result.equipments,
                result.pvp_attack_teams, result.lord_mastery, result.costumes, result.all_costumes, result.soulgears, result.all_soulgears,
                result.runes, result.creature_level_max_list);
            GUIManager.instance.visitReserveMode = VisitMode.None;
        }
    }

    #endregion

    #region Events and guide quest

    /// <summary>
    /// The login's hero buff events: a newer table than the one held (its index) replaces the
    /// events kept.
    /// </summary>
    void OnGetBuffEventInfo(string postString, string responseString)
    {
        Packet_REQ_BUFF_EVENT packet = UtilFunc.JsonDeserialize<Packet_REQ_BUFF_EVENT>(postString);
        Result_EVENT_BUFF_INFO result = ParseRecievePacket<Result_EVENT_BUFF_INFO>(packet, responseString);
        if (result.ERROR != ErrorCodes.ERROR_NONE)
        {
            AlarmManager.instance.AlarmServerMessage(result.CMD, result);
            networkContentHelper.ProcessLogin();
            return;
        }

        // A table the client holds already is not sent again.
        if (result.buff_event_list != null)
        {
            EventManager.instance.buffEventList.Clear();
            EventManager.instance.buffEventList.AddRange(result.buff_event_list.FindAll(buffEvent => buffEvent != null));
        }
        if (result.idx >= 0)
        {
            EventManager.instance.buffEventTableIdx = result.idx;
        }

        networkContentHelper.ProcessLogin();
    }

    /// <summary>
    /// The event coin events: a newer table than the one held (its index) replaces the events
    /// kept, and the windows showing the coin hear of it.
    /// </summary>
    void OnGetEventCoinEventTable(string postString, string responseString)
    {
        Packet_GET_EVENT_COIN_EVENT_TABLE packet = UtilFunc.JsonDeserialize<Packet_GET_EVENT_COIN_EVENT_TABLE>(postString);
        Result_GET_EVENT_COIN_EVENT_TABLE result = ParseRecievePacket<Result_GET_EVENT_COIN_EVENT_TABLE>(packet, responseString);
        if (result.ERROR != ErrorCodes.ERROR_NONE)
        {
            AlarmManager.instance.AlarmServerMessage(result.CMD, result);
            networkContentHelper.ProcessLogin();
            return;
        }

        if (result.coin_event_list != null)
        {
            EventManager.instance.coinEventList.Clear();
            EventManager.instance.coinEventList.AddRange(result.coin_event_list.FindAll(coinEvent => coinEvent != null));
        }
        if (result.event_coin_time_idx >= 0)
        {
            EventManager.instance.eventCoinEventTableIdx = result.event_coin_time_idx;
        }

        if (IsLoginBatchReply() == false)
        {
            EventGenerator.instance.UpdateLordInfo(LordFlag.EventCoin);
        }
        networkContentHelper.ProcessLogin();
    }

    /// <summary>
    /// The login's guide quest: the step the player is on and how far it is.
    /// </summary>
    void OnGetClearGuideQuest(string postString, string responseString)
    {
        PacketLockManager.instance.waitingServerTime = PacketLockManager.WaitingServerTimeDone;

        Packet_GET_CLEAR_LOBBY_QUEST packet = UtilFunc.JsonDeserialize<Packet_GET_CLEAR_LOBBY_QUEST>(postString);
        Result_GET_CLEAR_LOBBY_QUEST result = ParseRecievePacket<Result_GET_CLEAR_LOBBY_QUEST>(packet, responseString);
        if (result.ERROR != ErrorCodes.ERROR_NONE)
        {
            AlarmManager.instance.AlarmServerMessage(result.CMD, result);
            networkContentHelper.ProcessLogin();
            return;
        }

        GuideQuestManager.instance.SetQuestSub(result.quest_code, result.quest_code_sub, ToGuideQuestSubState(result.quest_state));
        networkContentHelper.ProcessLogin();
    }

    /// <summary>
    /// A guide quest step cleared (quest_state 1) or its reward claimed (2). A claimed reward is
    /// applied, the guide quest window shows it, and the player goes on to the step the server
    /// names next, which is checked at once against what the player has.
    /// </summary>
    void OnClearGuideQuestSub(string postString, string responseString)
    {
        PacketLockManager.instance.waitingServerTime = PacketLockManager.WaitingServerTimeDone;

        Packet_CLEAR_LOBBY_QUEST packet = UtilFunc.JsonDeserialize<Packet_CLEAR_LOBBY_QUEST>(postString);
        Result_CLEAR_LOBBY_QUEST result = ParseRecievePacket<Result_CLEAR_LOBBY_QUEST>(packet, responseString);
        if (result.ERROR != ErrorCodes.ERROR_NONE)
        {
            AlarmManager.instance.AlarmServerMessage(result.CMD, result);
            return;
        }

        if (packet.quest_state != GuideQuestManager.QuestStateReward)
        {
            // The server took the clear: the step waits for its reward.
            GuideQuestManager.instance.SetQuestSub(packet.quest_code, packet.quest_code_sub, GuideQuestSubState.CLEAR_AND_NEED_REWARD);
            return;
        }

        ApplyLordInfo(result.lord_info, true);
        ApplyGoods(result, "가이드 퀘스트");
        if (result.game_reward != null && result.game_reward.Count > 0)
        {
            EventGenerator.instance.UpdateMenuNotify(MenuNotifyType.MailNewRewardGet, true);
        }

        // The reward popup shows the step just rewarded, before the next one is taken.
        EventGenerator.instance.UpdateGuideQuestSubReward(packet.quest_code_sub);

        GuideQuestManager.instance.SetQuestSub(result.next_quest_code, result.next_quest_code_sub, ToGuideQuestSubState(result.next_quest_state));
        GuideQuestSub next = GuideQuestManager.instance.CurrentQuestSub;
        if (next != null)
        {
            EventGenerator.instance.UpdateGuideQuestSubClear(next.questSubId);
        }
    }

    /// <summary>
    /// The state of a guide quest step as the server numbers it: 1 cleared and waiting for its
    /// reward, any other value in progress.
    /// </summary>
    private static GuideQuestSubState ToGuideQuestSubState(int questState)
    {
        return questState == (int)GuideQuestSubState.CLEAR_AND_NEED_REWARD ? GuideQuestSubState.CLEAR_AND_NEED_REWARD : GuideQuestSubState.READY;
    }

    /// <summary>
    /// A reward of the capsule mileage taken: what it gave and the mileage left are applied.
    /// </summary>
    void OnGetMileageReward(string postString, string responseString)
    {
        Packet_USE_ITEM_MILEAGE packet = UtilFunc.JsonDeserialize<Packet_USE_ITEM_MILEAGE>(postString);
        Result_USE_ITEM_MILEAGE result = ParseRecievePacket<Result_USE_ITEM_MILEAGE>(packet, responseString);
        if (result.ERROR != ErrorCodes.ERROR_NONE)
        {
            AlarmManager.instance.AlarmServerMessage(result.CMD, result);
            return;
        }

        MileageRewardManager.instance.preMileage = MileageRewardManager.instance.currentMileage;
        ApplyLordInfo(result.lord_info);
        ApplyGoods(result, "마일리지 보상");
        if (result.game_reward != null && result.game_reward.Count > 0)
        {
            EventGenerator.instance.UpdateMenuNotify(MenuNotifyType.MailNewRewardGet, true);
        }
    }

    #endregion

    #region Laboratory, genes and goods

    /// <summary>
    /// The login's laboratory: read to check it is there; the laboratory's tools report their own
    /// results.
    /// </summary>
    void OnGetLaboratoryInfo(string postString, string responseString)
    {
        Packet_GET_LABORATORY_INFO packet = UtilFunc.JsonDeserialize<Packet_GET_LABORATORY_INFO>(postString);
        ResultPacket result = ParseRecievePacket<ResultPacket>(packet, responseString);
        if (result.ERROR != ErrorCodes.ERROR_NONE)
        {
            AlarmManager.instance.AlarmServerMessage(result.CMD, result);
        }

        networkContentHelper.ProcessLogin();
    }

    /// <summary>
    /// The laboratory asked for again; a failure is told.
    /// </summary>
    void OnGetLaboratoryInfoForRefresh(string postString, string responseString)
    {
        TellError(postString, responseString);
    }

    /// <summary>
    /// A laboratory tool used (collect, cutting or prescription; use_cash when paid with rubies):
    /// what it gave and what it cost are applied.
    /// </summary>
    private void ApplyLaboratoryUse(string postString, string responseString, string reason)
    {
        Packet_USE_LABORATORY packet = UtilFunc.JsonDeserialize<Packet_USE_LABORATORY>(postString);
        Result_USE_LABORATORY result = ParseRecievePacket<Result_USE_LABORATORY>(packet, responseString);
        if (result.ERROR != ErrorCodes.ERROR_NONE)
        {
            AlarmManager.instance.AlarmServerMessage(result.CMD, result);
            return;
        }

        int previousCash = LordUserManager.instance.lordUser.cash;
        ApplyLordInfo(result.lord_info);
        if (packet.use_cash && result.lord_info != null && previousCash >= 0 && LordUserManager.instance.lordUser.cash < previousCash)
        {
            GameStatistics.instance.CashConsume(reason, string.Empty, previousCash - LordUserManager.instance.lordUser.cash);
        }
        ApplyGoods(result, reason);
    }

    void OnGoodsCollection(string postString, string responseString)
    {
        ApplyLaboratoryUse(postString, responseString, "연구소 채집");
    }

    void OnGoodsDrawCuts(string postString, string responseString)
    {
        ApplyLaboratoryUse(postString, responseString, "연구소 절단");
    }

    void OnGoodsReceipt(string postString, string responseString)
    {
        ApplyLaboratoryUse(postString, responseString, "연구소 처방");
    }

    /// <summary>
    /// Genes cultured into a hero (the culture machine): the genes spent, the hero made (shown by
    /// the reward popup) and the lord's values are applied.
    /// </summary>
    void OnGeneCulture(string postString, string responseString)
    {
        Packet_REQ_TRANSFORM_GENE packet = UtilFunc.JsonDeserialize<Packet_REQ_TRANSFORM_GENE>(postString);
        Result_REQ_TRANSFORM_GENE result = ParseRecievePacket<Result_REQ_TRANSFORM_GENE>(packet, responseString);
        if (result.ERROR != ErrorCodes.ERROR_NONE)
        {
            AlarmManager.instance.AlarmServerMessage(result.CMD, result);
            return;
        }

        ApplyLordInfo(result.lord_info);
        ApplyGoods(result, "유전자 배양");
    }

    /// <summary>
    /// The culture machine charged (with rubies when use_cash): the lord's values and the genes
    /// the charge changed are applied.
    /// </summary>
    void OnGeneCultureCharge(string postString, string responseString)
    {
        Packet_REQ_TRANSFORM_GENE packet = UtilFunc.JsonDeserialize<Packet_REQ_TRANSFORM_GENE>(postString);
        Result_REQ_TRANSFORM_GENE result = ParseRecievePacket<Result_REQ_TRANSFORM_GENE>(packet, responseString);
        if (result.ERROR != ErrorCodes.ERROR_NONE)
        {
            AlarmManager.instance.AlarmServerMessage(result.CMD, result);
            return;
        }

        int previousCash = LordUserManager.instance.lordUser.cash;
        ApplyLordInfo(result.lord_info);
        if (packet.use_cash && result.lord_info != null && previousCash >= 0 && LordUserManager.instance.lordUser.cash < previousCash)
        {
            GameStatistics.instance.CashConsume("유전자 배양 충전", string.Empty, previousCash - LordUserManager.instance.lordUser.cash);
        }
        ApplyGoods(result, "유전자 배양 충전");
    }

    #endregion

    #region Lobby requests

    /// <summary>
    /// The login's arena team and the arena standings of this week and the last.
    /// </summary>
    void OnGetArcadeAttackTeam(string postString, string responseString)
    {
        Packet_GET_ATTACK_TEAM_ARCADE packet = UtilFunc.JsonDeserialize<Packet_GET_ATTACK_TEAM_ARCADE>(postString);
        Result_GET_ATTACK_TEAM_ARCADE result = ParseRecievePacket<Result_GET_ATTACK_TEAM_ARCADE>(packet, responseString);
        if (result.ERROR != ErrorCodes.ERROR_NONE)
        {
            AlarmManager.instance.AlarmServerMessage(result.CMD, result);
            networkContentHelper.ProcessLogin();
            return;
        }

        // A reply without a team leaves the team as it was.
        if (result.arcade_attack_teams != null)
        {
            ArcadeDungeonManager.instance.myArcadeTeam.SetMembers(result.arcade_attack_teams);
        }
        if (result.arena_info != null)
        {
            ArcadeDungeonManager.instance.MyArenaInfo = result.arena_info;
        }
        if (result.last_arena_info != null)
        {
            ArcadeDungeonManager.instance.LastArenaInfo = result.last_arena_info;
        }

        networkContentHelper.ProcessLogin();
    }

    /// <summary>
    /// The equipment dictionary checked against the server's book: the entries the client lacked
    /// are added and kept on the device, and the dictionary window builds its list (on an error
    /// too, from the entries held).
    /// </summary>
    void OnEquipmentDictionaryVerification(string postString, string responseString)
    {
        PacketLockManager.instance.waitingServerTime = PacketLockManager.WaitingServerTimeDone;

        Packet_GET_EQUIP_BOOK packet = UtilFunc.JsonDeserialize<Packet_GET_EQUIP_BOOK>(postString);
        Result_GET_EQUIP_BOOK result = ParseRecievePacket<Result_GET_EQUIP_BOOK>(packet, responseString);
        if (result.ERROR != ErrorCodes.ERROR_NONE)
        {
            AlarmManager.instance.AlarmServerMessage(result.CMD, result);
            EventGenerator.instance.UpdateEquipmentDictionary();
            return;
        }

        if (result.equip_books != null && result.equip_books.Count > 0)
        {
            foreach (EquipBook book in result.equip_books)
            {
                if (book != null)
                    EquipmentDictionaryManager.instance.AddEquipmentDataID(book.equip_code, book.book_idx);
            }
            EquipmentDictionaryManager.instance.SaveEquipmentDictionary();
        }

        EventGenerator.instance.UpdateEquipmentDictionary();
    }

    /// <summary>
    /// A piece of equipment locked against disassembly, or unlocked, as the request asked; its
    /// detail popup and the equipment menu draw it again.
    /// </summary>
    void OnSetEquipmentDisassemblyLock(string postString, string responseString)
    {
        Packet_EQUIPMENT_LOCK packet = UtilFunc.JsonDeserialize<Packet_EQUIPMENT_LOCK>(postString);
        ResultPacket result = ParseRecievePacket<ResultPacket>(packet, responseString);
        if (result.ERROR != ErrorCodes.ERROR_NONE)
        {
            AlarmManager.instance.AlarmServerMessage(result.CMD, result);
            return;
        }

        InventoryEquipmentData equipment = InventoryEquipmentManager.instance.GetItem(packet.equip_idx);
        if (equipment == null)
        {
            return;
        }

        equipment.isLock = packet.is_lock;
        EventGenerator.instance.UpdateEquipInventory(EquipInventoryEventType.DisAssemblyLock, equipment.instanceId, true, equipment.creatureInstanceID);
    }

    /// <summary>
    /// A rune locked against disassembly, or unlocked, as the request asked; its detail popup and
    /// the equipment menu draw it again.
    /// </summary>
    void OnSetRuneDisassemblyLock(string postString, string responseString)
    {
        Packet_RUNE_LOCK packet = UtilFunc.JsonDeserialize<Packet_RUNE_LOCK>(postString);
        ResultPacket result = ParseRecievePacket<ResultPacket>(packet, responseString);
        if (result.ERROR != ErrorCodes.ERROR_NONE)
        {
            AlarmManager.instance.AlarmServerMessage(result.CMD, result);
            return;
        }

        InventoryRuneData rune = InventoryRuneManager.instance.GetItem(packet.rune_idx);
        if (rune == null)
        {
            return;
        }

        rune.isLock = packet.is_lock;
        EventGenerator.instance.UpdateRuneInventory(RuneInventoryEventType.DisAssemblyLock, rune.instanceId, true, rune.creatureInstanceID);
    }

    /// <summary>
    /// The lobby's side menu entries as the server runs them, in menu order.
    /// </summary>
    void OnGetSideMenuControlTable(string postString, string responseString)
    {
        Packet_GET_SIDE_MENU_CONTROL packet = UtilFunc.JsonDeserialize<Packet_GET_SIDE_MENU_CONTROL>(postString);
        Result_GET_SIDE_MENU_CONTROL result = ParseRecievePacket<Result_GET_SIDE_MENU_CONTROL>(packet, responseString);
        if (result.ERROR != ErrorCodes.ERROR_NONE)
        {
            AlarmManager.instance.AlarmServerMessage(result.CMD, result);
            return;
        }

        List<SideMenuControl> entries = result.side_menu_list != null
            ? result.side_menu_list.FindAll(entry => entry != null)
            : new List<SideMenuControl>();
        // List.Sort is not stable; the server's order breaks ties.
        List<SideMenuControl> sent = new List<SideMenuControl>(entries);
        entries.Sort((a, b) =>
        {
            int order = a.menuOrder.CompareTo(b.menuOrder);
            return order != 0 ? order : sent.IndexOf(a).CompareTo(sent.IndexOf(b));
        });
        SideMenuControlManager.instance.data = entries.ToArray();
    }

    /// <summary>
    /// The equipment sets the game recommends now, which the equipment dictionary lists first.
    /// </summary>
    void OnGetRecommendEquipmentInfo(string postString, string responseString)
    {
        Packet_GET_RECOMMEND_EQUIPMENTS packet = UtilFunc.JsonDeserialize<Packet_GET_RECOMMEND_EQUIPMENTS>(postString);
        Result_GET_RECOMMEND_EQUIPMENTS result = ParseRecievePacket<Result_GET_RECOMMEND_EQUIPMENTS>(packet, responseString);
        if (result.ERROR != ErrorCodes.ERROR_NONE)
        {
            AlarmManager.instance.AlarmServerMessage(result.CMD, result);
            return;
        }

        RecommendEquipmentManager.instance.recommendedSetGroupIds.Clear();
        if (result.set_group_list != null)
        {
            foreach (int setGroupId in result.set_group_list)
            {
                if (Global.IsValidValue(setGroupId) && RecommendEquipmentManager.instance.recommendedSetGroupIds.Contains(setGroupId) == false)
                    RecommendEquipmentManager.instance.recommendedSetGroupIds.Add(setGroupId);
            }
        }
    }

    /// <summary>
    /// The mercenaries recommended for a dungeon: they replace the recommended list, without the
    /// lords already among the player's friends.
    /// </summary>
    void OnRecommedHero(string postString, string responseString)
    {
        PacketLockManager.instance.waitingServerTime = PacketLockManager.WaitingServerTimeDone;

        Packet_DUNGEON_RECOM_INFO packet = UtilFunc.JsonDeserialize<Packet_DUNGEON_RECOM_INFO>(postString);
        Result_DUNGEON_RECOM_INFO result = ParseRecievePacket<Result_DUNGEON_RECOM_INFO>(packet, responseString);
        if (result.ERROR != ErrorCodes.ERROR_NONE)
        {
            AlarmManager.instance.AlarmServerMessage(result.CMD, result);
            return;
        }

        FriendManager.instance.Clear(FriendType.DungeonRecommendMercenary);
        if (result.recommend_list != null)
        {
            foreach (LordFriend friend in result.recommend_list)
            {
                if (friend != null)
                    FriendManager.instance.AddFriend(FriendType.DungeonRecommendMercenary, new FriendInfo(friend, FriendType.DungeonRecommendMercenary));
            }
        }

        foreach (FriendInfo friendInfo in FriendManager.instance.GetFriendList(FriendType.Game))
        {
            FriendManager.instance.RemoveFriend(FriendType.DungeonRecommendMercenary, friendInfo.userId);
        }
    }

    /// <summary>
    /// Whether coupons can be used now; a coupon menu that is closed is told.
    /// </summary>
    void OnCheckCouponMenu(string postString, string responseString)
    {
        TellError(postString, responseString);
    }

    /// <summary>
    /// A coupon redeemed: what it gave is applied, and what it sent by mail raises the mail mark.
    /// </summary>
    void OnUseCoupon(string postString, string responseString)
    {
        Packet_COUPON_CN packet = UtilFunc.JsonDeserialize<Packet_COUPON_CN>(postString);
        Result_USE_COUPON_CN result = ParseRecievePacket<Result_USE_COUPON_CN>(packet, responseString);
        if (result.ERROR != ErrorCodes.ERROR_NONE)
        {
            AlarmManager.instance.AlarmServerMessage(result.CMD, result, null, false);
            return;
        }

        ApplyLordInfo(result.lord_info);
        ApplyGoods(result, "쿠폰");
        if (result.game_reward != null && result.game_reward.Count > 0)
        {
            EventGenerator.instance.UpdateMenuNotify(MenuNotifyType.MailNewRewardGet, true);
        }
    }

    #endregion

    #region World boss raid

    /// <summary>
    /// Resends the raid result last saved under Global.tagSave; the message box result is not used.
    /// </summary>
    public void FallbackSendWorldBossRaidGameResult(MessageBoxResult result)
    {
        Packet_WORLDBOSS_RESULT_GAME postPacket = UtilFunc.JsonDeserialize<Packet_WORLDBOSS_RESULT_GAME>(ES2.Load<string>(Global.tagSave));
        _Send(NetworkDefine.urlGameServer, postPacket, OnGameResultWorldBossRaid);
    }

    #endregion

    #region Boards

    /// <summary>
    /// The board requests of the dungeon and hero boards (their windows are not part of this
    /// game's client): the reply is checked and an error told.
    /// </summary>
    private static void CheckBoardReply<T>(string postString, string responseString) where T : PacketCmd
    {
        PacketLockManager.instance.waitingServerTime = PacketLockManager.WaitingServerTimeDone;

        T packet = UtilFunc.JsonDeserialize<T>(postString);
        ResultPacket result = ParseRecievePacket<ResultPacket>(packet, responseString);
        if (result.ERROR != ErrorCodes.ERROR_NONE)
        {
            AlarmManager.instance.AlarmServerMessage(result.CMD, result);
        }
    }

    void OnReadDungeonBoardContents(string postString, string responseString)
    {
        CheckBoardReply<Packet_READ_DUNGEON_BOARD>(postString, responseString);
    }

    void OnLikeDungeonBoardContent(string postString, string responseString)
    {
        CheckBoardReply<Packet_LIKEIT_DUNGEON_BOARD>(postString, responseString);
    }

    void OnReportDungeonBoardContent(string postString, string responseString)
    {
        CheckBoardReply<Packet_LIKEIT_DUNGEON_BOARD>(postString, responseString);
    }

    void OnRegisterDungeonBoardContent(string postString, string responseString)
    {
        CheckBoardReply<Packet_REGISTER_DUNGEON_BOARD>(postString, responseString);
    }

    void OnDeleteDungeonBoardContent(string postString, string responseString)
    {
        CheckBoardReply<Packet_DEL_DUNGEON_BOARD>(postString, responseString);
    }

    void OnReadHeroBoardContents(string postString, string responseString)
    {
        CheckBoardReply<Packet_READ_DUNGEON_BOARD>(postString, responseString);
    }

    void OnLikeHeroBoardContent(string postString, string responseString)
    {
        CheckBoardReply<Packet_LIKEIT_DUNGEON_BOARD>(postString, responseString);
    }

    void OnReportHeroBoardContent(string postString, string responseString)
    {
        CheckBoardReply<Packet_LIKEIT_DUNGEON_BOARD>(postString, responseString);
    }

    void OnRegisterHeroBoardContent(string postString, string responseString)
    {
        CheckBoardReply<Packet_REGISTER_DUNGEON_BOARD>(postString, responseString);
    }

    void OnDeleteHeroBoardContent(string postString, string responseString)
    {
        CheckBoardReply<Packet_DEL_DUNGEON_BOARD>(postString, responseString);
    }

    #endregion
}
