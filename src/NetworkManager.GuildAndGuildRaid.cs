/*
 * Handles the server's replies to guild and guild raid requests. Each handler takes the request
 * JSON and the response text, rebuilds the request packet and passes both to ParseRecievePacket to
 * get a typed result. On an error code it usually shows a server alarm or raises a specific event.
 * On success it moves the payload into the guild, raid, rank, achievement and lord managers, then
 * raises UI events. The raid game result handlers store the raw strings in dungeonPostString and
 * dungeonResponseString, so that ExcuteGuildRaidGameResult can parse them again, either at once or
 * on a later call.
 */
using UnityEngine;

public partial class NetworkManager : MonoBehaviour
{
	/// <summary>
	/// Applies the player's own guild state after a guild info request. On failure it only shows
	/// the server alarm, so no guild or achievement state changes.
	/// </summary>
	private void OnGetMyGuildInfomation(string postString, string responseString)
	{
		PacketLockManager.instance.waitingServerTime = 3f;
		Packet_GET_MY_GUILD_INFO packetData = UtilFunc.JsonDeserialize<Packet_GET_MY_GUILD_INFO>(postString);
		Result_GET_MY_GUILD_INFO resultPacketData = ParseRecievePacket<Result_GET_MY_GUILD_INFO>(packetData, responseString);
		if (resultPacketData.ERROR != ErrorCodes.kSUCCEEDED)
		{
			AlarmManager.instance.AlarmServerMessage(resultPacketData.CMD, resultPacketData, null, false);
		}
		else
		{
			// Set when at least one permanent achievement is queued, so Notify runs once after the
			// whole loop rather than once per entry.
			bool hasPermanentAcheive = false;
			if (resultPacketData.permanent_achieve_arr != null)
			{
				foreach (PermanentAchieve item in resultPacketData.permanent_achieve_arr)
				{
					if (item.permanent_achieve)
					{
						string acvCode = item.acv_permanent_code;
						// The achievement code arrives as a hex string and is turned into an
						// integer key before marking it; the value returned is queued for
						// notification.
						SystemNotificationManager.instance.Enqueue(AchievementManager.instance.SetAchievementToSubjected(DataFunc.ConvertHexU32(acvCode)));
						hasPermanentAcheive = true;
					}
				}
			}
			if (resultPacketData.activate_event_achieve != null)
			{
				// Event achievements and process achievements go through the same update call and
				// differ only in the second argument, true for event and false for process.
				AchievementEventManager.instance.UpdateAchievementEventList(resultPacketData.activate_event_achieve, true, false);
			}
			if (resultPacketData.activate_process_achieve != null)
			{
				AchievementEventManager.instance.UpdateAchievementEventList(resultPacketData.activate_process_achieve, false, false);
			}
			if (resultPacketData.reward_info != null)
			{
				AchievementEventManager.instance.UpdateAchievementEventRewardInfo(resultPacketData.reward_info);
			}
			if (hasPermanentAcheive)
			{
				SystemNotificationManager.instance.Notify();
			}
			// Guild state and today's attendance flag are set only after the achievement updates
			// above have run.
			GuildSystemManager.instance.SetMyGuildState(resultPacketData.guild_info, resultPacketData.guild_member, true);
			GuildSystemManager.instance.SetGetTodayAttendance(resultPacketData.is_attand_reward);
			// The lobby attendance flag is true when attend_count passes Global.IsValidValue and
			// false otherwise.
			if (Global.IsValidValue(resultPacketData.attend_count))
			{
				GuildSystemManager.instance.SetAttendanceOnLobby(true);
			}
			else
			{
				GuildSystemManager.instance.SetAttendanceOnLobby(false);
			}
		}
	}

	/// <summary>
	/// Works like OnGetMyGuildInfomation but is used for repeated requests. It stores guild data
	/// with SetMyGuildInfo instead of SetMyGuildState, skips the today-attendance flag, and
	/// finishes by raising UpdatePostAfterReqGuildInfo.
	/// </summary>
	private void OnGetMyGuildReRequestInfomation(string postString, string responseString)
	{
		PacketLockManager.instance.waitingServerTime = 3f;
		Packet_GET_MY_GUILD_INFO packetData = UtilFunc.JsonDeserialize<Packet_GET_MY_GUILD_INFO>(postString);
		Result_GET_MY_GUILD_INFO resultPacketData = ParseRecievePacket<Result_GET_MY_GUILD_INFO>(packetData, responseString);
		if (resultPacketData.ERROR != ErrorCodes.kSUCCEEDED)
		{
			// On an error it first tries to send the request again with the original is_check
			// value. The alarm is shown only when SendGetMyGuildReRequestInfomation returns false.
			if (SendGetMyGuildReRequestInfomation(packetData.is_check))
			{
				return;
			}
			AlarmManager.instance.AlarmServerMessage(resultPacketData.CMD, resultPacketData, null, false);
		}
		else
		{
			bool hasPermanentAcheive = false;
			if (resultPacketData.permanent_achieve_arr != null)
			{
				foreach (PermanentAchieve item in resultPacketData.permanent_achieve_arr)
				{
					if (item.permanent_achieve)
					{
						string acvCode = item.acv_permanent_code;
						SystemNotificationManager.instance.Enqueue(AchievementManager.instance.SetAchievementToSubjected(DataFunc.ConvertHexU32(acvCode)));
						hasPermanentAcheive = true;
					}
				}
			}
			if (resultPacketData.activate_event_achieve != null)
			{
				AchievementEventManager.instance.UpdateAchievementEventList(resultPacketData.activate_event_achieve, true, false);
			}
			if (resultPacketData.activate_process_achieve != null)
			{
				AchievementEventManager.instance.UpdateAchievementEventList(resultPacketData.activate_process_achieve, false, false);
			}
			if (resultPacketData.reward_info != null)
			{
				AchievementEventManager.instance.UpdateAchievementEventRewardInfo(resultPacketData.reward_info);
			}
			if (hasPermanentAcheive)
			{
				SystemNotificationManager.instance.Notify();
			}
			// Here the lobby attendance flag is set before the guild info is stored, the reverse
			// of the order in OnGetMyGuildInfomation.
			if (Global.IsValidValue(resultPacketData.attend_count))
			{
				GuildSystemManager.instance.SetAttendanceOnLobby(true);
			}
			else
			{
				GuildSystemManager.instance.SetAttendanceOnLobby(false);
			}
			// The post-request event runs last, after the guild info and member list have been
			// stored.
			GuildSystemManager.instance.SetMyGuildInfo(resultPacketData.guild_info, resultPacketData.guild_member);
			EventGenerator.instance.UpdatePostAfterReqGuildInfo();
		}
	}

