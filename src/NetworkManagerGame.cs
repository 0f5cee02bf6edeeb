/*
 * Processes server responses for the infinity-dungeon rankings, creature skill level-up, rebirth,
 * potential renovation (single and ten-candidate, unlock, slot upgrade, rollback, select, restore)
 * and experience composition. Each handler deserializes the request JSON it sent, parses the
 * response against that request with ParseRecievePacket, and on a nonzero ERROR shows the server
 * message and returns before changing any client state. On success it writes the server's values
 * into singleton managers such as lord currency, creature and item inventories, and achievements.
 * It fills a shared result object from ItemTransfromResultContainer and then raises EventGenerator
 * events so listeners can refresh. The potential handlers share creatureUpgradeResult: renovate
 * and restore fill it, and rollback and select read its before and after potentials for
 * statistics, so they report whatever the latest fill stored.
 */
using UnityEngine;
using System.Collections.Generic;

public partial class NetworkManager : MonoBehaviour
{
	//-<< Dungeon_Infinity
	private void OnInfinityDungeonRanking(string postString, string responseString)
	{
		// Merges one ranking response into DungeonInfinityRankingManager for the level type named
		// by req_type. It then sorts that type once and signals that the ranking request is
		// finished.
		Packet_INFINITY_RANK_LIST postData = UtilFunc.JsonDeserialize<Packet_INFINITY_RANK_LIST>(postString);
		Result_INFINITY_RANK_LIST resData = ParseRecievePacket<Result_INFINITY_RANK_LIST>(postData, responseString);
		
		if (resData.ERROR != 0)
		{
			AlarmManager.instance.AlarmServerMessage(resData.CMD, resData, null);
			return;
		}

		if (null != resData.rank_user_list)
		{
			// The server's req_type is cast straight to the level type, so it decides which
			// ranking list every entry in this response goes to.
			DungeonInfinityLevelType type = (DungeonInfinityLevelType)resData.req_type;
			int fixRank;
			for (int i = 0, max = resData.rank_user_list.Count; i < max; ++i)
			{
				// The client keeps ranks one higher than the server sends, so a server rank of 0
				// is stored as 1. The shifted value is written back into the entry before Update
				// or the constructor reads it, so stored info always sees the shifted rank.
				fixRank = resData.rank_user_list[i].rank + 1;
				resData.rank_user_list[i].rank = fixRank;

				// Entries are matched by friend_idx within the type. An entry that is found is
				// updated in place, and only an unknown friend_idx creates a new
				// DungeonInfinityRankInfo.
				DungeonInfinityRankInfo info = DungeonInfinityRankingManager.instance.GetUserRankInfo(type, resData.rank_user_list[i].friend_idx);
				if (null != info)
				{
					info.Update(resData.rank_user_list[i]);
				}
				else
				{
					DungeonInfinityRankingManager.instance.AddUserRankInfo(type, new DungeonInfinityRankInfo(resData.rank_user_list[i]));
				}
			}

			// Sorting runs once, after every entry is merged, rather than once per inserted or
			// updated entry.
			DungeonInfinityRankingManager.instance.SortAndSCR(type);
		}

		// The event is raised even when rank_user_list is null, so listeners learn that the
		// request completed whether or not any entries came back.
		EventGenerator.instance.UpdateInfinityDungeonEvent(InfinityDungeonEvent.RankingRequest, true);
	}

	private void OnInfinityDungeonMyRanking(string postString, string responseString)
	{
		// Stores the player's own infinity-dungeon rank, shifted by one like the list ranks. An
		// invalid server value is stored as -1, so a server rank of 4 becomes 5, while an invalid
		// value becomes -1 and never 0.
		Packet_INFINITY_GET_MY_RANK postData = UtilFunc.JsonDeserialize<Packet_INFINITY_GET_MY_RANK>(postString);
		Result_INFINITY_GET_MY_RANK resData = ParseRecievePacket<Result_INFINITY_GET_MY_RANK>(postData, responseString);
		
		if (resData.ERROR != 0)
		{
			AlarmManager.instance.AlarmServerMessage(resData.CMD, resData, null);
			return;
		}

		if (Global.IsInvalidValue(resData.rank) == true)
		{
			DungeonInfinityManager.instance.infinityMyRank = -1;
		}
		else
		{
			DungeonInfinityManager.instance.infinityMyRank = resData.rank + 1;
		}

		EventGenerator.instance.UpdateInfinityDungeonEvent(InfinityDungeonEvent.ReceiveMyRank, true);
	}
	//->>

