/*
 * Builds request packets for the game server and passes each to _Send together with
 * NetworkDefine.urlGameServer and the handler that will process the reply. Most Send methods only
 * copy arguments or singleton state into packet fields and return _Send's result. Defense dungeons
 * use a two-step start: a first request, then a "2nd" request carrying the dungeon key and team.
 * Defense wave, defense result, cancellation and ticket-dungeon result packets are also written as
 * JSON to one ES2 slot under Global.tagSave. The Fallback methods reload that one slot and resend
 * it. Several requests reset PacketLockManager.instance.waitingServerTime to 0.
 */
using System;
using System.Security.Cryptography;
using System.Diagnostics;
using UnityEngine;
using Ionic.Zlib;
using Debug = UnityEngine.Debug;

public partial class NetworkManager : MonoBehaviour {

	#region 11/8/2014

	/// <summary>
	/// Sends the disassembly lock flag for one equipment instance. isLock travels as given, so the
	/// same request carries both true and false. The reply is handled by
	/// OnSetEquipmentDisassemblyLock, and the return value is whether _Send accepted the packet.
	/// </summary>
	public bool SendSetEquipmentDisassemblyLock(long instanceID, bool isLock)
	{
		Packet_EQUIPMENT_LOCK packetLock = new Packet_EQUIPMENT_LOCK();
		packetLock.equip_idx = instanceID;
		packetLock.is_lock = isLock;

        return _Send(NetworkDefine.urlGameServer, packetLock, OnSetEquipmentDisassemblyLock);
    }

	/// <summary>
	/// Same shape as the equipment lock, but the instance id goes into rune_idx and the reply goes
	/// to OnSetRuneDisassemblyLock.
	/// </summary>
	public bool SendSetRuneDisassemblyLock(long instanceID, bool isLock)
	{
		Packet_RUNE_LOCK packetLock = new Packet_RUNE_LOCK();
		packetLock.rune_idx = instanceID;
		packetLock.is_lock = isLock;
		
        return _Send(NetworkDefine.urlGameServer, packetLock, OnSetRuneDisassemblyLock);
    }

	#endregion

    #region 11/22/2014

    /// <summary>
    /// 중송 로비 퀘스트를 본다.
    /// </summary>
    public bool SendGetClearGuideQuest()
	{
		Packet_GET_CLEAR_LOBBY_QUEST packetLock = new Packet_GET_CLEAR_LOBBY_QUEST();

		// waitingServerTime is reset to 0 only when _Send returns true. On false,
		// PacketLockManager is left untouched and false is returned.
		if (_Send (NetworkDefine.urlGameServer, packetLock, OnGetClearGuideQuest)) {
			PacketLockManager.instance.waitingServerTime = 0;
			return true;	
		}
		return false;
	}

    #endregion
    #region 11/24/2014

    /// <summary>
    /// 방어 던젼 시작 요청 - 던젼번호는 입장 가능한 최고 던젼이다.
    /// </summary>
    public bool SendDefenseStartGame(int dungeonId, bool req_recommend_friend)
    {
        Packet_REQ_START_GAME_DEFENCE packet = new Packet_REQ_START_GAME_DEFENCE();
        packet.req_recommend_friend = req_recommend_friend;
        // The dungeon id is sent as uppercase hexadecimal with no prefix. For example, 4107
        // becomes "100B".
        packet.dg_code = string.Format("{0:X}", dungeonId);

        return _Send(NetworkDefine.urlGameServer, packet, OnDefenseStartGame);
    }

    /// <summary>
    /// Second step of the defense start. dg_code arrives already formatted and is copied as is,
    /// while the team, buff event and force fields are filled here from singletons.
    /// </summary>
    public bool SendDefenseStartGame2nd(string dg_code, int dungeonKey, long friend_idx, int combatForce)
    {
        Packet_REQ_START_GAME_DEFENCE_2ND packet = new Packet_REQ_START_GAME_DEFENCE_2ND();

        packet.dg_code = dg_code;         
        packet.dg_key = dungeonKey;          
        packet.friend_idx = friend_idx;        
        packet.combat_force = combatForce; 

        // Requires DungeonManager.instance.curDungeon to be set and its regionId to resolve in
        // RegionDataManager. The region type then selects which buff event number EventManager
        // reports.
        RegionType type = (RegionType)RegionDataManager.GetData(DungeonManager.instance.curDungeon.regionId).regionType;

        packet.buff_event_no = EventManager.instance.GetCurrentBuffEventNo(type);
        // friend_force is always -1 in this request, whatever friend_idx holds.
        packet.friend_force = -1;      
        // The attack team is read from AttackTeamManager at send time, so it reflects whichever
        // team is current when this is called.
        packet.attack_team = AttackTeamManager.instance.GetCurrentTeamInstanceIdList(); 
        
        return _Send(NetworkDefine.urlGameServer, packet, OnDefenseStartGame2nd);
    }

    #endregion
    #region 12/1/2014

