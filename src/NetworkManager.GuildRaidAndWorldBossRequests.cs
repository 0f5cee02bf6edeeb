/*
 * Builds request packets for guild management, guild raids and the world boss raid, and posts each
 * one to the game server URL through _Send together with the handler that will read the reply.
 * Raid and world boss result packets are serialized into the ES2 slot named by Global.tagSave, so
 * a fallback method can reload and resend the same packet after a network failure. Both result
 * senders clear the raid score limit once the packet is built, so the next run starts without one.
 * The rest of the file calls named methods on the current Android activity for login, logout,
 * payment and account events. Login results coming back from that side set guest mode and then
 * either log out or start certification.
 */
using System;

using UnityEngine;





public partial class NetworkManager : MonoBehaviour 
{
	/// <summary>
	/// Both branches send the same packet, so only the reply handler differs: a returnMsgType of 0
	/// routes the reply to the friend guild handler, and any other value (for example 1 or 255)
	/// routes it to the PvP guild handler.
	/// </summary>
	public bool SendRequestUnknownUserGuildInfo(long lordId, byte returnMsgType)
	{
		Packet_GET_FRIEND_GUILD_INFO postPacket = new Packet_GET_FRIEND_GUILD_INFO();
		postPacket.selected_lord_idx = lordId;

		// Resets PacketLockManager's waiting time before sending. Some senders below do this only
		// after _Send returns true.
		PacketLockManager.instance.waitingServerTime = 0.0f;
		if(returnMsgType == 0)
		{
			return _Send(NetworkDefine.urlGameServer, postPacket, OnGetRequestFriendGuildInfo); 
		}
		return _Send(NetworkDefine.urlGameServer, postPacket, OnGetRequestPvpGuildInfo); 
	}

	/// <summary>
	/// A type of 0 returns false and sends nothing. Any other value sends the reward packet, which
	/// carries no fields set here.
	/// </summary>
	public bool SendGetPreviousDayAttendanceCount(byte type)
	{
		Packet_GET_REWARD_GUILD postPacket = new Packet_GET_REWARD_GUILD();
		if(type == 0)
		{
			return false;
		}
		return _Send(NetworkDefine.urlGameServer, postPacket, OnGetPreviousDayNewMark); 
	}

	public bool SendGetGuildMarkChange(long guildidx, short panel, short edge)
	{
		Packet_GUILD_MARK postPacket = new Packet_GUILD_MARK();
		postPacket.guild_idx = guildidx;
		postPacket.panel = panel;
		// The edge argument is written to the packet's logo field.
		postPacket.logo = edge;
		
		PacketLockManager.instance.waitingServerTime = 0.0f;
		return _Send(NetworkDefine.urlGameServer, postPacket, OnGetGuildMarkChange); 
	}
	
	public bool SendGetGuildNameChange(string newName)
	{
		Packet_GUILD_NAME postPacket = new Packet_GUILD_NAME();
		// The guild index is not a parameter. It is read from GuildSystemManager's current guild,
		// so this needs a current guild to be set first.
		postPacket.guild_idx = GuildSystemManager.instance.guilduserinfo.currentGuildIdx;
		postPacket.guild_name = newName;

		
		PacketLockManager.instance.waitingServerTime = 0.0f;
		return _Send(NetworkDefine.urlGameServer, postPacket, OnGetGuildNameChange); 
	}
	
#region Guild Raid
	
	public bool SendGuildRaidList()
	{
		Packet_GET_MAIN_RAID_GUILD postData = new Packet_GET_MAIN_RAID_GUILD();
				
		return _Send(NetworkDefine.urlGameServer, postData, OnGuildRaidList);
	}
	
	public bool SendGetGuildRaidMemberRanking()
	{
		Packet_GET_MY_RANK_LIST_GUILD postData = new Packet_GET_MY_RANK_LIST_GUILD();
		// The waiting time is reset only if _Send reports success, so a failed send leaves
		// PacketLockManager's timer as it was.
		bool bRtn = _Send(NetworkDefine.urlGameServer, postData, OnGetGuildRaidMemberRanking);
		if(bRtn)
			PacketLockManager.instance.waitingServerTime = 0.0f;
		return bRtn;
	}

	public bool SendGetGuidlRaidGuildRanking(int rankingPageNum, GuildRaidGuildRankType rankType)
	{		
		Packet_GET_RANK_LIST_GUILD postData = new Packet_GET_RANK_LIST_GUILD();
		postData.rank_page = rankingPageNum;
		// The rank type enum is sent as its integer value, next to the page number the caller asks
		// for.
		postData.req_type = (int)rankType;
		bool bRtn = _Send(NetworkDefine.urlGameServer, postData, OnGetGuildRaidGuildRanking);
		if(bRtn)
			PacketLockManager.instance.waitingServerTime = 0.0f;
		return bRtn;
	}
	