	//-<< Skill
	private void OnSkillLevelupCreature(string postString, string responseString)
	{
		// Applies a creature skill level-up. It updates the gene info and the creature first, then
		// an optional item the server may include, and then raises the creature and item events
		// and the guide quest checks.
		Packet_SKILL_LEVELUP_CREATURE postData = UtilFunc.JsonDeserialize<Packet_SKILL_LEVELUP_CREATURE>(postString);
		Result_SKILL_LEVELUP_CREATURE resData = ParseRecievePacket<Result_SKILL_LEVELUP_CREATURE>(postData, responseString);

		if (resData.ERROR != 0)
		{
			AlarmManager.instance.AlarmServerMessage(resData.CMD, resData, null);
			return;
		}

		GeneDataManager.instance.UpdateGene(resData.gene_info);
		InventoryCreatureManager.instance.UpdateItem(resData.creature.crs_idx, resData.creature);

		// Over Level Max Item
		int itemId = -1;
		// itemId stays -1 unless the response carries item_info with a valid item_idx, and the
		// check before the item events relies on that sentinel to skip them.
		InventoryItemData itemData = null;
		if (null != resData.item_info && Global.IsValidValue(resData.item_info.item_idx) == true)
		{
			// The item id comes from converting the server's item_code string, not from item_idx.
			itemId = DataFunc.ConvertHexU32(resData.item_info.item_code);
			itemData = InventoryItemManager.instance.UpdateItem(resData.item_info);
		}

		EventGenerator.instance.UpdateInventoryCreature(CreatureInventoryEventType.SkillLevel, resData.creature.crs_idx, true);
		if (Global.IsValidValue(itemId) == true)
		{
			// A null return from UpdateItem is reported as RemoveItem with no data, and a non-null
			// return is reported as UpdateItem with the returned data.
			if (null == itemData)
			{
				EventGenerator.instance.UpdateItemInventory(ItemInventoryEventType.RemoveItem, itemId, null);
			}
			else
			{
				EventGenerator.instance.UpdateItemInventory(ItemInventoryEventType.UpdateItem, itemId, itemData);
			}
		}

		// Guide Quest
		GuideQuestManager.instance.CheckQuestClear(GuideQuestSubClearType.SkillLevelup, true);
		// The second quest check receives the creature from the response, so level-based
		// conditions are judged on the new skill state.
		GuideQuestManager.instance.CheckQuestClear(GuideQuestSubClearType.CheckSkillLevel, resData.creature, true);
	}
	//->>

	//-<< Rebirth
	private void PostProcessRebirthCreature(CreatureInfo creature, List<ItemInfo> item_list, List<DailyAchieve> daily_achieve_arr, bool is_daily_reset, List<PermanentAchieve> permanent_achieve_arr, List<AchievementEventInfo> activate_event_achieve, 
											List<AchievementEventInfo> activate_process_achieve, List<AchievementEventRewardInfo> reward_info, CreatrureLevelMaxInfo creature_level_max, LordInfo lord_info, bool isQuestDeferredResult = false)
	{
		// 환생 결과
		CreatureRebirthResult result = ItemTransfromResultContainer.instance.creatureRebirthResult;
		// Is shared by both rebirth handlers: it fills creatureRebirthResult, updates the lord,
		// creature and items, processes achievement lists, and raises events. lord_info and
		// creature_level_max may be null, as the instant path passes, and then no gold cost is
		// computed here and no lord event fires. isQuestDeferredResult is passed through to the
		// final guide quest check; the normal path passes true and the instant path leaves it
		// false.
		result.resultType = ResultType.Good;
		// SetPostBaseCreature runs before UpdateItem and SetCurrentBaseCreature after it, both
		// with the same postCreature reference. That order lets the result hold pre- and
		// post-rebirth values, and the later skill-open check reads result.pastGrade and
		// result.pastLevel from it.
		InventoryCreatureData postCreature = InventoryCreatureManager.instance.GetItem(creature.crs_idx);
		result.SetPostBaseCreature(postCreature);

		LordFlag gold = 0;
		if (null != lord_info)
		{
			// The cost is taken before UpdateServerData overwrites gold, so holding 5000 with 3800
			// left gives a cost of 1200. Swapping these two lines would make the cost 0.
			result.costGold = LordUserManager.instance.lordUser.gold - lord_info.gold;
			// UpdateServerData returns flags for what changed. gold stays 0 when lord_info is
			// null, which is what skips UpdateLordInfo further down.
			gold = LordUserManager.instance.UpdateServerData(lord_info);
		}

		// 골드 통계
		GameStatistics.instance.Gold("환생", (-result.costGold));

		// 몬스터 정보 업데이트
		InventoryCreatureManager.instance.UpdateItem(creature.crs_idx, creature);
		result.SetCurrentBaseCreature(postCreature);
		// The attack team member is rebuilt from the creature data that was just updated, so it
		// must come after UpdateItem.
		AttackTeamManager.instance.ReCreateMember(creature.crs_idx);

		if (null != item_list)
		{
			foreach (var iter in item_list)
			{
				InventoryItemManager.instance.UpdateItem(iter);
			}
		}

		// The level cap is applied to the creature named by creature_level_max.crs_idx. It is
		// skipped silently when that creature is not in the inventory.
		if (null != creature_level_max)
		{
			InventoryCreatureData iCreature = InventoryCreatureManager.instance.GetItem(creature_level_max.crs_idx);
			if (null != iCreature)
			{
				iCreature.SetMaxLevel(creature_level_max.level_max);
			}
		}

		// 업적정보 갱신
		bool isReceivedAchieve = false;
		if (null != daily_achieve_arr)
		{
			AchievementType achievementType;
			int achievementID;
			Achievement achievement;
			for (int i = 0; i < daily_achieve_arr.Count; ++i)
			{
				// A flagged entry is marked through SetAchievementToSubjected and its notification
				// is queued. isReceivedAchieve lets Notify run only once, after all lists have
				// been processed.
				if (true == daily_achieve_arr[i].daily_achieve)
				{
					SystemNotificationManager.instance.Enqueue(AchievementManager.instance.SetAchievementToSubjected(DataFunc.ConvertHexU32(daily_achieve_arr[i].acv_daily_code)));
					isReceivedAchieve = true;
				}

				if (null != daily_achieve_arr[i].acv_daily_code)
				{
					// The first character of the code, converted on its own, gives the achievement
					// type, and the whole code converted gives the ID, which together locate the
					// achievement.
					achievementType = (AchievementType)DataFunc.ConvertHexU32(daily_achieve_arr[i].acv_daily_code.Substring(0, 1));
					achievementID = DataFunc.ConvertHexU32(daily_achieve_arr[i].acv_daily_code);
					achievement = AchievementManager.instance.GetAchievement(achievementType, achievementID);

					if (null != achievement)
					{
						// The progress count is written for every entry with a code, whether or
						// not that entry was flagged above.
						achievement.UpdateSubjectedConditionCount(daily_achieve_arr[i].daily_count);
					}
				}
			}
		}

		// This only sets the reset flag. A false value leaves an earlier true in place.
		if (true == is_daily_reset)
		{
			AchievementManager.instance.isDailyAchieveReset = true;
		}

		if (null != permanent_achieve_arr)
		{
			for (int i = 0; i < permanent_achieve_arr.Count; ++i)
			{
				if (true == permanent_achieve_arr[i].permanent_achieve)
				{
					SystemNotificationManager.instance.Enqueue(AchievementManager.instance.SetAchievementToSubjected(DataFunc.ConvertHexU32(permanent_achieve_arr[i].acv_permanent_code)));
					isReceivedAchieve = true;
				}
			}
		}

		if (null != activate_event_achieve)
		{
			// The boolean separates the two lists: true for activated event achievements and false
			// for in-progress ones, both with the third argument false.
			AchievementEventManager.instance.UpdateAchievementEventList(activate_event_achieve, true, false);
		}

		if (null != activate_process_achieve)
		{
			AchievementEventManager.instance.UpdateAchievementEventList(activate_process_achieve, false, false);
		}

		if (null != reward_info)
		{
			AchievementEventManager.instance.UpdateAchievementEventRewardInfo(reward_info);
		}

		if (true == isReceivedAchieve)
		{
			SystemNotificationManager.instance.Notify();
		}

		// 환생 통계
		GameStatistics.instance.Rebirth(postCreature);

		// 골드 업데이트
		if (gold != 0)
		{
			EventGenerator.instance.UpdateLordInfo(gold, LordFlagParameter.None);
		}

		// The creature event uses the inventory instanceId of postCreature, not the crs_idx from
		// the response.
		EventGenerator.instance.UpdateInventoryCreature(CreatureInventoryEventType.Rebirth, postCreature.instanceId, true);

		// 몬스터인벤토리 갱신을 환생했을때만 갱신하면됨
		EventGenerator.instance.UpdateMonsterInventory(MonsterInventoryEventType.CreatureRebirth);

		// Only a creature that ends at grade 6 raises the rebirth max alarm, keyed by its dataId.
		if (postCreature.grade == 6)
		{
			EventGenerator.instance.UpdateRebirthMaxAlram(postCreature.dataId);
		}

		// 스킬해금 체크
		GameRule.NotifyOpenSkill(postCreature.instanceId, result.pastGrade, result.pastLevel, postCreature.grade, postCreature.level);

		// 환생 퀘스트 체크
		GuideQuestManager.instance.CheckQuestClear(GuideQuestSubClearType.OwnCharacter, creature, isQuestDeferredResult);
	}