	/// <summary>
	/// Handles only the failure of a join request: the error code goes to the guild request error
	/// event before the alarm, and a successful reply causes no action here.
	/// </summary>
	private void OnGetNoMemberGuildJoin(string postString, string responseString)
	{
		Packet_REQ_JOIN_GUILD packetData = UtilFunc.JsonDeserialize<Packet_REQ_JOIN_GUILD>(postString);
		Result_REQ_JOIN_GUILD resultPacketData = ParseRecievePacket<Result_REQ_JOIN_GUILD>(packetData, responseString);
		if (resultPacketData.ERROR != ErrorCodes.kSUCCEEDED)
		{
			EventGenerator.instance.UpdateGuildRequstErrorProcess(resultPacketData.ERROR);
			AlarmManager.instance.AlarmServerMessage(resultPacketData.CMD, resultPacketData, null, false);
		}
	}

	/// <summary>
	/// On failure it undoes the pending post-info action and resets the directing event to None, so
	/// no half-started guild animation or follow-up is left behind.
	/// </summary>
	private void OnGetGuildDoAction(string postString, string responseString)
	{
		Packet_REQ_DO_GUILD packetData = UtilFunc.JsonDeserialize<Packet_REQ_DO_GUILD>(postString);
		Result_REQ_DO_GUILD resultPacketData = ParseRecievePacket<Result_REQ_DO_GUILD>(packetData, responseString);
		if (resultPacketData.ERROR != ErrorCodes.kSUCCEEDED)
		{
			EventGenerator.instance.RemovePostAfterReqGuildInfo();
			GuildSystemManager.instance.SetGuildDirectingEvent(GuildDirectingEvent.None);
			AlarmManager.instance.AlarmServerMessage(resultPacketData.CMD, resultPacketData, null, false);
		}
		else if (packetData.do_flag == 1 && packetData.sub_do_flag == 1)
		{
			GuildSystemManager.instance.OpenGuildMenu(GuildMenuOpenType.ResultNetworkRequstGuild);
		}
		else if (packetData.do_flag == 1 && packetData.sub_do_flag == 2)
		{
			EventGenerator.instance.UpdateGuildEvent(GuildEventType.GuildJoinRefuse);
		}
	}

	/// <summary>
	/// Opens a guild as a visiting non-member from the recommendation flow.
	/// </summary>
	private void OnGetNoMemberGuildVisit(string postString, string responseString)
	{
		PacketLockManager.instance.waitingServerTime = 3f;
		Packet_GET_VISIT_GUILD packetData = UtilFunc.JsonDeserialize<Packet_GET_VISIT_GUILD>(postString);
		Result_GET_VISIT_GUILD resultPacketData = ParseRecievePacket<Result_GET_VISIT_GUILD>(packetData, responseString);
		if (resultPacketData.ERROR != ErrorCodes.kSUCCEEDED)
		{
			AlarmManager.instance.AlarmServerMessage(resultPacketData.CMD, resultPacketData, null, false);
		}
		else
		{
			// The recommend-guild lock is set before the visit data is stored and the lobby is
			// opened with the VisitMember user type.
			GuildSystemManager.instance.IsReceommendGuildLock = true;
			GuildSystemManager.instance.SetVisitGuildInfo(resultPacketData.guild_info);
			GuildSystemManager.instance.SetVisitGuildMemberInfo(resultPacketData.guild_member);
			EventGenerator.instance.UpdateGuildOpenLobby(GuildUserType.VisitMember);
		}
	}

	/// <summary>
	/// Same parsing as OnGetNoMemberGuildVisit, but it leaves the recommend lock unchanged and
	/// raises the close-main-lobby-and-enter-guild event instead of opening the lobby.
	/// </summary>
	private void OnGetUnkownUserGuildVisit(string postString, string responseString)
	{
		PacketLockManager.instance.waitingServerTime = 3f;
		Packet_GET_VISIT_GUILD packetData = UtilFunc.JsonDeserialize<Packet_GET_VISIT_GUILD>(postString);
		Result_GET_VISIT_GUILD resultPacketData = ParseRecievePacket<Result_GET_VISIT_GUILD>(packetData, responseString);
		if (resultPacketData.ERROR != ErrorCodes.kSUCCEEDED)
		{
			AlarmManager.instance.AlarmServerMessage(resultPacketData.CMD, resultPacketData, null, false);
		}
		else
		{
			GuildSystemManager.instance.SetVisitGuildInfo(resultPacketData.guild_info);
			GuildSystemManager.instance.SetVisitGuildMemberInfo(resultPacketData.guild_member);
			EventGenerator.instance.UpdateCloseMainLobbyEnterGuildEvent();
		}
	}