	/// <summary>
	/// Builds the same fields as the practice start below and differs only in packet type and reply
	/// handler. A change to one usually needs the same change in the other.
	/// </summary>
	public bool SendStartGuildRaid(string dungeonID, long friend_idx, long friend_crs_idx, int teamCombatPower)
	{
		Packet_REQ_START_GAME_GUILD postPacket = new Packet_REQ_START_GAME_GUILD();
		postPacket.friend_idx = friend_idx;
		postPacket.dg_code = dungeonID;
		postPacket.combat_force = teamCombatPower;
		// The resource type comes from DungeonManager's current guild raid setting and is sent as
		// an int, not passed in by the caller.
		postPacket.res_type = (int)DungeonManager.instance.guildRaidResourceType;
		postPacket.friend_crs_idx = friend_crs_idx;
		// The attack team is the instance id list of AttackTeamManager's current team at the
		// moment of sending.
		postPacket.attack_team = AttackTeamManager.instance.GetCurrentTeamInstanceIdList();
				
		return _Send(NetworkDefine.urlGameServer, postPacket, OnStartGuildRaid);
	}
	
	public bool SendStartGuildRaidPractice(string dungeonID, long friend_idx, long friend_crs_idx, int teamCombatPower)
	{		
		Packet_REQ_PRACTICE_START_GUILD postPacket = new Packet_REQ_PRACTICE_START_GUILD();
		postPacket.friend_idx = friend_idx;
		postPacket.dg_code = dungeonID;
		postPacket.combat_force = teamCombatPower;
		postPacket.res_type = (int)DungeonManager.instance.guildRaidResourceType;
		postPacket.friend_crs_idx = friend_crs_idx;
		postPacket.attack_team = AttackTeamManager.instance.GetCurrentTeamInstanceIdList();
				
		return _Send(NetworkDefine.urlGameServer, postPacket, OnStartGuildRaidPractice);
	}
	
	public bool SendGameResultGuildRaid(int dungeonID, int dungeonKey, int lordGauge, int score, int scoreGrade)
	{
		Packet_REQ_RESULT_GAME_GUILD postPacket = new Packet_REQ_RESULT_GAME_GUILD();
		postPacket.dungeon_key = dungeonKey;
		postPacket.now_lord_gauge = lordGauge;
		// "X" gives uppercase hex, so a dungeonID of 255 is sent as "FF". The key check below uses
		// lowercase "x" and would send "ff".
		postPacket.clear_stage.dg_code = dungeonID.ToString("X");
		postPacket.clear_stage.score = score;
		postPacket.clear_stage.score_type = scoreGrade;
						
		// The compressed trace log is attached when any one of these holds: a score limit is set
		// and the score reaches it, the score is zero or less, an abusing score is recorded, the
		// trace log manager asks for a replay, or the lord user is flagged for replay. With a
		// limit of 50000 set, a score of 60000 attaches the log. A score of 40000 with no other
		// flag sends an empty string.
		if ((BattleManager.instance.raidScoreManager.scoreLimitSet && score >= BattleManager.instance.raidScoreManager.scoreLimit) ||
			score <= 0 || AbusingScoreManager.instance.abusingScore > 0 || StatChangeTraceLogManager.instance.IsDungeonToSendReplay ||
			StatChangeTraceLogManager.instance.AnotherIsueToSendReplay != StatChangeTraceLogManager.AnotherIsueToSendReplayType.NoIssue || LordUserManager.instance.lordUser.replay)
		{
			postPacket.replay_data = StatChangeTraceLogManager.instance.CompressedTraceLog();
		}
		else
		{
			postPacket.replay_data = string.Empty;
		}
		// The limit is cleared after use, so a later result is not checked against this run's
		// limit.
		BattleManager.instance.raidScoreManager.scoreLimitSet = false;
		BattleManager.instance.raidScoreManager.scoreLimit = 0;
		
		// The packet is saved before it is sent. FallbackSendReqGuildRaidDungeonResult reloads
		// exactly this JSON to resend the same result.
		ES2.Save(UtilFunc.JsonSerialize(postPacket), Global.tagSave);
		return _Send(NetworkDefine.urlGameServer, postPacket, OnGameResultGuildRaid);
	}
	
	public bool SendGameResultGuildRaidPracticeMode(int dungeonID, int dungeonKey, int lordGauge, int score, int scoreGrade)
	{
		Packet_REQ_PRACTICE_RESULT_GUILD postPacket = new Packet_REQ_PRACTICE_RESULT_GUILD();
		postPacket.dungeon_key = dungeonKey;
		postPacket.now_lord_gauge = lordGauge;
		postPacket.clear_stage.dg_code = dungeonID.ToString("X");
		postPacket.clear_stage.score = score;
		postPacket.clear_stage.score_type = scoreGrade;
						
		// Practice results send no replay data and are not saved for resend, but they still clear
		// the score limit like the real result does.
		BattleManager.instance.raidScoreManager.scoreLimitSet = false;
		BattleManager.instance.raidScoreManager.scoreLimit = 0;
		
		return _Send(NetworkDefine.urlGameServer, postPacket, OnGameResultGuildRaidPracticeMode);
	}