	private void OnRebirthCreature(string postString, string responseString)
	{
		// The normal rebirth passes the level cap and lord info from the response and true for the
		// deferred quest flag.
		Packet_REBIRTH_CREATURE postData = UtilFunc.JsonDeserialize<Packet_REBIRTH_CREATURE>(postString);
		Result_REBIRTH_CREATURE resData = ParseRecievePacket<Result_REBIRTH_CREATURE>(postData, responseString);

		if (resData.ERROR != 0)
		{
			AlarmManager.instance.AlarmServerMessage(resData.CMD, resData, null);
			return;
		}

		// 결과 처리
		PostProcessRebirthCreature(resData.rebirth_creature, resData.item_list, resData.daily_achieve_arr, resData.is_daily_reset, resData.permanent_achieve_arr, resData.activate_event_achieve, resData.activate_process_achieve, resData.reward_info, resData.creature_level_max, resData.lord_info, true);
	}

	private void OnInstantlyRebirthCreature(string postString, string responseString)
	{
		// The instant rebirth reads its creature from the creature field and passes null for both
		// the level cap and the lord info. As a result no gold cost or lord event comes from this
		// path, and the quest flag stays false.
		Packet_REBIRTH_CREATURE_USE_ITEM postData = UtilFunc.JsonDeserialize<Packet_REBIRTH_CREATURE_USE_ITEM>(postString);
		Result_REBIRTH_CREATURE_USE_ITEM resData = ParseRecievePacket<Result_REBIRTH_CREATURE_USE_ITEM>(postData, responseString);

		if (resData.ERROR != 0)
		{
			AlarmManager.instance.AlarmServerMessage(resData.CMD, resData, null);
			return;
		}
		
		// 결과 처리
		PostProcessRebirthCreature(resData.creature, resData.item_list, resData.daily_achieve_arr, resData.is_daily_reset, resData.permanent_achieve_arr, resData.activate_event_achieve, resData.activate_process_achieve, resData.reward_info, null, null);
	}
	//->>