	/// <summary>
	/// Handles the reply to a request to leave the guild.
	/// </summary>
	private void OnGetMemberLeave(string postString, string responseString)
	{
		Packet_REQ_DO_GUILD packetData = UtilFunc.JsonDeserialize<Packet_REQ_DO_GUILD>(postString);
		Result_REQ_DO_GUILD resultPacketData = ParseRecievePacket<Result_REQ_DO_GUILD>(packetData, responseString);
		if (resultPacketData.ERROR != ErrorCodes.kSUCCEEDED)
		{
			AlarmManager.instance.AlarmServerMessage(resultPacketData.CMD, resultPacketData, null, false);
		}
		else
		{
			// The notice event is raised before ClearGuildMyInfo, so it gets guildReserveData
			// before the guild info is cleared; the recommended guild list is then requested for
			// the player, who now has no guild.
			EventGenerator.instance.UpdateGuildNoticeEvent(GuildEvent.GuildOut, GuildSystemManager.instance.guildReserveData);
			GuildSystemManager.instance.ClearGuildMyInfo();
			instance.SendGetRecommendGuildListAfterLeaveGuild();
		}
	}

	/// <summary>
	/// On failure the attendance new-mark event is removed. On success reward_count is stored with
	/// a false flag and passed to the new-mark update.
	/// </summary>
	private void OnGetPreviousDayNewMark(string postString, string responseString)
	{
		Packet_GET_REWARD_GUILD packetData = UtilFunc.JsonDeserialize<Packet_GET_REWARD_GUILD>(postString);
		Result_GET_REWARD_GUILD resultPacketData = ParseRecievePacket<Result_GET_REWARD_GUILD>(packetData, responseString);
		if (resultPacketData.ERROR != ErrorCodes.kSUCCEEDED)
		{
			GuildSystemManager.instance.RemoveAttendanceNewMarkEvent();
			AlarmManager.instance.AlarmServerMessage(resultPacketData.CMD, resultPacketData, null, false);
		}
		else
		{
			GuildSystemManager.instance.SetGuildRewardAttendanceOnLobby(resultPacketData.reward_count, false);
			EventGenerator.instance.UpdateGuildAttendanceNewMark(resultPacketData.reward_count);
		}
	}

	/// <summary>
	/// Finishes a friend visit once the friend's guild info request returns. The friend data and
	/// the lord index come from GuildSystemManager, where they were stored before the request was
	/// sent.
	/// </summary>
	private void OnGetRequestFriendGuildInfo(string postString, string responseString)
	{
		PacketLockManager.instance.waitingServerTime = 3f;
		Packet_GET_FRIEND_GUILD_INFO packetData = UtilFunc.JsonDeserialize<Packet_GET_FRIEND_GUILD_INFO>(postString);
		Result_GET_FRIEND_GUILD_INFO resultPacketData = ParseRecievePacket<Result_GET_FRIEND_GUILD_INFO>(packetData, responseString);
		Result_VISIT_FRIEND resultFriendPacketData = GuildSystemManager.instance.resultFriendPacketData;
		long resultlordidx = GuildSystemManager.instance.resultlordidx;
		// A failed guild lookup does not cancel the visit. If the stored lord index is valid,
		// visit guild state is cleared and the friend is still shown, without guild info.
		if (resultPacketData.ERROR != ErrorCodes.kSUCCEEDED)
		{
			if (!Global.IsInvalidValue(resultlordidx))
			{
				EventGenerator.instance.UpdateGuildLobbyClose();
				GuildSystemManager.instance.SetGuildVisitInfo(null, null, -1L);
				GuildSystemManager.instance.SetVisitGuildInfo(null);
				GuildSystemManager.instance.SetVisitGuildMemberInfo(null);
				// ProcessVisitUser reads visitReserveMode as its first argument, so the mode is
				// reset to None only after this call.
				ProcessVisitUser(GUIManager.instance.visitReserveMode, resultlordidx, resultFriendPacketData.f_lord_info, resultFriendPacketData.creatures, resultFriendPacketData.equipments, resultFriendPacketData.attack_teams, resultFriendPacketData.lord_mastery, resultFriendPacketData.costumes, resultFriendPacketData.all_costumes, resultFriendPacketData.soulgears, resultFriendPacketData.all_soulgears, resultFriendPacketData.runes, resultFriendPacketData.creature_level_max_list);
			}
			// The reserved visit mode is reset on both the failure and success paths, even when
			// the lord index is invalid and no visit takes place.
			GUIManager.instance.visitReserveMode = VisitMode.None;
		}
		else
		{
			EventGenerator.instance.UpdateGuildLobbyClose();
			// On success the guild info becomes the visit guild with no member list, any earlier
			// guild visit info is cleared with a -1 index, and VisitManager links the guild to the
			// visited lord.
			GuildSystemManager.instance.SetVisitGuildInfo(resultPacketData.guild_info);
			GuildSystemManager.instance.SetVisitGuildMemberInfo(null);
			GuildSystemManager.instance.SetGuildVisitInfo(null, null, -1L);
			VisitManager.instance.SetVisitMemberGuildInfo(resultlordidx, resultPacketData.guild_info);
			ProcessVisitUser(GUIManager.instance.visitReserveMode, resultlordidx, resultFriendPacketData.f_lord_info, resultFriendPacketData.creatures, resultFriendPacketData.equipments, resultFriendPacketData.attack_teams, resultFriendPacketData.lord_mastery, resultFriendPacketData.costumes, resultFriendPacketData.all_costumes, resultFriendPacketData.soulgears, resultFriendPacketData.all_soulgears, resultFriendPacketData.runes, resultFriendPacketData.creature_level_max_list);
			GUIManager.instance.visitReserveMode = VisitMode.None;
		}
	}

