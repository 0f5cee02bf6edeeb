/*
 * Handles the server's answers for guild raid key checks, guild raid mercenary setup, and world
 * boss raid and flying ship requests. Each handler rebuilds the sent request from postString and
 * parses responseString against it with ParseRecievePacket. Most handlers return early when ERROR
 * is not NoError, reporting through AlarmManager or
 * WorldBossRaidManager.HandlingWorldBossErrorCode. On success they push the payload into singleton
 * managers such as GuildRaidManager, WorldBossRaidManager, LordUserManager and
 * InventoryItemManager, then raise an EventGenerator event so listeners refresh. The world boss
 * game result is split in two: OnGameResultWorldBossRaid keeps the raw strings in
 * dungeonPostString and dungeonResponseString, and ExcuteWorldBossRaidGameResult parses them again
 * to grant rewards, either at once or in a later call.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Text;
using Ionic.Zlib;

public partial class NetworkManager : MonoBehaviour 
{
	/// <summary>
	/// 성공했을 때
	/// </summary>
	/// 
	private void OnCheckGuildRaidKey(string postString, string responseString)
	{
		// The request is rebuilt from postString so ParseRecievePacket can pair the response with
		// what was sent; every handler below opens with this same pair of calls.
		Packet_REQ_GUILD_RAID_CHECK_DUNGEONK_KEY sendPacket = UtilFunc.JsonDeserialize<Packet_REQ_GUILD_RAID_CHECK_DUNGEONK_KEY>(postString);
		Result_REQ_GUILD_RAID_CHECK_DUNGEONK_KEY resultPacket = ParseRecievePacket<Result_REQ_GUILD_RAID_CHECK_DUNGEONK_KEY>(sendPacket, responseString);	// 통신 데이타 조절
		
		// On failure the snapshot is destroyed and the alarm shown, and the method returns before
		// RestoreGameStage, so the stage is restored only on success.
		if (resultPacket.ERROR != ErrorCodes.NoError)
		{
			GameSnapShotSystem.instance.DestroySnapShot();
			AlarmManager.instance.AlarmServerMessage(resultPacket.CMD, resultPacket);
			return;
		}
		
		// A null rank_list skips the ranking merge entirely, but the stage is still restored
		// below.
		if (resultPacket.rank_list != null)
		{
			foreach(GuildRaidMemberRankingList info in resultPacket.rank_list)
			{
				// Each received rank is raised by one before it is stored, so a rank of 0 in the
				// packet becomes 1; the packet entry itself is changed and then handed to Update
				// or to the new info object.
				info.rank = info.rank + 1;
				// A member that GetGuildMemberRankInfo returns for this friend_idx is updated in
				// place; otherwise a new entry is built from the packet entry and added.
				GuildRaidGuildMemberRankInfo rankInfo = GuildRaidRankManager.instance.GetGuildMemberRankInfo(info.friend_idx);
				if (rankInfo != null)
				{
					rankInfo.Update(info);
				}
				else
				{
					GuildRaidRankManager.instance.AddGuildMemberRankInfo(new GuildRaidGuildMemberRankInfo(info));
				}
			}
			
			// Sorting runs once, after the whole list has been merged, rather than once per entry.
			GuildRaidRankManager.instance.SortAndSCRMemberRank();			
		}
		
		GameApp.instance.RestoreGameStage();
	}
	
	/// <summary>
	/// 길드 레이드 용병 설정
	/// </summary>
	/// 
	private void OnSetGuildRaidMercenary(string postString, string responseString)
	{
		Packet_SET_HIRED_GUILD sendPacket = UtilFunc.JsonDeserialize<Packet_SET_HIRED_GUILD>(postString);
		Result_SET_HIRED_GUILD resultPacket = ParseRecievePacket<Result_SET_HIRED_GUILD>(sendPacket, responseString);	// 통신 데이타 조절
		
		if (resultPacket.ERROR != ErrorCodes.NoError)
		{
			AlarmManager.instance.AlarmServerMessage(resultPacket.CMD, resultPacket);
			return;
		}
		
		// The stored lost-equipment record is deleted from ES2 only after the server accepts the
		// change; on an error it stays.
		ES2.Delete(Global.tagGuildRaidMercenaryLostEquipment);
		
		if (resultPacket.guild_hired_soldier_info != null)
		{
			// The whole mercenary set is replaced: the old saved decks are cleared first, so if
			// the server sends no decks the collection stays empty instead of keeping the previous
			// data.
			GuildRaidManager.instance.SetGuildRaidMercenaryInfo(resultPacket.guild_hired_soldier_info);
			GuildRaidManager.instance.savedEquipmentDatas.Clear();
			if (resultPacket.guild_hired_soldier_decks != null)
			{
				// Assignment swaps in the server's collection object, so later changes to
				// savedEquipmentDatas act on the received decks.
				GuildRaidManager.instance.savedEquipmentDatas = resultPacket.guild_hired_soldier_decks;
			}
			GuildRaidManager.instance.UpdateGuildRaidMercenary();		
			// The three mercenary handlers pass different values here: 2 for this full set, 1 for
			// the per-day set and 0 for the load.
			EventGenerator.instance.UpdateSetGuildRaidMercenaryEvent(2);
			EventGenerator.instance.UpdateGetGuildRaidMercenary();
		}
	}
	
	/// <summary>
	/// 길드 레이드 요일별 용병 설정
	/// </summary>
	/// 
	private void OnSetGuildRaidMercenaryAtDay(string postString, string responseString)
	{
		Packet_SET_HIRED_GUILD_DECK sendPacket = UtilFunc.JsonDeserialize<Packet_SET_HIRED_GUILD_DECK>(postString);
		Result_SET_HIRED_GUILD_DECK resultPacket = ParseRecievePacket<Result_SET_HIRED_GUILD_DECK>(sendPacket, responseString);	// 통신 데이타 조절
		
		if (resultPacket.ERROR != ErrorCodes.NoError)
		{
			AlarmManager.instance.AlarmServerMessage(resultPacket.CMD, resultPacket);
			return;
		}
		
		ES2.Delete(Global.tagGuildRaidMercenaryLostEquipment);
		
		// Only the day named by day_of_week changes; the other days keep their mercenary and
		// equipment.
		GuildRaidManager.instance.guildRaidMercenaryInfo.SetGuildRaidMercenaryIDAtDay(resultPacket.day_of_week, resultPacket.crs_idx);
		// The slot for that day is first reset to an empty list, so a response without
		// guild_hired_soldier_deck leaves the day with no equipment rather than its previous deck;
		// day_of_week is cast to int to index savedEquipmentDatas.
		GuildRaidManager.instance.savedEquipmentDatas[(int)resultPacket.day_of_week] = new List<HiredSoldierEquip>();
		if (resultPacket.guild_hired_soldier_deck != null)
		{
			GuildRaidManager.instance.savedEquipmentDatas[(int)resultPacket.day_of_week] = resultPacket.guild_hired_soldier_deck;
		}
		GuildRaidManager.instance.UpdateGuildRaidMercenary();		
		EventGenerator.instance.UpdateSetGuildRaidMercenaryEvent(1);
		EventGenerator.instance.UpdateGetGuildRaidMercenary();
	}
	
	/// <summary>
	///  용병 설정 불러오기
	/// </summary>
	private void OnGetGuildRaidMercenary(string postString, string responseString)
	{
		Packet_GET_HIRED_GUILD_DECK sendPacket = UtilFunc.JsonDeserialize<Packet_GET_HIRED_GUILD_DECK>(postString);
		Result_GET_HIRED_GUILD_DECK resultPacket = ParseRecievePacket<Result_GET_HIRED_GUILD_DECK>(sendPacket, responseString);	// 통신 데이타 조절
		
		if (resultPacket.ERROR != ErrorCodes.NoError)
		{
			AlarmManager.instance.AlarmServerMessage(resultPacket.CMD, resultPacket);
			return;
		}

		// Loading follows the same replace-all order as the full set: info first, then the cleared
		// decks, then the server decks if any, and UpdateGuildRaidMercenary last so it sees the
		// new data.
		GuildRaidManager.instance.SetGuildRaidMercenaryInfo(resultPacket.guild_hired_soldier_info);
		GuildRaidManager.instance.savedEquipmentDatas.Clear();
		if (resultPacket.guild_hired_soldier_decks != null)
		{
			GuildRaidManager.instance.savedEquipmentDatas = resultPacket.guild_hired_soldier_decks;
		}
		GuildRaidManager.instance.UpdateGuildRaidMercenary();		
		EventGenerator.instance.UpdateSetGuildRaidMercenaryEvent(0);
		EventGenerator.instance.UpdateGetGuildRaidMercenary();
	}	
	
	/// <summary>
	/// 월드보스 레이드
	/// </summary>
	private void OnGetWorldBossRaidTeam(string postString, string responseString)
	{
		Packet_WORLDBOSS_GET_ATTACK_TEAM sendPacket = UtilFunc.JsonDeserialize<Packet_WORLDBOSS_GET_ATTACK_TEAM>(postString);
		Result_WORLDBOSS_GET_ATTACK_TEAM resultPacket = ParseRecievePacket<Result_WORLDBOSS_GET_ATTACK_TEAM>(sendPacket, responseString);
		
		if (resultPacket.ERROR != ErrorCodes.NoError)
		{
			AlarmManager.instance.AlarmServerMessage(resultPacket.CMD, resultPacket);
			// ProcessLogin runs on both the error and the success path, so the
			// networkContentHelper sequence goes on even when the team can't be loaded.
			networkContentHelper.ProcessLogin();
			return;
		}
		
		if (resultPacket.worldboss_attack_team != null)
		{
			// A null team leaves myTeam as it was, but the get-team event is still raised.
			WorldBossRaidManager.instance.myTeam.SetMembers(resultPacket.worldboss_attack_team);
		}
		EventGenerator.instance.UpdateWorldBossRaid(WorldBossEvent.WorldBossGetTeamEvent);
		
		networkContentHelper.ProcessLogin();
	}
	
	private void OnSetWorldBossRaidTeam(string postString, string responseString)
	{
		Packet_WORLDBOSS_SET_ATTACK_TEAM sendPacket = UtilFunc.JsonDeserialize<Packet_WORLDBOSS_SET_ATTACK_TEAM>(postString);
		ResultPacket resultPacket = ParseRecievePacket<ResultPacket>(sendPacket, responseString);
		
		if (resultPacket.ERROR != ErrorCodes.NoError)
		{
			// Failures go through HandlingWorldBossErrorCode with the failed event, so listeners
			// hear of both outcomes.
			WorldBossRaidManager.instance.HandlingWorldBossErrorCode(resultPacket, WorldBossEvent.WorldBossSetTeamFailedEvent);
			return;
		}
		
		// The team is taken from sendPacket, because the plain ResultPacket carries only the error
		// code and no team data.
		WorldBossRaidManager.instance.myTeam.SetMembers(sendPacket.worldboss_attack_team);
		EventGenerator.instance.UpdateWorldBossRaid(WorldBossEvent.WorldBossSetTeamSucceededEvent);
	}
	
	public void OnGetWorldBossInfo(string postString, string responseString)
	{
		Packet_WORLDBOSS_GET_MY_INFO sendPacket = UtilFunc.JsonDeserialize<Packet_WORLDBOSS_GET_MY_INFO>(postString);
		Result_WORLDBOSS_GET_MY_INFO resultPacket = ParseRecievePacket<Result_WORLDBOSS_GET_MY_INFO>(sendPacket, responseString);
		
		// An error here is not shown to the user; the method only continues the login sequence.
		if (resultPacket.ERROR != ErrorCodes.NoError)
		{
			networkContentHelper.ProcessLogin();
			return;
		}
		
		// The manager is reset before the fresh info is applied; OnEnterWorldBossLobby parses the
		// same result type but skips the reset and only overwrites.
		WorldBossRaidManager.instance.InitWorldBossRaidManager();
		WorldBossRaidManager.instance.SetWorldBossInfo(resultPacket);
		WorldBossRaidManager.instance.RegisterTrophyNotification(resultPacket.trophy_update_arr, true);
		EventGenerator.instance.UpdateWorldBossRaid(WorldBossEvent.WorldBossGetWorldBossInfo);
		
		networkContentHelper.ProcessLogin();
	}
	
	// 월드보스 대기실
	public void OnEnterWorldBossLobby(string postString, string responseString)
	{
		Packet_WORLDBOSS_GET_MY_INFO sendPacket = UtilFunc.JsonDeserialize<Packet_WORLDBOSS_GET_MY_INFO>(postString);
		Result_WORLDBOSS_GET_MY_INFO resultPacket = ParseRecievePacket<Result_WORLDBOSS_GET_MY_INFO>(sendPacket, responseString);
		
		if (resultPacket.ERROR != ErrorCodes.NoError)
		{
			// Lobby entry errors go to HandlingWorldBossErrorCode without an event, and unlike the
			// info request there is no ProcessLogin call on either path.
			WorldBossRaidManager.instance.HandlingWorldBossErrorCode(resultPacket);
			return;
		}
		
		WorldBossRaidManager.instance.SetWorldBossInfo(resultPacket);
		WorldBossRaidManager.instance.RegisterTrophyNotification(resultPacket.trophy_update_arr, true);
		EventGenerator.instance.UpdateWorldBossRaid(WorldBossEvent.WorldBossEnterWorldBossLobbySuccessedEvent);
	}
	
	private void OnStartWorldBossRaid(string postString, string responseString)
	{
		Packet_WORLDBOSS_START_GAME sendPacket = UtilFunc.JsonDeserialize<Packet_WORLDBOSS_START_GAME>(postString);
		Result_WORLDBOSS_START_GAME resultPacket = ParseRecievePacket<Result_WORLDBOSS_START_GAME>(sendPacket, responseString);
		
		// A failed start raises WorldBossStartGameFailedEvent, and none of the start state below
		// is touched.
		if (resultPacket.ERROR != ErrorCodes.NoError)
		{
			WorldBossRaidManager.instance.HandlingWorldBossErrorCode(resultPacket, WorldBossEvent.WorldBossStartGameFailedEvent);
			return;
		}
		
		// 이하 월드보스 로직에서 넘어감
		LordUserManager.instance.lordUser.dungeonKey = resultPacket.dungeon_key;
		// The dungeon key and replay flag from the server are stored on the lord user before
		// OnStartGameCompleted is called.
		LordUserManager.instance.lordUser.replay = resultPacket.replay;
		
		// bonus_limit becomes the score cap, and scoreLimitSet marks that a cap has been received
		// from the server.
		WorldBossRaidManager.instance.raidScoreManager.scoreLimit = resultPacket.bonus_limit;
		WorldBossRaidManager.instance.raidScoreManager.scoreLimitSet = true;
		
		// Reward tracking starts with a null argument before the mercenary friend info is cleared
		// and the manager is told the start has completed.
		LordUserManager.instance.dungeonClientReward.DungeonStart(null);
		
		BattleManager.instance.tagManager.ClearFriendInfoForMercenary();
		WorldBossRaidManager.instance.OnStartGameCompleted();
		// 까지가 월드보스 로직

		WorldBossRaidManager.instance.RegisterTrophyNotification(resultPacket.trophy_update_arr, false);
	}
	
	private void OnGameResultWorldBossRaid(string postString, string responseString)
	{
		Packet_WORLDBOSS_RESULT_GAME sendPacket = UtilFunc.JsonDeserialize<Packet_WORLDBOSS_RESULT_GAME>(postString);
		Result_WORLDBOSS_RESULT_GAME resultPacket = ParseRecievePacket<Result_WORLDBOSS_RESULT_GAME>(sendPacket, responseString);
		// Both raw strings are kept in fields because ExcuteWorldBossRaidGameResult parses them
		// again, possibly after this handler has returned; a newer result overwrites them.
		dungeonPostString = postString;
		dungeonResponseString = responseString;
		
		// The save entry and the snapshot are removed for every outcome except
		// ERROR_NOT_CONNECTED_NETWORK, other server errors included; on a lost connection both
		// stay while ExcuteWorldBossRaidGameResult offers FallbackSendWorldBossRaidGameResult
		// through the alarm.
		if (resultPacket.ERROR != ErrorCodes.ERROR_NOT_CONNECTED_NETWORK)
		{
			ES2.Delete(Global.tagSave);
			
			// 스냅샷 파괴
			GameSnapShotSystem.instance.DestroySnapShot();
		}
		
		// 이하 월드보스 레이드 로직으로 넘어감
		WorldBossRaidManager.instance.SetWorldBossRaidInfoByBattleInfo(resultPacket.battle_info);
		// Battle, ship, boss, event and rank info are all applied before WorldBossGameResultEvent
		// fires, so its listeners see the updated state.
		WorldBossRaidManager.instance.SetWorldBossShipInfo(resultPacket.ship_info);
		WorldBossRaidManager.instance.SetWorldBossRaidInfoByBossInfo(resultPacket.boss_info);
		WorldBossRaidManager.instance.SetWorldBossEventInfo(resultPacket.event_info);
		WorldBossRaidManager.instance.SetMyWorldBossRankInfo(resultPacket.my_rank_info, resultPacket.total_count);
		EventGenerator.instance.UpdateWorldBossRaid(WorldBossEvent.WorldBossGameResultEvent);
		
		// The GameOver window decides the timing: if it is waiting for this packet, rewards are
		// granted now and trophies are registered with true; otherwise the stored strings wait for
		// a later ExcuteWorldBossRaidGameResult call and trophies are registered with false.
		var gameOverGUI = GUIManager.instance.GetWindow(WindowType.GameOver) as GameOverGUI;
		if(gameOverGUI.isExpectRefreshPacket)
		{
			ExcuteWorldBossRaidGameResult();
			WorldBossRaidManager.instance.RegisterTrophyNotification(resultPacket.trophy_update_arr, true);
		}
		else
		{
			// 타이머 갱신
			WorldBossRaidManager.instance.RegisterTrophyNotification(resultPacket.trophy_update_arr, false);
		}
	}
	
	/// <summary>
	/// Works from the strings stored by OnGameResultWorldBossRaid and returns true only when the
	/// rewards were applied; every error path returns false.
	/// </summary>
	public bool ExcuteWorldBossRaidGameResult()
	{
		Packet_WORLDBOSS_RESULT_GAME sendPacket = UtilFunc.JsonDeserialize<Packet_WORLDBOSS_RESULT_GAME>(dungeonPostString);
		// The same response is parsed a second time, now as Result_GAME_RESULT, the type
		// ExceuteDungeonReward takes, rather than as the world boss result type.
		Result_GAME_RESULT resultPacket = ParseRecievePacket<Result_GAME_RESULT>(sendPacket, dungeonResponseString);
		
		if (resultPacket.ERROR != ErrorCodes.NoError)
		{
			// A lost connection gets the alarm with FallbackSendWorldBossRaidGameResult as its
			// callback and skips the fail event; every other error raises FailDungeonResultData
			// and then goes to HandlingWorldBossErrorCode.
			if (resultPacket.ERROR == ErrorCodes.ERROR_NOT_CONNECTED_NETWORK)
			{
				AlarmManager.instance.AlarmServerMessage(resultPacket.CMD, resultPacket, FallbackSendWorldBossRaidGameResult);
				return false;
			}
			
			EventGenerator.instance.DungeonEvent(DungeonEvent.FailDungeonResultData);
			WorldBossRaidManager.instance.HandlingWorldBossErrorCode(resultPacket);
			return false;
		}
		
		ExceuteDungeonReward(null, resultPacket, true, true);
		return true;
	}
	
	private void OnGetContributeActivityResult(string postString, string responseString)
	{
		Packet_WORLDBOSS_RESULT_CONTRIBUTION sendPacket = UtilFunc.JsonDeserialize<Packet_WORLDBOSS_RESULT_CONTRIBUTION>(postString);
		Result_WORLDBOSS_RESULT_CONTRIBUTION resultPacket = ParseRecievePacket<Result_WORLDBOSS_RESULT_CONTRIBUTION>(sendPacket, responseString);
		
		if (resultPacket.ERROR != ErrorCodes.NoError)
		{
			WorldBossRaidManager.instance.HandlingWorldBossErrorCode(resultPacket);
			return;
		}
		
		WorldBossRaidManager.instance.SetWorldBossRaidInfoByBattleInfo(resultPacket.battle_info);
		WorldBossRaidManager.instance.RegisterTrophyNotification(resultPacket.trophy_update_arr, true);
		
		// The popup is created through a GUI event first, so GetWindow can return it to be opened
		// and filled.
		EventGenerator.instance.UpdateGUI(GUIEventType.Create, WindowType.ContributeActivityResultPopup);
		ContributeActivityResultPopup popup = GUIManager.instance.GetWindow<ContributeActivityResultPopup>(WindowType.ContributeActivityResultPopup);
		popup.OpenWindow();
		
		// FindIndex gives the position of contribution_code in GameDefs.ContributeActivityId, or
		// -1 when the code is not listed; the popup receives that index, not the code, so a code
		// in the third slot arrives as 2.
		int index = Array.FindIndex(GameDefs.ContributeActivityId, element => element == sendPacket.contribution_code);
		popup.UpdateContributeReward(index, resultPacket.reward_id, resultPacket.reward_pos, resultPacket.reward_count);
	
		EventGenerator.instance.UpdateWorldBossRaid(WorldBossEvent.WorldBossContributeSuccessedEvent);
	}
	
	private void OnGetResultWorldBossEventInfo(string postString, string responseString)
	{
		Packet_WORLDBOSS_RESULT_EVENT sendPacket = UtilFunc.JsonDeserialize<Packet_WORLDBOSS_RESULT_EVENT>(postString);
		Result_WORLDBOSS_RESULT_EVENT resultPacket = ParseRecievePacket<Result_WORLDBOSS_RESULT_EVENT>(sendPacket, responseString);
		
		if (resultPacket.ERROR != ErrorCodes.NoError)
		{
			WorldBossRaidManager.instance.HandlingWorldBossErrorCode(resultPacket);
			return;
		}
		
		// Event info is stored before the lookup below, which searches the updated
		// worldBossEventInfo list for the event_no and cycle_no this client sent.
		WorldBossRaidManager.instance.SetWorldBossEventInfo(resultPacket.event_info);
		WorldBossRaidManager.instance.RegisterTrophyNotification(resultPacket.trophy_update_arr, true);
		if(resultPacket.event_info != null)
		{
			WorldBossEventInfo worldBossEventInfo = WorldBossRaidManager.instance.worldBossEventInfo.Find(element => sendPacket.event_no == element.eventNo && sendPacket.cycle_no == element.cycleNo);
			if (worldBossEventInfo != null && worldBossEventInfo.data != null)
			{
				// npc대사
				WorldBossEventData wbEventdata = worldBossEventInfo.data;
				// Only RepairShop, Island and Box have handling; for any other event type nothing
				// opens and only the final event is raised.
				switch ((WorldBossLobbyEventType)wbEventdata.eventType)
				{
				case WorldBossLobbyEventType.RepairShop:
					EventGenerator.instance.UpdateGUI(GUIEventType.Create, WindowType.WorldBossLobbyRepairGUI);
					WorldBossLobbyRepairGUI worldBossLobbyRepairUI = GUIManager.instance.GetWindow(WindowType.WorldBossLobbyRepairGUI) as WorldBossLobbyRepairGUI;
					// The repair window is filled with the TRAVEL spawn value before it opens.
					worldBossLobbyRepairUI.SetData(WorldBossLobbyRepairGUI.Spwan.TRAVEL);
					worldBossLobbyRepairUI.OpenWindow();
					break;
				case WorldBossLobbyEventType.Island:
				case WorldBossLobbyEventType.Box:
					// 아이템 획득 메세지 박스
					MessageBoxData messageBoxData = new MessageBoxData();
					string rewardTypeName = string.Empty;
					// The dialog callback below captures count and rewardTypeName, so the values
					// they hold after both reward blocks decide what the message shows.
					int count = 0;
					
					if (resultPacket.lord_info != null)
					{
						LordUser lord = LordUserManager.instance.lordUser;
						// Each currency block overwrites the icon, name and count, so when several
						// fields are zero or more the last one checked wins, in the order jewelry,
						// gold, manastone, coin; with gold and coin both present the message shows
						// coin.
						if (resultPacket.lord_info.jewelry >= 0)
						{
							messageBoxData.messageBoxIconType = MessageBoxIconType.RedRuby;
							rewardTypeName = StringTableManager.GetString(RewardType.JEWELRY);	// 유료 루비와 일반 루비가 구분되지 않는 듯 하여 jewelry로 처리
							// The jewelry gain adds cashJewelry and subtracts cash: with jewelry
							// 120, cashJewelry 30 and cash 100 the count is 120 + 30 - 100 = 50.
							// Every difference here uses the lord's values as they stand before
							// UpdateServerData is applied.
							count = resultPacket.lord_info.jewelry + lord.cashJewelry - lord.cash;
						}
						if (resultPacket.lord_info.gold >= 0)
						{
							messageBoxData.messageBoxIconType = MessageBoxIconType.Gold;
							rewardTypeName = StringTableManager.GetString(RewardType.GOLD);
							count = resultPacket.lord_info.gold - lord.gold;
						}
						if (resultPacket.lord_info.manastone >= 0)
						{
							messageBoxData.messageBoxIconType = MessageBoxIconType.ManaStone;
							rewardTypeName = StringTableManager.GetString(RewardType.MANASTONE);
							count = resultPacket.lord_info.manastone - lord.manaStone;
						}
						if(resultPacket.lord_info.coin >= 0)
						{
							messageBoxData.messageBoxIconType = MessageBoxIconType.Coin;
							rewardTypeName = StringTableManager.GetString(RewardType.COIN);
							count = resultPacket.lord_info.coin - lord.coin;
						}
						LordFlag lordFlag = LordUserManager.instance.UpdateServerData(resultPacket.lord_info);
						EventGenerator.instance.UpdateLordInfo(lordFlag);
					}
					
					// Items are handled after currencies, so any item replaces the currency
					// message; with several items the last one decides the icon, instanceID, name
					// and count.
					if (resultPacket.items != null)
					{
						for (int i = 0; i < resultPacket.items.Count; i++)
						{
							// beforeCount stays 0 for an item that is not yet in the inventory, so
							// a new item with item_count 4 counts as 4, while a stack going from 3
							// to 5 counts as 2.
							int beforeCount = 0;
							var itemData = InventoryItemManager.instance.GetItem(resultPacket.items[i].item_idx);
							if (itemData != null)
							{
								beforeCount = InventoryItemManager.instance.GetItem(resultPacket.items[i].item_idx).count;
							}
							count = resultPacket.items[i].item_count - beforeCount;
							InventoryItemManager.instance.UpdateItem(resultPacket.items[i]);
							int itemCode = DataFunc.ConvertHexU32(resultPacket.items[i].item_code);
							EventGenerator.instance.UpdateItem(itemCode);
							// These two item codes are also recorded through SaveNewGeneOptain, as
							// in the other reward handlers.
							if (itemCode == 196609 || itemCode == 196610)
							{
								InventoryItemManager.instance.SaveNewGeneOptain(itemCode);
							}
							
							messageBoxData.messageBoxIconType = MessageBoxIconType.Item;
							messageBoxData.instanceID = resultPacket.items[i].item_idx;
							// The item is looked up again after UpdateItem, so a newly added one
							// can supply its name.
							itemData = InventoryItemManager.instance.GetItem(resultPacket.items[i].item_idx);
							if (itemData != null)
							{
								rewardTypeName = itemData.name;
							}
						}
					}
					
					// The reward message is built inside the callback handed to
					// OpenWorldBossNPCDialog, and only when count is above zero, so a zero or
					// negative difference leaves just the NPC dialog.
					WorldBossRaidManager.instance.OpenWorldBossNPCDialog(wbEventdata.npclineId, () => 
					{
						if (count > 0)
						{
							MessageBoxData messageBoxDataEvent = new MessageBoxData();
							messageBoxDataEvent.messageBoxIconType = messageBoxData.messageBoxIconType;
							messageBoxDataEvent.instanceID = messageBoxData.instanceID;
							messageBoxDataEvent.titleMessage = StringTableManager.GetString(UIText.WorldBossEventRewardTitle);
							messageBoxDataEvent.messageText = string.Format(StringTableManager.GetString(UIText.WorldBossEventRewardMessage), rewardTypeName, count);
							messageBoxDataEvent.allowBackgroundTouch = true;
							MessageBoxManager.instance.RequestOpen(ref messageBoxDataEvent);
						}
					});
					break;
				}
			}
		}
		
		// Raised on every successful result, whether or not a dialog or repair window opened.
		EventGenerator.instance.UpdateWorldBossRaid(WorldBossEvent.WorldBossGetWorldBossEventInfo);
	}
	
	private void OnGetRescueActivityRestult(string postString, string responseString)
	{
		Packet_WORLDBOSS_ACT_RESCUE sendPacket = UtilFunc.JsonDeserialize<Packet_WORLDBOSS_ACT_RESCUE>(postString);
		Result_WORLDBOSS_ACT_RESCUE resultPacket = ParseRecievePacket<Result_WORLDBOSS_ACT_RESCUE>(sendPacket, responseString);
		
		if (resultPacket.ERROR != ErrorCodes.NoError)
		{
			WorldBossRaidManager.instance.HandlingWorldBossErrorCode(resultPacket);
			return;
		}
		
		// The gain is computed before SetWorldBossRaidInfoByBattleInfo takes in the new battle
		// info: a server rescue_count of 7 against a stored rescuerCount of 5 gives 2, which is
		// what the popup receives.
		int rescueCount = resultPacket.battle_info.rescue_count - WorldBossRaidManager.instance.worldBossRaidInfo.rescuerCount;
		
		WorldBossRaidManager.instance.SetWorldBossRaidInfoByBattleInfo(resultPacket.battle_info);
		WorldBossRaidManager.instance.SetMyWorldBossRankInfo(resultPacket.my_rank_info, resultPacket.total_count);
		WorldBossRaidManager.instance.RegisterTrophyNotification(resultPacket.trophy_update_arr, true);
		
		EventGenerator.instance.UpdateGUI(GUIEventType.Create, WindowType.RescueActivityResultPopup);
		RescueActivityResultPopup popup = GUIManager.instance.GetWindow<RescueActivityResultPopup>(WindowType.RescueActivityResultPopup);
		popup.OpenWindow();
		popup.UpdateContributeReward(rescueCount, resultPacket.reward_id, resultPacket.reward_pos, resultPacket.reward_count);
		EventGenerator.instance.UpdateWorldBossRaid(WorldBossEvent.WorldBossGetWorldBossRescueResult);
	}
	
	private void OnGetWorldBossRank(string postString, string responseString)
	{
		Packet_WORLDBOSS_GET_RANK sendPacket = UtilFunc.JsonDeserialize<Packet_WORLDBOSS_GET_RANK>(postString);
		Result_WORLDBOSS_GET_RANK resultPacket = ParseRecievePacket<Result_WORLDBOSS_GET_RANK>(sendPacket, responseString);
		
		if (resultPacket.ERROR != ErrorCodes.NoError)
		{
			WorldBossRaidManager.instance.HandlingWorldBossErrorCode(resultPacket);
			return;
		}

		// Own rank, the current list and the previous list are all set before the rank event
		// fires.
		WorldBossRaidManager.instance.SetMyWorldBossRankInfo(resultPacket.my_rank_info, resultPacket.total_count);
		WorldBossRaidManager.instance.SetCurrentWorldBossRankInfo(resultPacket.ranking_list);
		WorldBossRaidManager.instance.SetPrevWorldBossRankInfo(resultPacket.previous_ranking_list);

		EventGenerator.instance.UpdateWorldBossRaid(WorldBossEvent.WorldBossGetWorldBossRankInfo);
	}
	
	private void OnGetWorldBossTrophy(string postString, string responseString)
	{
		Packet_WORLDBOSS_GET_TROPHY sendPacket = UtilFunc.JsonDeserialize<Packet_WORLDBOSS_GET_TROPHY>(postString);
		Result_WORLDBOSS_GET_TROPHY resultPacket = ParseRecievePacket<Result_WORLDBOSS_GET_TROPHY>(sendPacket, responseString);
		
		if (resultPacket.ERROR != ErrorCodes.NoError)
		{
			WorldBossRaidManager.instance.HandlingWorldBossErrorCode(resultPacket);
			return;
		}
		
		WorldBossRaidManager.instance.SetWorldBossTrophyInfo(resultPacket.trophy_info);
		WorldBossRaidManager.instance.SetWorldBossTrophyStatistic(resultPacket.trophy_statistic);
		
		EventGenerator.instance.UpdateWorldBossRaid(WorldBossEvent.WorldBossGetWorldBossTrophyInfo);
	}
	
	private void OnGetWorldBossCycleReward(string postString, string responseString)
	{
		Packet_WORLDBOSS_GET_REWARD sendPacket = UtilFunc.JsonDeserialize<Packet_WORLDBOSS_GET_REWARD>(postString);
		Result_WORLDBOSS_GET_REWARD resultPacket = ParseRecievePacket<Result_WORLDBOSS_GET_REWARD>(sendPacket, responseString);
		
		if (resultPacket.ERROR != ErrorCodes.NoError)
		{
			WorldBossRaidManager.instance.HandlingWorldBossErrorCode(resultPacket);
			return;
		}
		
		// The pending previous-cycle reward flag is cleared as soon as the server confirms, before
		// the rewards themselves are applied.
		WorldBossRaidManager.instance.worldBossRaidInfo.willGetPreviousCycleReward = false;
		WorldBossRaidManager.instance.RegisterTrophyNotification(resultPacket.trophy_update_arr, true);
		
		LordUser lord = LordUserManager.instance.lordUser;
		if (resultPacket.lord_info != null)
		{
			// The cash statistic records the difference from the lord's cashJewelry before
			// UpdateServerData runs, and only when Global.IsValidValue accepts the field.
			if (Global.IsValidValue(resultPacket.lord_info.cash_jewelry))
			{
				GameStatistics.instance.Cash("상점", resultPacket.lord_info.cash_jewelry - lord.cashJewelry);
			}

			LordFlag lordFlag = LordUserManager.instance.UpdateServerData(resultPacket.lord_info);
			EventGenerator.instance.UpdateLordInfo(lordFlag);
		}
		
		if (resultPacket.reward_items != null)
		{
			for (int i = 0; i < resultPacket.reward_items.Count; i++)
			{
				InventoryItemManager.instance.UpdateItem(resultPacket.reward_items[i]);
				int itemCode = DataFunc.ConvertHexU32(resultPacket.reward_items[i].item_code);
				EventGenerator.instance.UpdateItem(itemCode);
				if (itemCode == 196609 || itemCode == 196610)
				{
					InventoryItemManager.instance.SaveNewGeneOptain(itemCode);
				}
			}
		}
		
		if (resultPacket.reward_monsters != null)
		{
			for (int i = 0; i < resultPacket.reward_monsters.Count; i++)
			{
				// Each reward monster is wrapped, added to the monster inventory and then marked
				// as new by its instanceId.
				InventoryMonsterData inventoryMonsterData = new InventoryMonsterData(resultPacket.reward_monsters[i]);
				InventoryMonsterManager.instance.AddItem(inventoryMonsterData);
				InventoryMonsterManager.instance.SaveNewCreatureOptain(inventoryMonsterData.instanceId);
			}
		}
		
		EventGenerator.instance.UpdateGUI(GUIEventType.Create, WindowType.WorldBossRewardResultPopup);
		WorldBossRewardResultPopup popup = GUIManager.instance.GetWindow<WorldBossRewardResultPopup>(WindowType.WorldBossRewardResultPopup);
		popup.OpenWindow();
		// The popup is filled after all inventory updates, with score, previous score, rank and
		// total user count.
		popup.UpdateReward(resultPacket.score, resultPacket.prev_score, resultPacket.rank, resultPacket.total_users);
	}	
	
	// 수리시간 중 즉시 수리
	private void OnResultBeginRepair_UseTime(string postString, string responseString)
	{
		Packet_WORLDBOSS_START_REPAIR sendPacket = UtilFunc.JsonDeserialize<Packet_WORLDBOSS_START_REPAIR>(postString);
		Result_WORLDBOSS_START_REPAIR resultPacket = ParseRecievePacket<Result_WORLDBOSS_START_REPAIR>(sendPacket, responseString);
		
		if (resultPacket.ERROR != ErrorCodes.NoError)
		{
			WorldBossRaidManager.instance.HandlingWorldBossErrorCode(resultPacket);
			return;
		}
		
		// A timed repair refreshes only ship info and trophies; the immediate repair below also
		// updates lord currency, battle info and event info.
		WorldBossRaidManager.instance.SetWorldBossShipInfo(resultPacket.ship_info);
		WorldBossRaidManager.instance.RegisterTrophyNotification(resultPacket.trophy_update_arr, true);
		
		EventGenerator.instance.UpdateWorldBossRaid(WorldBossEvent.SHIP_REPAIR_USE_TIME);
	}
	
	// 루비로 즉시 수리 시간  0
	private void OnResultBeginRepair_Immediatly(string postString, string responseString)
	{
		Packet_WORLDBOSS_REPAIR_IMMEDIATELY sendPacket = UtilFunc.JsonDeserialize<Packet_WORLDBOSS_REPAIR_IMMEDIATELY>(postString);
		Result_WORLDBOSS_REPAIR_IMMEDIATELY resultPacket = ParseRecievePacket<Result_WORLDBOSS_REPAIR_IMMEDIATELY>(sendPacket, responseString);
		
		if (resultPacket.ERROR != ErrorCodes.NoError)
		{
			WorldBossRaidManager.instance.HandlingWorldBossErrorCode(resultPacket);
			return;
		}
		
		LordUser lord = LordUserManager.instance.lordUser;
		if (resultPacket.lord_info != null)
		{
			// As with the cycle reward, the cash difference is logged before UpdateServerData
			// runs, and only when the field passes Global.IsValidValue.
			if (Global.IsValidValue(resultPacket.lord_info.cash_jewelry))
			{
				GameStatistics.instance.Cash("상점", resultPacket.lord_info.cash_jewelry - lord.cashJewelry);
			}			
			LordFlag lordFlag = LordUserManager.instance.UpdateServerData(resultPacket.lord_info);
			EventGenerator.instance.UpdateLordInfo(lordFlag);
		}
		
		WorldBossRaidManager.instance.SetWorldBossRaidInfoByBattleInfo(resultPacket.battle_info);
		WorldBossRaidManager.instance.SetWorldBossShipInfo(resultPacket.ship_info);
		WorldBossRaidManager.instance.SetWorldBossEventInfo(resultPacket.event_info);
		WorldBossRaidManager.instance.RegisterTrophyNotification(resultPacket.trophy_update_arr, true);
		
		EventGenerator.instance.UpdateWorldBossRaid(WorldBossEvent.SHIP_REPAIR_USE_CASH);
	}
	
	// 수리 끝
	private void OnResult_Repair(string postString, string responseString)
	{
		Packet_WORLDBOSS_RESULT_REPAIR sendPacket = UtilFunc.JsonDeserialize<Packet_WORLDBOSS_RESULT_REPAIR>(postString);
		Result_WORLDBOSS_RESULT_REPAIR resultPacket = ParseRecievePacket<Result_WORLDBOSS_RESULT_REPAIR>(sendPacket, responseString);
		
		if (resultPacket.ERROR != ErrorCodes.NoError)
		{
			WorldBossRaidManager.instance.HandlingWorldBossErrorCode(resultPacket);
			return;
		}

		// Finishing a repair refreshes battle and ship info and then raises SHIP_INFO.
		WorldBossRaidManager.instance.SetWorldBossRaidInfoByBattleInfo(resultPacket.battle_info);
		WorldBossRaidManager.instance.SetWorldBossShipInfo(resultPacket.ship_info);
		WorldBossRaidManager.instance.RegisterTrophyNotification(resultPacket.trophy_update_arr, true);
		
		EventGenerator.instance.UpdateWorldBossRaid(WorldBossEvent.SHIP_INFO);
	}
	
	// 비행정 스킬 강화
	private void OnResultShipSkill(string postString, string responseString)
	{
		Packet_WORLDBOSS_SHIP_SKILL_LEVELUP sendPacket = UtilFunc.JsonDeserialize<Packet_WORLDBOSS_SHIP_SKILL_LEVELUP>(postString);
		Result_WORLDBOSS_SHIP_SKILL_LEVELUP resultPacket = ParseRecievePacket<Result_WORLDBOSS_SHIP_SKILL_LEVELUP>(sendPacket, responseString);
		
		if (resultPacket.ERROR != ErrorCodes.NoError)
		{
			// A failed level-up raises CrystalSkill_UP_FAIL, so the UI hears of it; on success
			// items are updated before the ship info.
			WorldBossRaidManager.instance.HandlingWorldBossErrorCode(resultPacket, WorldBossEvent.CrystalSkill_UP_FAIL);
			return;
		}
		
		if (resultPacket.items != null)
		{
			for (int i = 0; i < resultPacket.items.Count; i++)
			{
				InventoryItemManager.instance.UpdateItem(resultPacket.items[i]);
				int itemCode = DataFunc.ConvertHexU32(resultPacket.items[i].item_code);
				EventGenerator.instance.UpdateItem(itemCode);
				if (itemCode == 196609 || itemCode == 196610)
				{
					InventoryItemManager.instance.SaveNewGeneOptain(itemCode);
				}
			}
		}
		
		WorldBossRaidManager.instance.SetWorldBossShipInfo(resultPacket.ship_info);
		WorldBossRaidManager.instance.RegisterTrophyNotification(resultPacket.trophy_update_arr, true);
		
		EventGenerator.instance.UpdateWorldBossRaid(WorldBossEvent.CrystalSkill_UP_COMPLETE);
	}

	public void OnResultFlyingShipPartLevelUp (string postString, string responseString)
	{
        Packet_WORLDBOSS_SHIP_PART_LEVELUP sendPacket = UtilFunc.JsonDeserialize<Packet_WORLDBOSS_SHIP_PART_LEVELUP>(postString);
        Result_WORLDBOSS_SHIP_PART_LEVELUP resultPacket = ParseRecievePacket<Result_WORLDBOSS_SHIP_PART_LEVELUP>(sendPacket, responseString);

        if (resultPacket.ERROR != ErrorCodes.NoError)
		{
			WorldBossRaidManager.instance.HandlingWorldBossErrorCode(resultPacket);
			return;
		}

		LordUser lord = LordUserManager.instance.lordUser;
		if (resultPacket.lord_info != null)
		{
			// Gold is logged as the difference from the lord's current gold, when
			// Global.IsValidValue accepts the field, before UpdateServerData runs.
			if (Global.IsValidValue(resultPacket.lord_info.gold))
			{
				GameStatistics.instance.Gold("상점", resultPacket.lord_info.gold - lord.gold);
			}
			LordFlag lordFlag = LordUserManager.instance.UpdateServerData(resultPacket.lord_info);
			EventGenerator.instance.UpdateLordInfo(lordFlag);
		}

		WorldBossRaidManager.instance.SetWorldBossShipInfo(resultPacket.ship_info);
		WorldBossRaidManager.instance.RegisterTrophyNotification(resultPacket.trophy_update_arr, true);

		EventGenerator.instance.UpdateWorldBossRaid(WorldBossEvent.FlyingShipPartLevelUp);
	}
}