	//-<< Potential
	private static void OnPotentialRenovate(string postString, string responseString)
	{
			// Handles one potential renovation. It rebuilds creatureUpgradeResult with the slot's
			// before state and the single candidate from the server, updates currency and
			// achievements, and leaves the creature's stored potential unchanged. On error it also
			// raises PotentialFailUpgrade with index -1 before the alarm.
			Packet_GRADEUP_CREATURE postData = UtilFunc.JsonDeserialize<Packet_GRADEUP_CREATURE>(postString);
			Result_GRADEUP_CREATURE resData = ParseRecievePacket<Result_GRADEUP_CREATURE>(postData, responseString);

			if (resData.ERROR != 0)
			{
					EventGenerator.instance.UpdateInventoryCreature(CreatureInventoryEventType.PotentialFailUpgrade, -1, true);
					AlarmManager.instance.AlarmServerMessage(resData.CMD, resData, null);
					return;
			}

			// Creature Upgrade Result
			CreatureUpgradeResult result = ItemTransfromResultContainer.instance.creatureUpgradeResult;
			// The shared result is cleared first, so lists such as afterCombatPower start empty
			// and hold only this response's candidate.
			result.Clear();

			// 재화업데이트
			if (resData.lord_info.manastone >= 0)
			{
					// 마나스톤 통계
					GameStatistics.instance.Manastone("개조", (resData.lord_info.manastone - LordUserManager.instance.lordUser.manaStone));
			}

			// The manastone statistic above is taken before this overwrite, so holding 500 with
			// 450 returned logs -50. UpdateServerData's change flags then drive the lord event.
			LordFlag gold = LordUserManager.instance.UpdateServerData(resData.lord_info);
			EventGenerator.instance.UpdateLordInfo(gold, LordFlagParameter.None);

			// 업데이트
			int targetPotentialArrayIndex = resData.potential_info.pt_no - 1;
			// pt_no is a one-based slot number, so slot 3 reads potentials[2]. The creature is
			// looked up by origin_idx from the request, not from the response.
			InventoryCreatureData postCreature = InventoryCreatureManager.instance.GetItem(postData.origin_idx);

			// Creature Upgrade Result Before Data
			PotentialData beforePotential = new PotentialData();
			// The before state is copied into a fresh PotentialData rather than referenced from
			// the creature's array.
			beforePotential.DeepCopy(postCreature.potentials[targetPotentialArrayIndex]);
			result.SetBeforeBaseCreature(postCreature, beforePotential);
			int beforeCombatPower = GameRule.GetCombatPower(postCreature);
			int beforePotentialCombatPower = GameRule.GetCombatPowerOfPotential(beforePotential);
			result.beforeCombatPower = beforeCombatPower;

			// Creature Upgrade Result After Data
			PotentialData afterPotential = new PotentialData();
			afterPotential.CopyPotential(resData.potential_info);
			result.SetAfterBaseCreature(afterPotential);
			int afterPotentialCombatPower = GameRule.GetCombatPowerOfPotential(afterPotential);
			// The after power is estimated by swapping the slot's contribution: a total of 10000,
			// an old slot worth 800 and a new one worth 1100 give 10300.
			int afterCombatPower = beforeCombatPower - beforePotentialCombatPower + afterPotentialCombatPower;
			result.afterCombatPower.Add(afterCombatPower);

			// Only one candidate was added, so the grade of afterPotentials[0] decides the result
			// type.
			result.resultType = (PotentialGrade)result.afterPotentials[0].grade;

			// 업적정보 갱신
			bool isReceivedAchieve = false;
			// This response carries one daily flag and code, unlike the daily list used by the
			// ten-candidate handler.
			if (true == resData.daily_achieve)
			{
					SystemNotificationManager.instance.Enqueue(AchievementManager.instance.SetAchievementToSubjected(DataFunc.ConvertHexU32(resData.daily_achieve_code)));
					isReceivedAchieve = true;
			}

			if (null != resData.permanent_achieve_arr)
			{
					for (int i = 0; i < resData.permanent_achieve_arr.Count; ++i)
					{
							if (true == resData.permanent_achieve_arr[i].permanent_achieve)
							{
									SystemNotificationManager.instance.Enqueue(AchievementManager.instance.SetAchievementToSubjected(DataFunc.ConvertHexU32(resData.permanent_achieve_arr[i].acv_permanent_code)));
									isReceivedAchieve = true;
							}
					}
			}

			if (null != resData.activate_event_achieve)
			{
					AchievementEventManager.instance.UpdateAchievementEventList(resData.activate_event_achieve, true, false);
			}

			if (null != resData.activate_process_achieve)
			{
					AchievementEventManager.instance.UpdateAchievementEventList(resData.activate_process_achieve, false, false);
			}

			if (null != resData.reward_info)
			{
					AchievementEventManager.instance.UpdateAchievementEventRewardInfo(resData.reward_info);
			}

			if (true == isReceivedAchieve)
			{
					SystemNotificationManager.instance.Notify();
			}

			// 몬스터 인벤토리 갱신
			EventGenerator.instance.UpdateInventoryCreature(CreatureInventoryEventType.PotentialUpgrade, postData.origin_idx, true);

			// Guide Quest
			GuideQuestManager.instance.CheckQuestClear(GuideQuestSubClearType.ChangePotential, true);
	}