	/// <summary>
	/// Same flow as OnGetRequestFriendGuildInfo, but the stored data is the PvP visit result, and
	/// the PvP attack teams are passed in place of the normal attack teams.
	/// </summary>
	private void OnGetRequestPvpGuildInfo(string postString, string responseString)
	{
		PacketLockManager.instance.waitingServerTime = 3f;
		Packet_GET_FRIEND_GUILD_INFO packetData = UtilFunc.JsonDeserialize<Packet_GET_FRIEND_GUILD_INFO>(postString);
		Result_GET_FRIEND_GUILD_INFO resultPacketData = ParseRecievePacket<Result_GET_FRIEND_GUILD_INFO>(packetData, responseString);
		Result_GET_VISIT_ATTACK_TEAM_PVP resultPvpPacketData = GuildSystemManager.instance.resutlPvpPacketData;
		long resultlordidx = GuildSystemManager.instance.resultlordidx;
		// As in the friend version, an error with a valid stored lord index still shows the
		// player's profile without guild info.
		if (resultPacketData.ERROR != ErrorCodes.kSUCCEEDED)
		{
			if (!Global.IsInvalidValue(resultlordidx))
			{
				EventGenerator.instance.UpdateGuildLobbyClose();
				GuildSystemManager.instance.SetGuildVisitInfo(null, null, -1L);
				GuildSystemManager.instance.SetVisitGuildInfo(null);
				GuildSystemManager.instance.SetVisitGuildMemberInfo(null);
				ProcessVisitUser(GUIManager.instance.visitReserveMode, resultlordidx, resultPvpPacketData.f_lord_info, resultPvpPacketData.creatures, resultPvpPacketData.equipments, resultPvpPacketData.pvp_attack_teams, resultPvpPacketData.lord_mastery, resultPvpPacketData.costumes, resultPvpPacketData.all_costumes, resultPvpPacketData.soulgears, resultPvpPacketData.all_soulgears, resultPvpPacketData.runes, resultPvpPacketData.creature_level_max_list);
			}
			GUIManager.instance.visitReserveMode = VisitMode.None;
		}
		else
		{
			EventGenerator.instance.UpdateGuildLobbyClose();
			GuildSystemManager.instance.SetVisitGuildInfo(resultPacketData.guild_info);
			GuildSystemManager.instance.SetVisitGuildMemberInfo(null);
			GuildSystemManager.instance.SetGuildVisitInfo(null, null, -1L);
			VisitManager.instance.SetVisitMemberGuildInfo(resultlordidx, resultPacketData.guild_info);
			ProcessVisitUser(GUIManager.instance.visitReserveMode, resultlordidx, resultPvpPacketData.f_lord_info, resultPvpPacketData.creatures, resultPvpPacketData.equipments, resultPvpPacketData.pvp_attack_teams, resultPvpPacketData.lord_mastery, resultPvpPacketData.costumes, resultPvpPacketData.all_costumes, resultPvpPacketData.soulgears, resultPvpPacketData.all_soulgears, resultPvpPacketData.runes, resultPvpPacketData.creature_level_max_list);
			GUIManager.instance.visitReserveMode = VisitMode.None;
		}
	}

	/// <summary>
	/// Applies a guild mark change. On failure the mark popup stays open and only the alarm is
	/// shown.
	/// </summary>
	private void OnGetGuildMarkChange(string postString, string responseString)
	{
		PacketLockManager.instance.waitingServerTime = 3f;
		Packet_GUILD_MARK packetData = UtilFunc.JsonDeserialize<Packet_GUILD_MARK>(postString);
		Result_GUILD_MARK resultPacketData = ParseRecievePacket<Result_GUILD_MARK>(packetData, responseString);
		if (resultPacketData.ERROR != ErrorCodes.kSUCCEEDED)
		{
			AlarmManager.instance.AlarmServerMessage(resultPacketData.CMD, resultPacketData, null, false);
			return;
		}
		// Lord info from the response is applied first, and the resulting flags are raised as an
		// update event.
		LordFlag lordFlagResult = LordUserManager.instance.UpdateServerData(resultPacketData.lord_info);
		EventGenerator.instance.UpdateLordInfo(lordFlagResult);
		GuildSystemManager.instance.UpdateMyGuildInfo(resultPacketData.guild_info);
		// The mark data for the completion event is read from GuildSystemManager after
		// UpdateMyGuildInfo has run, not from the response itself.
		EventGenerator.instance.UpdateGuildMarkComplete(GuildSystemManager.instance.guilduserinfo.guildInfo.ParsingGuildMarkData());
		if (resultPacketData.activate_event_achieve != null)
		{
			AchievementEventManager.instance.UpdateAchievementEventList(resultPacketData.activate_event_achieve, true, false);
		}
		if (resultPacketData.activate_process_achieve != null)
		{
			AchievementEventManager.instance.UpdateAchievementEventList(resultPacketData.activate_process_achieve, false, false);
		}
		if (resultPacketData.reward_info != null)
		{
			AchievementEventManager.instance.UpdateAchievementEventRewardInfo(resultPacketData.reward_info);
		}
		// The popup is closed last, after the achievement updates.
		GUIManager.instance.CloseWindow(WindowType.GuildMarkPopupGUI);
	}