	/// <summary>
	/// The message box result is ignored. The packet is rebuilt from the JSON saved by
	/// SendGameResultGuildRaid and sent to the same handler, so a save must have happened earlier.
	/// </summary>
	public void FallbackSendReqGuildRaidDungeonResult(MessageBoxResult result)
	{
		Packet_REQ_RESULT_GAME_GUILD postPacket = UtilFunc.JsonDeserialize<Packet_REQ_RESULT_GAME_GUILD>(ES2.Load<string>(Global.tagSave));
		_Send(NetworkDefine.urlGameServer, postPacket, OnGameResultGuildRaid);
	}

	public bool SendCheckGuildRaidKey(int dungeonID, int dungeonKey)
	{
		Packet_REQ_GUILD_RAID_CHECK_DUNGEONK_KEY postPacket = new Packet_REQ_GUILD_RAID_CHECK_DUNGEONK_KEY();
		// Lowercase hex of the dungeon id, sent with GuildRaidManager's current week count.
		postPacket.dg_code = dungeonID.ToString("x");
		postPacket.dg_key = dungeonKey;
		postPacket.week_count = GuildRaidManager.instance.weekCount;
		
		return _Send(NetworkDefine.urlGameServer, postPacket, OnCheckGuildRaidKey);
	}
	
	public bool SendSetGuildRaidMercenary(GuildRaidHiredSoldierInfo guildRaidMercenaryInfo)
	{
		// A null info is logged as an error and returns false without building or sending a
		// packet.
		if (guildRaidMercenaryInfo == null)
		{
			Debug.LogError ("guildRaidMercenaryInfo == null");
			return false; 	
		}

		Packet_SET_HIRED_GUILD postData = new Packet_SET_HIRED_GUILD();
		postData.guild_hired_soldier_info = guildRaidMercenaryInfo;
		
		return _Send(NetworkDefine.urlGameServer, postData, OnSetGuildRaidMercenary);
	}
	
	public bool SendSetGuildRaidMercenaryAtDay(long instanceID, DayOfWeek day)
	{
		Packet_SET_HIRED_GUILD_DECK postPacket = new Packet_SET_HIRED_GUILD_DECK();
		// The mercenary instance id is paired with a DayOfWeek value, so each call sets the
		// mercenary for one weekday.
		postPacket.crs_idx = instanceID;
		postPacket.day_of_week = day;
		
		bool bRtn = _Send(NetworkDefine.urlGameServer, postPacket, OnSetGuildRaidMercenaryAtDay);
		if(bRtn)
			PacketLockManager.instance.waitingServerTime = 0.0f;
		return bRtn;
	}
	
	public bool SendGetGuildRaidMercenary()
	{
		Packet_GET_HIRED_GUILD_DECK postPacket = new Packet_GET_HIRED_GUILD_DECK();
		
		bool bRtn = _Send(NetworkDefine.urlGameServer, postPacket, OnGetGuildRaidMercenary);
		if(bRtn)
			PacketLockManager.instance.waitingServerTime = 0.0f;
		return bRtn;
	}


#endregion Guild Raid	
	
	// 보스 레이드

	public bool SendGetWorldBossRaidTeam()
	{
		Packet_WORLDBOSS_GET_ATTACK_TEAM postData = new Packet_WORLDBOSS_GET_ATTACK_TEAM();
		bool bRtn = _Send(NetworkDefine.urlGameServer, postData, OnGetWorldBossRaidTeam);		
		if(bRtn)
			PacketLockManager.instance.waitingServerTime = 0.0f;		
		return bRtn;
	}

	public bool SendSetWorldBossRaidTeam(long[] attackTeams)
	{
		Packet_WORLDBOSS_SET_ATTACK_TEAM postData = new Packet_WORLDBOSS_SET_ATTACK_TEAM();
		postData.worldboss_attack_team = attackTeams;

		bool bRtn = _Send(NetworkDefine.urlGameServer, postData, OnSetWorldBossRaidTeam);		
		if(bRtn)
			PacketLockManager.instance.waitingServerTime = 0.0f;		
		return bRtn;
	}

	public bool SendStartWorldBossRaid(string dungeonID)
	{
		Packet_WORLDBOSS_START_GAME postPacket = new Packet_WORLDBOSS_START_GAME();
		// The cycle number is read from WorldBossRaidManager's current raid info, not from a
		// parameter.
		postPacket.dg_code = string.Format("{0:X}", dungeonID);
		postPacket.cycle_no = WorldBossRaidManager.instance.worldBossRaidInfo.cycleNo;
		return _Send(NetworkDefine.urlGameServer, postPacket, OnStartWorldBossRaid);
	}

	public bool SendCheckWorldBossRaidKey(int dungeonID, int dungeonKey, int cycleNo)
	{
		Packet_WORLDBOSS_CHECK_DUNGEON_KEY postPacket = new Packet_WORLDBOSS_CHECK_DUNGEON_KEY();
		postPacket.dg_code = dungeonID.ToString("x");
		postPacket.dungeon_key = dungeonKey;
		postPacket.cycle_no = cycleNo;

		return _Send(NetworkDefine.urlGameServer, postPacket, OnCheckWorldBossKey);
	}