    /// <summary>
    /// Reports a defense wave. It collects stat trace logs for every living creature on the stage
    /// and attaches compressed replay data only in the cases below. It then sends the packet and
    /// saves it for FallbackSendDefenseWaveGame.
    /// </summary>
    public bool SendDefenseWaveGame(int dungeonId, int waveCount, bool isAuto)
    {
        Packet_REQ_WAVE_GAME_DEFENCE packet = new Packet_REQ_WAVE_GAME_DEFENCE();
        packet.dg_code = string.Format("{0:X}", dungeonId);
        // The dungeon key comes from the lord user, not from a parameter, so it must already hold
        // the key for the running dungeon.
        packet.dg_key = LordUserManager.instance.lordUser.dungeonKey;
        packet.wave_count = waveCount;
        // The auto flag is encoded as 2 for auto and 1 for manual, the same encoding the result
        // packets use.
        packet.is_auto = isAuto ? 2 : 1;

        // Any exception in the block is caught and discarded, so the packet is still sent. For
        // example, if the throw happens after score_bonus is set, the packet goes out with the
        // bonus but no replay data.
        try
        {
            int abusingScore = AbusingScoreManager.instance.abusingScore;
            packet.score_bonus = abusingScore;

            // A creature is skipped if it is null, has no stats, is dead or has DropOut set. The
            // null checks come before IsDead so that call never runs on missing stats.
            foreach (var c in GameStage.instance.playerCamp)
            {
                if (c == null || c.stats == null || c.stats.IsDead())
                    continue;
                if (c.DropOut)
                    continue;

                StatChangeTraceLogManager.instance.AddCreatureTraceLog(c, true);
            }

            // Map objects are filtered by the same rules as the player camp before their trace
            // logs are added.
            foreach (var c in GameStage.instance.mapobjCamp)
            {
                if (c == null || c.stats == null || c.stats.IsDead())
                    continue;
                if (c.DropOut)
                    continue;

                StatChangeTraceLogManager.instance.AddCreatureTraceLog(c, true);
            }

            // Opponents are filtered the same way. All three camps are logged on every wave, even
            // when no replay data ends up attached.
            foreach (var c in GameStage.instance.opponentCamp)
            {
                if (c == null || c.stats == null || c.stats.IsDead())
                    continue;
                if (c.DropOut)
                    continue;
                StatChangeTraceLogManager.instance.AddCreatureTraceLog(c, true);
            }

            // Replay data is attached when the abusing score is positive, whatever the wave. It is
            // also attached when any replay flag is set and the wave is 1 or a multiple of 5. For
            // example, with score 0 and the replay flag on, wave 7 sends none and wave 10 sends
            // it.
            if (abusingScore > 0 || ((LordUserManager.instance.lordUser.replay
                                            || StatChangeTraceLogManager.instance.IsDungeonToSendReplay
                                            || (byte)StatChangeTraceLogManager.instance.AnotherIsueToSendReplay != 0
                                            ) && (waveCount == 1 || waveCount % 5 == 0)))
            {
                StatChangeTraceLogManager.instance.SetWaveCount(waveCount);
                string log = StatChangeTraceLogManager.instance.CompressedTraceLog();
                packet.replay_data = log;
            }
        }
        catch (Exception) { }

        bool isSuccess = _Send(NetworkDefine.urlGameServer, packet, OnDefenseWaveGame);

        // The packet is saved whether or not _Send returned true, so a failed send can still be
        // retried from the saved copy.
        ES2.Save(UtilFunc.JsonSerialize(packet), Global.tagSave);

        return isSuccess;
    }

    /// <summary>
    /// Sends the final defense result. The score, abusing score and trace log are passed in by the
    /// caller rather than gathered from the stage here.
    /// </summary>
    public bool SendDefenseGameResult(int dungeonKey, int lordGauge, int dungeonID, int scoreType, int score, int abusingScore, string abusingTraceLog)
    {
        Packet_REQ_RESULT_GAME_DEFENCE packet = new Packet_REQ_RESULT_GAME_DEFENCE();
        packet.dungeon_key = dungeonKey;
        packet.now_lord_gauge = lordGauge;
        // The dungeon id is formatted as lowercase hexadecimal. For example, 255 gives "ff", while
        // the wave and start packets would give "FF" for the same id.
        packet.clear_stage.dg_code = dungeonID.ToString("x");
        packet.clear_stage.score_type = scoreType;
        packet.clear_stage.score = score;
        packet.score_bonus = abusingScore;

        // Unlike the wave packet, there is no wave-number filter here. Any positive abusing score,
        // or any of the three replay flags, attaches abusingTraceLog.
        if (abusingScore > 0 || LordUserManager.instance.lordUser.replay
            || StatChangeTraceLogManager.instance.IsDungeonToSendReplay
            || (byte)StatChangeTraceLogManager.instance.AnotherIsueToSendReplay != 0
            )
            packet.replay_data = abusingTraceLog;
        else
            packet.replay_data = null;
        // is_auto is taken from GameConfig at send time, not from an argument.
        packet.is_auto = GameConfig.instance.isAutoPlay ? 2 : 1;
        bool ret = _Send(NetworkDefine.urlGameServer, packet, OnDefenseGameResult);

        // The saved copy overwrites whatever wave packet was saved earlier, so
        // FallbackSendDefenseGameResult resends this result.
        ES2.Save(UtilFunc.JsonSerialize(packet), Global.tagSave);

        return ret;
    }

    public bool SendCheckDefenseDungeonKey(int dungeonID, int dungeonKey, int waveCount)
    {
        Packet_CHECK_DUNGEON_KEY_DEFENCE packet = new Packet_CHECK_DUNGEON_KEY_DEFENCE();
        // Uses lowercase hexadecimal, like the result packet.
        packet.dg_code = dungeonID.ToString("x");
        packet.dg_key = dungeonKey;
        packet.wave_count = waveCount;

        return _Send(NetworkDefine.urlGameServer, packet, OnCheckDefenseDungeonKey);
    }
  