	/// <summary>
	/// Applies a guild rename. Failures with a duplicate name or a reserved name show client-side
	/// messages, and every other error shows the server message.
	/// </summary>
	private void OnGetGuildNameChange(string postString, string responseString)
	{
		PacketLockManager.instance.waitingServerTime = 3f;
		Packet_GUILD_NAME packetData = UtilFunc.JsonDeserialize<Packet_GUILD_NAME>(postString);
		Result_GUILD_NAME resultPacketData = ParseRecievePacket<Result_GUILD_NAME>(packetData, responseString);
		if (resultPacketData.ERROR != ErrorCodes.kSUCCEEDED)
		{
			if (resultPacketData.ERROR == ErrorCodes.ERROR_ALREADY_HAS_NICK)
			{
				AlarmManager.instance.AlarmClientMessage(ErrorCodes.ERROR_ALREADY_HAS_NICK, null, false);
			}
			else if (resultPacketData.ERROR == ErrorCodes.ERROR_RESERVE_ERROR)
			{
				AlarmManager.instance.AlarmClientMessage(ErrorCodes.ERROR_RESERVE_ERROR, null, false);
			}
			else
			{
				AlarmManager.instance.AlarmServerMessage(resultPacketData.CMD, resultPacketData, null, false);
			}
			return;
		}
		LordFlag lordFlagResult = LordUserManager.instance.UpdateServerData(resultPacketData.lord_info);
		EventGenerator.instance.UpdateLordInfo(lordFlagResult);
		// The new name from the response is stored first, and the completion event then reads it
		// back from GuildSystemManager's guild info.
		GuildSystemManager.instance.UpdateMyGuildName(resultPacketData.guild_name);
		if (resultPacketData.activate_event_achieve != null)
		{
			AchievementEventManager.instance.UpdateAchievementEventList(resultPacketData.activate_event_achieve, true, false);
		}
		if (resultPacketData.activate_process_achieve != null)
		{
			AchievementEventManager.instance.UpdateAchievementEventList(resultPacketData.activate_process_achieve, false, false);
		}
		if (resultPacketData.reward_info != null)
		{
			AchievementEventManager.instance.UpdateAchievementEventRewardInfo(resultPacketData.reward_info);
		}
		EventGenerator.instance.UpdateGuildNameComplete(GuildSystemManager.instance.guilduserinfo.guildInfo.guild_name);
		// The same GuildMarkPopupGUI window as in the mark change handler is closed here, and then
		// a success message shows the new name in the localized format string.
		GUIManager.instance.CloseWindow(WindowType.GuildMarkPopupGUI);
		AlarmManager.instance.AlarmClientMessage(string.Format(StringTableManager.GetGuildText(GuildText.GuildNameChangeSuccess), resultPacketData.guild_name));
	}

	/// <summary>
	/// Loads the guild raid list. If the server is in its check-time window, a WhildCheckTime event
	/// is raised in place of an alarm.
	/// </summary>
	private void OnGuildRaidList(string postString, string responseString)
	{
		Packet_GET_MAIN_RAID_GUILD packetData = UtilFunc.JsonDeserialize<Packet_GET_MAIN_RAID_GUILD>(postString);
		Result_GET_MAIN_RAID_GUILD resultPacketData = ParseRecievePacket<Result_GET_MAIN_RAID_GUILD>(packetData, responseString);
		if (resultPacketData.ERROR != ErrorCodes.kSUCCEEDED)
		{
			if (resultPacketData.ERROR == ErrorCodes.ERROR_GUILD_CHECK_TIME)
			{
				EventGenerator.instance.UpdateGuildRaidEvent(GuildRaidEventType.WhildCheckTime);
				return;
			}
			AlarmManager.instance.AlarmServerMessage(resultPacketData.CMD, resultPacketData, null, false);
		}
		else if (resultPacketData != null)
		{
			// The whole result packet goes to GuildRaidManager, and the list view is opened only
			// after it has been stored.
			GuildRaidManager.instance.SetGuildRaidList(resultPacketData);
			EventGenerator.instance.UpdateGuildRaidEvent(GuildRaidEventType.OpenGuildRaidList);
		}
	}

	/// <summary>
	/// Merges the guild member raid ranking into GuildRaidRankManager. On failure it raises a Fail
	/// rank event as well as the alarm, so the waiting view can react.
	/// </summary>
	private void OnGetGuildRaidMemberRanking(string postString, string responseString)
	{
		PacketLockManager.instance.waitingServerTime = 3f;
		Packet_GET_MY_RANK_LIST_GUILD packetData = UtilFunc.JsonDeserialize<Packet_GET_MY_RANK_LIST_GUILD>(postString);
		Result_GET_MY_RANK_LIST_GUILD resultPacketData = ParseRecievePacket<Result_GET_MY_RANK_LIST_GUILD>(packetData, responseString);
		if (resultPacketData.ERROR != ErrorCodes.kSUCCEEDED)
		{
			EventGenerator.instance.UpdateGuildRaidRankEvent(GuildRaidRankEventType.Fail);
			AlarmManager.instance.AlarmServerMessage(resultPacketData.CMD, resultPacketData, null, false);
			return;
		}
		if (resultPacketData.rank_list != null)
		{
			foreach (GuildRaidMemberRankingList item in resultPacketData.rank_list)
			{
				// Each received rank is raised by one before it is stored, so a received 0 is kept
				// as 1. The increment changes the packet object itself.
				item.rank++;
				// Entries are matched by friend_idx: a known member's entry is updated in place,
				// and an unknown one is added as a new GuildRaidGuildMemberRankInfo.
				GuildRaidGuildMemberRankInfo guildMemberRankInfo = GuildRaidRankManager.instance.GetGuildMemberRankInfo(item.friend_idx);
				if (guildMemberRankInfo != null)
				{
					guildMemberRankInfo.Update(item);
				}
				else
				{
					GuildRaidRankManager.instance.AddGuildMemberRankInfo(new GuildRaidGuildMemberRankInfo(item));
				}
			}
			// Sorting runs once after the whole list is merged, and only when a rank list was
			// received.
			GuildRaidRankManager.instance.SortAndSCRMemberRank();
		}
		EventGenerator.instance.UpdateGuildRaidRankEvent(GuildRaidRankEventType.GuildMemberSucceeded);
	}

