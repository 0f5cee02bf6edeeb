/*
 * Handles the server responses for reading mail, checking dungeon keys and loading cleared
 * tutorials on the NetworkManager. Each handler first deserializes the request it sent from
 * postString, then passes it with responseString to ParseRecievePacket to get the typed result.
 * The mail handlers check the error code first. They then apply the granted resources to the
 * singleton inventory, lord, dictionary and statistics managers, remove the mail from the current
 * MailBox, apply the achievement updates and raise a mail event so listeners refresh. Reading one
 * mail picks a branch by the granted resource type. Reading all mail applies each result list that
 * is present and holds back the hero reward popup until the player confirms the summary message.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public partial class NetworkManager : MonoBehaviour
{
    #region Mail

    /// <summary>
    /// Applies the result of reading a single mail. The branch is chosen by the server's item_type
    /// for that mail, and the mail box, lord data and achievement state are all updated from the
    /// one response.
    /// </summary>
    public void OnReadMail(string postString, string responseString)
    {
        // The request is deserialized again because its read_idx is what ties this response to a
        // mail in the local box.
        Packet_READ_MAIL sendedPacket = UtilFunc.JsonDeserialize<Packet_READ_MAIL>(postString);
        Result_READ_MAIL result = ParseRecievePacket<Result_READ_MAIL>(sendedPacket, responseString);

        // On any error the mail normally stays in the box and the method stops after showing the
        // server message. Only an expired mail is removed locally, followed by a GetMail event so
        // the list redraws without it.
        if (result.ERROR != ErrorCodes.ERROR_SUCCESS)
        {
            AlarmManager.instance.AlarmServerMessage(result.CMD, result, null);

            if (result.ERROR == ErrorCodes.ERROR_MAIL_EXPIRED)
            {
                MailManager.instance.GetCurrentMailBox().RemoveMail(sendedPacket.read_idx);
                EventGenerator.instance.UpdateMail(MailEventType.GetMail, 0L);
            }

            return;
        }

        // Every successful branch breaks out to the shared tail, and that tail removes the mail.
        // So any branch that looks up the mail by read_idx must do so inside the switch, before
        // that removal.
        ServerResourceType resourceType = (ServerResourceType)result.recv_mail.item_type;
        MailBox mailBox = MailManager.instance.GetCurrentMailBox();
        switch (resourceType)
        {
            case ServerResourceType.Cash:
            case ServerResourceType.Gold:
            case ServerResourceType.FriendShipPoint:
            case ServerResourceType.Manastone:
            case ServerResourceType.Coin:
            case ServerResourceType.Stamina:
            case ServerResourceType.NightMareStamina:
            case ServerResourceType.Cash_jewelry:
                // Currency statistics log the server's new total in lord_info minus the value
                // still held locally, so these calls come before lord_info is handed to
                // UpdateServerData. For example, a server gold of 1500 against a local gold of
                // 1200 logs 300.
                if (resourceType == ServerResourceType.FriendShipPoint)
                {
                    // FriendShipPoint statistics need the mail's send type, so the mail is read
                    // from the box here while it is still present.
                    MailInfo mail = mailBox.GetMail(sendedPacket.read_idx);
                    int friendShipValue = result.lord_info.friendship_point - LordUserManager.instance.lordUser.friendShipPoint;
                    GameStatistics.instance.Friendship(mail.mailSendType, friendShipValue);
                }
                else if (resourceType == ServerResourceType.Gold)
                {
                    GameStatistics.instance.Gold("이벤트 지급(메일)", result.lord_info.gold - LordUserManager.instance.lordUser.gold);
                }
                else if (resourceType == ServerResourceType.Cash || resourceType == ServerResourceType.Cash_jewelry)
                {
                    // The cash total is jewelry plus cash_jewelry, with a negative cash_jewelry
                    // counted as zero. Example: jewelry 100, cash_jewelry -1 and local cash 80
                    // give 100 - 80 = 20. With cash_jewelry 30, the same jewelry and local cash
                    // give 130 - 80 = 50.
                    int resultCash = result.lord_info.jewelry;
                    resultCash += (result.lord_info.cash_jewelry >= 0 ? result.lord_info.cash_jewelry : 0);

                    GameStatistics.instance.Cash("이벤트 지급(메일)", resultCash - LordUserManager.instance.lordUser.cash);
                }
                else if (resourceType == ServerResourceType.Coin)
                {
                    GameStatistics.instance.Coin("이벤트 지급(메일)", result.lord_info.coin - LordUserManager.instance.lordUser.coin);
                }
                else if (resourceType == ServerResourceType.Manastone)
                {
                    GameStatistics.instance.Manastone("이벤트 지급(메일)", result.lord_info.manastone - LordUserManager.instance.lordUser.manaStone);
                }

                // Stamina and NightMareStamina fall through to here with no statistics entry.
                // Every kind in this group applies lord_info and broadcasts the flags that
                // UpdateServerData returns.
                LordFlag updateFlag = LordUserManager.instance.UpdateServerData(result.lord_info);
                EventGenerator.instance.UpdateLordInfo(updateFlag);
                break;
            case ServerResourceType.EventCoin:
                // Each event coin entry is written onto the lord with its server count. A single
                // EventCoin flag is then raised for the whole batch.
                LordUser lord = LordUserManager.instance.lordUser;
                for (int i = 0; i < result.event_coins.Count; i++)
                {
                    lord.SetEventCoin(result.event_coins[i].ecoin_code, result.event_coins[i].ecoin_count);
                }
                EventGenerator.instance.UpdateLordInfo(LordFlag.EventCoin);
                break;
            case ServerResourceType.Equipment:
                // Each equipment is added to the inventory, marked as newly obtained by its
                // instance id and logged. Indexing assumes the equipments list is present for this
                // type.
                for (int i = 0; i < result.equipments.Count; i++)
                {
                    InventoryEquipmentData equipment = new InventoryEquipmentData(result.equipments[i]);
                    InventoryEquipmentManager.instance.AddItem(equipment);
                    InventoryEquipmentManager.instance.SaveNewEquipmentOptain(equipment.instanceId);
                    GameStatistics.instance.OptainEquipment("이벤트 지급(메일)", result.equipments[i]);
                }

                // equip_books may be absent. When it exists, each code is registered in the
                // equipment dictionary and the dictionary is saved once after the loop rather than
                // once per entry.
                if (result.equip_books != null)
                {
                    foreach (var equip in result.equip_books)
                    {
                        EquipmentDictionaryManager.instance.AddEquipmentDataID(equip.equip_code, equip.book_idx);
                    }
                    EquipmentDictionaryManager.instance.SaveEquipmentDictionary();
                }
                break;
            case ServerResourceType.Rune:
                // Runes follow the same steps as equipment: add to the inventory, mark as newly
                // obtained by instance id, log the statistics.
                for (int i = 0; i < result.runes.Count; i++)
                {
                    InventoryRuneData rune = new InventoryRuneData(result.runes[i]);
                    InventoryRuneManager.instance.AddItem(rune);
                    InventoryRuneManager.instance.SaveNewRuneOptain(rune.instanceId);
                    GameStatistics.instance.OptainRune("이벤트 지급(메일)", result.runes[i]);
                }
                break;
            case ServerResourceType.Monster:
                // Monsters are added, marked as newly obtained by instance id and logged one by
                // one, in server order.
                for (int i = 0; i < result.monsters.Count; i++)
                {
                    InventoryMonsterData monster = new InventoryMonsterData(result.monsters[i]);
                    InventoryMonsterManager.instance.AddItem(monster);
                    InventoryMonsterManager.instance.SaveNewCreatureOptain(monster.instanceId);
                    GameStatistics.instance.OptainMonster("이벤트 지급(메일)", result.monsters[i]);
                }
                break;
            case ServerResourceType.Costume:
                // A costume whose creatureId is a lord table id is attached to the lord's data.
                // Otherwise it goes to the owned hero of the same creature, if one exists. If
                // neither applies, it only sits in the costume inventory.
                for (int i = 0; i < result.costumes.Count; i++)
                {
                    InventoryCostumeData costume = new InventoryCostumeData(result.costumes[i]);
                    InventoryCostumeManager.instance.AddItem(costume);

                    InventoryCreatureData hero = InventoryCreatureManager.instance.GetItemAsSameCreature(costume.data.creatureId);

                    if (GameRule.instance.IsLordTableID(costume.data.creatureId) == true)
                    {
                        LordUserManager.instance.lordData.AddRetentionCostumes(costume.data);
                    }
                    else if (hero != null)
                    {
                        hero.AddRetentionCostumes(costume);
                    }
                }
                // The costume GUI list is refreshed once, after all costumes from this mail are
                // added.
                InventoryCostumeManager.instance.UpdateGUIList();
                break;
            case ServerResourceType.Item:
                for (int i = 0; i < result.items.Count; ++i)
                {
                    // Items are merged into the inventory through UpdateItem. Two specific item
                    // codes are also recorded with SaveNewGeneOptain so they show as newly
                    // obtained.
                    InventoryItemData item = InventoryItemManager.instance.UpdateItem(result.items[i]);
                    int itemCode = DataFunc.ConvertHexU32(result.items[i].item_code);

                    if (itemCode == 0x30001
                        || itemCode == 0x30002)
                    {
                        InventoryItemManager.instance.SaveNewGeneOptain(itemCode);
                    }
                }
                break;
            case ServerResourceType.SoulGear:
                // soulgears is null-checked here. Each new soul gear is linked to an owned hero of
                // the same creature, and that hero's dynamic data is recomputed afterwards.
                if (result.soulgears != null)
                {
                    for (int i = 0; i < result.soulgears.Count; i++)
                    {
                        InventorySoulGearData soulGear = new InventorySoulGearData(result.soulgears[i], true);
                        InventorySoulGearManager.instance.AddItem(soulGear);

                        InventoryCreatureData creature = InventoryCreatureManager.instance.GetItemAsSameCreature(soulGear.data.creatureId);
                        if (creature != null)
                        {
                            creature.AddRetentionSoulGear(soulGear);
                            creature.UpdateDynamicData();
                        }
                    }
                }
                break;
            case ServerResourceType.Gene:
                // Each gene entry updates the local gene data from the server and logs its code.
                for (int i = 0; i < result.genes.Count; ++i)
                {
                    int gene_code = DataFunc.ConvertHexU32(result.genes[i].gene_code);
                    GeneData prevGene = GeneDataManager.instance.GetGeneData(gene_code);
                    int preHave = prevGene.haveCount;
                    GeneDataManager.instance.UpdateGene(result.genes[i]);
                    GameStatistics.instance.OptainGene(result.genes[i].gene_code);
                }

                // Creatures granted with genes become local heroes. Every costume and soul gear
                // already in the inventory whose creature numbering matches is attached, so the
                // new hero carries what is already owned for that creature.
                if (result.creatures.Count > 0)
                {
                    for (int n = 0; n < result.creatures.Count; n++)
                    {
                        InventoryCreatureData creature = new InventoryCreatureData(result.creatures[n], LordType.Local);
                        InventoryCreatureManager.instance.AddItem(creature);

                        GameRule.CreatureNumberingInfo creaturInfo = GameRule.GetCreatureNumbering(creature.dataId);
                        foreach (var costumeData in InventoryCostumeManager.instance.items)
                        {
                            var costumeCreatureInfo = GameRule.GetCreatureNumbering(costumeData.data.creatureId);
                            if (!creaturInfo.IsSameCreature(costumeCreatureInfo))
                                continue;

                            creature.AddRetentionCostumes(costumeData);
                        }
                        foreach (var soulGearData in InventorySoulGearManager.instance.items)
                        {
                            var soulGearCreatureInfo = GameRule.GetCreatureNumbering(soulGearData.data.creatureId);
                            if (!creaturInfo.IsSameCreature(soulGearCreatureInfo))
                                continue;

                            creature.AddRetentionSoulGear(soulGearData);
                        }
                        // Each hero is queued into the reward popup. The queue is played once,
                        // after all creatures are processed.
                        RewardPopupManager.instance.AddRewardHero(creature, RecruitType.DNA);
                        GameStatistics.instance.OptainCreature("메일", creature);
                    }
                    RewardPopupManager.instance.PlayReward();
                }
                break;
            case ServerResourceType.Gacha:
            case ServerResourceType.GachaSet:
            case ServerResourceType.GuildGacha:
            case ServerResourceType.GachaRune:
            case ServerResourceType.TicketGacha:
                // The current mileage is copied into preMileage before any other step in this
                // branch.
                MileageRewardManager.instance.preMileage = MileageRewardManager.instance.currentMileage;

                // The mail's first field is converted to a shop id. ShopDataManager may return
                // null. That only turns off the goods event below, and the null is passed on to
                // StartDirection.
                MailInfo mailInfo = mailBox.GetMail(sendedPacket.read_idx);
                int shopId = DataFunc.ConvertHexU32(mailInfo[0]);
                ShopData shopData = ShopDataManager.GetData(shopId);

                // The arrays are sized from the result lists, so each index matches the server
                // order used by the loops below and by the direction.
                InventoryEquipmentData[] equipments = new InventoryEquipmentData[result.equipments.Count];
                InventoryRuneData[] runes = new InventoryRuneData[result.runes.Count];
                InventoryItemData[] items = new InventoryItemData[result.items.Count];
                int[] diffNumbers = new int[result.items.Count];

                for (int i = 0; i < result.equipments.Count; i++)
                {
                    equipments[i] = new InventoryEquipmentData(result.equipments[i]);
                    InventoryEquipmentManager.instance.AddItem(equipments[i]);
                    InventoryEquipmentManager.instance.SaveNewEquipmentOptain(equipments[i].instanceId);

                    // The goods-get event fires only when four things hold: the mail is not a
                    // Cheat mail, shop data was found, the equipment is a set equipment, and its
                    // secretegrade is at least 2. Equipment failing any of these is still added
                    // and marked new, just without the event.
                    if (mailInfo.mailSendType != MailSendType.Cheat
                        && shopData != null
                        && equipments[i].isSetEquip() == true
                        && equipments[i].data.secretegrade >= 2)
                    {
                        EventGenerator.instance.UpdateEquipGoodsGet(EquipGoodsGetType.Gacha, equipments[i].instanceId, shopData.shopId);
                    }
                }

                for (int i = 0; i < result.runes.Count; i++)
                {
                    runes[i] = new InventoryRuneData(result.runes[i]);
                    InventoryRuneManager.instance.AddItem(runes[i]);
                    InventoryRuneManager.instance.SaveNewRuneOptain(runes[i].instanceId);
                }

                if (result.equip_books != null)
                {
                    foreach (var equip in result.equip_books)
                    {
                        EquipmentDictionaryManager.instance.AddEquipmentDataID(equip.equip_code, equip.book_idx);
                    }
                    EquipmentDictionaryManager.instance.SaveEquipmentDictionary();
                }

                for (int i = 0; i < result.items.Count; i++)
                {
                    // diffNumbers first holds the count held before UpdateItem, then is replaced
                    // by the gain. Example: 3 held before and a count of 5 after the update gives
                    // 2.
                    int itemId = DataFunc.ConvertHexU32(result.items[i].item_code);
                    diffNumbers[i] = InventoryItemManager.instance.GetItemCount(itemId);

                    items[i] = InventoryItemManager.instance.UpdateItem(result.items[i]);
                    diffNumbers[i] = items[i].count - diffNumbers[i];
                }

                // ticketDatas stays null when the result carries no tickets, and StartDirection
                // then receives null for it.
                TicketData[] ticketDatas = null;
                if (result.tickets != null)
                {
                    ticketDatas = new TicketData[result.tickets.Count];
                    for (int i = 0; i < result.tickets.Count; i++)
                    {
                        var ticketId = DataFunc.ConvertHexU32(result.tickets[i].ticket_id);
                        ticketDatas[i] = TicketDataManager.GetDataWithValue(0, ticketId);
                    }
                }

                // The regular GUI is set inactive and the mail kind is stored in
                // reserveOpenMailKind before the gacha direction starts, with WindowType.Mail
                // passed as the window it comes from.
                GUIManager.instance.SetActiveForDirect(false);

                MailManager.instance.reserveOpenMailKind = result.recv_mail.m_kind;

                GachaManager.instance.StartDirection(shopData, null, equipments, items, runes, ticketDatas, diffNumbers, WindowType.Mail);
                break;
            case ServerResourceType.String:
                {
                    // A String mail carries its text in the first field. That text is shown as a
                    // client alarm while the mail is still in the box.
                    MailInfo mail = mailBox.GetMail(sendedPacket.read_idx);
                    AlarmManager.instance.AlarmClientMessage(mail[0]);
                }
                break;
            case ServerResourceType.Select_Equip:
                {
                    // The table data of each granted equipment is collected for the selection
                    // reward popup. The popup is opened only when at least one equipment arrived.
                    List<EquipTable> resultEquipTableList = new List<EquipTable>();

                    for (int i = 0; i < result.equipments.Count; i++)
                    {
                        InventoryEquipmentData equipment = new InventoryEquipmentData(result.equipments[i]);
                        InventoryEquipmentManager.instance.AddItem(equipment);
                        InventoryEquipmentManager.instance.SaveNewEquipmentOptain(equipment.instanceId);
                        resultEquipTableList.Add(equipment.data);
                        GameStatistics.instance.OptainEquipment("이벤트 지급(메일)", result.equipments[i]);
                    }

                    if (result.equip_books != null)
                    {
                        foreach (var equip in result.equip_books)
                        {
                            EquipmentDictionaryManager.instance.AddEquipmentDataID(equip.equip_code, equip.book_idx);
                        }
                        EquipmentDictionaryManager.instance.SaveEquipmentDictionary();
                    }

                    if(resultEquipTableList.Count > 0)
                    {
                        SelectEquipRewardPopupGUI gui = GUIManager.instance.OpenAndReturnWindow(WindowType.SelectEquipRewardPopupGUI) as SelectEquipRewardPopupGUI;
                        gui.SetGroupEquipIconBySetEquip(resultEquipTableList);
                    }
                }
                break;
            case ServerResourceType.SpecialRebirth:
            case ServerResourceType.SpecialAwakening:
                {
                    // Only the first creature in the result is treated as the target. Its data id
                    // is read before and after PostProcessRebirthCreature, and both ids are handed
                    // to the compose direction. Either id stays -1 when no creature with that
                    // crs_idx is in the inventory at that moment.
                    CreatureInfo creatureInfo = result.creatures[0];
                    long targetCrsIdx = creatureInfo.crs_idx;
                    int preTargetDataID = -1;
                    int nextTargetDataID = -1;

                    var prevTarget = InventoryCreatureManager.instance.GetItem(targetCrsIdx);
                    if (prevTarget != null)
                    {
                        preTargetDataID = prevTarget.dataId;
                    }

                    PostProcessRebirthCreature(result.creatures[0]
                        , result.items
                        , result.daily_achieve_arr
                        , result.is_daily_reset
                        , result.permanent_achieve_arr
                        , result.activate_event_achieve
                        , result.activate_process_achieve
                        , result.reward_info
                        , result.creature_level_max
                        , result.lord_info);

                    var target = InventoryCreatureManager.instance.GetItem(targetCrsIdx);
                    if (target != null)
                    {
                        nextTargetDataID = target.dataId;
                    }

                    // The game background is disabled for the Gacha window before either compose
                    // direction plays.
                    EventGenerator.instance.UpdateGUI(GUIEventType.DisableGameBackground, WindowType.Gacha);

                    // SpecialRebirth and SpecialAwakening share all the bookkeeping above and
                    // differ only in which compose direction is played.
                    if (resourceType == ServerResourceType.SpecialRebirth)
                    {
                        GUIManager.instance.composeDirectManager.PlayComposeDirectRebirth(targetCrsIdx,
                        preTargetDataID, nextTargetDataID);
                    }
                    else if (resourceType == ServerResourceType.SpecialAwakening)
                    {
                        GUIManager.instance.composeDirectManager.PlayComposeDirectAwakening(targetCrsIdx,
                        preTargetDataID, nextTargetDataID);
                    }
                }
                break;
            case ServerResourceType.HeroPackage:
                {
                    // Package heroes go through the same steps as heroes granted with genes:
                    // matching owned costumes and soul gears are attached, each hero is queued,
                    // and the reward plays once.
                    if (result.creatures.Count > 0)
                    {
                        for (int n = 0; n < result.creatures.Count; n++)
                        {
                            InventoryCreatureData creature = new InventoryCreatureData(result.creatures[n], LordType.Local);
                            InventoryCreatureManager.instance.AddItem(creature);

                            GameRule.CreatureNumberingInfo creaturInfo = GameRule.GetCreatureNumbering(creature.dataId);
                            foreach (var costumeData in InventoryCostumeManager.instance.items)
                            {
                                var costumeCreatureInfo = GameRule.GetCreatureNumbering(costumeData.data.creatureId);
                                if (!creaturInfo.IsSameCreature(costumeCreatureInfo))
                                    continue;

                                creature.AddRetentionCostumes(costumeData);
                            }
                            foreach (var soulGearData in InventorySoulGearManager.instance.items)
                            {
                                var soulGearCreatureInfo = GameRule.GetCreatureNumbering(soulGearData.data.creatureId);
                                if (!creaturInfo.IsSameCreature(soulGearCreatureInfo))
                                    continue;

                                creature.AddRetentionSoulGear(soulGearData);
                            }
                            RewardPopupManager.instance.AddRewardHero(creature, RecruitType.DNA);
                            GameStatistics.instance.OptainCreature("메일", creature);
                        }
                        RewardPopupManager.instance.PlayReward();
                    }

                    for (int i = 0; i < result.equipments.Count; i++)
                    {
                        InventoryEquipmentData equipment = new InventoryEquipmentData(result.equipments[i]);
                        InventoryEquipmentManager.instance.AddItem(equipment);
                        // After AddItem, UpdateItem is applied with the same server info. A
                        // SetEquipment event is then raised carrying the equipment's
                        // creatureInstanceID, before the statistics entry.
                        InventoryEquipmentManager.instance.UpdateItem(result.equipments[i]);
                        InventoryEquipmentManager.instance.SaveNewEquipmentOptain(equipment.instanceId);
                        EventGenerator.instance.UpdateEquipInventory(EquipInventoryEventType.SetEquipment, equipment.instanceId, true, equipment.creatureInstanceID);
                        GameStatistics.instance.OptainEquipment("이벤트 지급(메일)", result.equipments[i]);
                    }

                    if (result.equip_books != null)
                    {
                        foreach (var equip in result.equip_books)
                        {
                            EquipmentDictionaryManager.instance.AddEquipmentDataID(equip.equip_code, equip.book_idx);
                        }
                        EquipmentDictionaryManager.instance.SaveEquipmentDictionary();
                    }

                    // When creature_level_max is present, the hero with that crs_idx gets its max
                    // level set. If that hero is not in the inventory, nothing happens.
                    if (result.creature_level_max != null)
                    {
                        InventoryCreatureData creature = InventoryCreatureManager.instance.GetItem(result.creature_level_max.crs_idx);
                        if (creature != null)
                        {
                            creature.SetMaxLevel(result.creature_level_max.level_max);
                        }
                    }
                }
                break;
            default:
                break;
        }

        // Every successful branch reaches this point, including the default for types with no
        // handling. So after a successful read the mail leaves the local box whatever its type.
        mailBox.RemoveMail(sendedPacket.read_idx);

        // Set when at least one daily or permanent achievement is completed by this response. It
        // decides whether the queued notifications are shown at the end.
        bool notifyAchieve = false;

        if (result.daily_achieve_arr != null)
        {
            foreach (var dailyAchieve in result.daily_achieve_arr)
            {
                // A completed daily achievement is marked as subjected, and the notification built
                // for it is queued rather than shown right away.
                if (dailyAchieve.daily_achieve == true)
                {
                    SystemNotificationManager.instance.Enqueue(AchievementManager.instance.SetAchievementToSubjected(DataFunc.ConvertHexU32(dailyAchieve.acv_daily_code)));
                    notifyAchieve = true;
                }

                if (dailyAchieve.acv_daily_code != null)
                {
                    // The achievement type comes from converting only the first character of the
                    // code, and the id from converting the whole code. The daily count is applied
                    // only when that type and id resolve to a known achievement.
                    AchievementType achievementType = (AchievementType)DataFunc.ConvertHexU32(dailyAchieve.acv_daily_code.Substring(0, 1));
                    int achievementId = DataFunc.ConvertHexU32(dailyAchieve.acv_daily_code);
                    Achievement achievement = AchievementManager.instance.GetAchievement(achievementType, achievementId);
                    if (achievement != null)
                        achievement.UpdateSubjectedConditionCount(dailyAchieve.daily_count);
                }
            }
        }

        // This only ever sets the reset flag. A false value leaves any earlier value of
        // isDailyAchieveReset as it was.
        if (result.is_daily_reset == true)
        {
            AchievementManager.instance.isDailyAchieveReset = true;
        }

        if (result.permanent_achieve_arr != null)
        {
            foreach (var permanentAchieve in result.permanent_achieve_arr)
            {
                if (permanentAchieve.permanent_achieve == true)
                {
                    // A completed permanent achievement is queued for notification the same way as
                    // a daily one. Permanent entries carry no progress count here.
                    SystemNotificationManager.instance.Enqueue(AchievementManager.instance.SetAchievementToSubjected(DataFunc.ConvertHexU32(permanentAchieve.acv_permanent_code)));
                    notifyAchieve = true;
                }
            }
        }

        if (result.activate_event_achieve != null)
        {
            // Event achievements are passed with two explicit flags, while process achievements
            // below use the call's default arguments.
            AchievementEventManager.instance.UpdateAchievementEventList(result.activate_event_achieve, true, false);
        }

        if (result.activate_process_achieve != null)
        {
            AchievementEventManager.instance.UpdateAchievementEventList(result.activate_process_achieve);
        }

        if (result.reward_info != null)
        {
            AchievementEventManager.instance.UpdateAchievementEventRewardInfo(result.reward_info);
        }

        // The queued notifications are shown in one go, and the new-achievement menu badge is
        // turned on, only when at least one achievement was completed.
        if (notifyAchieve == true)
        {
            SystemNotificationManager.instance.Notify();

            EventGenerator.instance.UpdateMenuNotify(MenuNotifyType.ShowNewAchieve, true);
        }

        // The GetMail event is raised last, after the mail was removed and the achievements were
        // updated, so listeners see the final state.
        EventGenerator.instance.UpdateMail(MailEventType.GetMail, 0L);
    }


    /// <summary>
    /// Applies the result of reading many mails at once. Per-mail work covers only error filtering,
    /// statistics and removal. The granted rewards come as combined lists that are applied once for
    /// the whole batch.
    /// </summary>
    public void OnReadMailAll(string postString, string responseString)
    {
        Packet_READ_MAIL_ALL sendedPacket = UtilFunc.JsonDeserialize<Packet_READ_MAIL_ALL>(postString);
        Result_READ_MAIL_ALL result = ParseRecievePacket<Result_READ_MAIL_ALL>(sendedPacket, responseString);
        if (result.ERROR != ErrorCodes.ERROR_SUCCESS)
        {
            AlarmManager.instance.AlarmServerMessage(result.CMD, result, null);
            return;
        }

        MailBox mailBox = MailManager.instance.GetCurrentMailBox();
        int receiveCount = 0;
        // pastMailCount is the box size before any removal. It decides which summary text is shown
        // below.
        int pastMailCount = mailBox.mailContainer.Count;
        for (int mailChecker = 0; mailChecker < sendedPacket.read_list.Count; mailChecker++)
        {
            // Each requested mail id is checked against error_list. A failing mail is skipped: it
            // stays in the box and is not counted. Its error is shown only while the mail window
            // is open.
            Int64 mailIdx = sendedPacket.read_list[mailChecker];
            // Error 검증.
            if(result.error_list != null && result.error_list.Length > 0)
            {
                bool isError = false;
                for(int i = 0; i< result.error_list.Length; i++)
                {
                    if(mailIdx == result.error_list[i].mail_idx)
                    {
                        isError = true;
                        if(GUIManager.instance.IsOpen(WindowType.Mail) == true)
                        {
                            AlarmManager.instance.AlarmServerMessage(result.CMD, result.error_list[i].error_code
                                ,string.Empty, null);
                        }
                        
                        break;
                    }
                }

                if (isError == true)
                {
                    continue;
                }
            }
            
            // receiveCount counts only the mails that passed the error check, and it fills the
            // summary message.
            receiveCount++;
            MailInfo mail = mailBox.GetMail(mailIdx);
            // Statistics here use the amount stored in the mail's first field rather than a
            // difference from lord_info, which is applied only at the end of the method. Example:
            // a Gold mail whose first field is 500 logs 500. int.Parse throws if the field is not
            // a whole number.
            if (mail.serverResourceType == ServerResourceType.FriendShipPoint)
            {
                int tempFriendShipPointValue = int.Parse(mail[(int)0]);
                GameStatistics.instance.Friendship(mail.mailSendType, tempFriendShipPointValue);
            }
            else if (mail.serverResourceType == ServerResourceType.Gold)
            {
                int tempGoldValue = int.Parse(mail[(int)0]);
                GameStatistics.instance.Gold("이벤트 지급(메일)", tempGoldValue);
            }
            else if (mail.serverResourceType == ServerResourceType.Cash || mail.serverResourceType == ServerResourceType.Cash_jewelry)
            {
                int tempCashValue = int.Parse(mail[(int)0]);
                GameStatistics.instance.Cash("이벤트 지급(메일)",tempCashValue);
            }
            else if (mail.serverResourceType == ServerResourceType.Coin)
            {
                int tempCoinValue = int.Parse(mail[(int)0]);
                GameStatistics.instance.Coin("이벤트 지급(메일)", tempCoinValue);
            }
            else if (mail.serverResourceType == ServerResourceType.Manastone)
            {
                int tempManastoneValue = int.Parse(mail[(int)0]);
                GameStatistics.instance.Manastone("이벤트 지급(메일)", tempManastoneValue);
            }
            // The mail is removed right after its statistics are logged, so each accepted id is
            // looked up only once.
            mailBox.RemoveMail(mailIdx);
        }

        // From here on, the rewards come from the combined result lists rather than from
        // individual mails. Each list is checked for null before use, so an absent list is simply
        // skipped.
        if (result.event_coins != null)
        {
            LordUser lord = LordUserManager.instance.lordUser;
            for (int i = 0; i < result.event_coins.Count; i++)
            {
                lord.SetEventCoin(result.event_coins[i].ecoin_code, result.event_coins[i].ecoin_count);
            }
            EventGenerator.instance.UpdateLordInfo(LordFlag.EventCoin);
        }

        // Monsters, equipment and runes get the same add, mark-new and log steps as in the
        // single-mail handler, just over the whole batch.
        if (result.monsters != null && result.monsters.Count > 0)
        {
            foreach (MonsterInfo monsterInfo in result.monsters)
            {
                InventoryMonsterData monster = new InventoryMonsterData(monsterInfo);
                InventoryMonsterManager.instance.AddItem(monster);
                InventoryMonsterManager.instance.SaveNewCreatureOptain(monster.instanceId);
                GameStatistics.instance.OptainMonster("이벤트 지급(메일)", monsterInfo);
            }
        }
        if (result.equipments != null && result.equipments.Count > 0)
        {
            foreach (EquipmentInfo equipInfo in result.equipments)
            {
                InventoryEquipmentData equip = new InventoryEquipmentData(equipInfo);
                InventoryEquipmentManager.instance.AddItem(equip);
                InventoryEquipmentManager.instance.SaveNewEquipmentOptain(equip.instanceId);
                GameStatistics.instance.OptainEquipment("이벤트 지급(메일)", equipInfo);
            }
        }
        if (result.runes != null && result.runes.Count > 0)
        {
            foreach (RuneInfo runeInfo in result.runes)
            {
                InventoryRuneData rune = new InventoryRuneData(runeInfo);
                InventoryRuneManager.instance.AddItem(rune);
                InventoryRuneManager.instance.SaveNewRuneOptain(rune.instanceId);
                GameStatistics.instance.OptainRune("이벤트 지급(메일)", runeInfo);
            }
        }

        if (result.equip_books != null)
        {
            foreach (var equip in result.equip_books)
            {
                EquipmentDictionaryManager.instance.AddEquipmentDataID(equip.equip_code, equip.book_idx);
            }
            EquipmentDictionaryManager.instance.SaveEquipmentDictionary();
        }

        if (result.items != null && result.items.Count > 0)
        {
            foreach (var itemInfo in result.items)
            {
                // Items are merged with UpdateItem. The same two item codes as in the single-mail
                // handler are also recorded through SaveNewGeneOptain.
                InventoryItemData item = InventoryItemManager.instance.UpdateItem(itemInfo);
                int itemCode = DataFunc.ConvertHexU32(itemInfo.item_code);

                if (itemCode == 0x30001
                    || itemCode == 0x30002)
                {
                    InventoryItemManager.instance.SaveNewGeneOptain(itemCode);
                }
            }
        }

        if (result.genes != null && result.genes.Count > 0)
        {
            for (int i = 0; i < result.genes.Count; ++i)
            {
                int gene_code = DataFunc.ConvertHexU32(result.genes[i].gene_code);
                GeneData prevGene = GeneDataManager.instance.GetGeneData(gene_code);
                int preHave = prevGene.haveCount;
                GeneDataManager.instance.UpdateGene(result.genes[i]);
                GameStatistics.instance.OptainGene(result.genes[i].gene_code);
            }
        }

        if (result.creatures != null && result.creatures.Count > 0)
        {
            foreach (CreatureInfo creatureInfo in result.creatures)
            {
                // New heroes are matched against every costume and soul gear in the inventory by
                // creature numbering. They are queued for the reward popup, but PlayReward is not
                // called here.
                InventoryCreatureData creature = new InventoryCreatureData(creatureInfo, LordType.Local);
                InventoryCreatureManager.instance.AddItem(creature);

                GameRule.CreatureNumberingInfo creaturInfo = GameRule.GetCreatureNumbering(creature.dataId);

                foreach (var costumeData in InventoryCostumeManager.instance.items)
                {
                    var costumeCreatureInfo = GameRule.GetCreatureNumbering(costumeData.data.creatureId);
                    if (!creaturInfo.IsSameCreature(costumeCreatureInfo))
                        continue;

                    creature.AddRetentionCostumes(costumeData);
                }
                foreach (var soulGearData in InventorySoulGearManager.instance.items)
                {
                    var soulGearCreatureInfo = GameRule.GetCreatureNumbering(soulGearData.data.creatureId);
                    if (!creaturInfo.IsSameCreature(soulGearCreatureInfo))
                        continue;

                    creature.AddRetentionSoulGear(soulGearData);
                }
                RewardPopupManager.instance.AddRewardHero(creature, RecruitType.DNA);
                GameStatistics.instance.OptainCreature("메일",creature);
            }
        }
        // Costumes attach to the lord's data for lord table ids, otherwise to an owned hero of the
        // same creature if there is one. The list GUI refreshes once after the loop.
        if (result.costumes != null && result.costumes.Count > 0)
        {
            foreach (CostumeInfo costumeInfo in result.costumes)
            {
                InventoryCostumeData costume = new InventoryCostumeData(costumeInfo);
                InventoryCostumeManager.instance.AddItem(costume);

                InventoryCreatureData hero = InventoryCreatureManager.instance.GetItemAsSameCreature(costume.data.creatureId);

                if (GameRule.instance.IsLordTableID(costume.data.creatureId) == true)
                {
                    LordUserManager.instance.lordData.AddRetentionCostumes(costume.data);
                }
                else if (hero != null)
                {
                    hero.AddRetentionCostumes(costume);
                }
            }
            InventoryCostumeManager.instance.UpdateGUIList();
        }

        if (result.soulgears != null)
        {
            foreach (SoulGearInfo soulGearInfo in result.soulgears)
            {
                InventorySoulGearData soulGear = new InventorySoulGearData(soulGearInfo, true);
                InventorySoulGearManager.instance.AddItem(soulGear);

                // A soul gear linked to an owned hero triggers that hero's dynamic data update. A
                // soul gear with no matching hero only sits in the inventory.
                InventoryCreatureData owner = InventoryCreatureManager.instance.GetItemAsSameCreature(soulGear.data.creatureId);
                if (owner != null)
                {
                    owner.AddRetentionSoulGear(soulGear);
                    owner.UpdateDynamicData();
                }
            }
        }

        // The summary alarm is skipped while the guide quest popup is open. If the request covered
        // as many mails as the box held, the all-mail text is used, otherwise the text noting
        // excluded mails. Example: a box of 6, all 6 requested and 1 error gives the all-mail text
        // with 5. Requesting 4 of the 6 gives the other text with 4.
        if(GUIManager.instance.IsOpen(WindowType.GuideQuestPopupGUI) == false )
        {
            string message = null;
            if(sendedPacket.read_list.Count == pastMailCount)
            {
                message = string.Format(StringTableManager.GetString(UIText.MailResultGetAllMail), receiveCount.ToString());
            }
            else
            {
                message = string.Format(StringTableManager.GetString(UIText.MailResultGetAllMailWithoutExceptionMail), receiveCount.ToString());
            }
            // When heroes were granted, the reward popup queued above plays only after the message
            // box returns Yes, through OnResultPlayMailReward.
            if (result.creatures != null && result.creatures.Count > 0)
            {
                AlarmManager.instance.AlarmClientMessage(message
                    , OnResultPlayMailReward);
            }
            else
            {
                AlarmManager.instance.AlarmClientMessage(message);
            }
        }
        
        bool notifyAchieve = false;

        // Achievement handling matches the single-mail handler, so the two copies need to be
        // changed together.
        if (result.daily_achieve_arr != null)
        {
            foreach (var dailyAchieve in result.daily_achieve_arr)
            {
                if (dailyAchieve.daily_achieve == true)
                {
                    SystemNotificationManager.instance.Enqueue(AchievementManager.instance.SetAchievementToSubjected(DataFunc.ConvertHexU32(dailyAchieve.acv_daily_code)));
                    notifyAchieve = true;
                }
                if (dailyAchieve.acv_daily_code != null)
                {
                    AchievementType achievementType = (AchievementType)DataFunc.ConvertHexU32(dailyAchieve.acv_daily_code.Substring(0, 1));
                    int achievementId = DataFunc.ConvertHexU32(dailyAchieve.acv_daily_code);
                    Achievement achievement = AchievementManager.instance.GetAchievement(achievementType, achievementId);
                    if (achievement != null)
                        achievement.UpdateSubjectedConditionCount(dailyAchieve.daily_count);
                }
            }
        }

        if (result.is_daily_reset == true)
        {
            AchievementManager.instance.isDailyAchieveReset = true;
        }

        if (result.permanent_achieve_arr != null)
        {
            foreach (var permanentAchieve in result.permanent_achieve_arr)
            {
                if (permanentAchieve.permanent_achieve == true)
                {
                    SystemNotificationManager.instance.Enqueue(AchievementManager.instance.SetAchievementToSubjected(DataFunc.ConvertHexU32(permanentAchieve.acv_permanent_code)));
                    notifyAchieve = true;
                }
            }
        }

        if (result.activate_event_achieve != null)
        {
            AchievementEventManager.instance.UpdateAchievementEventList(result.activate_event_achieve, true, false);
        }

        if (result.activate_process_achieve != null)
        {
            AchievementEventManager.instance.UpdateAchievementEventList(result.activate_process_achieve);
        }

        if (result.reward_info != null)
        {
            AchievementEventManager.instance.UpdateAchievementEventRewardInfo(result.reward_info);
        }

        if (notifyAchieve == true)
        {
            SystemNotificationManager.instance.Notify();

            EventGenerator.instance.UpdateMenuNotify(MenuNotifyType.ShowNewAchieve, true);
        }

        // GetAllMail is raised before lord_info is applied. A result without lord_info ends the
        // method here with the lord data left unchanged.
        EventGenerator.instance.UpdateMail(MailEventType.GetAllMail, 0L);

        if (result.lord_info == null)
        {
            return;
        }

        // The lord data is updated once for the whole batch, and the returned flags are broadcast
        // to listeners.
        LordFlag updateFlag = LordUserManager.instance.UpdateServerData(result.lord_info);
        EventGenerator.instance.UpdateLordInfo(updateFlag);
    }

    /// <summary>
    /// Called with the answer to the read-all summary message. The queued hero rewards play only
    /// for Yes; any other answer leaves them unplayed by this method.
    /// </summary>
    void OnResultPlayMailReward(MessageBoxResult result)
    {
        if (result.resultType != AlarmManager.MessageBoxResultType.Yes)
        {
            return;
        }

        RewardPopupManager.instance.PlayReward();
    }
    #endregion

    #region Dungeon
    /// <summary>
    /// The check result's use_reborn flag is passed straight to RestoreGameStage. The error code is
    /// not examined here.
    /// </summary>
    public void OnCheckDungeonKey(string postString, string responseString)
    {
        Packet_CHECK_DUNGEON_KEY sendedPacket = UtilFunc.JsonDeserialize<Packet_CHECK_DUNGEON_KEY>(postString);
        Result_CHECK_DUNGEON_KEY result = ParseRecievePacket<Result_CHECK_DUNGEON_KEY>(sendedPacket, responseString);

        GameApp.instance.RestoreGameStage(result.use_reborn);
    }
    #endregion

    #region Infinity

    /// <summary>
    /// The infinity dungeon check restores the stage with false, whatever the result contains, and
    /// does not look at the error code.
    /// </summary>
    public void OnCheckInfinityDungeonKey(string postString, string responseString)
    {
        Packet_INFINITY_CHECK_DUNGEON_KEY sendedPacket = UtilFunc.JsonDeserialize<Packet_INFINITY_CHECK_DUNGEON_KEY>(postString);
        Result_INFINITY_CHECK_DUNGEON_KEY result = ParseRecievePacket<Result_INFINITY_CHECK_DUNGEON_KEY>(sendedPacket, responseString);
        GameApp.instance.RestoreGameStage(false);
    }
    #endregion

    #region Tutorial

    /// <summary>
    /// Marks the cleared tutorials and then continues login. On error the server message is shown
    /// and ProcessLogin still runs, with no tutorial marked as cleared.
    /// </summary>
    void OnGetClearTutorial(string postString, string responseString)
    {
        Packet_GET_CLEAR_TUTORIAL sendedPacket = UtilFunc.JsonDeserialize<Packet_GET_CLEAR_TUTORIAL>(postString);
        Result_GET_CLEAR_TUTORIAL result = ParseRecievePacket<Result_GET_CLEAR_TUTORIAL>(sendedPacket, responseString);

        if (result.ERROR != ErrorCodes.ERROR_SUCCESS)
        {
            AlarmManager.instance.AlarmServerMessage(result.CMD, result, null);
            networkContentHelper.ProcessLogin();
            return;
        }

        foreach (var tutorial in result.clear_tutorials)
        {
            // Each entry is parsed by Int32.Parse as a decimal number string, which throws on any
            // other text, and the result is cast to TutorialNumbering.
            TutorialNumbering tutorialNum = (TutorialNumbering)(Int32.Parse(tutorial));
            TutorialManager.instance.SetTutorialClear(tutorialNum);
        }
        // Login processing continues only after every cleared tutorial has been recorded.
        networkContentHelper.ProcessLogin();
    }

    #endregion
}
