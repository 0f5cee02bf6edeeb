/*
 * Handles the server's responses to a set of client requests: equipment and rune equip and swap,
 * equipment transcend, costumes, soul gear make, equip and enchant, nickname check, attack teams,
 * sub-story read and reward, and friend search and add. Each handler deserializes the request it
 * sent from postString and parses the response against it with ParseRecievePacket. On any
 * non-success error it shows the server alarm and returns without touching local state; the
 * equipment and rune handlers first reinitialize the tutorial manager. On success it writes the
 * server's values into the singleton inventory, lord, achievement and friend managers, then raises
 * EventGenerator events so listeners see the updated state. The public Process methods for soul
 * gear take already-parsed data, and their isSkipTurorial flag suppresses or redirects the events.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;


public partial class NetworkManager : MonoBehaviour
{
    #region System Item

    //======================================///
    // NetworkManager System Item
    //======================================///  
    // Equip ////////////////////////////////

    void OnExchangeEquipment(string postString, string responseString)
    {
        // The request is deserialized again because the handler needs its two creature ids,
        // crs_idx_01 and crs_idx_02, and the grade list, none of which it reads from the response.
        Packet_EQUIPMENT_SWAP postPacket = UtilFunc.JsonDeserialize<Packet_EQUIPMENT_SWAP>(postString);
        var resultPacket = ParseRecievePacket<Result_EQUIPMENT_SWAP>(postPacket, responseString);

        // On any error the tutorial manager is reinitialized with true before the alarm is shown,
        // and no inventory data is changed.
        if (resultPacket.ERROR != ErrorCodes.Success)
        {
            TutorialManager.instance.InitTutorialManager(true);
            AlarmManager.instance.AlarmServerMessage(resultPacket.CMD, resultPacket, null);
            return;
        }

        // When grade_list is present, equipment of each listed grade is unset on both creatures
        // before the server result is applied; when it is null this step is skipped and
        // ProcessSetEquipment alone applies the result.
        if (postPacket.grade_list != null)
        {
            // 각 크리쳐들에 조건에 해당하는 장비 해제하기
            InventoryCreatureData removeEquipCreature = null;

            // Each creature is looked up separately, so a missing creature skips only its own
            // loop. Example: grade_list {2, 3} unsets grade 2 and grade 3 equipment on crs_idx_01,
            // then the same two grades on crs_idx_02.
            removeEquipCreature = InventoryCreatureManager.instance.GetItem(postPacket.crs_idx_01);
            if (removeEquipCreature != null)
            {
                for (int i = 0; i < postPacket.grade_list.Length; i++)
                {
                    removeEquipCreature.UnSetEquipmentByGrade((int)postPacket.grade_list[i]);
                }
            }

            removeEquipCreature = InventoryCreatureManager.instance.GetItem(postPacket.crs_idx_02);
            if (removeEquipCreature != null)
            {
                for (int i = 0; i < postPacket.grade_list.Length; i++)
                {
                    removeEquipCreature.UnSetEquipmentByGrade((int)postPacket.grade_list[i]);
                }
            }
        }

        // Runs after the grade-based unset calls, with both creature ids passed as the affected
        // creatures.
        ProcessSetEquipment(postPacket.shop_code, resultPacket, true, new List<long> { postPacket.crs_idx_01, postPacket.crs_idx_02 });
    }

    void OnSetEquipmentList(string postString, string responseString)
    {
        // Unlike the swap handler there is no local unset step: the response goes straight to
        // ProcessSetEquipment with only the shop code.
        Packet_SET_EQUIPMENT_LIST postPacket = UtilFunc.JsonDeserialize<Packet_SET_EQUIPMENT_LIST>(postString);
        var resultPacket = ParseRecievePacket<Result_SET_EQUIPMENT_LIST>(postPacket, responseString);

        if (resultPacket.ERROR != ErrorCodes.Success)
        {
            TutorialManager.instance.InitTutorialManager(true);
            AlarmManager.instance.AlarmServerMessage(resultPacket.CMD, resultPacket, null);
            return;
        }

        ProcessSetEquipment(postPacket.shop_code, resultPacket);
    }

    
    //////////////////////////////////////////
    // Rune

    void OnSetRune(string postString, string responseString)
    {
        // Each rune entry in the response either equips that rune on the creature named by crs_idx
        // or, when no creature has that id, removes it from the creature the local rune record
        // points to.
        Packet_RUNE_MOUNT postPacket = UtilFunc.JsonDeserialize<Packet_RUNE_MOUNT>(postString);
        Result_RUNE_MOUNT resultPacket = ParseRecievePacket<Result_RUNE_MOUNT>(postPacket, responseString);

        if (resultPacket.ERROR != ErrorCodes.Success)
        {
            TutorialManager.instance.InitTutorialManager(true);
            AlarmManager.instance.AlarmServerMessage(resultPacket.CMD, resultPacket, null);
            return;
        }

        // -1 means none. Both values are overwritten on every processed rune, so after the loop
        // they hold the last rune's ids; equipInstanceID stays -1 if no rune was equipped.
        long equipInstanceID = -1;
        long runeCreatureInstanceID = -1;
        List<InventoryRuneData> runeMaterialList = new List<InventoryRuneData>();
        List<InventoryCreatureData> updateCreatureList = new List<InventoryCreatureData>();


        // A rune missing from the local inventory is logged and skipped; the remaining runes are
        // still processed.
        foreach (var rune in resultPacket.runes)
        {
            var material = InventoryRuneManager.instance.GetItem(rune.rune_idx);
            if (material == null)
            {
                Debug.LogError("Not found equip in OnSetEquipment : " + rune.rune_idx);
                continue;
            }

            // A crs_idx that matches no creature marks an unequip, so the owner is taken from
            // material.creatureInstanceID instead.
            var creatureData = InventoryCreatureManager.instance.GetItem(rune.crs_idx);
            if (creatureData == null)
            {
                creatureData = InventoryCreatureManager.instance.GetItem(material.creatureInstanceID);
                runeCreatureInstanceID = creatureData.instanceId;
                // For a rune where isBelong() is true, unSetCount is copied from the server's
                // belong_count before the rune is unset.
                if (material.isBelong())
                {   // 합류룬
                    material.unSetCount = rune.belong_count;
                }
                creatureData.UnSetRune(material.instanceId);

            }
            else
            {
                // An equip updates the creature and records this rune as the one reported in the
                // SetRune event.
                runeCreatureInstanceID = creatureData.instanceId;

                // 장착한 룬에 대한 결과
                creatureData.SetRune(material.instanceId);
                equipInstanceID = material.instanceId;
            }

            // A creature is added only once even when several runes touch it, so UpdateModel runs
            // once per creature. Example: three runes moved on one creature give one list entry
            // and one UpdateModel call.
            if (updateCreatureList.Find(o => o.instanceId == creatureData.instanceId) == null)
            {
                updateCreatureList.Add(creatureData);
            }
        }

        for (int i = 0; i < updateCreatureList.Count; i++)
        {
            updateCreatureList[i].UpdateModel();
        }

        LordUser lordUser = LordUserManager.instance.lordUser;
        int beforeCash = lordUser.cash;

        // UpdateServerData returns the flags of the lord fields it changed; those flags go to
        // UpdateLordInfo, then the rune inventory event carries the last rune and creature ids
        // found in the loop.
        LordFlag lordFlag = LordUserManager.instance.UpdateServerData(resultPacket.lord_info);
        EventGenerator.instance.UpdateLordInfo(lordFlag);
        EventGenerator.instance.UpdateRuneInventory(RuneInventoryEventType.SetRune, equipInstanceID, creatureInstanceID: runeCreatureInstanceID);
    }

    void OnTakeOffRune(string postString, string responseString)
    {
        // Takes off a rune by handing the response to ProcessSetRune with the single creature from
        // the request, the same way the swap handler passes two.
        Packet_RUNE_UNDRESS postPacket = UtilFunc.JsonDeserialize<Packet_RUNE_UNDRESS>(postString);
        Result_RUNE_UNDRESS resultPacket = ParseRecievePacket<Result_RUNE_UNDRESS>(postPacket, responseString);

        if (resultPacket.ERROR != ErrorCodes.Success)
        {
            TutorialManager.instance.InitTutorialManager(true);
            AlarmManager.instance.AlarmServerMessage(resultPacket.CMD, resultPacket, null);
            return;
        }

        ProcessSetRune(postPacket.shop_code, resultPacket, true, new List<long> { postPacket.crs_idx });
    }

    void OnExchangeRune(string postString, string responseString)
    {
        // Mirrors the equipment swap, but the local unset step is keyed on rune slots rather than
        // grades.
        Packet_RUNE_SWAP postPacket = UtilFunc.JsonDeserialize<Packet_RUNE_SWAP>(postString);
        var resultPacket = ParseRecievePacket<Result_RUNE_SWAP>(postPacket, responseString);

        if (resultPacket.ERROR != ErrorCodes.Success)
        {
            TutorialManager.instance.InitTutorialManager(true);
            AlarmManager.instance.AlarmServerMessage(resultPacket.CMD, resultPacket, null);
            return;
        }

        // Each slot_list value is cast to RuneCategory and unset on both creatures before
        // ProcessSetRune applies the server's result; a null slot_list skips this step.
        if (postPacket.slot_list != null)
        {
            // 각 크리쳐들에 조건에 해당하는 장비 해제하기
            InventoryCreatureData removeCreature = null;

            removeCreature = InventoryCreatureManager.instance.GetItem(postPacket.crs_idx_01);
            if (removeCreature != null)
            {
                for (int i = 0; i < postPacket.slot_list.Length; i++)
                {
                    removeCreature.UnSetRuneBySlot((RuneCategory)postPacket.slot_list[i]);
                }
            }

            removeCreature = InventoryCreatureManager.instance.GetItem(postPacket.crs_idx_02);
            if (removeCreature != null)
            {
                for (int i = 0; i < postPacket.slot_list.Length; i++)
                {
                    removeCreature.UnSetRuneBySlot((RuneCategory)postPacket.slot_list[i]);
                }
            }
        }

        ProcessSetRune(postPacket.shop_code, resultPacket, true, new List<long> { postPacket.crs_idx_01, postPacket.crs_idx_02 });
    }

    ////////////////////////////////////
    // Equipment Transcend

    void OnTranscendEquipmentByEquipment(string postString, string responseString)
    {
        // Unlike the equip and rune handlers, an error here only shows the alarm; the tutorial
        // manager is not reset.
        Packet_TRANSCEND_EQUIPMENT postPacket = UtilFunc.JsonDeserialize<Packet_TRANSCEND_EQUIPMENT>(postString);
        Result_TRANSCEND_EQUIPMENT resultPacket = ParseRecievePacket<Result_TRANSCEND_EQUIPMENT>(postPacket, responseString);

        if (resultPacket.ERROR != ErrorCodes.Success)
        {
            AlarmManager.instance.AlarmServerMessage(resultPacket.CMD, resultPacket, null);
            return;
        }

        // Gold and cash gold are overwritten with the server's remaining amounts rather than
        // adjusted locally, and only the Gold flag is raised.
        LordUser lordUser = LordUserManager.instance.lordUser;
        lordUser.gold = resultPacket.left_gold;
        lordUser.cashGold = resultPacket.left_cash_gold;
        EventGenerator.instance.UpdateLordInfo(LordFlag.Gold);


        // The shared equipmentTranscendResult object is filled in place: first the base equipment,
        // then the material that was consumed.
        EquipmentTranscendResult result = ItemTransfromResultContainer.instance.equipmentTranscendResult;

        // The base equipment is updated from the response before it is fetched, so
        // SetBaseEquipment receives the new state while beforeEnchant_cnt carries the count from
        // before the transcend.
        InventoryEquipmentManager.instance.UpdateItem(resultPacket.equipment);
        var baseEquipment = InventoryEquipmentManager.instance.GetItem(resultPacket.equipment.equip_idx);
        result.SetBaseEquipment(baseEquipment, resultPacket.beforeEnchant_cnt);

        // material_type selects what was consumed; any other value sets no material.
        if (resultPacket.material_type == (int)Enums.MaterialType.EQUIP)
        {
            // The material equipment's data and enchant count are read before RemoveItem deletes
            // it from the inventory; reversing these steps would leave nothing to read.
            var materialEquipment = InventoryEquipmentManager.instance.GetItem(postPacket.stuff_idx);

            result.SetMaterial(materialEquipment.data, materialEquipment.enchantCount);
            InventoryEquipmentManager.instance.RemoveItem(postPacket.stuff_idx);
        }
        else if (resultPacket.material_type == (int)Enums.MaterialType.ITEM)
        {
            // An item material is updated to the server's remaining count, and its hex code is
            // converted once and used both for the item event and as the recorded material.
            InventoryItemManager.instance.UpdateItem(resultPacket.item_used);
            var materialItemCode = DataFunc.ConvertHexU32(resultPacket.item_used.item_code);
            EventGenerator.instance.UpdateItem(materialItemCode);

            result.SetMaterial(materialItemCode);
        }

        EventGenerator.instance.UpdateEquipGoodsGet(EquipGoodsGetType.Transcend, resultPacket.equipment.equip_idx);

        bool isPermanentChanged = false;

        // Every permanent achievement flagged true is marked, queued for notification, and sets
        // isPermanentChanged so Notify runs once after all achievement updates.
        if (resultPacket.permanent_achieve_arr != null)
        {
            foreach (var achieve in resultPacket.permanent_achieve_arr)
            {
                if (achieve.permanent_achieve)
                {
                    var acv = AchievementManager.instance.SetAchievementToSubjected(DataFunc.ConvertHexU32(achieve.acv_permanent_code));
                    SystemNotificationManager.instance.Enqueue(acv);
                    isPermanentChanged = true;

                }
            }
        }

        // activate_event_achieve is passed with true and activate_process_achieve without it; each
        // list and the reward info are applied only when present.
        if (resultPacket.activate_event_achieve != null)
        {
            AchievementEventManager.instance.UpdateAchievementEventList(resultPacket.activate_event_achieve, true);
        }

        if (resultPacket.activate_process_achieve != null)
        {
            AchievementEventManager.instance.UpdateAchievementEventList(resultPacket.activate_process_achieve);
        }


        if (resultPacket.reward_info != null)
        {
            AchievementEventManager.instance.UpdateAchievementEventRewardInfo(resultPacket.reward_info);
        }

        if (isPermanentChanged)
        {
            SystemNotificationManager.instance.Notify();
        }

        // The completion event is raised after inventory, material and achievement state are all
        // updated.
        EventGenerator.instance.UpdateEquipInventory(EquipInventoryEventType.CompleteTranscend, resultPacket.equipment.equip_idx);



        if (resultPacket.equipment != null)
        {
            // The guide quest check receives the transcended equipment's code converted from its
            // hex string.
            GuideQuestManager.instance.CheckQuestClear(GuideQuestSubClearType.TranscendEquipment, DataFunc.ConvertHexU32(resultPacket.equipment.equip_code));
        }
    }

    #endregion
    //============================================================================================///
    #region Costume

    //======================================///
    // NetworkManager Costume
    //======================================/// 
    ////////////////////////////////////
    // Costume Set

    void OnSetCostume(string postString, string responseString)
    {
        // The response may carry an unset_costume, a set_costume, or both, each applied only when
        // its costume_idx is valid. A costume whose creatureInstanceID is 0 belongs to the lord
        // rather than a creature.
        Packet_SET_COSTUME postPacket = UtilFunc.JsonDeserialize<Packet_SET_COSTUME>(postString);
        Result_SET_COSTUME resultPacket = ParseRecievePacket<Result_SET_COSTUME>(postPacket, responseString);

        if (resultPacket.ERROR != ErrorCodes.Success)
        {
            AlarmManager.instance.AlarmServerMessage(resultPacket.CMD, resultPacket, null);
            return;
        }

        // UnSet Costume
        InventoryCostumeData costumeData = null;
        InventoryCreatureData creatureData = null;
        bool isLord = false;
        // Ownership is read from the local costume record before UpdateItem replaces it with the
        // server's copy; for a creature owner the creature is also fetched first.
        if (resultPacket.unset_costume != null && Global.IsValidValue(resultPacket.unset_costume.costume_idx))
        {
            costumeData = InventoryCostumeManager.instance.GetItem(resultPacket.unset_costume.costume_idx);
            if (costumeData.creatureInstanceID == 0)
            {
                // 로드가 착용한 코스튬 해제
                LordUserManager.instance.lordData.SetCostume(null);
                // The lord's costume data is cleared and isLord is set, but the lord model is
                // rebuilt later, in the set or unset-only branch below.
                costumeData = InventoryCostumeManager.instance.UpdateItem(resultPacket.unset_costume);

                isLord = true;
            }
            else
            {
                creatureData = InventoryCreatureManager.instance.GetItem(costumeData.creatureInstanceID);
                costumeData = InventoryCostumeManager.instance.UpdateItem(resultPacket.unset_costume);
            }
        }

        // Set Costume
        if (resultPacket.set_costume != null && Global.IsValidValue(resultPacket.set_costume.costume_idx))
        {
            // For the set step the server's copy is applied first, so creatureInstanceID here
            // names the new wearer.
            costumeData = InventoryCostumeManager.instance.UpdateItem(resultPacket.set_costume);

            if (costumeData.creatureInstanceID == 0)
            {
                // 로드가 착용
                LordUserManager.instance.lordData.SetCostume(costumeData.data);
                isLord = true;

                // The lord model is recreated with the costume already set on lordData, then the
                // put-on event carries the costume's data and instance ids.
                LordUserManager.instance.CreateLordModel(true);
                EventGenerator.instance.CostumeEvent(CostumeEvent.PutCostumeOnServer, costumeData.dataId, costumeData.instanceId);
            }
            else
            {
                creatureData = InventoryCreatureManager.instance.GetItem(costumeData.creatureInstanceID);

                // The creature's member model is removed and recreated so it shows the new
                // costume; the put-on event also carries the creature's instance id.
                creatureData.SetCostome(costumeData, false);
                GUIManager.instance.RemoveMemberModel(creatureData.instanceId);
                GUIManager.instance.CreateCreatureModel(creatureData);

                EventGenerator.instance.CostumeEvent(CostumeEvent.PutCostumeOnServer, costumeData.dataId, costumeData.instanceId, creatureData.instanceId);
            }
        }
        else
        {
            // 코스튬 해제가 있었는 경우
            if (isLord)
            {
                // Reached when no valid set_costume came back; the owner found in the unset step
                // loses its costume, and its model is rebuilt from the costumeData and
                // creatureData kept from that step.
                LordUserManager.instance.CreateLordModel(true);
                EventGenerator.instance.CostumeEvent(CostumeEvent.PutCostumeOffServer, costumeData.dataId, costumeData.instanceId);
            }
            else
            {
                creatureData.SetCostome(null, false);
                GUIManager.instance.RemoveMemberModel(creatureData.instanceId);
                GUIManager.instance.CreateCreatureModel(creatureData);

                EventGenerator.instance.CostumeEvent(CostumeEvent.PutCostumeOffServer, costumeData.dataId, costumeData.instanceId, creatureData.instanceId);
            }
        }
    }
    #endregion
    //============================================================================================///
    #region SoulGear

    //======================================///
    // NetworkManager SoulGear
    //======================================///     
    ////////////////////////////////////
    // Make
    void OnSoulGearMake(string postString, string responseString)
    {
        // Making a soul gear delegates to ProcessSoulGearMake with the new soul gear and the
        // updated item list from the response.
        Packet_SOULGEAR_MAKE postPacket = UtilFunc.JsonDeserialize<Packet_SOULGEAR_MAKE>(postString);
        Result_SOULGEAR_MAKE resultPacket = ParseRecievePacket<Result_SOULGEAR_MAKE>(postPacket, responseString);

        if (resultPacket.ERROR != ErrorCodes.Success)
        {
            AlarmManager.instance.AlarmServerMessage(resultPacket.CMD, resultPacket, null);
            return;
        }

        ProcessSoulGearMake(resultPacket.soulgear, resultPacket.item_list);
    }

    public void ProcessSoulGearMake(SoulGearInfo soulGear, List<ItemInfo> item_list, bool isSkipTurorial = false)
    {
        // Each consumed item is updated to the server's count and announced by its code converted
        // from hex.
        foreach (var item in item_list)
        {
            InventoryItemManager.instance.UpdateItem(item);
            var itemCode = DataFunc.ConvertHexU32(item.item_code);
            EventGenerator.instance.UpdateItem(itemCode);
        }

        // The new soul gear is added to the inventory; if the player owns a creature matching the
        // gear's creatureId, it is attached to that creature as a retained soul gear and the
        // creature's dynamic data is recomputed.
        InventorySoulGearData soulGearItem = new InventorySoulGearData(soulGear, true);

        InventorySoulGearManager.instance.AddItem(soulGearItem);

        InventoryCreatureData invenCreature = InventoryCreatureManager.instance.GetItemAsSameCreature(soulGearItem.data.creatureId);
        if (invenCreature != null)
        {
            invenCreature.AddRetentionSoulGear(soulGearItem);
            invenCreature.UpdateDynamicData();
        }

        // The summon event fires only when the tutorial is not being skipped.
        if (!isSkipTurorial)
        {
            EventGenerator.instance.SoulGearEvent(SoulGearEvent.SummonSoulGear, soulGearItem.dataId, soulGearItem.instanceId);
        }
    }

    ////////////////////////////////////
    // Creature Set
    void OnSetSoulGear(string postString, string responseString)
    {
        // The creature id from the request is passed on; ProcessSetSoulGear falls back to the soul
        // gear records when that id is not valid.
        Packet_SOULGEAR_SET postPacket = UtilFunc.JsonDeserialize<Packet_SOULGEAR_SET>(postString);
        Result_SET_SOULGEAR resultPacket = ParseRecievePacket<Result_SET_SOULGEAR>(postPacket, responseString);

        if (resultPacket.ERROR != ErrorCodes.Success)
        {
            AlarmManager.instance.AlarmServerMessage(resultPacket.CMD, resultPacket, null);
            return;
        }

        ProcessSetSoulGear(postPacket.crs_idx, resultPacket.soulgears);
    }

    public void ProcessSetSoulGear(long creatureInstanceID, List<SoulGearInfo> soulgears, bool isSkipTurorial = false)
    {
        ///============================================///
        InventoryCreatureData invenCreature = null;
        // invenSoulGearEquip and invenSoulGearUnequip keep at most one gear each, filled from the
        // server's list below.
        InventorySoulGearData invenSoulGearEquip = null;
        InventorySoulGearData invenSoulGearUnequip = null;

        // The creature comes from the given id when it is valid; otherwise from any listed soul
        // gear whose local record has an owner.
        if (Global.IsValidValue(creatureInstanceID))
        {
            invenCreature = InventoryCreatureManager.instance.GetItem(creatureInstanceID);
        }

        if (invenCreature == null)
        {
            // These lookups use local records before UpdateItem runs, so a gear being unequipped
            // still names its former owner. The loop does not break, so the last gear with an
            // owner decides.
            for (int i = 0; i < soulgears.Count; i++)
            {
                InventorySoulGearData invenSoulGear = InventorySoulGearManager.instance.GetItem(soulgears[i].sg_idx);
                if (Global.IsValidValue(invenSoulGear.creatureInstanceID))
                {
                    invenCreature = InventoryCreatureManager.instance.GetItem(invenSoulGear.creatureInstanceID);
                }
            }
        }
        //============================================///

        for (int i = 0; i < soulgears.Count; i++)
        {
            // After UpdateItem each record reflects the server: a gear with an owner was equipped,
            // one without was unequipped. Example: a swap returns the new gear with an owner and
            // the old gear without, filling both variables; with more gears only the last of each
            // kind is kept.
            InventorySoulGearData invenSoulGear = InventorySoulGearManager.instance.UpdateItem(soulgears[i]);
            if (Global.IsValidValue(invenSoulGear.creatureInstanceID))
            {
                //장착 시킨 경우 =>  "착용 슬롯에 장착된 타입의 소울기어가 있으면 교체한다"
                invenSoulGearEquip = invenSoulGear;
            }
            else
            {
                //해제
                invenSoulGearUnequip = invenSoulGear;
            }
        }

        // An equipped gear, alone or with an unequipped one, goes through SetOrChangeSetSoulGear;
        // a lone unequip is handled here.
        if (invenSoulGearEquip != null)
        {
            SetOrChangeSetSoulGear(isSkipTurorial,invenCreature, invenSoulGearEquip, invenSoulGearUnequip);
        }
        else
        {
            if (invenSoulGearUnequip != null)
            {
                invenCreature.UnsetSoulGear(invenSoulGearUnequip.instanceId, false);
                // The same choiceType 6 rule as in SetOrChangeSetSoulGear applies: such gear skips
                // the model rebuild.
                if (invenSoulGearUnequip.data.choiceType != 6)
                {
                    GUIManager.instance.RemoveMemberModel(invenCreature.instanceId);
                    GUIManager.instance.CreateCreatureModel(invenCreature);
                }
                if (!isSkipTurorial)
                {
                    EventGenerator.instance.SoulGearEvent(SoulGearEvent.PutSoulGearOffServer, invenSoulGearUnequip.dataId, invenSoulGearUnequip.instanceId);
                }
            }
        }
    }

    /// <summary>
    /// The old gear is unset before the new one is set, both with false, so a swap rebuilds the
    /// model and raises the put-on event only once.
    /// </summary>
    private static void SetOrChangeSetSoulGear(bool isSkipTurorial, InventoryCreatureData invenCreature, InventorySoulGearData invenSoulGearEquip, InventorySoulGearData invenSoulGearUnequip)
    {
        if (invenSoulGearUnequip != null)
        {
            invenCreature.UnsetSoulGear(invenSoulGearUnequip.instanceId, false);
        }

        invenCreature.SetSoulGear(invenSoulGearEquip, false);

        //soulGearType 6은 FrameModel이 없음.
        if (invenSoulGearEquip.data.choiceType != 6)
        {
            GUIManager.instance.RemoveMemberModel(invenCreature.instanceId);
            GUIManager.instance.CreateCreatureModel(invenCreature);
        }

        if (!isSkipTurorial)
        {
            EventGenerator.instance.SoulGearEvent(SoulGearEvent.PutSoulGearOnServer, invenSoulGearEquip.dataId, invenSoulGearEquip.instanceId);
        }
    }

    ////////////////////////////////////
    // Enchant

    void OnSoulGearEnchant(string postString, string responseString)
    {
        Packet_SOULGEAR_ENCHANT postPacket = UtilFunc.JsonDeserialize<Packet_SOULGEAR_ENCHANT>(postString);
        Result_SOULGEAR_ENCHANT resultPacket = ParseRecievePacket<Result_SOULGEAR_ENCHANT>(postPacket, responseString);

        if (resultPacket.ERROR != ErrorCodes.Success)
        {
            AlarmManager.instance.AlarmServerMessage(resultPacket.CMD, resultPacket, null);
            return;
        }

        // Enchant results pass the lord info, consumed items, win flag and updated soul gear on to
        // ProcessEnchantSoulGear.
        ProcessEnchantSoulGear(resultPacket.lord_info, resultPacket.item_list, resultPacket.is_win, resultPacket.soulgear);
    }

    public void ProcessEnchantSoulGear(LordInfo lordInfo, List<ItemInfo> itemList, bool isWin, SoulGearInfo soulGear, bool isSkipTurorial = false)
    {
        // Consumed items and lord info are applied before any branch, so costs are recorded
        // whether the grade-up won, lost, or the tutorial is skipped.
        foreach (var item in itemList)
        {
            InventoryItemManager.instance.UpdateItem(item);
            var itemCode = DataFunc.ConvertHexU32(item.item_code);
            EventGenerator.instance.UpdateItem(itemCode);
        }

        LordFlag lordFlag = LordUserManager.instance.UpdateServerData(lordInfo);
        EventGenerator.instance.UpdateLordInfo(lordFlag);

        if (isSkipTurorial)
        {
            // The skip-tutorial path updates the soul gear and raises SkipTutorial, then returns
            // before the win or fail events and the chat message.
            InventorySoulGearData invenSoulGear = InventorySoulGearManager.instance.UpdateItem(soulGear);
            EventGenerator.instance.SoulGearEvent(SoulGearEvent.SkipTutorial, invenSoulGear.dataId, invenSoulGear.instanceId);
            return;
        }

        // 진화 성공
        if (isWin)
        {
            // On a win the soul gear is updated from the response and SuccessGradeUp is raised; a
            // chat message follows only when the updated enchantCount is 10 or more. Example: 9 to
            // 10 sends it, 8 to 9 does not.
            InventorySoulGearData invenSoulGear = InventorySoulGearManager.instance.UpdateItem(soulGear);
            EventGenerator.instance.SoulGearEvent(SoulGearEvent.SuccessGradeUp, invenSoulGear.dataId, invenSoulGear.instanceId);
            if (invenSoulGear.enchantCount >= 10)
            {
                instance.ChattingSendSoulGear(SoulGearGoodsGetType.GradeUpSoulGear, invenSoulGear);
            }
        }
        // 진화 실패
        else
        {
            // On a failure the soul gear record is not updated from the response, and FailGradeUp
            // carries no ids.
            EventGenerator.instance.SoulGearEvent(SoulGearEvent.FailGradeUp);
        }
    }

    //////////////////////////////////////
    // Rename

    void OnCheckNickName(string postString, string responseString)
    {
        // Only errors are reported; a successful check changes no local state here.
        Packet_CHECK_NICK_NAME postPacket = UtilFunc.JsonDeserialize<Packet_CHECK_NICK_NAME>(postString);
        Result_CHECK_NICK_NAME resultPacket = ParseRecievePacket<Result_CHECK_NICK_NAME>(postPacket, responseString);

        if (resultPacket.ERROR != ErrorCodes.Success)
        {
            AlarmManager.instance.AlarmServerMessage(resultPacket.CMD, resultPacket, null);
            return;
        }
    }

    #endregion
    //============================================================================================///
    #region Story Mode

    //======================================///
    // NetworkManager Adventrue
    //======================================///    
    void OnSaveAttackTeam(string postString, string responseString)
    {
        // Sets the packet lock's waitingServerTime to 3 seconds before the response is parsed, as
        // the friend search handlers do.
        PacketLockManager.instance.waitingServerTime = 3f;
        Packet_SET_ATTACK_TEAM postPacket = UtilFunc.JsonDeserialize<Packet_SET_ATTACK_TEAM>(postString);
        ResultPacket resultPacket = ParseRecievePacket<ResultPacket>(postPacket, responseString);

        if (resultPacket.ERROR != ErrorCodes.Success)
        {
            AlarmManager.instance.AlarmServerMessage(resultPacket.CMD, resultPacket);
            return;
        }

        // The request's active_slot becomes the index of the team last played.
        AttackTeamManager.instance.playedTeamIndex = (int)postPacket.active_slot;

        // attack_teams is a flat array of 5 teams × 5 positions in team-major order, so at least
        // 25 entries are read. Example: team 2, position 3 reads index 2 * 5 + 3 = 13.
        for (int teamIndex = 0; teamIndex < 5; teamIndex++)
        {
            for (int posIndex = 0; posIndex < 5; posIndex++)
            {
                long instanceID = postPacket.attack_teams[teamIndex * 5 + posIndex];
                AttackTeamManager.instance.SetMember(teamIndex, posIndex, instanceID);
            }
        }

        // Outside the team-setup tutorial the update event fires at once; otherwise the coroutine
        // runs the tutorial steps and raises it at the end.
        if (TutorialManager.instance.IsEnableSetAttackTeam() == false)
        {
            EventGenerator.instance.UpdateAttackTeam();
        }
        else
        {
            StartCoroutine(SetAttackTeamTutorial());
        }
    }

    IEnumerator SetAttackTeamTutorial()
    {
        // Two tutorial steps are checked in order, each only when it is not yet cleared and a
        // fixed creature id is in the team.
        if (TutorialManager.instance.IsGetTutorialClear(TutorialNumbering.SetPartyAlfredo) == false && AttackTeamManager.instance.IsEquipCreature(1114705))
        {
            TutorialManager.instance.SetAttackTeamMember(TutorialNumbering.SetPartyAlfredo);
        }

        while (TutorialManager.instance.IsWaitServerRequest) yield return null;

        // The preceding loop yields one frame at a time while IsWaitServerRequest is true, so this
        // second step starts only after the first step's request has finished.
        if (TutorialManager.instance.IsGetTutorialClear(TutorialNumbering.SetPartySraca) == false && AttackTeamManager.instance.IsEquipCreature(1179681))
        {
            TutorialManager.instance.SetAttackTeamMember(TutorialNumbering.SetPartySraca);
        }

        while (TutorialManager.instance.IsWaitServerRequest) yield return null;

        // The tutorial manager is reset and the team event raised once, after both steps, whether
        // or not either step ran.
        TutorialManager.instance.InitTutorialManager(true);
        EventGenerator.instance.UpdateAttackTeam();
    }

    void OnTakeCreature(string postString, string responseString)
    {
    }

    void OnReadSubStory(string postString, string responseString)
    {
        // The sub-story code comes from the request, not the response.
        Packet_READ_SUB_STORY postPacket = UtilFunc.JsonDeserialize<Packet_READ_SUB_STORY>(postString);
        Result_READ_SUB_STORY resultPacket = ParseRecievePacket<Result_READ_SUB_STORY>(postPacket, responseString);

        if (resultPacket.ERROR != ErrorCodes.Success)
        {
            AlarmManager.instance.AlarmServerMessage(resultPacket.CMD, resultPacket, null);
            return;
        }

        int subScenarioCode = postPacket.ss_code;

        // The story is marked read before the Read event so listeners see it as read.
        SubScenarioClearManager.instance.ReadStoryResponse(subScenarioCode);
        EventGenerator.instance.UpdateSubScenarioEvent(SubScenarioEvent.Read, subScenarioCode);
    }

    void OnRecvRewardSubStory(string postString, string responseString)
    {
        Packet_RECV_REWARD_SUB_STORY postPacket = UtilFunc.JsonDeserialize<Packet_RECV_REWARD_SUB_STORY>(postString);
        var resultPacket = ParseRecievePacket<Result_RECV_REWARD_SUB_STORY>(postPacket, responseString);

        if (resultPacket.ERROR != ErrorCodes.Success)
        {
            AlarmManager.instance.AlarmServerMessage(resultPacket.CMD, resultPacket, null);
            return;
        }

        LordInfo lordInfo = resultPacket.lord_info;
        EquipmentInfo equipInfo = resultPacket.add_equip;

        // The reward manager is reset before this response's rewards are added to it.
        GUIManager.instance.rewardManager.Init();

        var subSceneData = SubSceneDataManager.GetData(postPacket.ss_code);

        if (lordInfo != null)
        {
            // The level-up reward receives the old level from lordData before UpdateServerData
            // overwrites it, together with the new level, stamina and points.
            GUIManager.instance.rewardManager.LordLevelUpReward(LordUserManager.instance.lordData.lordLevel
                                                                , lordInfo.lord_level
                                                                , lordInfo.max_stamina
                                                                , lordInfo.bt_lord_point
                                                                , lordInfo.ut_lord_point);

            // Both statistics need values from before the update: gold is recorded as the new
            // amount minus the current one, and cash as the difference around UpdateServerData.
            // Example: gold 1000 with lord_info.gold 1500 records 500.
            if (Global.IsValidValue(lordInfo.gold))
            {
                GameStatistics.instance.Gold("스토리", lordInfo.gold - LordUserManager.instance.lordUser.gold);
            }
            int beforeCash = LordUserManager.instance.lordUser.cash;
            LordFlag lordFlag = LordUserManager.instance.UpdateServerData(lordInfo);
            EventGenerator.instance.UpdateLordInfo(lordFlag);
            GameStatistics.instance.Cash("스토리", LordUserManager.instance.lordUser.cash - beforeCash);
        }

        if (equipInfo != null)
        {
            // Reward equipment is added to the inventory, saved as newly obtained by its instance
            // id, and recorded in the statistics.
            InventoryEquipmentData invenEquip = new InventoryEquipmentData(equipInfo);
            InventoryEquipmentManager.instance.AddItem(invenEquip);
            InventoryEquipmentManager.instance.SaveNewEquipmentOptain(invenEquip.instanceId);
            GameStatistics.instance.OptainEquipment("스토리", equipInfo);
        }

        // Each equipment dictionary entry adds its code and index; the dictionary is saved once
        // after the loop.
        if (resultPacket.equip_books != null)
        {
            foreach (var equipmentDictionary in resultPacket.equip_books)
            {
                EquipmentDictionaryManager.instance.AddEquipmentDataID(equipmentDictionary.equip_code, equipmentDictionary.book_idx);
            }
            EquipmentDictionaryManager.instance.SaveEquipmentDictionary();
        }

        // The reward is marked on subsceneId from the looked-up sub-scene data, not on the raw
        // ss_code.
        SubScenarioClearManager.instance.SubScenarioRewardGet(subSceneData.subsceneId);

        bool isPermanentChanged = false;

        // Permanent and event achievements are applied the same way as after an equipment
        // transcend, with Notify running once only if a permanent achievement was queued.
        if (resultPacket.permanent_achieve_arr != null)
        {
            foreach (var achieve in resultPacket.permanent_achieve_arr)
            {
                if (achieve.permanent_achieve)
                {
                    var acv = AchievementManager.instance.SetAchievementToSubjected(DataFunc.ConvertHexU32(achieve.acv_permanent_code));
                    SystemNotificationManager.instance.Enqueue(acv);
                    isPermanentChanged = true;

                }
            }
        }

        if (resultPacket.activate_event_achieve != null)
        {
            AchievementEventManager.instance.UpdateAchievementEventList(resultPacket.activate_event_achieve, true);
        }

        if (resultPacket.activate_process_achieve != null)
        {
            AchievementEventManager.instance.UpdateAchievementEventList(resultPacket.activate_process_achieve);
        }


        if (resultPacket.reward_info != null)
        {
            AchievementEventManager.instance.UpdateAchievementEventRewardInfo(resultPacket.reward_info);
        }

        if (isPermanentChanged)
        {
            SystemNotificationManager.instance.Notify();
        }

        // The reward event is raised after all reward, equipment and achievement state is in
        // place, then the guide quest check uses the request's ss_code.
        EventGenerator.instance.UpdateSubScenarioEvent(SubScenarioEvent.Reawrd, subSceneData.subsceneId);

        
        GuideQuestManager.instance.CheckQuestClear(GuideQuestSubClearType.CheckTheStory, postPacket.ss_code);
    }


    #endregion
    //============================================================================================///
    #region Friend

    //======================================///
    // NetworkManager Friend
    //======================================/// 
    void OnSearchFriend(string postString, string responseString)
    {
        // The search list is cleared before results are added, so stale entries never mix with new
        // ones.
        PacketLockManager.instance.waitingServerTime = 3f;
        Packet_REQ_SEARCH_FRIEND postPacket = UtilFunc.JsonDeserialize<Packet_REQ_SEARCH_FRIEND>(postString);
        Result_REQ_SEARCH_FRIEND resultPacket = ParseRecievePacket<Result_REQ_SEARCH_FRIEND>(postPacket, responseString);

        if (resultPacket.ERROR != ErrorCodes.Success)
        {
            AlarmManager.instance.AlarmServerMessage(resultPacket.CMD, resultPacket, null);
            return;
        }

        FriendManager.instance.Clear(FriendType.Search);
        // An empty result shows the not-found alarm only when a nickname was searched; the update
        // event is raised either way so an emptied list still refreshes.
        if (resultPacket.friend_lists.Count == 0)
        {
            // 검색 결과가 없으면 알람 출력.
            if (string.IsNullOrEmpty(postPacket.look_for_nick) == false)
            {
                AlarmManager.instance.AlarmClientMessage(ErrorCodes.ERROR_FRIEND_NOT_FOUND, null, false);
            }
        }
        else
        {
            foreach (var item in resultPacket.friend_lists)
            {
                FriendInfo friendInfo = new FriendInfo(item, FriendType.Search);
                FriendManager.instance.AddFriend(FriendType.Search, friendInfo);
            }
        }
        EventGenerator.instance.UpdateFriend(FriendEventType.UpdateSearchList);
    }

    void OnSearchOtherLord(string postString, string responseString)
    {
        PacketLockManager.instance.waitingServerTime = 3f;
        // Reuses the friend-search packet types; only the first result is stored, because the loop
        // breaks after one entry.
        var postPacket = UtilFunc.JsonDeserialize<Packet_REQ_SEARCH_FRIEND>(postString);
        Result_REQ_SEARCH_FRIEND resultPacket = ParseRecievePacket<Result_REQ_SEARCH_FRIEND>(postPacket, responseString);

        if (resultPacket.ERROR != ErrorCodes.Success)
        {
            AlarmManager.instance.AlarmServerMessage(resultPacket.CMD, resultPacket, null);
            return;
        }

        FriendManager.instance.Clear(FriendType.Search);

        // Stays -1 when the search returned no lords, and is sent with the event in that case too.
        long searchUserId = -1L;

        foreach (var item in resultPacket.friend_lists)
        {
            FriendInfo friendInfo = new FriendInfo(item, FriendType.Search);
            FriendManager.instance.AddFriend(FriendType.Search, friendInfo);

            searchUserId = friendInfo.userId;
            break;
        }

       
        EventGenerator.instance.UpdateFriend(FriendEventType.SearchOtherLord, searchUserId);
    }

    void OnReqAddFriend(string postString, string responseString)
    {
        Packet_REQ_ADD_FRIEND postPacket = UtilFunc.JsonDeserialize<Packet_REQ_ADD_FRIEND>(postString);
        Result_REQ_ADD_FRIEND resultPacket = ParseRecievePacket<Result_REQ_ADD_FRIEND>(postPacket, responseString);

        // The pending name is read and then cleared before the error check, so it is consumed on
        // every response, success or failure.
        string recommendedFriendName = FriendManager.instance.askBeFriendName;

        // Whether the dungeon result window is open decides every branch below.
        bool isRecommendedUserInDungeon = GUIManager.instance.IsOpen(WindowType.DungeonResult);
        FriendManager.instance.askBeFriendName = null;

        if (resultPacket.ERROR != ErrorCodes.Success)
        {
            // An already-sent request is treated the same as a success.
            if (resultPacket.ERROR == ErrorCodes.ERROR_FRIEND_ALREADY_ADD_REQ)
            {
                ProcessSuccessReqAddFriend(postPacket.req_lord_idx, recommendedFriendName, isRecommendedUserInDungeon);
                return;
            }
            else if (resultPacket.ERROR == ErrorCodes.ERROR_FRIEND_ALREADY_HAS)
            {
                // An existing friendship confirms inside the dungeon result; elsewhere it closes
                // the request popup, shows the server message with the name, and refreshes the
                // friend list.
                if (isRecommendedUserInDungeon)
                {
                    EventGenerator.instance.UpdateFriend(FriendEventType.ConfirmAskRecommendUser);
                }
                else
                {
                    if (GUIManager.instance.IsOpen(WindowType.FriendRequestPopup))
                    {
                        GUIManager.instance.CloseWindow(WindowType.FriendRequestPopup);
                    }
                    AlarmManager.instance.AlarmServerMessageWithParams(resultPacket.CMD, resultPacket, null, false, recommendedFriendName);
                    SendGetFriendList();
                }
                return;
            }
            else
            {
                // Other errors show the server message with the name; in the dungeon result a
                // callback raises the confirm event once the message box is dismissed.
                if (isRecommendedUserInDungeon)
                {
                    AlarmManager.instance.AlarmServerMessageWithParams(resultPacket.CMD, resultPacket, OnMessageResultFailReqAddFriendOnDungeonResult, false, recommendedFriendName);
                }
                else
                {
                    AlarmManager.instance.AlarmServerMessageWithParams(resultPacket.CMD, resultPacket, null, false, recommendedFriendName);
                }
                return;
            }

        }

        ProcessSuccessReqAddFriend(postPacket.req_lord_idx, recommendedFriendName, isRecommendedUserInDungeon);

    }

    void ProcessSuccessReqAddFriend(long userID, string userName, bool isRecommendedUserInDungeon)
    {
        // The user id is recorded as asked before any UI or event work in either branch.
        FriendManager.instance.AddAskBeFriendshipUser(userID);

        if (isRecommendedUserInDungeon)
        {
            EventGenerator.instance.UpdateFriend(FriendEventType.ConfirmAskRecommendUser);
        }
        else
        {
            // The completion message is shown only when the request popup was open and has just
            // been closed; the RequestBeFriend event is raised either way.
            if (GUIManager.instance.IsOpen(WindowType.FriendRequestPopup))
            {
                GUIManager.instance.CloseWindow(WindowType.FriendRequestPopup);

                string requestComplete = string.Format(StringTableManager.GetString(ClientMessage.FriendRequestComplete), userName);
                AlarmManager.instance.AlarmClientMessage(requestComplete, null, false);
            }
            EventGenerator.instance.UpdateFriend(FriendEventType.RequestBeFriend, userID);
        }
    }

    private void OnMessageResultFailReqAddFriendOnDungeonResult(MessageBoxResult result)
    {
        // The message box result is ignored; any closing of the box raises the confirm event.
        EventGenerator.instance.UpdateFriend(FriendEventType.ConfirmAskRecommendUser);
    }
    #endregion
    //============================================================================================///
}