	/// <summary>
	/// Merges the guild ranking for the period given by the response's req_type, for both the
	/// current list and the previous-period list.
	/// </summary>
	private void OnGetGuildRaidGuildRanking(string postString, string responseString)
	{
		PacketLockManager.instance.waitingServerTime = 3f;
		Packet_GET_RANK_LIST_GUILD packetData = UtilFunc.JsonDeserialize<Packet_GET_RANK_LIST_GUILD>(postString);
		Result_GET_RANK_LIST_GUILD resultPacketData = ParseRecievePacket<Result_GET_RANK_LIST_GUILD>(packetData, responseString);
		if (resultPacketData.ERROR != ErrorCodes.kSUCCEEDED)
		{
			EventGenerator.instance.UpdateGuildRaidRankEvent(GuildRaidRankEventType.Fail);
			AlarmManager.instance.AlarmServerMessage(resultPacketData.CMD, resultPacketData, null, false);
			return;
		}
		// The integer req_type is cast straight to GuildRaidGuildRankType, and that type selects
		// the storage slot and the success event.
		GuildRaidGuildRankType guildRaidGuildRankType = (GuildRaidGuildRankType)resultPacketData.req_type;
		if (resultPacketData.rank_list != null && resultPacketData.rank_list.Count > 0)
		{
			foreach (GuildRaidGuildRankInfo current in resultPacketData.rank_list)
			{
				// The same plus-one shift as for member ranks; guilds are matched by guild_idx
				// within the selected rank type.
				current.rank++;
				GuildRaidGuildRankInfo guildRankInfo = GuildRaidRankManager.instance.GetGuildRankInfo(guildRaidGuildRankType, current.guild_idx);
				if (guildRankInfo != null)
				{
					guildRankInfo.Update(current);
				}
				else
				{
					GuildRaidRankManager.instance.AddGuildRankInfo(guildRaidGuildRankType, new GuildRaidGuildRankInfo((GuildRankInfo)current));
				}
			}
		}
		if (resultPacketData.last_rank_list != null)
		{
			foreach (GuildRaidGuildRankInfo last_rank in resultPacketData.last_rank_list)
			{
				// Previous-period ranks are merged into their own store with the same shift,
				// lookup and add rules as the current list.
				last_rank.rank++;
				GuildRaidGuildRankInfo lastGuildRankInfo = GuildRaidRankManager.instance.GetLastGuildRankInfo(guildRaidGuildRankType, last_rank.guild_idx);
				if (lastGuildRankInfo != null)
				{
					lastGuildRankInfo.Update(last_rank);
				}
				else
				{
					GuildRaidRankManager.instance.AddLastGuildRankInfo(guildRaidGuildRankType, new GuildRaidGuildRankInfo((GuildRankInfo)last_rank));
				}
			}
		}
		// Sorting runs even when both lists were empty or missing.
		GuildRaidRankManager.instance.SortAndSCRGuildRank(guildRaidGuildRankType);
		// TodayGuildRank raises the this-week event and WeekGuildRank the last-week event; any
		// other type gets no success event, though its data was still stored.
		switch (guildRaidGuildRankType)
		{
		case GuildRaidGuildRankType.TodayGuildRank:
			EventGenerator.instance.UpdateGuildRaidRankEvent(GuildRaidRankEventType.GuildThisWeekSucceeded);
			break;
		case GuildRaidGuildRankType.WeekGuildRank:
			EventGenerator.instance.UpdateGuildRaidRankEvent(GuildRaidRankEventType.GuildLastWeekSucceeded);
			break;
		}
	}