    /// <summary>
    /// Builds a defense result entirely from GameSnapShotSystem's stored snapshot. No live stage or
    /// user state is read, and the reply goes to the cancellation handler.
    /// </summary>
    public bool SendDefenseGameResultForCancellation()
    {
        Packet_REQ_RESULT_GAME_DEFENCE packet = new Packet_REQ_RESULT_GAME_DEFENCE();
        packet.dungeon_key = GameSnapShotSystem.instance.basisSnapInfo.lordUser_dungeonKey;
        packet.now_lord_gauge = GameSnapShotSystem.instance.basisSnapInfo.lordData_lordGauge;
        packet.clear_stage.dg_code = GameSnapShotSystem.instance.basisSnapInfo.lordUser_dungeonID.ToString("x");
        packet.clear_stage.score_type = 1; //STAGRSCORERPTTYPE_UNVISIBLE
        // Both nested objects are checked first. If either is null, clear_stage.score keeps its
        // default value.
        if (GameSnapShotSystem.instance.basisSnapInfo.defenseBasis != null && GameSnapShotSystem.instance.basisSnapInfo.defenseBasis.defenseData != null)
            packet.clear_stage.score = GameSnapShotSystem.instance.basisSnapInfo.defenseBasis.defenseData.lastClearedWaveCount;

        // The abusing score is copied only when the in-game snapshot and its stageMisc exist;
        // otherwise score_bonus keeps its default value.
        if (GameSnapShotSystem.instance.inGameSnapInfo != null && GameSnapShotSystem.instance.inGameSnapInfo.stageMisc != null)
            packet.score_bonus = GameSnapShotSystem.instance.inGameSnapInfo.stageMisc.abusingScore;
        // A cancellation result never carries replay data.
        packet.replay_data = null;

        bool ret = _Send(NetworkDefine.urlGameServer, packet, OnDefenseGameResultForCancellation);

        // Saved under the same tag as the normal result, so
        // FallbackSendDefenseGameResultForCancellation rereads this packet.
        ES2.Save(UtilFunc.JsonSerialize(packet), Global.tagSave);

        return ret;
    }

    #endregion
    #region 12/11/2014 - 네트워크 장애 대응 솔루션

    /// <summary>
    /// 방어의 결과를 다시 보낸다.
    /// </summary>
    /// <param name="result"></param>
    public void FallbackSendDefenseGameResult(MessageBoxResult result)
    {
        // Resends whatever packet was last saved under Global.tagSave, deserialized as a defense
        // result. The wave, result, cancellation and ticket-result sends all share that slot, so
        // the latest save must be a result packet. Nothing is saved here, so the slot stays
        // available for another retry, and _Send's return value is dropped.
        Packet_REQ_RESULT_GAME_DEFENCE reqPacket = UtilFunc.JsonDeserialize<Packet_REQ_RESULT_GAME_DEFENCE>(ES2.Load<string>(Global.tagSave));

        _Send(NetworkDefine.urlGameServer, reqPacket, OnDefenseGameResult);
    }

    /// <summary>
    /// 생존던젼취소의결과를 다시 보낸다.
    /// </summary>
    /// <param name="result"></param>
    public void FallbackSendDefenseGameResultForCancellation(MessageBoxResult result)
    {
        // Same reload as the result fallback. The only difference is that the reply is routed to
        // OnDefenseGameResultForCancellation.
        Packet_REQ_RESULT_GAME_DEFENCE reqPacket = UtilFunc.JsonDeserialize<Packet_REQ_RESULT_GAME_DEFENCE>(ES2.Load<string>(Global.tagSave));

        _Send(NetworkDefine.urlGameServer, reqPacket, OnDefenseGameResultForCancellation);
    }

    /// <summary>
    /// 방어의 웨이브 요청을 다시 보낸다.
    /// </summary>
    /// <param name="result"></param>
    public void FallbackSendDefenseWaveGame(MessageBoxResult result)
    {
        // Deserializes the saved slot as a wave packet, so the last save must have come from
        // SendDefenseWaveGame, not from a result send.
        Packet_REQ_WAVE_GAME_DEFENCE reqPacket = UtilFunc.JsonDeserialize<Packet_REQ_WAVE_GAME_DEFENCE>(ES2.Load<string>(Global.tagSave));

        _Send(NetworkDefine.urlGameServer, reqPacket, OnDefenseWaveGame);
    }

    #endregion
    #region 12/15/2014
    public bool SendCheckCouponMenu()
    {
        // Empty request; the reply goes to OnCheckCouponMenu.
        Packet_REQ_GET_COUPON_OPEN_INFO packet = new Packet_REQ_GET_COUPON_OPEN_INFO();

        return _Send(NetworkDefine.urlGameServer, packet, OnCheckCouponMenu);
    }
    #endregion
    #region 12/16/2014

	/// <summary>
	/// 레벨업 패키지를 선택해 보상을 요청한다.
	/// </summary>
	/// <param name="level">Level.</param>
	public bool SendLevelupPackageRewardRequest(int level)
	{
		Packet_REQ_LEVELUP_BONUS packet = new Packet_REQ_LEVELUP_BONUS();
		// The level is the only field sent.
		packet.lord_level = level;
		
		return _Send(NetworkDefine.urlGameServer, packet, OnLevelupPackageRewardResult);
	}
	
	#endregion
    #region 12/17/2014

    public bool SendSweep(DungeonData dgData, int activeTeamIndex, long[] attackTeams, int sweepCount)
	{
        // DungeonSweepPackgetFactory builds the whole packet from the dungeon data, active team
        // index, attack team ids and sweep count. waitingServerTime is reset only after the send
        // is accepted.
        Packet_SWEEP packet = DungeonSweepPackgetFactory.instance.createSweepPacktet(dgData, activeTeamIndex, attackTeams, sweepCount);
		
		if (_Send(NetworkDefine.urlGameServer, packet, OnSweepResult))
		{
			PacketLockManager.instance.waitingServerTime = 0;
			return true;
		}
		return false;
	}
    #endregion
    #region 12/21/2014