	private static void OnPotential10Renovate(string postString, string responseString)
	{
		// Handles a ten-candidate renovation. It follows the same flow as the single one, but
		// builds ten candidates and takes the result type from the strongest. When is_update is
		// false it raises only a failure event, with no alarm and no state change.
		Packet_GRADEUP_MULTI_CREATURE postData = UtilFunc.JsonDeserialize<Packet_GRADEUP_MULTI_CREATURE>(postString);
		Result_GRADEUP_MULTI_CREATURE resData = ParseRecievePacket<Result_GRADEUP_MULTI_CREATURE>(postData, responseString);

		if (resData.ERROR != 0)
		{
			EventGenerator.instance.UpdateInventoryCreature(CreatureInventoryEventType.PotentialFailUpgrade, -1, true);
			AlarmManager.instance.AlarmServerMessage(resData.CMD, resData, null);
			return;
		}

		if (false == resData.potential_info.is_update)
		{
			EventGenerator.instance.UpdateInventoryCreature(CreatureInventoryEventType.PotentialFailUpgrade, -1, true);
			return;
		}

		// Creature Upgrade Result
		CreatureUpgradeResult result = ItemTransfromResultContainer.instance.creatureUpgradeResult;
		result.Clear();
		// The server's idx for this candidate batch is kept in the result, presumably for the
		// later select request.
		result.potentialMulitiID = resData.potential_info.idx;

		// 재화업데이트
		if (resData.lord_info.manastone >= 0)
		{
			// 마나스톤 통계
			GameStatistics.instance.Manastone("개조", (resData.lord_info.manastone - LordUserManager.instance.lordUser.manaStone));
		}

		LordFlag gold = LordUserManager.instance.UpdateServerData(resData.lord_info);
		EventGenerator.instance.UpdateLordInfo(gold, LordFlagParameter.None);

		// 업데이트
		int targetPotentialArrayIndex = resData.potential_info.pt_no - 1;
		InventoryCreatureData postCreature = InventoryCreatureManager.instance.GetItem(postData.origin_idx);

		// Creature Upgrade Result Before Data
		PotentialData beforePotential = new PotentialData();
		beforePotential.DeepCopy(postCreature.potentials[targetPotentialArrayIndex]);
		result.SetBeforeBaseCreature(postCreature, beforePotential);
		int beforeCombatPower = GameRule.GetCombatPower(postCreature);
		int beforePotentialCombatPower = GameRule.GetCombatPowerOfPotential(beforePotential);
		result.beforeCombatPower = beforeCombatPower;

		// Creature Upgrade Result After Data
		PotentialData afterPotential = new PotentialData();
		// The same afterPotential object is refilled with candidate i on each pass and handed to
		// SetAfterBaseCreature every time. afterCombatPower gains one entry per pass, ending with
		// ten.
		for (int i = 0; i < 10; ++i)
		{
			afterPotential.CopyPotential(resData.potential_info, i);
			result.SetAfterBaseCreature(afterPotential);
			int afterPotentialCombatPower = GameRule.GetCombatPowerOfPotential(afterPotential);
			int afterCombatPower = beforeCombatPower - beforePotentialCombatPower + afterPotentialCombatPower;
			result.afterCombatPower.Add(afterCombatPower);
		}

		// The result type is the grade of the candidate at GetHigherPowerIndex, not of the first
		// candidate.
		int maxPowerIndex = result.GetHigherPowerIndex();
		result.resultType = (PotentialGrade)result.afterPotentials[maxPowerIndex].grade;

		// 업적정보 갱신
		bool isReceivedAchieve = false;
		if (null != resData.daily_achieve_arr)
		{
			for (int i = 0; i < resData.daily_achieve_arr.Count; ++i)
			{
				if (true == resData.daily_achieve_arr[i].daily_achieve)
				{
					SystemNotificationManager.instance.Enqueue(AchievementManager.instance.SetAchievementToSubjected(DataFunc.ConvertHexU32(resData.daily_achieve_arr[i].acv_daily_code)));
					isReceivedAchieve = true;
				}
			}
		}

		if (true == resData.is_daily_reset)
		{
			AchievementManager.instance.isDailyAchieveReset = true;
		}


		if (null != resData.permanent_achieve_arr)
		{
			for (int i = 0; i < resData.permanent_achieve_arr.Count; ++i)
			{
				if (true == resData.permanent_achieve_arr[i].permanent_achieve)
				{
					SystemNotificationManager.instance.Enqueue(AchievementManager.instance.SetAchievementToSubjected(DataFunc.ConvertHexU32(resData.permanent_achieve_arr[i].acv_permanent_code)));
					isReceivedAchieve = true;
				}
			}
		}

		if (null != resData.activate_event_achieve)
		{
			AchievementEventManager.instance.UpdateAchievementEventList(resData.activate_event_achieve, true, false);
		}

		if (null != resData.activate_process_achieve)
		{
			AchievementEventManager.instance.UpdateAchievementEventList(resData.activate_process_achieve, false, false);
		}

		if (null != resData.reward_info)
		{
			AchievementEventManager.instance.UpdateAchievementEventRewardInfo(resData.reward_info);
		}

		if (true == isReceivedAchieve)
		{
			SystemNotificationManager.instance.Notify();
		}

		// 몬스터 인벤토리 갱신
		EventGenerator.instance.UpdateInventoryCreature(CreatureInventoryEventType.PotentialUpgrade, postData.origin_idx, true);

		// Guide Quest
		GuideQuestManager.instance.CheckQuestClear(GuideQuestSubClearType.ChangePotential, true);
	}

	private static void OnUnlockPotential(string postString, string responseString)
	{
		// Unlocks a potential slot. A left_manastone below 0 skips the currency write and the lord
		// event, while the slot update and the inventory event still run.
		Packet_UNLOCK_POTENTIAL postData = UtilFunc.JsonDeserialize<Packet_UNLOCK_POTENTIAL>(postString);
		Result_UNLOCK_POTENTIAL resData = ParseRecievePacket<Result_UNLOCK_POTENTIAL>(postData, responseString);

		if (resData.ERROR != 0)
		{
			AlarmManager.instance.AlarmServerMessage(resData.CMD, resData, null);
			return;
		}

		// Lord Info
		if (resData.left_manastone >= 0)
		{
			// 마나스톤 통계
			GameStatistics.instance.Manastone("잠재력 슬롯 해금", (resData.left_manastone - LordUserManager.instance.lordUser.manaStone));

			// 마나스톤 업데이트 패킷
			LordUserManager.instance.lordUser.manaStone = resData.left_manastone;
			// The manastone field is set directly here, so only the ManaStone flag is raised, not
			// the flags returned by UpdateServerData.
			EventGenerator.instance.UpdateLordInfo(LordFlag.ManaStone);
		}

		// Update Potential
		InventoryCreatureData creature = InventoryCreatureManager.instance.GetItem(postData.origin_idx);
		// The potential is written into the creature found by the request's origin_idx. The event
		// then carries the potential's idx rather than the creature's instanceId.
		creature.UpdatePotential(resData.potential);

		// 몬스터 인벤토리 갱신
		EventGenerator.instance.UpdateInventoryCreature(CreatureInventoryEventType.UnlockPotential, resData.potential.idx, true);
	}