	public void OnCheckWorldBossKey(string postString, string responseString)
	{
		// The posted JSON is parsed back into its packet so ParseRecievePacket can pair the reply
		// with the request it answers.
		Packet_WORLDBOSS_CHECK_DUNGEON_KEY postPacket = UtilFunc.JsonDeserialize<Packet_WORLDBOSS_CHECK_DUNGEON_KEY>(postString);
		Result_WORLDBOSS_CHECK_DUNGEON_KEY recvPacket = ParseRecievePacket<Result_WORLDBOSS_CHECK_DUNGEON_KEY>(postPacket, responseString);

		if(recvPacket.ERROR != ErrorCodes.SUCCESS)
		{
			// On any error the saved game snapshot is destroyed before the alarm is shown, so the
			// interrupted stage cannot be restored afterwards.
			GameSnapShotSystem.instance.DestroySnapShot();
			AlarmManager.instance.AlarmServerMessage(recvPacket.CMD, recvPacket);
		}
		else
		{
			// When the server accepts the dungeon key, the stage is restored from the snapshot.
			GameApp.instance.RestoreGameStage(false);
		}
	}

	/// <summary>
	/// Builds a losing result from the snapshot's basis data instead of live raid state: is_win is
	/// false, and the score is the snapshot's added points.
	/// </summary>
	public bool SendWorldBossRaidGameResultForCancellation()
	{
		Packet_WORLDBOSS_RESULT_GAME postPacket = new Packet_WORLDBOSS_RESULT_GAME();

		postPacket.dungeon_key = GameSnapShotSystem.instance.basisSnapInfo.lordUser_dungeonKey;
		
		var addPoint = GameSnapShotSystem.instance.basisSnapInfo.worldBossRaidBasis.addPoint;
		postPacket.cycle_no = GameSnapShotSystem.instance.basisSnapInfo.worldBossRaidBasis.cycleNo;
		postPacket.is_win = false;
		postPacket.dg_code = GameSnapShotSystem.instance.basisSnapInfo.lordUser_dungeonID.ToString("x");
		postPacket.score = addPoint;
		postPacket.ship_hp = GameSnapShotSystem.instance.basisSnapInfo.worldBossRaidBasis.currentShipHp;

		// The abusing score bonus is copied only when both the in-game snapshot and its stage data
		// exist. Otherwise score_bonus keeps the packet's default value.
		if (GameSnapShotSystem.instance.inGameSnapInfo != null && GameSnapShotSystem.instance.inGameSnapInfo.stageMisc != null)
		{
			postPacket.score_bonus = GameSnapShotSystem.instance.inGameSnapInfo.stageMisc.abusingScore;
		}
		postPacket.replay_data = null;
		
		var result = _Send(NetworkDefine.urlGameServer, postPacket, OnWorldBossRaidGameResultForCancellation);

		// The sent packet is saved so FallbackSendWorldBossRaidGameResultForCancellation can
		// resend the same JSON.
		ES2.Save(UtilFunc.JsonSerialize(postPacket), Global.tagSave);
		
		return result;
	}

	void OnWorldBossRaidGameResultForCancellation(string postString, string responseString)
	{
		Packet_WORLDBOSS_RESULT_GAME postPacket = UtilFunc.JsonDeserialize<Packet_WORLDBOSS_RESULT_GAME>(postString);
		Result_WORLDBOSS_RESULT_GAME recvPacket = ParseRecievePacket<Result_WORLDBOSS_RESULT_GAME>(postPacket, responseString);
		// The raw request and reply strings are kept in dungeonPostString and
		// dungeonResponseString for later use outside this handler.
		dungeonPostString = postString;
		dungeonResponseString = responseString;
		
		// The saved packet and the snapshot are removed on every outcome except a lost connection.
		// Keeping them in that one case is what lets the fallback resend reload the packet.
		if (recvPacket.ERROR != ErrorCodes.ERROR_NOT_CONNECTED_NETWORK)
		{
			ES2.Delete(Global.tagSave);
			GameSnapShotSystem.instance.DestroySnapShot();
		}
		
		if(recvPacket.ERROR != ErrorCodes.SUCCESS)
		{
			if (recvPacket.ERROR == ErrorCodes.ERROR_NOT_CONNECTED_NETWORK)
			{
				// For a lost connection, the alarm gets the fallback method as its callback, so
				// the player's answer resends the saved packet.
				AlarmManager.instance.AlarmServerMessage(recvPacket.CMD, recvPacket, FallbackSendWorldBossRaidGameResultForCancellation);
			}
			else
			{
				AlarmManager.instance.AlarmServerMessage(recvPacket.CMD, recvPacket);
			}
		}
		else
		{
			// On success the reward is applied, then the world boss reward window is created,
			// fetched and opened. The window steps run only if the fetched window is a
			// DungeonResultWorldBossGUI.
			ExceuteDungeonReward(null, recvPacket, true);
			EventGenerator.instance.UpdateGUI(GUIEventType.Create, WindowType.WorldBossRaidRewardGUI);
			DungeonResultWorldBossGUI gui = GUIManager.instance.GetWindow(WindowType.WorldBossRaidRewardGUI) as DungeonResultWorldBossGUI;
			if (gui != null)
			{
				gui.Init(false, true);
				gui.OpenWindow();
				gui.ReadyReward();
			}
		}
	}
	