    public bool SendRecommendHero(int dungeonID)
    {
        Packet_DUNGEON_RECOM_INFO packet = new Packet_DUNGEON_RECOM_INFO();
        // Uppercase hexadecimal dungeon code, reset of waitingServerTime on accepted send only, as
        // in SendGetClearGuideQuest.
        packet.dg_code = string.Format("{0:X}", dungeonID);

        if (_Send(NetworkDefine.urlGameServer, packet, OnRecommedHero))
        {
            PacketLockManager.instance.waitingServerTime = 0;
            return true;
        }
        return false;
    }

    public bool SendGetMyShopEventInfo()
    {
        Packet_GET_MY_SHOP_EVENT_INFO packet = new Packet_GET_MY_SHOP_EVENT_INFO();
        return _Send(NetworkDefine.urlGameServer, packet, OnGetMyShopEventInfo);
    }

    public bool SendGetSideMenuControlTable()
    {
        // On an inspect server no packet is built and false is returned. The caller cannot tell
        // this apart from a rejected send.
        if (GameConfig.instance.isInspectServer)
            return false;

        Packet_GET_SIDE_MENU_CONTROL packet = new Packet_GET_SIDE_MENU_CONTROL();
        return _Send(NetworkDefine.urlGameServer, packet, OnGetSideMenuControlTable);
    }

	public bool SendGetRecommendEquipmentInfo()
	{
		// Empty request; the reply goes to OnGetRecommendEquipmentInfo.
		Packet_GET_RECOMMEND_EQUIPMENTS packet = new Packet_GET_RECOMMEND_EQUIPMENTS();
		return _Send(NetworkDefine.urlGameServer, packet, OnGetRecommendEquipmentInfo);
	}

	public bool SendGetMileageReward(int rewardId)
	{
		Packet_USE_ITEM_MILEAGE packet = new Packet_USE_ITEM_MILEAGE();
        // The reward id is sent unchanged as reward_code.
        packet.reward_code = rewardId;
		return _Send(NetworkDefine.urlGameServer, packet, OnGetMileageReward);
	}
    #endregion
    #region 12/22/2014

    /// <summary>
    /// 기존팀 고정버전
    /// </summary>
	public bool SendGetPresetInfo()
	{
		Packet_GET_PRESET_INFO packet = new Packet_GET_PRESET_INFO();

		// waitingServerTime is reset to 0 only when _Send returns true.
		if (_Send(NetworkDefine.urlGameServer, packet, OnGetPresetInfo))
        {
            PacketLockManager.instance.waitingServerTime = 0;
		    return true;	
		}
        return false;
	}

	public bool SendSetPresetInfo(int presetIndex, long[] members)
	{
		Packet_SET_PRESET_INFO packet = new Packet_SET_PRESET_INFO();
		// The preset index is narrowed to short. Values outside -32768 to 32767 wrap; for example,
		// 40000 becomes -25536.
		packet.preset_no = (short)presetIndex;
		packet.preset_team = members;		
		return _Send(NetworkDefine.urlGameServer, packet, OnSetPresetInfo);
	}

	public bool SendApplyPresetInfo(int presetIndex, int teamIndex)
	{
		Packet_APPLY_PRESET_INFO packet = new Packet_APPLY_PRESET_INFO();
		// Both indexes are narrowed to short before sending.
		packet.attack_team_slot_no = (short)teamIndex;
		packet.preset_no = (short)presetIndex;
		return _Send(NetworkDefine.urlGameServer, packet, OnApplyPresetInfo);
	}

	public bool SendApplyPresetInfoPVP(int presetIndex, int combatPower)
	{
		Packet_APPLY_PRESET_INFO_PVP packet = new Packet_APPLY_PRESET_INFO_PVP();
		packet.preset_no = (short)presetIndex;
		// Only the preset number and the supplied combat power are sent.
		packet.combat_force = combatPower;
		return _Send(NetworkDefine.urlGameServer, packet, OnApplyPresetInfoPVP);
	}

	public bool SendApplyPresetInfoPVPDefense(int presetIndex)
	{
		Packet_APPLY_PRESET_INFO_PVP_DEFENSE packet = new Packet_APPLY_PRESET_INFO_PVP_DEFENSE();
		// Only the preset number is sent.
		packet.preset_no = (short)presetIndex;
		return _Send(NetworkDefine.urlGameServer, packet, OnApplyPresetInfoPVPDefense);
	}

    public bool SendSetPresetName(int index, string name)
    {
        Packet_SET_PRESET_NAME packet = new Packet_SET_PRESET_NAME();
        // The index is narrowed to short; the name is sent as given.
        packet.preset_no = (short)index;
        packet.preset_name = name;
        return _Send(NetworkDefine.urlGameServer, packet, OnSetPresetName);
    }
    #endregion
    #region 1/5/2015

    public bool SendGetWorldBossPresetInfo()
    {
        Packet_WORLDBOSS_PRESET_INFO_GET packet = new Packet_WORLDBOSS_PRESET_INFO_GET();

        // Same accept-then-reset pattern as SendGetPresetInfo, with world boss presets.
        if (_Send(NetworkDefine.urlGameServer, packet, OnGetWorldBossPresetInfo))
        {
            PacketLockManager.instance.waitingServerTime = 0;
            return true;
        }
        return false;
    }

    public bool SendSetWorldBossPresetInfo(int presetIndex, long[] members)
    {
        Packet_WORLDBOSS_PRESET_INFO_SET packet = new Packet_WORLDBOSS_PRESET_INFO_SET();
        // The index is narrowed to short, as with the normal preset set.
        packet.preset_no = (short)presetIndex;
        packet.preset_team = members;
        return _Send(NetworkDefine.urlGameServer, packet, OnSetWorldBossPresetInfo);
    }