	/// <summary>
	/// Starts a real guild raid run once the server accepts it, then hands off to the shared game
	/// start path.
	/// </summary>
	private void OnStartGuildRaid(string postString, string responseString)
	{
		Packet_REQ_START_GAME_GUILD packetData = UtilFunc.JsonDeserialize<Packet_REQ_START_GAME_GUILD>(postString);
		Result_REQ_START_GAME_GUILD resultPacketData = ParseRecievePacket<Result_REQ_START_GAME_GUILD>(packetData, responseString);
		if (resultPacketData.ERROR != ErrorCodes.kSUCCEEDED)
		{
			// Any failure clears the dungeon key. A wrong-day error or a check-time error raises
			// its own raid event, and any other error shows the alarm.
			LordUserManager.instance.lordUser.dungeonKey = 0;
			if (resultPacketData.ERROR == ErrorCodes.ERROR_GUILD_DIFF_DUNGEON_CODE)
			{
				EventGenerator.instance.UpdateGuildRaidEvent(GuildRaidEventType.WrongDay);
			}
			else if (resultPacketData.ERROR == ErrorCodes.ERROR_GUILD_CHECK_TIME)
			{
				EventGenerator.instance.UpdateGuildRaidEvent(GuildRaidEventType.WhildCheckTime);
			}
			else
			{
				AlarmManager.instance.AlarmServerMessage(resultPacketData.CMD, resultPacketData, null, false);
			}
			return;
		}
		// The server-issued dungeon key is stored for the run.
		LordUserManager.instance.lordUser.dungeonKey = resultPacketData.dungeon_key;
		// Member rankings in the start reply are merged with the same plus-one rule as in
		// OnGetGuildRaidMemberRanking.
		if (resultPacketData.rank_list != null)
		{
			foreach (GuildRaidMemberRankingList item in resultPacketData.rank_list)
			{
				item.rank++;
				GuildRaidGuildMemberRankInfo guildMemberRankInfo = GuildRaidRankManager.instance.GetGuildMemberRankInfo(item.friend_idx);
				if (guildMemberRankInfo != null)
				{
					guildMemberRankInfo.Update(item);
				}
				else
				{
					GuildRaidRankManager.instance.AddGuildMemberRankInfo(new GuildRaidGuildMemberRankInfo(item));
				}
			}
			GuildRaidRankManager.instance.SortAndSCRMemberRank();
		}
		if (resultPacketData.daily_count != null)
		{
			DailyCountInfo daily_count = resultPacketData.daily_count;
			// A region-clear count is routed to the DungeonManager entry whose key is the
			// hex-decoded daily_code. Any other count type is added to LimitCountManager or
			// updates the entry for its daily_type.
			if (daily_count.daily_type == LimitCountType.RegionClear)
			{
				int key = DataFunc.ConvertHexU32(daily_count.daily_code);
				RegionClear regionClear = DungeonManager.instance.GetRegionClear(key);
				regionClear.UpdateRegionClearCount(daily_count);
			}
			else
			{
				LimitCountInfo limitCountInfo = LimitCountManager.instance.GetLimitCountInfo(daily_count.daily_type);
				if (limitCountInfo == null)
				{
					LimitCountManager.instance.AddLimitCount(daily_count);
				}
				else
				{
					limitCountInfo.UpdateLimitCount(daily_count);
				}
			}
		}
		if (resultPacketData.lord_info != null)
		{
			LordFlag lordFlagResult = LordUserManager.instance.UpdateServerData(resultPacketData.lord_info);
			EventGenerator.instance.UpdateLordInfo(lordFlagResult);
		}
		if (resultPacketData.item_list != null)
		{
			// Each returned item is stored in the inventory, and an update event is then raised
			// with the item's hex-decoded code.
			for (int i = 0; i < resultPacketData.item_list.Count; i++)
			{
				InventoryItemManager.instance.UpdateItem(resultPacketData.item_list[i]);
				int code = DataFunc.ConvertHexU32(resultPacketData.item_list[i].item_code);
				EventGenerator.instance.UpdateItem(code);
			}
		}
		if (resultPacketData.permanent_achieve_arr != null)
		{
			foreach (PermanentAchieve item2 in resultPacketData.permanent_achieve_arr)
			{
				if (item2.permanent_achieve)
				{
					string acvCode = item2.acv_permanent_code;
					SystemNotificationManager.instance.Enqueue(AchievementManager.instance.SetAchievementToSubjected(DataFunc.ConvertHexU32(acvCode)));
				}
			}
		}
		if (resultPacketData.activate_event_achieve != null)
		{
			AchievementEventManager.instance.UpdateAchievementEventList(resultPacketData.activate_event_achieve, true, false);
		}
		if (resultPacketData.activate_process_achieve != null)
		{
			AchievementEventManager.instance.UpdateAchievementEventList(resultPacketData.activate_process_achieve, false, false);
		}
		if (resultPacketData.reward_info != null)
		{
			AchievementEventManager.instance.UpdateAchievementEventRewardInfo(resultPacketData.reward_info);
		}
		// The score limit from the reply is applied to the raid score manager and marked as set.
		BattleManager.instance.raidScoreManager.scoreLimit = resultPacketData.bonus_limit;
		BattleManager.instance.raidScoreManager.scoreLimitSet = true;
		LordUserManager.instance.lordUser.replay = resultPacketData.replay;
		// The practice flag is cleared here. ExcuteGuildRaidGameResult later reads it to decide
		// how the day's score is recorded.
		GuildRaidManager.instance.isPracticeMode = false;
		OnStartGame2ndWithFriend(packetData, resultPacketData);
	}

	/// <summary>
	/// Starts a practice run. Errors follow the same rules as OnStartGuildRaid, but the success
	/// path handles only ranks, lord info, the score limit and replay.
	/// </summary>
	private void OnStartGuildRaidPractice(string postString, string responseString)
	{
		Packet_REQ_PRACTICE_START_GUILD packetData = UtilFunc.JsonDeserialize<Packet_REQ_PRACTICE_START_GUILD>(postString);
		Result_REQ_PRACTICE_START_GUILD resultPacketData = ParseRecievePacket<Result_REQ_PRACTICE_START_GUILD>(packetData, responseString);
		if (resultPacketData.ERROR != ErrorCodes.kSUCCEEDED)
		{
			LordUserManager.instance.lordUser.dungeonKey = 0;
			if (resultPacketData.ERROR == ErrorCodes.ERROR_GUILD_DIFF_DUNGEON_CODE)
			{
				EventGenerator.instance.UpdateGuildRaidEvent(GuildRaidEventType.WrongDay);
			}
			else if (resultPacketData.ERROR == ErrorCodes.ERROR_GUILD_CHECK_TIME)
			{
				EventGenerator.instance.UpdateGuildRaidEvent(GuildRaidEventType.WhildCheckTime);
			}
			else
			{
				AlarmManager.instance.AlarmServerMessage(resultPacketData.CMD, resultPacketData, null, false);
			}
			return;
		}
		// The dungeon key is 0 even on success, so a practice run never holds a server dungeon
		// key.
		LordUserManager.instance.lordUser.dungeonKey = 0;
		if (resultPacketData.rank_list != null)
		{
			foreach (GuildRaidMemberRankingList item in resultPacketData.rank_list)
			{
				item.rank++;
				GuildRaidGuildMemberRankInfo guildMemberRankInfo = GuildRaidRankManager.instance.GetGuildMemberRankInfo(item.friend_idx);
				if (guildMemberRankInfo != null)
				{
					guildMemberRankInfo.Update(item);
				}
				else
				{
					GuildRaidRankManager.instance.AddGuildMemberRankInfo(new GuildRaidGuildMemberRankInfo(item));
				}
			}
			GuildRaidRankManager.instance.SortAndSCRMemberRank();
		}
		if (resultPacketData.lord_info != null)
		{
			LordFlag lordFlagResult = LordUserManager.instance.UpdateServerData(resultPacketData.lord_info);
			EventGenerator.instance.UpdateLordInfo(lordFlagResult);
		}
		BattleManager.instance.raidScoreManager.scoreLimit = resultPacketData.bonus_limit;
		BattleManager.instance.raidScoreManager.scoreLimitSet = true;
		LordUserManager.instance.lordUser.replay = resultPacketData.replay;
		// The practice flag is set so that the result step keeps the stored score rather than the
		// run's points.
		GuildRaidManager.instance.isPracticeMode = true;
		OnStartGame2ndWithFriend(packetData, resultPacketData);
	}