	private static void OnUpgradePotentialSlot(string postString, string responseString)
	{
		// Upgrades a potential slot, then records statistics. It shows a success message only when
		// the resulting pt_level is 1 or less.
		Packet_UPGRADE_POTENTIAL_SLOT postData = UtilFunc.JsonDeserialize<Packet_UPGRADE_POTENTIAL_SLOT>(postString);
		Result_UPGRADE_POTENTIAL_SLOT resData = ParseRecievePacket<Result_UPGRADE_POTENTIAL_SLOT>(postData, responseString);

		if (resData.ERROR != 0)
		{
			AlarmManager.instance.AlarmServerMessage(resData.CMD, resData, null);
			return;
		}

		// Lord Info
		if (resData.left_manastone >= 0)
		{
			// 마나스톤 통계
			GameStatistics.instance.Manastone("잠재력 슬롯 강화", (resData.left_manastone - LordUserManager.instance.lordUser.manaStone));

			// 마나스톤 업데이트 패킷
			LordUserManager.instance.lordUser.manaStone = resData.left_manastone;
			EventGenerator.instance.UpdateLordInfo(LordFlag.ManaStone);
		}

		// Update Potential
		InventoryCreatureData creature = InventoryCreatureManager.instance.GetItem(postData.origin_idx);
		creature.UpdatePotential(resData.potential);

		// 몬스터 인벤토리 갱신
		EventGenerator.instance.UpdateInventoryCreature(CreatureInventoryEventType.UpgradePotentialSlot, creature.instanceId, true);

		// 잠재력 등급 업 통계
		GameStatistics.instance.PotentialLevelUpSlot(resData.potential.pt_phase, resData.potential.pt_no);

		// Levels above 1 return here, after the inventory event and statistics but before any
		// client message.
		if (resData.potential.pt_level > 1)
		{
			return;
		}

		// AlarmManager
		string slotMessage = string.Empty;
		// pt_no 1 through 5 each choose their own format string. Any other value leaves
		// slotMessage empty, yet the newline and the max-upgrade text are still appended and
		// shown.
		switch (resData.potential.pt_no)
		{
		// Each format receives the creature name and pt_phase as its two arguments.
		case 1: slotMessage = string.Format(StringTableManager.GetString(ClientMessage.SuccessUpgradePotentialSlot1), creature.name, resData.potential.pt_phase); break;
		case 2: slotMessage = string.Format(StringTableManager.GetString(ClientMessage.SuccessUpgradePotentialSlot2), creature.name, resData.potential.pt_phase); break;
		case 3: slotMessage = string.Format(StringTableManager.GetString(ClientMessage.SuccessUpgradePotentialSlot3), creature.name, resData.potential.pt_phase); break;
		case 4: slotMessage = string.Format(StringTableManager.GetString(ClientMessage.SuccessUpgradePotentialSlot4), creature.name, resData.potential.pt_phase); break;
		case 5: slotMessage = string.Format(StringTableManager.GetString(ClientMessage.SuccessUpgradePotentialSlot5), creature.name, resData.potential.pt_phase); break;
		}

		slotMessage += "\n";
		slotMessage += StringTableManager.GetString(ClientMessage.SuccessMaxUpgradePotentialSlot);
		AlarmManager.instance.AlarmClientMessage(slotMessage);
	}

	private void OnRollbackGradeUpCreature(string postString, string responseString)
	{
		// Rolls back a renovation by writing the server's potential into the creature from the
		// request's crs_idx. It raises the rollback event with -1 and logs statistics from the
		// before and after data left in the shared result.
		Packet_ROLLBACK_GRADEUP_CREATURE postData = UtilFunc.JsonDeserialize<Packet_ROLLBACK_GRADEUP_CREATURE>(postString);
		Result_ROLLBACK_GRADEUP_CREATURE resData = ParseRecievePacket<Result_ROLLBACK_GRADEUP_CREATURE>(postData, responseString);

		if (resData.ERROR != 0)
		{
			EventGenerator.instance.UpdateInventoryCreature(CreatureInventoryEventType.PotentialFailUpgrade, -1, true);
			AlarmManager.instance.AlarmServerMessage(resData.CMD, resData, null);
			return;
		}

		InventoryCreatureData creatureData = InventoryCreatureManager.instance.GetItem(postData.crs_idx);
		creatureData.UpdatePotential(resData.potential);

		// 몬스터 인벤토리 갱신
		EventGenerator.instance.UpdateInventoryCreature(CreatureInventoryEventType.PotentialUpgradeRollback, -1, true);

		// 몬스터 개조 통계
		var upgradeResult = ItemTransfromResultContainer.instance.creatureUpgradeResult;
		GameStatistics.instance.CreatureUpgrade(creatureData, upgradeResult.beforePotential, upgradeResult.afterPotentials);
	}

	/// <summary>
	/// Applies the chosen single candidate by writing the server's potential_info into the
	/// creature. Statistics read the shared result, which still holds the before and after data
	/// from the renovation.
	/// </summary>
	private void OnSelectPotentailGradeUpCreature(string postString, string responseString)
	{
		Packet_SELECT_GRADEUP_CREATURE postData = UtilFunc.JsonDeserialize<Packet_SELECT_GRADEUP_CREATURE>(postString);
		Result_SELECT_GRADEUP_CREATURE resData = ParseRecievePacket<Result_SELECT_GRADEUP_CREATURE>(postData, responseString);

		if (resData.ERROR != 0)
		{
			EventGenerator.instance.UpdateInventoryCreature(CreatureInventoryEventType.PotentialFailUpgrade, -1, true);
			AlarmManager.instance.AlarmServerMessage(resData.CMD, resData, null);
			return;
		}

		InventoryCreatureData creatureData = InventoryCreatureManager.instance.GetItem(postData.crs_idx);
		creatureData.UpdatePotential(resData.potential_info);

		// 몬스터 인벤토리 갱신
		EventGenerator.instance.UpdateInventoryCreature(CreatureInventoryEventType.PotentialUpgradeSelect, postData.crs_idx, true);

		// 몬스터 개조 통계
		var upgradeResult = ItemTransfromResultContainer.instance.creatureUpgradeResult;
		GameStatistics.instance.CreatureUpgrade(creatureData, upgradeResult.beforePotential, upgradeResult.afterPotentials);
	}