	public void FallbackSendWorldBossRaidGameResultForCancellation(MessageBoxResult result)
	{
		// Reloads the JSON saved by the cancellation sender and sends it to the same handler
		// again. That handler deletes the save only once the reply is not a connection error.
		Packet_WORLDBOSS_RESULT_GAME postPacket = UtilFunc.JsonDeserialize<Packet_WORLDBOSS_RESULT_GAME>(ES2.Load<string>(Global.tagSave));
		_Send(NetworkDefine.urlGameServer, postPacket, OnWorldBossRaidGameResultForCancellation);
	}
	
	public bool SendGameResultWorldBossRaid(int dungeonID, int dungeonKey, bool isWin)
	{
		Packet_WORLDBOSS_RESULT_GAME postPacket = new Packet_WORLDBOSS_RESULT_GAME();
						
		// The score sent is the raid score manager's added points, and the ship HP is
		// WorldBossRaidManager's current value.
		var addPoint = WorldBossRaidManager.instance.raidScoreManager.addPoint;
		
		postPacket.cycle_no = WorldBossRaidManager.instance.worldBossRaidInfo.cycleNo;
		postPacket.is_win = isWin;
		postPacket.dungeon_key = dungeonKey;
		postPacket.dg_code = dungeonID.ToString("x");
		postPacket.score = addPoint;
		postPacket.ship_hp = WorldBossRaidManager.instance.currentShipHp;
		
		// Same replay rule as the guild raid result, using the world-boss added points as the
		// score and the bonus limit of the world boss start reply.
		if ((WorldBossRaidManager.instance.raidScoreManager.scoreLimitSet && addPoint >= WorldBossRaidManager.instance.raidScoreManager.scoreLimit) ||
			addPoint <= 0 || AbusingScoreManager.instance.abusingScore > 0 || StatChangeTraceLogManager.instance.IsDungeonToSendReplay ||
			StatChangeTraceLogManager.instance.AnotherIsueToSendReplay != StatChangeTraceLogManager.AnotherIsueToSendReplayType.NoIssue || LordUserManager.instance.lordUser.replay)
		{
			postPacket.replay_data = StatChangeTraceLogManager.instance.CompressedTraceLog();
		}
		else
		{
			postPacket.replay_data = string.Empty;
		}
		// The bonus limit is cleared after the replay decision, as in the guild raid result.
		WorldBossRaidManager.instance.raidScoreManager.scoreLimitSet = false;
		WorldBossRaidManager.instance.raidScoreManager.scoreLimit = 0;
		
		// Saved before sending, under the same Global.tagSave slot the cancellation path uses. A
		// later save in either path replaces an earlier one.
		ES2.Save(UtilFunc.JsonSerialize(postPacket), Global.tagSave);
		
		return _Send(NetworkDefine.urlGameServer, postPacket, OnGameResultWorldBossRaid);
	}

	/// <summary>
	/// This and SendEnterWorldBossLobby send the same request packet. Only the reply handler
	/// differs.
	/// </summary>
	public bool SendGetWorldBossInfo()
	{
		Packet_WORLDBOSS_GET_MY_INFO postPacket = new Packet_WORLDBOSS_GET_MY_INFO();
		return _Send(NetworkDefine.urlGameServer, postPacket, OnGetWorldBossInfo);
	}
	
	public bool SendEnterWorldBossLobby()
	{
		Packet_WORLDBOSS_GET_MY_INFO postPacket = new Packet_WORLDBOSS_GET_MY_INFO();
		return _Send(NetworkDefine.urlGameServer, postPacket, OnEnterWorldBossLobby);
	}
	
	public bool SendGetContributeActivityResult(int cycleNo, int index)
	{
		Packet_WORLDBOSS_RESULT_CONTRIBUTION postPacket = new Packet_WORLDBOSS_RESULT_CONTRIBUTION();
		postPacket.cycle_no = cycleNo;
		// The index is clamped to 0..4, so -1 reads entry 0 and 7 reads entry 4. Only the first
		// five entries of ContributeActivityId can be sent.
		postPacket.contribution_code = GameDefs.ContributeActivityId[Mathf.Clamp(index, 0, 4)];
		
		return _Send(NetworkDefine.urlGameServer, postPacket, OnGetContributeActivityResult);
	}
	
	public bool SendGetResultWorldBossEventInfo(int cycleNo, int eventNo)
	{
		Packet_WORLDBOSS_RESULT_EVENT postPacket = new Packet_WORLDBOSS_RESULT_EVENT();
		postPacket.cycle_no = cycleNo;
		postPacket.event_no = eventNo;
		
		return _Send(NetworkDefine.urlGameServer, postPacket, OnGetResultWorldBossEventInfo);
	}
	