    public bool SendApplyWorldBossPresetInfo(int presetIndex, int teamIndex)
    {
        Packet_WORLDBOSS_PRESET_INFO_APPLY packet = new Packet_WORLDBOSS_PRESET_INFO_APPLY();        
        // Only preset_no is placed in the packet.
        packet.preset_no = (short)presetIndex;
        
        return _Send(NetworkDefine.urlGameServer, packet, OnApplyWorldBossPresetInfo);
    }

    public bool SendSetWorldBossPresetName(int index, string name)
    {
        Packet_WORLDBOSS_PRESET_NAME_SET packet = new Packet_WORLDBOSS_PRESET_NAME_SET();
        // The index is narrowed to short; the name is copied unchanged.
        packet.preset_no = (short)index;
        packet.preset_name = name;
        return _Send(NetworkDefine.urlGameServer, packet, OnSetWorldBossPresetName);
    }
    #endregion
    #region 1/6/2015
    public bool SendEventBuffInfo()
    {
        Packet_REQ_BUFF_EVENT packet = new Packet_REQ_BUFF_EVENT();
        // The requested index comes from EventManager.buffEventTableIdx, so it must be set before
        // this call.
        packet.idx = EventManager.instance.buffEventTableIdx;

        return _Send(NetworkDefine.urlGameServer, packet, OnGetBuffEventInfo);
    }
    #endregion
    #region 1/7/2015

    public bool SendGetAttendanceMissionList()
    {
        Packet_REQ_ACHIEVE_EVENT_LIST packet = new Packet_REQ_ACHIEVE_EVENT_LIST();
        
        // Empty request; the reply goes to OnGetAttendanceMissionList.
        return _Send(NetworkDefine.urlGameServer, packet, OnGetAttendanceMissionList);
    }
    #endregion
    #region 1/8/2015

    public bool SendGetAttendanceMissionReward(int eventId, int eacv_code)
    {
        Packet_REQ_ACHIEVE_EVENT_REWARD packet = new Packet_REQ_ACHIEVE_EVENT_REWARD();

        packet.event_id = eventId;
        // eacv_code is sent as a decimal string. For example, 1203 becomes "1203".
        packet.eacv_code = eacv_code.ToString();

        return _Send(NetworkDefine.urlGameServer, packet, OnGetAttendanceMissionReward);
    }

    public bool SendGetAttendanceMissionRewardFinal(int eventId, int reward_choice)
    {
        Packet_REQ_ACHIEVE_EVENT_REWARD_FINAL packet = new Packet_REQ_ACHIEVE_EVENT_REWARD_FINAL();

        packet.event_id = eventId;
        // The final reward request carries the event id and chosen reward.
        packet.reward_choice = reward_choice;

        return _Send(NetworkDefine.urlGameServer, packet, OnGetAttendanceMissionRewardFinal);
    }

    #endregion
    #region 1/9/2015
    public bool SendAttendanceMissionSetChoice(int eventId, int rewardId)
    {
        Packet_REQ_ACHIEVE_EVENT_SET_CHOICE packet = new Packet_REQ_ACHIEVE_EVENT_SET_CHOICE();
        packet.event_id = eventId;
        // rewardId is stored in reward_choice.
        packet.reward_choice = rewardId;

        return _Send(NetworkDefine.urlGameServer, packet, OnAttendanceMissionSetChoice);
    }

    public bool SendAttendanceMissionGetChoice(int eventId)
    {
        Packet_REQ_ACHIEVE_EVENT_GET_CHOICE packet = new Packet_REQ_ACHIEVE_EVENT_GET_CHOICE();
        // Only the event id is sent.
        packet.event_id = eventId;

        return _Send(NetworkDefine.urlGameServer, packet, OnAttendanceMissionGetChoice);
    }
    #endregion

    #region 11/18/2015
    public bool SendOnlineEventData()
    {
        Packet_REQ_ONLINE_EVENT_DATA packet = new Packet_REQ_ONLINE_EVENT_DATA();

        // Empty request; the reply goes to OnOnlineEventData.
        return _Send(NetworkDefine.urlGameServer, packet, OnOnlineEventData);
    }

    public bool SendOnlineEventReward(int rewardTime)
    {
        Packet_REQ_ONLINE_EVENT_REWARD packet = new Packet_REQ_ONLINE_EVENT_REWARD();
        // The reward time is sent as req_condition.
        packet.req_condition = rewardTime;

        return _Send(NetworkDefine.urlGameServer, packet, OnOnlineEventReward);
    }
    #endregion

    #region 11/30/2015

    public bool SendAskGetBingoView(int eventId)
    {
        Packet_GET_BINGO_VIEW packet = new Packet_GET_BINGO_VIEW();
        // Only the event id is sent; the reply goes to OnGetBingoInfo.
        packet.event_id = eventId;

        return _Send(NetworkDefine.urlGameServer, packet, OnGetBingoInfo);
    }

    public bool SendAskNormalBingo(int eventId)
    {
        // The shop code is sent as an uppercase hexadecimal string through a generic shop-buy
        // packet. The reply shares OnGetBingoRpint with the special variant.
        int shop_code = 0x2000001;

        Packet_SHOP_BUY packet = new Packet_SHOP_BUY();
        packet.shop_code = shop_code.ToString("X");
        packet.event_id = eventId;

        return _Send(NetworkDefine.urlGameServer, packet, OnGetBingoRpint);
    }