	/// <summary>
	/// Applies a chosen candidate from a ten-candidate batch. An invalid idx is treated as a
	/// rollback: the rollback event is raised and nothing is written.
	/// </summary>
	private void OnSelectPotentailGradeUp10Creature(string postString, string responseString)
	{
		Packet_SELECT_GRADEUP_MULTI_CREATURE postData = UtilFunc.JsonDeserialize<Packet_SELECT_GRADEUP_MULTI_CREATURE>(postString);
		Result_SELECT_GRADEUP_MULTI_CREATURE resData = ParseRecievePacket<Result_SELECT_GRADEUP_MULTI_CREATURE>(postData, responseString);

		if (resData.ERROR != 0)
		{
			EventGenerator.instance.UpdateInventoryCreature(CreatureInventoryEventType.PotentialFailUpgrade, -1, true);
			AlarmManager.instance.AlarmServerMessage(resData.CMD, resData, null);
			return;
		}

		if (true == Global.IsInvalidValue(resData.potential_info.idx))
		{
			EventGenerator.instance.UpdateInventoryCreature(CreatureInventoryEventType.PotentialUpgradeRollback, -1, true);
			return;
		}

		InventoryCreatureData creatureData = InventoryCreatureManager.instance.GetItem(postData.crs_idx);
		creatureData.UpdatePotential(resData.potential_info);

		// 몬스터 개조 통계
		var upgradeResult = ItemTransfromResultContainer.instance.creatureUpgradeResult;
		// Here statistics run before the inventory event, the reverse of the single-select
		// handler.
		GameStatistics.instance.CreatureUpgrade(creatureData, upgradeResult.beforePotential, upgradeResult.afterPotentials);

		// 몬스터 인벤토리 갱신
		EventGenerator.instance.UpdateInventoryCreature(CreatureInventoryEventType.PotentialUpgradeSelect, postData.crs_idx, true);
	}

	/// <summary>
	/// Rebuilds creatureUpgradeResult from a ten-candidate batch the server still holds, so it can
	/// be offered again. It raises RestoreNonExist on an error, a null potential_info or is_update
	/// false, and RestoreExist once the result is filled. No currency or achievements are touched
	/// here.
	/// </summary>
	private void OnGetPotentialMultiListForRestore(string postString, string responseString)
	{
		Packet_GET_GRADEUP_MULTI_CREATURE postData = UtilFunc.JsonDeserialize<Packet_GET_GRADEUP_MULTI_CREATURE>(postString);
		Result_GET_GRADEUP_MULTI_CREATURE resData = ParseRecievePacket<Result_GET_GRADEUP_MULTI_CREATURE>(postData, responseString);

		if (resData.ERROR != 0)
		{
			EventGenerator.instance.UpdatePotentialRestore(PotentialRestoreResultType.RestoreNonExist);
			AlarmManager.instance.AlarmServerMessage(resData.CMD, resData, null);	
			return;
		}

		if (null == resData.potential_info || false == resData.potential_info.is_update)
		{
			EventGenerator.instance.UpdatePotentialRestore(PotentialRestoreResultType.RestoreNonExist);
			return;
		}

		CreatureUpgradeResult result = ItemTransfromResultContainer.instance.creatureUpgradeResult;
		result.Clear();
		result.potentialMulitiID = resData.potential_info.idx;

		int targetPotentialArrayIndex = resData.potential_info.pt_no - 1;
		// Unlike renovation, the creature comes from the response's crs_idx, because the request
		// does not name one.
		InventoryCreatureData creature = InventoryCreatureManager.instance.GetItem(resData.potential_info.crs_idx);

		// Creature Upgrade Result Before Data
		PotentialData beforePotential = new PotentialData();
		beforePotential.DeepCopy(creature.potentials[targetPotentialArrayIndex]);
		result.SetBeforeBaseCreature(creature, beforePotential);
		int beforeCombatPower = GameRule.GetCombatPower(creature);
		int beforePotentialCombatPower = GameRule.GetCombatPowerOfPotential(beforePotential);
		result.beforeCombatPower = beforeCombatPower;

		// Creature Upgrade Result After Data
		PotentialData afterPotential = new PotentialData();
		// These are the same ten-candidate steps as the ten-candidate renovation, with one
		// afterPotential object reused and ten power entries added.
		for (int i = 0; i < 10; ++i)
		{
			afterPotential.CopyPotential(resData.potential_info, i);
			result.SetAfterBaseCreature(afterPotential);
			int afterPotentialCombatPower = GameRule.GetCombatPowerOfPotential(afterPotential);
			int afterCombatPower = beforeCombatPower - beforePotentialCombatPower + afterPotentialCombatPower;
			result.afterCombatPower.Add(afterCombatPower);
		}

		int maxPowerIndex = result.GetHigherPowerIndex();
		result.resultType = (PotentialGrade)result.afterPotentials[maxPowerIndex].grade;

		EventGenerator.instance.UpdatePotentialRestore(PotentialRestoreResultType.RestoreExist);
	}
	//->>

