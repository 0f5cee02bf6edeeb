/*
 * Applies server replies for equipment and rune operations to local game state: grade-up (manual
 * and auto), rune enchant, smelting, smelt-material mix and dismantle, disassembly, option change,
 * divert, and equipping or taking off. Each On handler first rebuilds the request it sent from
 * postString and parses the response against it. On an error it raises an alarm (or, for the
 * event-coin error in manual grade-up and rune enchant, a coin-state event) and returns before
 * changing anything. On success it writes server values into the inventory managers and the lord
 * user, fills a result object from ItemTransfromResultContainer, queues achievement notices, and
 * raises EventGenerator events. Grade-up replies share ProcessGradeUpEquipment, and equip and
 * take-off replies share ProcessSetEquipment.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using System.Security.Cryptography.X509Certificates;

public partial class NetworkManager : MonoBehaviour {

	/// <summary>
	/// Shared by manual and auto grade-up. A stuff_idx of zero or below means no material equipment
	/// was consumed, and the auto path passes -1 for that reason. Local gold is compared with the
	/// server's remaining balance before it is overwritten. On success the upgraded equipment is
	/// replaced, achievements are handled, and then statistics, inventory events and the guide
	/// quest check follow in that order.
	/// </summary>
	private void ProcessGradeUpEquipment(Result_GRADEUP_EQUIPMENT result, long base_idx, long stuff_idx)
    {
		// The result object comes from the shared container, so the result screen reads whatever
		// this method writes into it.
		EquipmentGradeUPResult r = ItemTransfromResultContainer.instance.equipmentGradeUPResult;
		
		// 현재 장비
		InventoryEquipmentData postBaseEquip = InventoryEquipmentManager.instance.GetItem(base_idx);
		// Recorded before UpdateItem below applies the server's equipment. The same instance is
		// later passed to SetCurrentBaseEquipment.
		r.SetPostBaseEquipment(postBaseEquip);

		// The same user object receives the gold values and any event coin below.
		LordUser user = LordUserManager.instance.lordUser;
		// Gold is read before the two assignments below overwrite it, so this must stay ahead of
		// them. For example, gold 10000 and cash gold 0 with left_gold 7000 and left_cash_gold 500
		// gives a cost of 2500.
		r.costGold = (user.gold + user.cashGold) - (result.left_gold + result.left_cash_gold); ;

		// Both balances are set to the server's remaining totals, not adjusted by a delta, so
		// local and server values match after this.
		user.gold = result.left_gold;
		user.cashGold = result.left_cash_gold;

		// Only a positive index counts as a material, so the -1 from auto grade-up skips this
		// whole block.
		if( 0L < stuff_idx ) {
			// The material is added to r before it leaves the inventory. The special-material
			// check further down reads it back through r.materialEquipments.
			r.AddMaterialEquipment(stuff_idx);
			// RemoveItem returns the removed entry, which is wrapped in a one-item list because
			// the statistics call takes a list.
			InventoryEquipmentData materialEquip = InventoryEquipmentManager.instance.RemoveItem(stuff_idx);

			List<InventoryEquipmentData> list = new List<InventoryEquipmentData>();
			list.Add(materialEquip);

			GameStatistics.instance.RemoveEquipment("강화 재료", list);
		}

        // 강화 성공 여부 체크
        if ( result.is_success == true ) {
			// Only on success is the base equipment replaced with the server's copy. On failure
			// the local entry keeps its state, and only the material removal above applies.
			r.resultType = ResultType.Good;
			InventoryEquipmentManager.instance.UpdateItem(result.equipment);

			// 강화 성공으로 증가한 전투력을 저장한 테이블
			InventoryCreatureData creature = InventoryCreatureManager.instance.GetItem(result.equipment.crs_idx);
			if( creature != null )
				creature.UpdateDynamicData();

			int creatureCombatPower = GameRule.GetCombatPower(creature);
        } else {
			r.resultType = ResultType.Fail;
        }

		// Event coins are optional in the reply. When present, the count for that coin code is set
		// to the server's value.
		if (result.event_coin != null)
		{
			user.SetEventCoin(result.event_coin.ecoin_code, result.event_coin.ecoin_count);
		}

		// 강화 결과가 반영된 대상
		r.SetCurrentBaseEquipment(postBaseEquip);

        // Records whether any achievement was queued, so that Notify runs once after both the
        // daily and permanent lists are processed, not once per entry.
        bool needUpdateAchievementNotify = false;
        // daily
        if (result.daily_achieve_arr != null)
        {
            // Only entries whose daily_achieve flag is true are queued. The code arrives as a hex
            // string and is converted to an int before lookup.
            foreach (var dailyAchieve in result.daily_achieve_arr)
            {
                if (dailyAchieve.daily_achieve)
                {
                    SystemNotificationManager.instance.Enqueue(AchievementManager.instance.SetAchievementToSubjected(DataFunc.ConvertHexU32(dailyAchieve.acv_daily_code)));
                    needUpdateAchievementNotify = true;
                }
            }
        }

        // The reset flag is only ever set to true here and never cleared by this method.
        if (result.is_daily_reset)
        {
            AchievementManager.instance.isDailyAchieveReset = true;
        }

        // 일반 업적
        if (result.permanent_achieve_arr != null)
        {
            // Uses the same pattern as the daily list: each flagged permanent code is converted
            // from hex and its notice queued.
            foreach (var permanentAchieve in result.permanent_achieve_arr)
            {
                if (permanentAchieve.permanent_achieve)
                {
                    SystemNotificationManager.instance.Enqueue(AchievementManager.instance.SetAchievementToSubjected(DataFunc.ConvertHexU32(permanentAchieve.acv_permanent_code)));
                    needUpdateAchievementNotify = true;
                }
            }
        }

        // 이벤트 업적 갱신
        if (result.activate_event_achieve != null)
        {
            // Event achievements use the list update with its default argument. The progress list
            // below passes false instead.
            AchievementEventManager.instance.UpdateAchievementEventList(result.activate_event_achieve);
        }

        // 진행 업적 갱신
        if (result.activate_process_achieve != null)
        {
            AchievementEventManager.instance.UpdateAchievementEventList(result.activate_process_achieve, false);
        }

        if (result.reward_info != null)
        {
            // Reward info replaces the stored event reward data whenever the server sends it.
            AchievementEventManager.instance.UpdateAchievementEventRewardInfo(result.reward_info);
        }

        // A single Notify shows everything queued above. When nothing was flagged, no notification
        // is triggered.
        if (needUpdateAchievementNotify == true)
        {
            SystemNotificationManager.instance.Notify();
        }

		// 특별한 재료를 썼는가에 대한 bool
		var stuffEquipList = r.materialEquipments;

		// Set when any consumed material is a golden axe or angel shoes 2 to 5. The loop does not
		// stop early, and other material types leave the flag unchanged.
		bool special = false;
		for( int i = 0; i < stuffEquipList.Count; ++i ) {
			switch( (MagicEquipType)stuffEquipList[i].data.magicequip ) {
				case MagicEquipType.GoldenAxe:		special = true; break;
				case MagicEquipType.AngelShoes2:	special = true; break;
				case MagicEquipType.AngelShoes3:	special = true; break;
				case MagicEquipType.AngelShoes4:	special = true; break;
				case MagicEquipType.AngelShoes5:	special = true; break;
			}
		}

		// Statistics receive the success flag and the special-material flag, so failed attempts
		// are logged too.
		GameStatistics.instance.UpgradeEquipment(postBaseEquip, result.is_success, special);
		// The cost is logged as a negative amount. A cost of 2500, for example, is recorded as
		// -2500.
		GameStatistics.instance.Gold("장비 강화", -r.costGold);

		EventGenerator.instance.UpdateLordInfo(LordFlag.Gold);
		// The inventory event carries the equipment id, the success flag and the wearing
		// creature's id, so the view can refresh both.
		EventGenerator.instance.UpdateEquipInventory(EquipInventoryEventType.Upgrade, postBaseEquip.instanceId, result.is_success, postBaseEquip.creatureInstanceID);

		// This check does not test is_success. A set item already at enchant count 10 or more
		// raises the grade event even on a failed attempt, while one at 9 does not.
		if(postBaseEquip.enchantCount >= 10 && postBaseEquip.isSetEquip()) {
			EventGenerator.instance.UpdateEquipGoodsGet(EquipGoodsGetType.Grade, postBaseEquip.instanceId);
		}

		// The enchant quest check runs for every successful reply, whether or not the grade-up
		// itself succeeded.
		GuideQuestManager.instance.CheckQuestClear(GuideQuestSubClearType.Enchant);
    }

	private void OnDecidedGradeUpEquipment(string postString, string responseString)
	{
		// The request is deserialized both for response parsing and because base_idx comes from
		// it, not from the reply.
		Packet_EQUIPMENT_AUTO_GRADEUP packet = UtilFunc.JsonDeserialize<Packet_EQUIPMENT_AUTO_GRADEUP>(postString);
		Result_EQUIPMENT_AUTO_GRADEUP result = ParseRecievePacket<Result_EQUIPMENT_AUTO_GRADEUP>(packet, responseString);
		if (result.ERROR != ErrorCodes.NONE)
		{
			// Any error returns here, so no inventory or gold state changes for a failed request.
			AlarmManager.instance.AlarmServerMessage(result.CMD, result);
			return;
		}

		// item 갱신
		if (result.item != null)
		{
			// The id is converted before the update because UpdateItem returns null when the item
			// no longer exists, and the removal event still needs the id.
			int itemID = DataFunc.ConvertHexU32(result.item.item_code);
			InventoryItemData newItemData = InventoryItemManager.instance.UpdateItem(result.item);
			if (newItemData == null)
			{
				EventGenerator.instance.UpdateItemInventory(ItemInventoryEventType.RemoveItem, itemID);
			}
			else
			{
				EventGenerator.instance.UpdateItemInventory(ItemInventoryEventType.UpdateItem, itemID, newItemData);
			}
		}

		// Auto grade-up is always treated as successful. Setting the flag sends
		// ProcessGradeUpEquipment down its success branch, and -1 for stuff_idx skips material
		// handling.
		result.is_success = true;
		// The auto result is handed over as a Result_GRADEUP_EQUIPMENT, so its type must be
		// assignable to that parameter type.
		ProcessGradeUpEquipment(result, packet.base_idx, -1L);
	}


	/// <summary>
	/// OnGradeUpEquipment
	/// </summary>
	/// <param name="responseString"></param>
	private void OnGradeUpEquipment(string postString, string responseString)
	{
		Packet_GRADEUP_EQUIPMENT packet = UtilFunc.JsonDeserialize<Packet_GRADEUP_EQUIPMENT>(postString);
		Result_GRADEUP_EQUIPMENT result = ParseRecievePacket<Result_GRADEUP_EQUIPMENT>(packet, responseString);
		if( result.ERROR != ErrorCodes.NONE )
		{
			// The event-coin error raises a coin-state event instead of the generic alarm. Both
			// error paths return before any state changes.
			if (result.ERROR == ErrorCodes.ERROR_ECOIN_NOT_FOUND_EVENT)
			{
				EventGenerator.instance.UpdateEventCoinChangeState(CoinEventStateType.ServerError);
			}
			else 
			{
				AlarmManager.instance.AlarmServerMessage(result.CMD, result);
			}			
			return;
		}

		// Both the base index and the material index come from the original request.
		ProcessGradeUpEquipment(result, packet.base_idx, packet.stuff_idx);
	}


	/// <summary>
	/// OnGradeUpRune
	/// </summary>
	/// <param name="responseString"></param>
	private void OnGradeUpRune(string postString, string responseString, bool enforceSuccess = false)
    {
		// Rune enchant is handled inline rather than through the equipment path, and no gold cost
		// is computed for it. When enforceSuccess is true, the success branch runs regardless of
		// the server flag.
		Packet_RUNE_ENCHANT Packet = UtilFunc.JsonDeserialize<Packet_RUNE_ENCHANT>(postString);
		Result_RUNE_ENCHANT Result = ParseRecievePacket<Result_RUNE_ENCHANT>(Packet, responseString);
		if (Result.ERROR != ErrorCodes.NONE)
		{
			if (Result.ERROR == ErrorCodes.ERROR_ECOIN_NOT_FOUND_EVENT)
			{
				EventGenerator.instance.UpdateEventCoinChangeState(CoinEventStateType.ServerError);
			}
			else
			{
				AlarmManager.instance.AlarmServerMessage(Result.CMD, Result);
			}
			return;
		}

		RuneGradeUPResult r = ItemTransfromResultContainer.instance.RuneGradeUPResult;

		// 현재 장비
		InventoryRuneData postBaseRune = InventoryRuneManager.instance.GetItem(Packet.base_idx);
		// Recorded before the rune is replaced on success. The same instance is passed to
		// SetCurrentBaseRune afterwards.
		r.SetPostBaseRune(postBaseRune);

		LordUser user = LordUserManager.instance.lordUser;
		// Gold and cash gold are taken from lord_info rather than from left-over fields.
		user.gold = Result.lord_info.gold;
		user.cashGold = Result.lord_info.cash_gold;

		// 강화 성공 여부 체크
		bool isSuccess = enforceSuccess ? true : Result.is_success;
        // isSuccess, not the raw server flag, drives both this branch and the inventory event, so
        // a forced success is also reported as a success.
        if (isSuccess == true)
        {
			r.resultType = ResultType.Good;
			InventoryRuneManager.instance.UpdateItem(Result.update_rune);

			// 강화 성공으로 증가한 전투력을 저장한 테이블
			InventoryCreatureData creature = InventoryCreatureManager.instance.GetItem(Result.update_rune.crs_idx);
			if (creature != null)
				creature.UpdateDynamicData();

			int creatureCombatPower = GameRule.GetCombatPower(creature);
		}
		else
        {
			r.resultType = ResultType.Fail;
        }

		// 강화 결과가 반영된 대상
		r.SetCurrentBaseRune(postBaseRune);

		// 업적
		bool needUpdateAchievementNotify = false;
		// daily
		if (Result.daily_achieve_arr != null)
		{
			foreach (var dailyAchieve in Result.daily_achieve_arr)
			{
				if (dailyAchieve.daily_achieve)
				{
					SystemNotificationManager.instance.Enqueue(AchievementManager.instance.SetAchievementToSubjected(DataFunc.ConvertHexU32(dailyAchieve.acv_daily_code)));
					needUpdateAchievementNotify = true;
				}
			}
		}

		if (Result.is_daily_reset)
		{
			AchievementManager.instance.isDailyAchieveReset = true;
		}

		// 일반 업적
		if (Result.permanent_achieve_arr != null)
		{
			foreach (var permanentAchieve in Result.permanent_achieve_arr)
			{
				if (permanentAchieve.permanent_achieve)
				{
					SystemNotificationManager.instance.Enqueue(AchievementManager.instance.SetAchievementToSubjected(DataFunc.ConvertHexU32(permanentAchieve.acv_permanent_code)));
					needUpdateAchievementNotify = true;
				}
			}
		}

		// 이벤트 업적 갱신
		if (Result.activate_event_achieve != null)
		{
			AchievementEventManager.instance.UpdateAchievementEventList(Result.activate_event_achieve);
		}

		// 진행 업적 갱신
		if (Result.activate_process_achieve != null)
		{
			AchievementEventManager.instance.UpdateAchievementEventList(Result.activate_process_achieve, false);
		}

		if (Result.reward_info != null)
		{
			AchievementEventManager.instance.UpdateAchievementEventRewardInfo(Result.reward_info);
		}

		if (needUpdateAchievementNotify == true)
		{
			SystemNotificationManager.instance.Notify();
		}

		EventGenerator.instance.UpdateLordInfo(LordFlag.Gold);
		// The inventory event carries isSuccess and the rune's current creature id.
		EventGenerator.instance.UpdateRuneInventory(RuneInventoryEventType.Upgrade, postBaseRune.instanceId, isSuccess, postBaseRune.creatureInstanceID);

		// Unlike equipment, the grade event is raised for every successful rune reply, with no
		// enchant-count or set check.
		EventGenerator.instance.UpdateEquipGoodsGet(EquipGoodsGetType.Grade, postBaseRune.instanceId);
	}

	/// <summary>
	/// OnSmeltEquipment
	/// </summary>
	/// <param name="responseString"></param>
	private void OnSmeltEquipment(string postString, string responseString) 
    {
		// Smelting consumes a metal item and gold, and both costs are derived by comparing local
		// values with the server's before they are replaced.
		Packet_SMELT_EQUIPMENT packet = UtilFunc.JsonDeserialize<Packet_SMELT_EQUIPMENT>(postString);
		Result_SMELT_EQUIPMENT result = ParseRecievePacket<Result_SMELT_EQUIPMENT>(packet, responseString);
		if( result.ERROR != ErrorCodes.NONE ) {
			AlarmManager.instance.AlarmServerMessage(result.CMD, result);
			return;
		}

		// The metal item is looked up before its update so that the held count can be compared
		// with the server's remaining count.
		int itemID = DataFunc.ConvertHexU32(result.metal_info.item_code);
		InventoryItemData itemData = InventoryItemManager.instance.GetItem(itemID);

		EquipmentSmeltResult r = ItemTransfromResultContainer.instance.equipmentSmeltResult;

		// The equipment is found by the server's equip_idx. The same instance serves as both the
		// before and the after state of r.
		InventoryEquipmentData smeltPostEquip = InventoryEquipmentManager.instance.GetItem(result.equipment.equip_idx);

		r.resultType = ResultType.Good;
		r.SetPostBaseEquipment(smeltPostEquip);
		// This must stay ahead of UpdateServerData, which overwrites gold. For example, 5000 held
		// and 4200 reported gives a cost of 800. Cash gold is not included.
		r.costGold = LordUserManager.instance.lordUser.gold - result.lord_info.gold;
		r.SetCurrentBaseEquipment(smeltPostEquip);

		// 제련에 소모된 아이템
        {
			r.meterialItemDataID = DataFunc.ConvertHexU32(result.metal_info.item_code);
			// itemData still holds the count from before the update. For example, 12 held and 9
			// reported remaining gives a consumed count of 3.
			r.meterialItemCount = itemData.count - result.metal_info.item_count;
		}

		// lord_info 갱신
		LordFlag lordInfoFlag = LordUserManager.instance.UpdateServerData(result.lord_info);
		EventGenerator.instance.UpdateLordInfo(lordInfoFlag);

		// equipment 갱신
		InventoryEquipmentManager.instance.UpdateItem(result.equipment);
		// 추가된 능력치 반영
		InventoryCreatureData creature = InventoryCreatureManager.instance.GetItem(result.equipment.crs_idx);
		// The creature wearing the smelted equipment has its derived stats refreshed to include
		// the added stats.
		if (creature != null)
			creature.UpdateDynamicData();

		int creatureCombatPower = GameRule.GetCombatPower(creature);

		// item 갱신
		itemData = InventoryItemManager.instance.UpdateItem(result.metal_info);

		// 업적
		bool needUpdateAchievementNotify = false;
		// 일반 업적
		if (result.permanent_achieve_arr != null)
		{
			foreach (var permanentAchieve in result.permanent_achieve_arr)
			{
				if (permanentAchieve.permanent_achieve)
				{
					SystemNotificationManager.instance.Enqueue(AchievementManager.instance.SetAchievementToSubjected(DataFunc.ConvertHexU32(permanentAchieve.acv_permanent_code)));
					needUpdateAchievementNotify = true;
				}
			}
		}

		// 이벤트 업적 갱신
		if (result.activate_event_achieve != null)
		{
			AchievementEventManager.instance.UpdateAchievementEventList(result.activate_event_achieve);
		}

		// 진행 업적 갱신
		if (result.activate_process_achieve != null)
		{
			AchievementEventManager.instance.UpdateAchievementEventList(result.activate_process_achieve, false);
		}

		if (result.reward_info != null)
		{
			AchievementEventManager.instance.UpdateAchievementEventRewardInfo(result.reward_info);
		}

		if (needUpdateAchievementNotify == true)
		{
			SystemNotificationManager.instance.Notify();
		}

		// Smelting statistics and the negative gold cost are logged after all inventory updates.
		GameStatistics.instance.SmeltEquipment(smeltPostEquip);

		GameStatistics.instance.Gold("장비 제련", -r.costGold);

		// Each book entry is added, and the dictionary is saved once after the loop rather than
		// per entry.
		if (result.equip_books != null)
		{
			foreach (var book in result.equip_books)
			{
				EquipmentDictionaryManager.instance.AddEquipmentDataID(book.equip_code, book.book_idx);
			}
			EquipmentDictionaryManager.instance.SaveEquipmentDictionary();
		}

		
		// 갱신된 itemData 받기.
		if(itemData == null) {
			// itemData now holds the post-update value, so null means the metal item is used up
			// and a removal event is raised.
			EventGenerator.instance.UpdateItemInventory(ItemInventoryEventType.RemoveItem, itemID);
		} else {
			EventGenerator.instance.UpdateItemInventory(ItemInventoryEventType.UpdateItem, itemID, itemData);
		}

		// Smelting is always reported as successful, along with the equipment id and its wearer.
		EventGenerator.instance.UpdateEquipInventory(EquipInventoryEventType.Smelt, smeltPostEquip.instanceId, true, smeltPostEquip.creatureInstanceID);
	}

	/// <summary>
	/// Handles metal mixing and dismantling. Each returned metal entry is written to the inventory
	/// with a matching update or removal event. The request's is_decomposition flag picks the event
	/// type, and lord info is applied last.
	/// </summary>
	private void OnSmeltMaterialCompose(string postString, string responseString)
    {
		Packet_METAL_PROCCESS packet = UtilFunc.JsonDeserialize<Packet_METAL_PROCCESS>(postString);
		Result_METAL_PROCCESS result = ParseRecievePacket<Result_METAL_PROCCESS>(packet, responseString);
		if (result.ERROR != ErrorCodes.NONE)
		{
			AlarmManager.instance.AlarmServerMessage(result.CMD, result);
			return;
		}

		foreach(var item in result.metal_info)
        {
			// A null return from UpdateItem means the item count reached nothing, so a removal
			// event is sent instead of an update.
			InventoryItemData itemData = InventoryItemManager.instance.UpdateItem(item);

			var itemID = DataFunc.ConvertHexU32(item.item_code);
			if (itemData == null)
			{
				EventGenerator.instance.UpdateItemInventory(ItemInventoryEventType.RemoveItem, itemID);
			}
			else
			{
				EventGenerator.instance.UpdateItemInventory(ItemInventoryEventType.UpdateItem, itemID, itemData);
			}
		}

		// The flag comes from the sent request, since the reply does not say which of the two
		// operations was done.
		if(packet.is_decomposition == true)
        {
			EventGenerator.instance.UpdateEquipInventory(EquipInventoryEventType.SmeltMaterialDismantle);
		}
        else
        {
			EventGenerator.instance.UpdateEquipInventory(EquipInventoryEventType.SmeltMaterialMix);
		}

		// 업적
		bool needUpdateAchievementNotify = false;
		// 일반 업적
		if (result.permanent_achieve_arr != null)
		{
			foreach (var permanentAchieve in result.permanent_achieve_arr)
			{
				if (permanentAchieve.permanent_achieve)
				{
					SystemNotificationManager.instance.Enqueue(AchievementManager.instance.SetAchievementToSubjected(DataFunc.ConvertHexU32(permanentAchieve.acv_permanent_code)));
					needUpdateAchievementNotify = true;
				}
			}
		}

		// 이벤트 업적 갱신
		if (result.activate_event_achieve != null)
		{
			AchievementEventManager.instance.UpdateAchievementEventList(result.activate_event_achieve);
		}

		// 진행 업적 갱신
		if (result.activate_process_achieve != null)
		{
			AchievementEventManager.instance.UpdateAchievementEventList(result.activate_process_achieve, false);
		}

		if (result.reward_info != null)
		{
			AchievementEventManager.instance.UpdateAchievementEventRewardInfo(result.reward_info);
		}

		if (needUpdateAchievementNotify == true)
		{
			SystemNotificationManager.instance.Notify();
		}

		// lord_info 갱신
		LordFlag lordInfoFlag = LordUserManager.instance.UpdateServerData(result.lord_info);
		// The lord update comes after the achievement handling. Its changed-field flags drive the
		// lord info event.
		EventGenerator.instance.UpdateLordInfo(lordInfoFlag);
	}


	/// <summary>
	/// OnDisAssemblyEquipment
	/// </summary>
	/// <param name="responseString"></param>
	private void OnDisAssemblyEquipment(string postString, string responseString) 
    {
		// A disassembly reply can carry removed equipment, an alchemy section with new equipment,
		// items, books, achievements and lord info. Each section is applied only when present.
		Packet_EQUIPMENT_DISASSEMBLE packet = UtilFunc.JsonDeserialize<Packet_EQUIPMENT_DISASSEMBLE>(postString);
		Result_EQUIPMENT_DISASSEMBLE result = ParseRecievePacket<Result_EQUIPMENT_DISASSEMBLE>(packet, responseString);
		if( result.ERROR != ErrorCodes.NONE ) {
			AlarmManager.instance.AlarmServerMessage(result.CMD, result);
			return;
		}

		// The quest check receives the disassembly list before any inventory change is made.
		GuideQuestManager.instance.CheckQuestClear(GuideQuestSubClearType.EquipDisassemble, result.disassembles);

		// StartAlchemy is raised before the data changes, and DisAssembly is raised at the very
		// end.
		EventGenerator.instance.UpdateEquipInventory(EquipInventoryEventType.StartAlchemy);

		EquipmentDisAssemblyResult r = ItemTransfromResultContainer.instance.equipmentDisAssemblyResult;

		r.resultType = ResultType.Good;

		if (result.disassembles != null)
		{
			// Reward data is filled from the disassembly list before those entries are removed
			// from the inventory.
			r.SetDisAssemblyReward(result.disassembles);

			// 삭제 먼저 한다. 아이템, 장비 데이터 갱신이 오기 때문에.
			for (int i = 0; i < result.disassembles.Count; ++i)
			{
				var item = result.disassembles[i];
				// Each disassembled equipment is removed by its index. The returned entry is not
				// used.
				InventoryEquipmentData dis = InventoryEquipmentManager.instance.RemoveItem(item.equip_idx);
			}
		}

		// 마도구 생성
		if (result.alchemy != null)
		{
			// 새로 만들어진 마도구의 설정옵션 deck카드 번호
			r.setModEquipInstanceID = result.alchemy.set_equipment_index;

			// 재화
			if (result.alchemy.item != null)
				InventoryItemManager.instance.UpdateItem(result.alchemy.item);

			// 마도구 카운트 갱신
			if (result.alchemy.set_equipments_count != null)
			{
				// The alchemy set counts are kept per grade, and both the current and maximum
				// counts come from the server.
				LordUser user = LordUserManager.instance.lordUser;
				var countData = result.alchemy.set_equipments_count;

				user.SetAlcemySetCount(countData.grade, countData.current_count);
				user.SetMaxAlcemySetCount(countData.grade, countData.max_count);
			}

			// 마도구 새로 추가
			if (result.alchemy.equipments != null)
            {
				foreach (var equipData in result.alchemy.equipments)
				{
					// 마도구 list에 추가
					InventoryEquipmentData equip = new InventoryEquipmentData(equipData);
					// Each new equipment is added to the inventory and marked as newly obtained by
					// its instance id.
					InventoryEquipmentManager.instance.AddItem(equip);
					InventoryEquipmentManager.instance.SaveNewEquipmentOptain(equip.instanceId);

					// The reward list on r takes the server's equip_idx.
					r.AddRewardEquipment(equipData.equip_idx);

					// Only set equipment with secretegrade 2 or higher raises the goods event.
					// Grade 1 does not.
					if (equip.isSetEquip() && equip.data.secretegrade >= 2)
					{
						EventGenerator.instance.UpdateEquipGoodsGet(EquipGoodsGetType.Alchemy, equip.instanceId);
					}
				}
			}
		}

		// 아이템
		if (result.items != null && result.items.Count > 0)
		{
			// Only the dictionary values are used. Each one is written to the item inventory.
			foreach (var key in result.items.Keys)
			{
				var itemData = result.items[key];
				InventoryItemManager.instance.UpdateItem(itemData);
			}
		}

		// 도감 갱신.
		if (result.equip_books != null)
		{
			// Each book entry is added, and the dictionary is saved once after the loop rather
			// than per entry.
			foreach (var book in result.equip_books)
			{
				EquipmentDictionaryManager.instance.AddEquipmentDataID(book.equip_code, book.book_idx);
			}
			EquipmentDictionaryManager.instance.SaveEquipmentDictionary();
		}

		// 업적
		bool needUpdateAchievementNotify = false;
		// 일반 업적
		if (result.permanent_achieve_arr != null)
		{
			foreach (var permanentAchieve in result.permanent_achieve_arr)
			{
				if (permanentAchieve.permanent_achieve)
				{
					SystemNotificationManager.instance.Enqueue(AchievementManager.instance.SetAchievementToSubjected(DataFunc.ConvertHexU32(permanentAchieve.acv_permanent_code)));
					needUpdateAchievementNotify = true;
				}
			}
		}

		// 이벤트 업적 갱신
		if (result.activate_event_achieve != null)
		{
			AchievementEventManager.instance.UpdateAchievementEventList(result.activate_event_achieve);
		}

		// 진행 업적 갱신
		if (result.activate_process_achieve != null)
		{
			AchievementEventManager.instance.UpdateAchievementEventList(result.activate_process_achieve, false);
		}

		if (result.reward_info != null)
		{
			AchievementEventManager.instance.UpdateAchievementEventRewardInfo(result.reward_info);
		}

		if (needUpdateAchievementNotify == true)
		{
			SystemNotificationManager.instance.Notify();
		}

		// lord_info is optional in this reply. Without it, neither gold nor the lord info event is
		// updated.
		if (result.lord_info != null)
        {
			// lord_info 갱신
			LordFlag lordInfoFlag = LordUserManager.instance.UpdateServerData(result.lord_info);
			EventGenerator.instance.UpdateLordInfo(lordInfoFlag);
		}

		EventGenerator.instance.UpdateEquipInventory(EquipInventoryEventType.DisAssembly);
	}

	/// <summary>
	/// OnOptionChangeEquipment
	/// </summary>
	/// <param name="responseString"></param>
	private void OnOptionChangeEquipment(string postString, string responseString) 
    {
		// Option change consumes stones. The cost is the local count before the update minus the
		// server's remaining count.
		Packet_EQUIPMENT_OPTION_CHANGE packet = UtilFunc.JsonDeserialize<Packet_EQUIPMENT_OPTION_CHANGE>(postString);
		Result_EQUIPMENT_OPTION_CHANGE result = ParseRecievePacket<Result_EQUIPMENT_OPTION_CHANGE>(packet, responseString);
		if( result.ERROR != ErrorCodes.NONE ) {
			AlarmManager.instance.AlarmServerMessage(result.CMD, result);
			return;
		}

		EquipmentOptionChangeResult r = ItemTransfromResultContainer.instance.equipmentOptionChangeResult;

		// The equipment is fetched before the server's copy replaces it, so r's before state is
		// set from the old entry.
		InventoryEquipmentData optionChangeEquip = InventoryEquipmentManager.instance.GetItem( result.equipment.equip_idx );

		r.resultType = ResultType.Good;
		r.SetPostBaseEquipment(optionChangeEquip);

		// 옵션 변경에 소모된 아이템
		int itemID = DataFunc.ConvertHexU32(result.used_item.item_code);
		InventoryItemData itemData = InventoryItemManager.instance.GetItem(itemID);
		// For example, 5 stones held and 4 reported remaining gives a cost of 1. If UpdateItem
		// returns null because the stones are gone, the remainder counts as 0 and the cost is all
		// 5.
		int prevItemCount = itemData.count;
		itemData = InventoryItemManager.instance.UpdateItem(result.used_item);
		r.costStone = prevItemCount - (itemData != null ? itemData.count : 0);

		// 업적
		bool needUpdateAchievementNotify = false;
		// 일반 업적
		if (result.permanent_achieve_arr != null)
		{
			foreach( var permanentAchieve in result.permanent_achieve_arr )
			{
				if( permanentAchieve.permanent_achieve)
				{
					SystemNotificationManager.instance.Enqueue(AchievementManager.instance.SetAchievementToSubjected(DataFunc.ConvertHexU32(permanentAchieve.acv_permanent_code)));
					needUpdateAchievementNotify = true;
				}
			}
		}
		

		// Only permanent achievements are processed for this operation. Notify still runs once
		// when any notice was queued.
		if (needUpdateAchievementNotify == true)
		{
			SystemNotificationManager.instance.Notify();
		}

		// equipment 갱신
		InventoryEquipmentManager.instance.UpdateItem(result.equipment);
		// 옵션 변경으로 증가한 전투력을 저장한 테이블
		InventoryCreatureData creature = InventoryCreatureManager.instance.GetItem(result.equipment.crs_idx);
		// The wearer's derived stats are refreshed after the equipment update so that the changed
		// option counts.
		if (creature != null)
			creature.UpdateDynamicData();

		// The event uses the server's equip_idx and crs_idx, not values from the request.
		EventGenerator.instance.UpdateEquipInventory(EquipInventoryEventType.OptionChange, result.equipment.equip_idx, true, result.equipment.crs_idx);
	}


	private void OnEquipmentDivert(string postString, string responseString)
    {
		// Diverting replaces the base equipment with a new one: the base is removed, the server's
		// equipment is added and marked new, the used item is updated, books are saved, and events
		// and the quest check follow.
		Packet_EQUIPMENT_DIVERT packet = UtilFunc.JsonDeserialize<Packet_EQUIPMENT_DIVERT>(postString);
		Result_EQUIPMENT_DIVERT result = ParseRecievePacket<Result_EQUIPMENT_DIVERT>(packet, responseString);
		if (result.ERROR != ErrorCodes.NONE)
		{
			AlarmManager.instance.AlarmServerMessage(result.CMD, result);
			return;
		}

		// 전환된 아이템 및 장착된 장비 제거 처리
		InventoryEquipmentManager.instance.RemoveItem(packet.base_idx);

		// 전환 처리로 생긴 장비 추가
		InventoryEquipmentData equip = new InventoryEquipmentData(result.equip_divert);
		// The new equipment gets its own instance id, and the Divert event below uses that id.
		InventoryEquipmentManager.instance.AddItem(equip);
		InventoryEquipmentManager.instance.SaveNewEquipmentOptain(equip.instanceId);

		// 사용한 아이템 갱신 처리
		InventoryItemManager.instance.UpdateItem(result.item_used);

		// 도감 갱신.
		if (result.equip_books != null)
		{
			foreach (var book in result.equip_books)
			{
				EquipmentDictionaryManager.instance.AddEquipmentDataID(book.equip_code, book.book_idx);
			}
			EquipmentDictionaryManager.instance.SaveEquipmentDictionary();
		}

		var itemID = DataFunc.ConvertHexU32(result.item_used.item_code);
		// The item event is keyed by the used item's converted code.
		EventGenerator.instance.UpdateItem(itemID);

		EventGenerator.instance.UpdateEquipInventory(EquipInventoryEventType.Divert, equip.instanceId);

		// 가장 강력한 신비로운 장비 전환가이드 퀘스트 받아서 체크.
		if (result.equip_divert != null)
		{
			// The quest check receives the converted equipment code of the newly created item.
			GuideQuestManager.instance.CheckQuestClear(GuideQuestSubClearType.DivertEquipment, DataFunc.ConvertHexU32(result.equip_divert.equip_code));
		}
	}


	/// <summary>
	/// ProcessSetRune
	/// </summary>
	/// <param name="result"></param>
	private void ProcessSetRune(string shop_code, Result_RUNE_MOUNT result, bool isMultiple, List<long> updateCreatureIdList = null)
	{
		// Runes are mounted or removed per entry. creatureIDs gathers every creature involved,
		// starting with any ids the caller passes. Each creature is refreshed once after the loop,
		// then lord info is applied and one inventory event is raised.
		List<long> runeIDs = new List<long>();
		List<long> creatureIDs = new List<long>(); // 해당 룬을 설정한 모든 크리쳐 id. (이전 creature포함)
		List<InventoryRuneData> removeRuneDatas = new List<InventoryRuneData>();
		List<InventoryCreatureData> updateCreatures = new List<InventoryCreatureData>();        // tick=1 에서 보낸 크리쳐들..

		// Caller ids go in first, so these creatures are included in the event even when no rune
		// entry mentions them.
		if (updateCreatureIdList != null && updateCreatureIdList.Count > 0)
		{
			for (int i = 0; i < updateCreatureIdList.Count; ++i)
			{
				creatureIDs.Add(updateCreatureIdList[i]);
			}
		}

		foreach (RuneInfo info in result.runes)
		{
			// 설정한 장비
			InventoryRuneData runeData = InventoryRuneManager.instance.GetItem(info.rune_idx);
			// A rune missing from the local inventory is logged and skipped, and the remaining
			// entries are still processed.
			if (runeData == null)
			{
				Debug.LogError("Not found equip in OnSetEquipment : " + info.rune_idx);
				continue;
			}

			// creature에 설정하는 룬이므로 creature값은 필연적으로 있다.
			InventoryCreatureData creatureData = null;
			// The creature named by crs_idx is tried first. When none is found, the rune's current
			// owner is used instead.
			creatureData = InventoryCreatureManager.instance.GetItem(info.crs_idx);
			if (creatureData == null)
				creatureData = InventoryCreatureManager.instance.GetItem(runeData.creatureInstanceID);

			// Each creature id is recorded once. After that, a negative crs_idx removes the rune
			// from the creature, and any other value mounts it.
			if (creatureIDs.Contains(creatureData.instanceId) == false)
				creatureIDs.Add(creatureData.instanceId);

			// 장비설정
			if (info.crs_idx < 0)
				creatureData.UnSetRune(runeData.instanceId);
			else
				creatureData.SetRune(runeData.instanceId);

            // Rune ids are collected without duplicates for the inventory event.
            if (runeIDs.Contains(runeData.instanceId) == false)
                runeIDs.Add(runeData.instanceId);

			{
				// A creature touched by several entries is listed once, so UpdateModel runs a
				// single time per creature after the loop.
				InventoryCreatureData creature = updateCreatures.Find(o => o.instanceId == creatureData.instanceId);
				if (creature == null)
					updateCreatures.Add(creatureData);
			}
		}

		/////////////////////////////////////////////////////////////////////////////
		// 크리쳐 갱신 반영
		for (int i = 0; i < updateCreatures.Count; ++i)
			updateCreatures[i].UpdateModel();
		/////////////////////////////////////////////////////////////////////////////
		
		// 크리스탈
		LordUser lordUser = LordUserManager.instance.lordUser;
		// Cash is read before UpdateServerData replaces it. For example, 300 before and 250 after
		// logs 50 against shop_code, while a gain or no change logs nothing.
		int prevCash = lordUser.cash;
		LordFlag lordInfoFlag = LordUserManager.instance.UpdateServerData(result.lord_info);
		EventGenerator.instance.UpdateLordInfo(lordInfoFlag);
		
		if( lordUser.cash < prevCash )
			GameStatistics.instance.CashConsume("상점", shop_code, prevCash - lordUser.cash);

		/////////////////////////////////////////////////////////////////////////////
		// 사용된 장비 저장
		// 이전 기록된 모든 크리쳐를 업데이트 한다.
		if (isMultiple)
			EventGenerator.instance.UpdateMultipleRuneInventory(MultipleRuneInventoryEventType.SetRunes, runeIDs, true, creatureIDs);
		else
			EventGenerator.instance.UpdateRuneInventory(RuneInventoryEventType.SetRune, runeIDs.Count > 0 ? runeIDs[0] : -1L, true, creatureIDs.Count > 0 ? creatureIDs[0] : -1L);

		/////////////////////////////////////////////////////////////////////////////
	}


	/// <summary>
	/// ProcessSetEquipment
	/// </summary>
	/// <param name="result"></param>
	private void ProcessSetEquipment(string shop_code, Result_SET_EQUIPMENT result, bool isMultiple, List<long> updateCreatureIdList = null)
	{
		List<long> equipIDs = new List<long>();
		List<long> creatureIDs = new List<long>(); // 해당 장비를 설정한 모든 크리쳐 id. (이전 creature포함)
		List<InventoryEquipmentData> discardedEquips = new List<InventoryEquipmentData>();	// 냉혹히 버려지는 장비들..
		List<InventoryCreatureData> updateCreatures = new List<InventoryCreatureData>();        // tick=1 에서 보낸 크리쳐들..

		// Caller ids go in first, so these creatures are included in the event even when no
		// equipment entry mentions them.
		if (updateCreatureIdList != null && updateCreatureIdList.Count > 0)
		{
			for (int i = 0; i < updateCreatureIdList.Count; ++i)
			{
				creatureIDs.Add(updateCreatureIdList[i]);
			}
		}

		foreach (EquipEquipmentInfo info in result.equips)
		{
			// 설정한 장비
			InventoryEquipmentData equipData = InventoryEquipmentManager.instance.GetItem(info.equip_idx);
			if (equipData == null)
			{
				Debug.LogError("Not found equip in OnSetEquipment : " + info.equip_idx);
				continue;
			}

			// 장비 설정할 대상이 없는 경우는 없다.
            InventoryCreatureData creatureData = null;
			// The creature named by crs_idx is tried first. When none is found, the equipment's
			// current owner is used instead.
			creatureData = InventoryCreatureManager.instance.GetItem(info.crs_idx);
			if (creatureData == null)
				creatureData = InventoryCreatureManager.instance.GetItem(equipData.creatureInstanceID);

			if (creatureIDs.Contains(creatureData.instanceId) == false)
				creatureIDs.Add(creatureData.instanceId);

			// 장비설정/해제
			var sEquipedState = info.equip_state.ToUpper();
			// The state is upper-cased before comparison, so lowercase letters are accepted too.
			// Any other letter changes nothing but still adds the creature to the refresh list.
			if (sEquipedState.Equals("E")) {
				creatureData.SetEquipment(equipData.instanceId);
                // Only equipped items enter equipIDs, so a take-off-only reply sends -1 as the
                // equipment id in the single event.
                if (equipIDs.Contains(equipData.instanceId) == false)
					equipIDs.Add(equipData.instanceId);
			} else if (sEquipedState.Equals("I")) {
				// For belong equipment, the server's belong_count is stored as unSetCount before
				// the item is taken off.
				if (equipData.isBelong())
					equipData.unSetCount = info.belong_count;

				creatureData.UnSetEquipment(equipData.instanceId);
			} else if (sEquipedState.Equals("D")) {
				// A discarded item is recorded for statistics before it is taken off the creature
				// and removed from the inventory.
				discardedEquips.Add(equipData);

				creatureData.UnSetEquipment(equipData.instanceId);
				InventoryEquipmentManager.instance.RemoveItem(equipData.instanceId);
			}

			{
				// A creature touched by several entries is listed once, so UpdateModel runs a
				// single time per creature after the loop.
				InventoryCreatureData creature = updateCreatures.Find(o => o.instanceId == creatureData.instanceId);
				if (creature == null)
					updateCreatures.Add(creatureData);
			}
		}

		/////////////////////////////////////////////////////////////////////////////
		// 크리쳐 갱신 반영
		for (int i = 0; i < updateCreatures.Count; ++i)
			updateCreatures[i].UpdateModel();
		/////////////////////////////////////////////////////////////////////////////
		
		// 크리스탈
		LordUser lordUser = LordUserManager.instance.lordUser;
		// Cash is read before UpdateServerData replaces it, so only a drop is logged as spending
		// against shop_code.
		int prevCash = lordUser.cash;
		LordFlag lordInfoFlag = LordUserManager.instance.UpdateServerData(result.lord_info);
		EventGenerator.instance.UpdateLordInfo(lordInfoFlag);
		
		if( lordUser.cash < prevCash )
			GameStatistics.instance.CashConsume("상점", shop_code, prevCash - lordUser.cash);

		// 업적
		bool needUpdateAchievementNotify = false;
		// 일반 업적
		if (result.permanent_achieve_arr != null)
		{
			foreach (var permanentAchieve in result.permanent_achieve_arr)
			{
				if (permanentAchieve.permanent_achieve)
				{
					SystemNotificationManager.instance.Enqueue(AchievementManager.instance.SetAchievementToSubjected(DataFunc.ConvertHexU32(permanentAchieve.acv_permanent_code)));
					needUpdateAchievementNotify = true;
				}
			}
		}

		// 이벤트 업적 갱신
		if (result.activate_event_achieve != null)
		{
			AchievementEventManager.instance.UpdateAchievementEventList(result.activate_event_achieve);
		}

		// 진행 업적 갱신
		if (result.activate_process_achieve != null)
		{
			AchievementEventManager.instance.UpdateAchievementEventList(result.activate_process_achieve, false);
		}

        if (result.reward_info != null)
        {
			AchievementEventManager.instance.UpdateAchievementEventRewardInfo(result.reward_info);
        }

        if (needUpdateAchievementNotify == true)
		{
			SystemNotificationManager.instance.Notify();
		}

		// The discard list is logged even when it is empty.
		GameStatistics.instance.RemoveEquipment("장비 교환", discardedEquips);

		/////////////////////////////////////////////////////////////////////////////
		// 사용된 장비 저장
		// 이전 기록된 모든 크리쳐를 업데이트 한다.
		if (isMultiple)
			EventGenerator.instance.UpdateMultipleEquipInventory(MultipleEquipInventoryEventType.SetEquipments, equipIDs, true, creatureIDs);
		else
			EventGenerator.instance.UpdateEquipInventory(EquipInventoryEventType.SetEquipment, equipIDs.Count > 0 ? equipIDs[0] : -1L, true, creatureIDs.Count > 0 ? creatureIDs[0] : -1L);

		/////////////////////////////////////////////////////////////////////////////
	}


	/// <summary>
	/// OnSetEquipment
	/// </summary>
	/// <param name="responseString"></param>
	private void OnSetEquipment(string postString, string responseString)
	{
		Packet_SET_EQUIPMENT packet = UtilFunc.JsonDeserialize<Packet_SET_EQUIPMENT>(postString);
		Result_SET_EQUIPMENT result = ParseRecievePacket<Result_SET_EQUIPMENT>(packet, responseString);
        if ( result.ERROR != ErrorCodes.NONE )
		{
			// On an error the tutorial manager is reinitialized with true before the alarm, and
			// then the handler returns without changing equipment.
			TutorialManager.instance.InitTutorialManager(true);

			AlarmManager.instance.AlarmServerMessage(result.CMD, result);
			return;
		}

		// Processed as a single update with no caller creature list, so the event carries the
		// first equipped id and the first creature id.
		ProcessSetEquipment(packet.shop_code, result, false);

		// The set-equipment quest check receives the server's equip list.
		GuideQuestManager.instance.CheckQuestClear(GuideQuestSubClearType.SetEquipment, result.equips, false);
	}

	/// <summary>
	/// OnTakeOffEquipment
	/// </summary>
	/// <param name="responseString"></param>
	private void OnTakeOffEquipment(string postString, string responseString)
	{
		Packet_EQUIPMENT_UNDRESS packet = UtilFunc.JsonDeserialize<Packet_EQUIPMENT_UNDRESS>(postString);
		// The take-off reply is handed to ProcessSetEquipment as a Result_SET_EQUIPMENT, so its
		// type must be assignable to that parameter type.
		Result_EQUIPMENT_UNDRESS result = ParseRecievePacket<Result_EQUIPMENT_UNDRESS>(packet, responseString);
		if (result.ERROR != ErrorCodes.NONE)
		{
			TutorialManager.instance.InitTutorialManager(true);

			AlarmManager.instance.AlarmServerMessage(result.CMD, result);
			return;
		}

		// Takes the same path as equipping, but without a guide quest check afterwards.
		ProcessSetEquipment(packet.shop_code, result, false);
	}
}