    public bool SendAskSpecialBingo(int eventId)
    {
        // Differs from SendAskNormalBingo only in this shop code; the packet type and reply
        // handler are the same.
        int shop_code = 0x2010001;

        Packet_SHOP_BUY packet = new Packet_SHOP_BUY();
        packet.shop_code = shop_code.ToString("X");
        packet.event_id = eventId;

        return _Send(NetworkDefine.urlGameServer, packet, OnGetBingoRpint);
    }
    #endregion

    // [12/10/2015]
    public bool SendLimitBreakCreature(long instanceId)
    {
        Packet_CREATURE_TRANSCEND packet = new Packet_CREATURE_TRANSCEND();
        // The creature instance id is the only field sent.
        packet.crs_idx = instanceId;

        return _Send(NetworkDefine.urlGameServer, packet, OnLimitBreakCreature);
    }

    #region [1/13/2016]

    public bool SendTicketDungeonStartGame(int dungeonID, bool req_recommend_friend, long mailID)
    {
        // First ticket-dungeon start. The code is in uppercase hexadecimal, and the mail id is
        // sent alongside it.
        Packet_REQ_RIDDLE_START_GAME packet = new Packet_REQ_RIDDLE_START_GAME();
        packet.req_recommend_friend = req_recommend_friend;
        packet.dg_code = string.Format("{0:X}", dungeonID);
        packet.mail_idx = mailID;
        return _Send(NetworkDefine.urlGameServer, packet, OnTicketDungeonStartGame);
    }

    public bool SendTicketDungeonStartGame2ND(string dg_code, int dungeon_key, long friend_idx, int teamCombatPower)
    {
        Packet_REQ_RIDDLE_START_GAME_2ND packet = new Packet_REQ_RIDDLE_START_GAME_2ND();

        packet.dg_code = dg_code;           //던전의 타입 변경시 달라진다.
        packet.dg_key = dungeon_key;            //던전의 타입이 변경되어도 변하지 않는다. 이것은 플레이 시작하면서 조정된다. [0=>실행중이 아님, -1=>요청중, -2=>응답받음]
        packet.friend_idx = friend_idx;         //1. 미발견 공격팀 - 0, 2. 친구 - 친구의 번호 3. 유저 - 유저의 번호
        packet.combat_force = teamCombatPower; //자신의 전투력 - 매치시 확인
        RegionType type = (RegionType)RegionDataManager.GetData(DungeonManager.instance.curDungeon.regionId).regionType;
        packet.buff_event_no = EventManager.instance.GetCurrentBuffEventNo(type);
        packet.attack_team = AttackTeamManager.instance.GetCurrentTeamInstanceIdList(); //공겨팀 유닛ID
        // The mail id comes from DungeonTicketManager.ticketMailIdx rather than a parameter, so it
        // must match the ticket used in the first step.
        packet.mail_idx = DungeonTicketManager.instance.ticketMailIdx;

        return _Send(NetworkDefine.urlGameServer, packet, OnTicketDungeonStartGame2ND);
    }
    /// <summary>
    /// Sends a ticket-dungeon result and saves it under the shared tag.
    /// </summary>
    public bool SendTicketDungeonGameResult(int dungeonKey, bool isWin, int lordGauge, int dungeonID, int scoreType, int score, int killCount, int abusingScore, string abusingTraceLog)
    {
        Packet_REQ_RIDDLE_GAME_RESULT packet = new Packet_REQ_RIDDLE_GAME_RESULT();
        packet.dungeon_key = dungeonKey;
        packet.is_win = isWin;
        packet.now_lord_gauge = lordGauge;
        packet.clear_stage.dg_code = dungeonID.ToString("x");
        packet.clear_stage.score_type = scoreType;
        packet.kill_count = killCount;
        // On a loss, score, score_bonus and replay_data keep their packet defaults; only the
        // fields set above are sent.
        if (isWin)
        {
            packet.clear_stage.score = score;
            packet.score_bonus = abusingScore;

            // On a win, replay data is attached if the abusing score is positive or the user
            // replay flag is on.
            if (abusingScore > 0 || LordUserManager.instance.lordUser.replay)
                packet.replay_data = abusingTraceLog;
            else
                packet.replay_data = null;

            // If the first check left replay_data null, either dungeon flag still attaches the
            // log. Together the two checks accept the same cases as the defense result.
            if (packet.replay_data == null)
            {
                if (StatChangeTraceLogManager.instance.IsDungeonToSendReplay
                    || (byte)StatChangeTraceLogManager.instance.AnotherIsueToSendReplay != 0)
                    packet.replay_data = abusingTraceLog;
            }
        }
        bool ret = _Send(NetworkDefine.urlGameServer, packet, OnTicketDungeonGameResult);

        // Saved under Global.tagSave, the same slot the defense fallbacks read.
        ES2.Save(UtilFunc.JsonSerialize(packet), Global.tagSave);

        return ret;
    }
    #endregion


    #region 12/15/2015