	/// <summary>
	/// Receives the guild raid result reply. The raw strings are stored for
	/// ExcuteGuildRaidGameResult, and that method runs now only if the game over window is waiting
	/// for a refresh packet.
	/// </summary>
	private void OnGameResultGuildRaid(string postString, string responseString)
	{
		Packet_REQ_RESULT_GAME_GUILD packetData = UtilFunc.JsonDeserialize<Packet_REQ_RESULT_GAME_GUILD>(postString);
		Result_REQ_GAME_RESULT_GUILD resultPacketData = ParseRecievePacket<Result_REQ_GAME_RESULT_GUILD>(packetData, responseString);
		dungeonPostString = postString;
		dungeonResponseString = responseString;
		// The local save and game snapshot are deleted unless the request failed for lack of
		// network, so an offline result keeps them for a retry.
		if (resultPacketData.ERROR != ErrorCodes.ERROR_NOT_CONNECTED_NETWORK)
		{
			ES2.Delete(Global.tagSave);
			GameSnapShotSystem.instance.DestroySnapShot();
		}
		GameOverGUI gameOverGUI = GUIManager.instance.GetWindow(WindowType.GameOver) as GameOverGUI;
		// If the window is not waiting yet, the stored strings stay in place until
		// ExcuteGuildRaidGameResult is called later.
		if (gameOverGUI.isExpectRefreshPacket)
		{
			ExcuteGuildRaidGameResult();
		}
	}

	/// <summary>
	/// Practice version of the result handler, with the same storing of strings, save deletion rule
	/// and deferred execution.
	/// </summary>
	private void OnGameResultGuildRaidPracticeMode(string postString, string responseString)
	{
		Packet_REQ_PRACTICE_RESULT_GUILD packetData = UtilFunc.JsonDeserialize<Packet_REQ_PRACTICE_RESULT_GUILD>(postString);
		Result_REQ_PRACTICE_RESULT_GUILD resultPacketData = ParseRecievePacket<Result_REQ_PRACTICE_RESULT_GUILD>(packetData, responseString);
		dungeonPostString = postString;
		dungeonResponseString = responseString;
		if (resultPacketData.ERROR != ErrorCodes.ERROR_NOT_CONNECTED_NETWORK)
		{
			ES2.Delete(Global.tagSave);
			GameSnapShotSystem.instance.DestroySnapShot();
		}
		GameOverGUI gameOverGUI = GUIManager.instance.GetWindow(WindowType.GameOver) as GameOverGUI;
		if (gameOverGUI.isExpectRefreshPacket)
		{
			ExcuteGuildRaidGameResult();
		}
	}

	/// <summary>
	/// Parses the stored result strings and applies the raid result. It returns true after the
	/// reward step and false on any error.
	/// </summary>
	public bool ExcuteGuildRaidGameResult()
	{
		Packet_REQ_RESULT_GAME_GUILD packetData = UtilFunc.JsonDeserialize<Packet_REQ_RESULT_GAME_GUILD>(dungeonPostString);
		// The stored response is parsed as the general Result_GAME_RESULT, not the guild-specific
		// result type used in the handlers above.
		Result_GAME_RESULT resultPacketData = ParseRecievePacket<Result_GAME_RESULT>(packetData, dungeonResponseString);
		if (resultPacketData.ERROR != ErrorCodes.kSUCCEEDED)
		{
			// On a network failure the alarm gets a fallback callback that sends the result
			// request again, and no failed-result dungeon event is raised.
			if (resultPacketData.ERROR == ErrorCodes.ERROR_NOT_CONNECTED_NETWORK)
			{
				AlarmManager.instance.AlarmServerMessage(resultPacketData.CMD, resultPacketData, FallbackSendReqGuildRaidDungeonResult, false);
				return false;
			}
			// Every other error raises FailDungeonResultData first and is then shown as a
			// wrong-day event, a check-time event or a server alarm.
			EventGenerator.instance.DungeonEvent(DungeonEvent.FailDungeonResultData);
			if (resultPacketData.ERROR == ErrorCodes.ERROR_GUILD_DIFF_DUNGEON_CODE)
			{
				EventGenerator.instance.UpdateGuildRaidEvent(GuildRaidEventType.WrongDay);
			}
			else if (resultPacketData.ERROR == ErrorCodes.ERROR_GUILD_CHECK_TIME)
			{
				EventGenerator.instance.UpdateGuildRaidEvent(GuildRaidEventType.WhildCheckTime);
			}
			else
			{
				AlarmManager.instance.AlarmServerMessage(resultPacketData.CMD, resultPacketData);
			}
			return false;
		}
		// For a real run the day's score is the higher of the run's points and the stored score,
		// so 1200 points against a stored 1500 keeps 1500. A practice run leaves the stored score
		// as it is.
		if (!GuildRaidManager.instance.isPracticeMode)
		{
			GuildRaidManager.instance.SetTodayGuildRaidScore(Mathf.Max(BattleManager.instance.raidScoreManager.currentPoint, GuildRaidManager.instance.myScore));
		}
		else
		{
			GuildRaidManager.instance.SetTodayGuildRaidScore(GuildRaidManager.instance.myScore);
		}
		// The reward step runs only after the day's score has been updated.
		ExceuteDungeonReward(packetData, resultPacketData, true, true);
		return true;
	}
}