	public bool SendGetRescueActivityRestult(int cycleNo)
	{
		Packet_WORLDBOSS_ACT_RESCUE postPacket = new Packet_WORLDBOSS_ACT_RESCUE();
		postPacket.cycle_no = cycleNo;
		
		return _Send(NetworkDefine.urlGameServer, postPacket, OnGetRescueActivityRestult);
	}
	
	public bool SendGetWorldBossRank(int cycleNo)
	{
		Packet_WORLDBOSS_GET_RANK postPacket = new Packet_WORLDBOSS_GET_RANK();
		postPacket.cycle_no = cycleNo;
		
		return _Send(NetworkDefine.urlGameServer, postPacket, OnGetWorldBossRank);
	}

	public bool SendGetWorldBossTrophy(int cycleNo)
	{
		// The packet is sent without any field set here. The cycleNo argument is not written to
		// it.
		Packet_WORLDBOSS_GET_TROPHY postPacket = new Packet_WORLDBOSS_GET_TROPHY();
		
		return _Send(NetworkDefine.urlGameServer, postPacket, OnGetWorldBossTrophy);
	}
	
	public bool SendGetWorldBossCycleReward(int cycleNo)
	{
		Packet_WORLDBOSS_GET_REWARD postPacket = new Packet_WORLDBOSS_GET_REWARD();
		postPacket.cycle_no = cycleNo;
		
		return _Send(NetworkDefine.urlGameServer, postPacket, OnGetWorldBossCycleReward);
	}

	/// <summary>
	/// Starts a timed repair. SendRepairImmediatly and SendRepairResult send the same cycle number
	/// with different packets and handlers.
	/// </summary>
	public bool SendRepairBegin_UseTime(int pCycleIndex)
	{
		Packet_WORLDBOSS_START_REPAIR postPacket = new Packet_WORLDBOSS_START_REPAIR();
		postPacket.cycle_no = pCycleIndex;

		return _Send(NetworkDefine.urlGameServer, postPacket, OnResultBeginRepair_UseTime);
	}
	
	public bool SendRepairImmediatly(int pCycleIndex)
	{
		Packet_WORLDBOSS_REPAIR_IMMEDIATELY postPacket = new Packet_WORLDBOSS_REPAIR_IMMEDIATELY();
		postPacket.cycle_no = pCycleIndex;
		
		return _Send(NetworkDefine.urlGameServer, postPacket, OnResultBeginRepair_Immediatly);
	}

	public bool SendRepairResult(int pCycleIndex)
	{
		Packet_WORLDBOSS_RESULT_REPAIR postPacket = new Packet_WORLDBOSS_RESULT_REPAIR();
		postPacket.cycle_no = pCycleIndex;
		
		return _Send(NetworkDefine.urlGameServer, postPacket, OnResult_Repair);
	}

	public bool SendShipSkillLv(int pCycleIndex, int pIndexSkill)
	{
		Packet_WORLDBOSS_SHIP_SKILL_LEVELUP postPacket = new Packet_WORLDBOSS_SHIP_SKILL_LEVELUP();
		postPacket.cycle_no = pCycleIndex;
		postPacket.skill_pos = pIndexSkill;

		return _Send(NetworkDefine.urlGameServer, postPacket, OnResultShipSkill);
	}

	public bool SendFlyingShipPartLevelUp(int partIdx)
	{
		Packet_WORLDBOSS_SHIP_PART_LEVELUP postPacket = new Packet_WORLDBOSS_SHIP_PART_LEVELUP();
		// Unlike the neighbouring ship requests, the cycle number comes from
		// WorldBossRaidManager's raid info rather than a parameter.
		postPacket.cycle_no = WorldBossRaidManager.instance.worldBossRaidInfo.cycleNo;
		postPacket.part_pos = partIdx;
		
		return _Send(NetworkDefine.urlGameServer, postPacket, OnResultFlyingShipPartLevelUp);
	}

	public bool SendWorldBossRequestRescue(int cycleNo)
	{
		Packet_WORLDBOSS_REQUEST_RESCUE postPacket = new Packet_WORLDBOSS_REQUEST_RESCUE();
		postPacket.cycle_no = cycleNo;
		
		return _Send(NetworkDefine.urlGameServer, postPacket, OnWorldBossRequestRescue);
	}
	
	public bool SendWorldBossCancelRescue(int cycleNo)
	{		
		Packet_WORLDBOSS_CANCEL_RESCUE postPacket = new Packet_WORLDBOSS_CANCEL_RESCUE();
		postPacket.cycle_no = cycleNo;
		
		return _Send(NetworkDefine.urlGameServer, postPacket, OnWorldBossCancelRescue);
	}

	public bool SendWorldBossReviveRepair(int cycleNo)
	{
		Packet_WORLDBOSS_REVIVE_REPAIR postPacket = new Packet_WORLDBOSS_REVIVE_REPAIR();
		postPacket.cycle_no = cycleNo;

		return _Send(NetworkDefine.urlGameServer, postPacket, OnWorldBossReviveRepair);
	}