    // 일단 시작
    public bool SendEventTowerDungeonStartGame(int dungeonID, bool req_recommend_friend)
    { // [_Send] 여기서 호출하는거임   [OnEventTowerDungeonStartGame] 여기서 받아옴
        Packet_TOG_START_GAME packet = new Packet_TOG_START_GAME();
        packet.req_recommend_friend = req_recommend_friend;
        packet.dg_code = string.Format("{0:X}", dungeonID);

        // A resend is registered only when the send succeeds and repeat play is active. A single
        // play never registers one.
        var resultOfSuccessfulToSend = _Send(NetworkDefine.urlGameServer, packet, OnEventTowerDungeonStartGame);
        if (resultOfSuccessfulToSend)
        {
            if (RepeatPlayManager.instance.isRepeating)
                AddPacketResend(packet.CMD, packet, OnEventTowerDungeonStartGame);
        }
        return resultOfSuccessfulToSend;
    }
    // 이벤트 타워 시작 2차 // 이벤트의 타워 시작
    public bool SendEventTowerDungeonStartGame2nd(string dg_code, int dungeon_key, long friend_idx, int teamCombatPower)
    {
        // Mirrors the defense second step without friend_force. The region type of the current
        // dungeon selects the buff event number.
        Packet_TOG_START_GAME_2ND packet = new Packet_TOG_START_GAME_2ND();

        packet.dg_code = dg_code;           //던전의 타입 변경시 달라진다.
        packet.dg_key = dungeon_key;            //던전의 타입이 변경되어도 변하지 않는다. 이것은 플레이 시작하면서 조정된다. [0=>실행중이 아님, -1=>요청중, -2=>응답받음]
        packet.friend_idx = friend_idx;         //1. 미발견 공격팀 - 0, 2. 친구 - 친구의 번호 3. 유저 - 유저의 번호
        packet.combat_force = teamCombatPower; //자신의 전투력 - 매치시 확인
        RegionType type = (RegionType)RegionDataManager.GetData(DungeonManager.instance.curDungeon.regionId).regionType;
        packet.buff_event_no = EventManager.instance.GetCurrentBuffEventNo(type);
        packet.attack_team = AttackTeamManager.instance.GetCurrentTeamInstanceIdList(); //공겨팀 유닛ID

        var resultOfSuccessfulToSed = _Send(NetworkDefine.urlGameServer, packet, OnEventTowerDungeonStartGame2nd);
        // The resend is registered with OnEventTowerDungeonStartGame2nd, the same handler the send
        // itself uses.
        if(resultOfSuccessfulToSed)
        {
            // As in the first step, a failed send or a non-repeating play skips the resend
            // registration.
            if (RepeatPlayManager.instance.isRepeating)
                AddPacketResend(packet.CMD, packet, OnEventTowerDungeonStartGame2nd);
        }
        return resultOfSuccessfulToSed;
    }

    #endregion
    #region 길드네트워크

    public bool SendGetGuildLoginInfo() //길드데이터 접속 요청
    {
        Packet_GET_MY_GUILD_INFO packet = new Packet_GET_MY_GUILD_INFO();
        // Requests guild data with no options set; the reply goes to OnGetGuildLoginInfo.
        return _Send(NetworkDefine.urlGameServer, packet, OnGetGuildLoginInfo);
    }

    public bool SendNoMemberGetRecommnedGuildList(string guildname = "") //길드유저이면서 길드추천목록
    {
        Packet_REQ_SEARCH_GUILD packet = new Packet_REQ_SEARCH_GUILD();
        // An empty default sends a search with empty text.
        packet.look_for_guild = guildname;
        return _Send(NetworkDefine.urlGameServer, packet, OnGetNoMemberGetRecommnedGuildList); //느낌표 달려 있는 길드 가입창
    }

    public bool SendGetRecommendGuildListAfterLeaveGuild() //길드유저가 아닌곳에서 유저가 선택하여 길드 추천 목록 보는 부분 - 길드탈퇴, 취소, 가입거절 후, 길드목록창 열었을때 호출
    {
        Packet_REQ_SEARCH_GUILD packet = new Packet_REQ_SEARCH_GUILD();
        // Same search packet with empty text, but the reply goes to a different handler.
        packet.look_for_guild = string.Empty;
        return _Send(NetworkDefine.urlGameServer, packet, OnGetRecommendGuildListAfterLeaveGuild);
    }

    public bool SendInviteGuildList() //길드초대 - 방어전 도움을 요청후 개별 길드원의 초대하는 창 - 콤보 데이터 처리
    {
        Packet_GET_INVITED_LIST packet = new Packet_GET_INVITED_LIST();
        // waitingServerTime is reset before the send, so the reset happens even when _Send returns
        // false.
        PacketLockManager.instance.waitingServerTime = 0;
        return _Send(NetworkDefine.urlGameServer, packet, OnGetGuildGetInviteList);
    }

    public bool SendNoMemberBuildGuild(string guildname, short panel, short edge) //길드 생성
    {
        Packet_REQ_ESTABLISH_GUILD packet = new Packet_REQ_ESTABLISH_GUILD();
        // The edge argument is stored as the emblem logo.
        packet.guild_name = guildname;
        packet.guild_emblem_panel = panel;
        packet.guild_emblem_logo = edge;
        return _Send(NetworkDefine.urlGameServer, packet, OnGetNoMemberBuildGuild); //느낌표 달려 있는 길드 가입창
    }
    public bool SendGuildMasterRequestManage(int manageType, long friendidx) //관리 (위임, 퇴출)
    {
        Packet_REQ_MANAGE_GUILD packet = new Packet_REQ_MANAGE_GUILD();
        // manageType and the target lord index are sent; no message is set.
        packet.manage_idx = manageType;
        packet.selected_lord_idx = friendidx;
        return _Send(NetworkDefine.urlGameServer, packet, OnGetGuildMasterRequestManage);
    }

    public bool SendRecommedInvitedMemberList() //초대할 수 있는 오프라인 유저 목록
    {
        Packet_GET_REQ_LIST packet = new Packet_GET_REQ_LIST();
        // Reuses Packet_GET_REQ_LIST. Only the handler distinguishes this from the join-request
        // list.
        PacketLockManager.instance.waitingServerTime = 0;
        return _Send(NetworkDefine.urlGameServer, packet, OnGetRecommedInvitedMemberList);
    }
    public bool SendInviteMember(long lordidx) // 길드원에게 길드 초대
    {
        Packet_REQ_INVITE_GUILD packet = new Packet_REQ_INVITE_GUILD();
        packet.invited_lord_idx = lordidx;
        // The reset happens before the send, whatever its outcome.
        PacketLockManager.instance.waitingServerTime = 0;
        return _Send(NetworkDefine.urlGameServer, packet, OnGetInviteMmeber);
    }