	//-<< CreatureLevelUp
	private static void OnSumExpCreature(string postString, string responseString)
	{
		// Handles experience composition: it charges gold, removes the material monsters, updates
		// the creature when the composition succeeded, and raises the follow-up events.
		Packet_SUMEXP_CREATURE postData = UtilFunc.JsonDeserialize<Packet_SUMEXP_CREATURE>(postString);
		Result_SUMEXP_CREATURE resData = ParseRecievePacket<Result_SUMEXP_CREATURE>(postData, responseString);

		if (resData.ERROR != 0)
		{
			AlarmManager.instance.AlarmServerMessage(resData.CMD, resData, null);
			return;
		}

		CreatureEXPResult result = ItemTransfromResultContainer.instance.creatureEXPResult;
		// Cost is the sum of both stored gold kinds minus the sum of both gold kinds left; for example
		// 10000 plus 0 stored, 7000 plus 1500 left gives a cost of 1500.
		result.costGold = (LordUserManager.instance.lordUser.gold + LordUserManager.instance.lordUser.cashGold) - (resData.left_gold + resData.left_cash_gold);
		// Both gold fields are overwritten only after costGold is computed from the old totals.
		LordUserManager.instance.lordUser.gold = resData.left_gold;
		LordUserManager.instance.lordUser.cashGold = resData.left_cash_gold;

		// 골드 통계
		GameStatistics.instance.Gold("경험치 합성", (-result.costGold));

		// 재료가 된 몬스터 인벤토리에서 제거
		if (null != postData)
		{
			// Every requested material is recorded in the result. Only monsters that RemoveItem
			// actually returns go into the removal statistics, so ids missing from the inventory
			// are skipped there.
			List<InventoryMonsterData> removeList = new List<InventoryMonsterData>();
			foreach (var iter in postData.stuff_idx_list)
			{
				result.AddMaterialCreature(iter);
				InventoryMonsterData removeMonster = InventoryMonsterManager.instance.RemoveItem(iter);
				if (null != removeMonster)
				{
					removeList.Add(removeMonster);
				}
			}

			// 몬스터 사라짐 통계
			GameStatistics.instance.RemoveMonster("합성 재료", removeList);
		}

		// 몬스터 업데이트 & 레벨업 처리
		InventoryCreatureData posCreature = InventoryCreatureManager.instance.GetItem(resData.creature.crs_idx);
		// The pre-composition state is captured before UpdateItem, and SetCurrentBaseCreature
		// after it reads the same reference.
		result.SetPostBaseCreature(posCreature);
		// s_result values 0, 1 and 2 map to Good, Great and Perpect. Any other value leaves
		// resultType as the shared object last held it.
		switch (resData.s_result)
		{
		case 0: result.resultType = ResultType.Good; break;
		case 1: result.resultType = ResultType.Great; break;
		case 2: result.resultType = ResultType.Perpect; break;
		}

		// An s_result of -1 skips both the level-up event and the creature update, so the current
		// state equals the pre-composition state. The event runs before UpdateItem so
		// posCreature.level is still the old level beside the new crs_level.
		if (resData.s_result != -1)
		{
			//Quest: 합성창에서 합성성공 체크
			EventGenerator.instance.UpdateCreatureLevelUP(posCreature.dataId, posCreature.level, resData.creature.crs_level, posCreature.grade);

			InventoryCreatureManager.instance.UpdateItem(resData.creature.crs_idx, resData.creature);
		}

		// 골드 업데이트
		EventGenerator.instance.UpdateLordInfo(LordFlag.Gold, LordFlagParameter.None);
		// This comes after the optional UpdateItem, so the result's current state reflects the new
		// level when the composition succeeded.
		result.SetCurrentBaseCreature(posCreature);

		// 업적정보 갱신
		bool isReceivedAchieve = false;
		if (null != resData.permanent_achieve_arr)
		{
			for (int i = 0; i < resData.permanent_achieve_arr.Count; ++i)
			{
				if (true == resData.permanent_achieve_arr[i].permanent_achieve)
				{
					SystemNotificationManager.instance.Enqueue(AchievementManager.instance.SetAchievementToSubjected(DataFunc.ConvertHexU32(resData.permanent_achieve_arr[i].acv_permanent_code)));
					isReceivedAchieve = true;
				}
			}
		}

		if (null != resData.activate_event_achieve)
		{
			AchievementEventManager.instance.UpdateAchievementEventList(resData.activate_event_achieve, true, false);
		}

		if (null != resData.activate_process_achieve)
		{
			AchievementEventManager.instance.UpdateAchievementEventList(resData.activate_process_achieve, false, false);
		}

		if (null != resData.reward_info)
		{
			AchievementEventManager.instance.UpdateAchievementEventRewardInfo(resData.reward_info);
		}

		if (true == isReceivedAchieve)
		{
			SystemNotificationManager.instance.Notify();
		}

		// 경험치 합성 통계
		GameStatistics.instance.EXPCompose(posCreature);

		// After this event and the monster inventory refresh, NotifyOpenSkill passes the
		// creature's grade as both old and new grade. Only result.pastLevel against
		// result.currentLevel can differ, since composition changes level and not grade.
		EventGenerator.instance.UpdateInventoryCreature(CreatureInventoryEventType.ComposeEXP, posCreature.instanceId, true);

		//몬스터인벤토리 UI 갱신 
		EventGenerator.instance.UpdateMonsterInventory(MonsterInventoryEventType.CreatureLevelUP);

		//스킬해금체크
		GameRule.NotifyOpenSkill(posCreature.instanceId, posCreature.grade, result.pastLevel, posCreature.grade, result.currentLevel);

		// 가이드 퀘스트
		GuideQuestManager.instance.CheckQuestClear(GuideQuestSubClearType.OwnCharacter, resData.creature, true);
	}
	//->>
}