	public bool SendWorldBossResultRowing(int cycleNo, bool bIsSuccess, int rowingDistance)
	{
		Packet_WORLDBOSS_RESULT_ROWING postPacket = new Packet_WORLDBOSS_RESULT_ROWING();

		postPacket.cycle_no = cycleNo;
		postPacket.is_success = bIsSuccess;
		// Sends whether the rowing attempt succeeded together with the distance reached, for the
		// given cycle.
		postPacket.rowing_distance = rowingDistance;

		return _Send(NetworkDefine.urlGameServer, postPacket, OnWorldBossResultRowing);
	}

	public bool SendWorldBossRequestVoyageFull(int cycleNo)
	{
		Packet_WORLDBOSS_REQUEST_VOYAGE_FULL postPacket = new Packet_WORLDBOSS_REQUEST_VOYAGE_FULL();

		postPacket.cycle_no = cycleNo;

		return _Send(NetworkDefine.urlGameServer, postPacket, OnWorldBossRequestVoyageFull);
	}

	/// <summary>
	/// Each static bridge below finds the Unity player class, reads its currentActivity static
	/// field and calls a Java method on that activity by name. This works only where the Android
	/// Java runtime is present.
	/// </summary>
	public static void CallLogin ()
	{
		Debug.Log ("UnityCall:CallLogin");
		AndroidJavaClass jc = new AndroidJavaClass ("com.unity3d.player.UnityPlayer");
		AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject> ("currentActivity");  //get current activity
		jo.Call ("setUserListener");
	}
	
	public static void CallOnLogin()
	{
		Debug.Log ("UnityCall:CallOnLogin");
		AndroidJavaClass jc = new AndroidJavaClass ("com.unity3d.player.UnityPlayer");
		AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject> ("currentActivity");  //get current activity
		jo.Call ("login");
	}

	public static void CallOnLogOut()
	{
		Debug.Log ("UnityCall:CallOnLogOut");
		AndroidJavaClass jc = new AndroidJavaClass ("com.unity3d.player.UnityPlayer");
		AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject> ("currentActivity");  //get current activity
		jo.Call ("logout");
	}

	public static void CallSetUID(string uid)
	{
		Debug.Log ("UnityCall:SetUID " + uid);

		AndroidJavaClass jc = new AndroidJavaClass ("com.unity3d.player.UnityPlayer");
		AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject> ("currentActivity");  //get current activity
		jo.Call ("setUID", uid);
	}
	/// <summary>
	/// Unlike the other bridges this one is an instance method, but it reaches the activity the
	/// same way.
	/// </summary>
	public void CallDisplayBulletin()
	{  
		Debug.Log ("UnityCall:displayBulletin");
		
		AndroidJavaClass jc = new AndroidJavaClass ("com.unity3d.player.UnityPlayer");
		AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject> ("currentActivity");
		jo.Call ("displayBulletin");
	}

	/// <summary>
	/// The Java onPay call receives ten string values in the same order as the logged message.
	/// guestNumber and price are accepted here but not passed on.
	/// </summary>
	public static void CallOnTryPurchase (
		string userID,
		string uid,
		string guestNumber, 
		string orderNumber,  
		int price,
		string priceString,
		string shopCode, 
		string shopItemName, 
		string tsicburl,
		string pitemid = "",
		string poid = "",
		string cusinfo = "")
	{

		string messageString = userID + "|" + uid + "|" + orderNumber + "|" +  priceString + "|"  + shopCode + "|" + shopItemName + "|" + tsicburl + "|" + pitemid + "|" + poid + "|" + cusinfo;
		Debug.Log ("UnityCall:tryPurchase:" + messageString);
		AndroidJavaClass jc = new AndroidJavaClass ("com.unity3d.player.UnityPlayer");
		AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject> ("currentActivity");
		jo.Call ("onPay", userID, uid, orderNumber, priceString, shopCode, shopItemName, tsicburl, pitemid, poid, cusinfo);
	}


	/// <summary>
	/// Only the method name is sent to the activity. None of the four arguments are used.
	/// </summary>
	public static void CallTELDEVIADataKitStep(string userID, string uid, string guestNumber, string customData)
	{
		Debug.Log ("UnityCall:TELDEVIADataKitStep");
		
		AndroidJavaClass jc = new AndroidJavaClass ("com.unity3d.player.UnityPlayer");
		AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject> ("currentActivity");
		jo.Call ("TELDEVIADataKitStep");
	}
	
	/// <summary>
	/// The six values are passed to submitRoleData in parameter order and are also written to the
	/// log.
	/// </summary>
	public static void CallOnCreateAccount (string dataType, string level, string userID, string uid, string guestNumber, string nickName)
	{
		Debug.Log ("UnityCall:submitRoleData{dataType:" + dataType + "|level:" + level + "|userID:" + userID + "|uid:" + uid + "|guestNumber:" + guestNumber + "|nickName:" + nickName + "}" );
		
		AndroidJavaClass jc = new AndroidJavaClass ("com.unity3d.player.UnityPlayer");
		AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject> ("currentActivity");
		jo.Call ("submitRoleData", dataType, level, userID, uid, guestNumber, nickName);
	}