    public bool SendSearchInviteMember(string memebername) //길드원 초대 - 해당유저 찾기
    {
        Packet_REQ_SEARCH_FRIEND packet = new Packet_REQ_SEARCH_FRIEND();
        packet.look_for_nick = memebername;
        // The nickname is sent as given.
        PacketLockManager.instance.waitingServerTime = 0;
        return _Send(NetworkDefine.urlGameServer, packet, OnGetSearchInviteMember);
    }

    public bool SendGetRequestJoinGuildList(byte type)  //가입신청한 유저들 리스트
    {
        Packet_GET_REQ_LIST packet = new Packet_GET_REQ_LIST();
        // Type 0 routes the reply to the detailed handler; every other value uses the simple one.
        PacketLockManager.instance.waitingServerTime = 0;
        //type == 0 - 상세 리스트
        if (type == 0)
            return _Send(NetworkDefine.urlGameServer, packet, OnGetRequestJoinGuildList);
        else
            return _Send(NetworkDefine.urlGameServer, packet, OnGetRequestSimpleJoinGuildList);
    }

    public bool SendDisbandGuild() // 길드해체
    {
        Packet_REQ_DESTROY_GUILD packet = new Packet_REQ_DESTROY_GUILD();
        // Empty request; the reply goes to OnGetDisbandGuild.
        return _Send(NetworkDefine.urlGameServer, packet, OnGetDisbandGuild);
    }
    public bool SendModifyMessageGuild(long lordidx, int manageidx, string message)//메세지 관리
    {
        Packet_REQ_MANAGE_GUILD packet = new Packet_REQ_MANAGE_GUILD();
        // Same packet as SendGuildMasterRequestManage, plus the message text.
        packet.manage_idx = manageidx;
        packet.selected_lord_idx = lordidx;
        packet.guild_message = message;
        return _Send(NetworkDefine.urlGameServer, packet, OnGetModifyMessageGuild);
    }

    public bool SendGetMyGuildInfomation()
    {
        Packet_GET_MY_GUILD_INFO packet = new Packet_GET_MY_GUILD_INFO();
        PacketLockManager.instance.waitingServerTime = 0;
        // is_check is always true here.
        packet.is_check = true;
        return _Send(NetworkDefine.urlGameServer, packet, OnGetMyGuildInfomation);
    }

    public bool SendGetMyGuildReRequestInfomation(bool requestReward = false)
    {
        Packet_GET_MY_GUILD_INFO packet = new Packet_GET_MY_GUILD_INFO();
        PacketLockManager.instance.waitingServerTime = 0;
        // is_check follows requestReward, which defaults to false.
        packet.is_check = requestReward;
        return _Send(NetworkDefine.urlGameServer, packet, OnGetMyGuildReRequestInfomation);
    }

    public bool SendNoMemberGuildJoin(long guild_idx) // 길드가입 신청(가입 가능한 길드 리스트에서)
    {
        Packet_REQ_JOIN_GUILD packet = new Packet_REQ_JOIN_GUILD();
        // Only the guild index is sent.
        packet.guild_idx = guild_idx;
        return _Send(NetworkDefine.urlGameServer, packet, OnGetNoMemberGuildJoin);
    }

    public bool SendGuildDoAction(short doflag, short subflag, long guildidx)
    {// 가입신청 취소, 길드탈퇴, 길드원 초대 거절(UnknownGuildUser에서도 호출)
        Packet_REQ_DO_GUILD packet = new Packet_REQ_DO_GUILD();
        // Both flags and the guild index are passed through unchanged.
        packet.do_flag = doflag;
        packet.sub_do_flag = subflag;
        packet.guild_idx = guildidx;
        return _Send(NetworkDefine.urlGameServer, packet, OnGetGuildDoAction);
    }

    public bool SendNoMemberGuildVisit(long guildid) // 길드원이 아닌 상태에서 길드 방문
    {
        Packet_GET_VISIT_GUILD packet = new Packet_GET_VISIT_GUILD();
        // Same request as SendUnknownUserGuildVisit; only the reply handler differs.
        packet.guild_idx = guildid;
        PacketLockManager.instance.waitingServerTime = 0;
        return _Send(NetworkDefine.urlGameServer, packet, OnGetNoMemberGuildVisit);
    }

    public bool SendUnknownUserGuildVisit(long guildid) //초대받은 상태에서 길드 방문
    {
        Packet_GET_VISIT_GUILD packet = new Packet_GET_VISIT_GUILD();
        // The reset happens before the send, as in the other visit request.
        packet.guild_idx = guildid;
        PacketLockManager.instance.waitingServerTime = 0;
        return _Send(NetworkDefine.urlGameServer, packet, OnGetUnkownUserGuildVisit);
    }

    public bool SendMemberLeave(long guildidx) //길드탈퇴 요청
    {
        Packet_REQ_DO_GUILD packet = new Packet_REQ_DO_GUILD();
        // Both flags are fixed at 0, with a reply handler separate from SendGuildDoAction's.
        packet.do_flag = 0;
        packet.sub_do_flag = 0;
        packet.guild_idx = guildidx;
        return _Send(NetworkDefine.urlGameServer, packet, OnGetMemberLeave);
    }
    #endregion

}