	public static void CallEnterUserCenter ()
	{
		Debug.Log ("UnityCall:enterUserCenter");

		AndroidJavaClass jc = new AndroidJavaClass ("com.unity3d.player.UnityPlayer");
		AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject> ("currentActivity");
		jo.Call ("enterUserCenter");
	}
	public static void CallExit()
	{
		Debug.Log ("UnityCall:Exit");
		
		AndroidJavaClass jc = new AndroidJavaClass ("com.unity3d.player.UnityPlayer");
		AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject> ("currentActivity");  //get current activity
		jo.Call ("exitGame");
	}

	
	
	public void ShowAgreement()
	{
	}
	
	/// <summary>
	/// Both entry points only forward to the static bridges. The result comes back later through
	/// OnTELDEVIALogin or OnTELDEVIALoginAndroid.
	/// </summary>
	public void TELDEVIALogin()
	{
		CallOnLogin();
	}

	public void TELDEVIALoginBindingUser()
	{
		CallEnterUserCenter ();
	}
	
	public void OnTELDEVIALogin(string resultMessage)
	{
		// The JSON result is kept in teldeviaLoginResult and replaces any earlier result.
		teldeviaLoginResult = UtilFunc.JsonDeserialize<TELDEVIALoginResult>(resultMessage);
		
		
		// isHongCheck becomes false only when hongCheck equals the literal "hongCheck". Any other
		// value, for example "x", sets it to true.
		if(teldeviaLoginResult.hongCheck.CompareTo("hongCheck") == 0)
		{
			GameDefs.isHongCheck = false;
		}
		else
		{
			GameDefs.isHongCheck = true;
		}
		
		// Only "1" and "2" continue. Any other login type returns here, after isHongCheck has
		// already been set, without logging out or requesting certification.
		switch (teldeviaLoginResult.loginType)
		{
		case "1": // 게스트 계정이 만들어지지 않은 경우 
			GameConfig.instance.isGuestMode = false;
			break;
		case "2":
			GameConfig.instance.isGuestMode = true;
			break;
		default:
			return;
		}
		
		// In the lobby a login result ends the session with a system logout. Elsewhere the
		// returned sign is sent for certification.
		if(GameApp.instance.gameSceneType == GameSceneType.Lobby)
		{
			GameApp.instance.LogOut(LogOutType.System);			
		}
		else
		{
			SendCheckCertification(teldeviaLoginResult.sign);		
		}
	}
	
	
	public void OnTELDEVIALoginAndroid(string resultMessage)
	{
		UnityEngine.Debug.Log(string.Format("OnTELDEVIALogin : {0}", resultMessage));
		// The message must have at least four pipe-separated fields in the order login type, sign,
		// channel id, app id. Fewer fields make an index read fail. For "2|s|null|a" the login is
		// guest, the channel id is left unchanged, and the app id becomes "a".
		string[] message = resultMessage.Split('|');
		string loginType = message[0];
		string sign = message[1];
		string channelId = message[2];
		string appId = message[3];
		
		// The result object is created only when missing, so a hongCheck value from an earlier
		// JSON login stays on it.
		if (teldeviaLoginResult == null)
			teldeviaLoginResult = new TELDEVIALoginResult();

		teldeviaLoginResult.loginType = loginType;
		teldeviaLoginResult.sign = sign;
		
		// The literal text "null" means the Java side sent no channel, so the stored channel id is
		// kept.
		if (!channelId.Equals("null"))
		{
			TELDEVIA_CHANNEL_ID = channelId;
		}
		
		TELDEVIA_APPID = appId;
		
		switch (teldeviaLoginResult.loginType)
		{
		case "1": // 게스트 계정이 만들어지지 않은 경우 
			GameConfig.instance.isGuestMode = false;
			break;
		case "2":
			GameConfig.instance.isGuestMode = true;
			break;	
		default:
			return;
		}
		
		// In the lobby this path goes through OnTELDEVIALogOut, which sets the logout type to a user
		// logout.
		if(GameApp.instance.gameSceneType == GameSceneType.Lobby)
		{
			OnTELDEVIALogOut(string.Empty);			
		}
		else
		{
			SendCheckCertification(teldeviaLoginResult.sign);
		}
	}
	
	public void TELDEVIALogOut(LogOutType logOutType)
	{
		// The logout type is stored before the Java logout call. Guest accounts also send a server
		// logout through the singleton instance.
		GameConfig.instance.logOutType = logOutType;
		CallOnLogOut();
		
		if(GameConfig.instance.isGuestMode)
		{
			if(instance.SendLogout())
			{
				GameConfig.instance.logOutType = logOutType;
			}
		}
		
	}
	
	/// <summary>
	/// The message text is not read. Every call records a user logout and sends the server logout
	/// request.
	/// </summary>
	public void OnTELDEVIALogOut(string resultMessage)
	{
		UnityEngine.Debug.Log("OnLogOut");
		
		GameConfig.instance.logOutType = LogOutType.UserLogOut;
		
		SendLogout();
		
	}
}
