/*
 * Handles server responses for attendance missions, online rewards, the bingo board, creature
 * limit break, ticket and event-tower dungeons, and guild features. Nearly every handler first
 * rebuilds its request from postString, passes it with responseString to ParseRecievePacket, and
 * returns early with an alert when ERROR is not ERROR_NONE; the ticket-dungeon result handler has
 * no such early return. On success, data is written into singleton managers first and
 * EventGenerator events are raised afterwards, so listeners read updated state. The login-step
 * handlers call networkContentHelper.ProcessLogin on both the error and success paths, and the
 * guild senders zero PacketLockManager.waitingServerTime while their callbacks set it back to 3.
 */
using UnityEngine;
using System;
using LitJson;

public partial class NetworkManager : MonoBehaviour {

    #region Private Methods - Attendance Mission
    /// <summary>
    /// Applies the outcome of the set-choice request to AchievementEventManager. Each of the two
    /// blocks runs only when its field is present, so a response carrying only one of them
    /// refreshes only that part.
    /// </summary>
    private void OnAttendanceMissionSetChoice(string postString, string responseString)
    {
        Packet_REQ_ACHIEVE_EVENT_SET_CHOICE packet = UtilFunc.JsonDeserialize<Packet_REQ_ACHIEVE_EVENT_SET_CHOICE>(postString);
        Result_REQ_ACHIEVE_EVENT_SET_CHOICE result = ParseRecievePacket<Result_REQ_ACHIEVE_EVENT_SET_CHOICE>(packet, responseString);
        if(result.ERROR != ErrorCodes.ERROR_NONE)
        {
            AlarmManager.instance.AlarmServerMessage(result.CMD, result);
            return;
        }

        // Active event achievements are applied before reward info, matching the order used by the
        // other handlers in this class.
        if(result.activate_event_achieve != null)
        {
            AchievementEventManager.instance.UpdateAchievementEventList(result.activate_event_achieve);
        }

        if(result.reward_infos != null)
        {
            AchievementEventManager.instance.UpdateAchievementEventRewardInfo(result.reward_infos);
        }
    }

    /// <summary>
    /// Same flow as the set-choice handler but for the get-choice request. Both end in the same two
    /// AchievementEventManager updates, so the event list and reward info look the same whichever
    /// request produced them.
    /// </summary>
    private void OnAttendanceMissionGetChoice(string postString, string responseString)
    {
        Packet_REQ_ACHIEVE_EVENT_GET_CHOICE packet = UtilFunc.JsonDeserialize<Packet_REQ_ACHIEVE_EVENT_GET_CHOICE>(postString);
        Result_REQ_ACHIEVE_EVENT_GET_CHOICE result = ParseRecievePacket<Result_REQ_ACHIEVE_EVENT_GET_CHOICE>(packet, responseString);
        if(result.ERROR != ErrorCodes.ERROR_NONE)
        {
            AlarmManager.instance.AlarmServerMessage(result.CMD, result);
            return;
        }

        if(result.activate_event_achieve != null)
        {
            AchievementEventManager.instance.UpdateAchievementEventList(result.activate_event_achieve);
        }

        if(result.reward_infos != null)
        {
            AchievementEventManager.instance.UpdateAchievementEventRewardInfo(result.reward_infos);
        }
    }
    #endregion

    #region Public Methods - Online Reward 
    /// <summary>
    /// Rebuilds the lord's online-reward state during login. The handler always ends in
    /// networkContentHelper.ProcessLogin, so the login sequence continues even when this request
    /// fails.
    /// </summary>
    public void OnOnlineEventData(string postString, string responseString)
    {
        Packet_REQ_ONLINE_EVENT_DATA packet     = UtilFunc.JsonDeserialize<Packet_REQ_ONLINE_EVENT_DATA>(postString);
        Result_REQ_ONLINE_EVENT_DATA res        = ParseRecievePacket<Result_REQ_ONLINE_EVENT_DATA>(packet, responseString);
        if (res.ERROR != ErrorCodes.ERROR_NONE)
        {
            AlarmManager.instance.AlarmServerMessage(res.CMD, res);
            // ProcessLogin also runs on this error path, so a failed reward request does not stop
            // the next login step.
            networkContentHelper.ProcessLogin();
            return;
        }

        var lordUser        = LordUserManager.instance.lordUser;
        // Time since the server's check_date, measured on the device's UTC clock. Example:
        // check_date 10:00:00 and device time 10:02:30 give 150 seconds, which becomes
        // remainOnlineTime.
        TimeSpan awayTime   = UtilFunc.GetUtcDeviceTime() - res.check_date;
        
        // Clearing first means the loop below registers only the rewards from this response, on
        // top of a reset state.
        lordUser.ClearOnlineRewardInfo();
        lordUser.remainOnlineTime   = (float)awayTime.TotalSeconds;

        // 보상 아이템 등록
        if(res.infos != null)
        {
            // UpdateOnlineReward returns a slot index, but it is not used during this initial
            // load.
            for(int i = 0; i < res.infos.Count; ++i)
            {
                lordUser.UpdateOnlineReward(res.infos[i]);
            }
        }
        // 타이머 시작
        lordUser.isWorkingOnlineTime = true;
        // The timer flag is set before ProcessLogin, so the next login step already sees the
        // online timer running.
        networkContentHelper.ProcessLogin();
    }

    /// <summary>
    /// Handles a claimed online reward. Each returned info is flagged as rewarded, stored on the
    /// lord, and announced by slot index.
    /// </summary>
    public void OnOnlineEventReward(string postString, string responseString)
    {
        Packet_REQ_ONLINE_EVENT_REWARD packet   = UtilFunc.JsonDeserialize<Packet_REQ_ONLINE_EVENT_REWARD>(postString);
        Result_REQ_ONLINE_EVENT_REWARD res      = ParseRecievePacket<Result_REQ_ONLINE_EVENT_REWARD>(packet, responseString);
        if(res.ERROR != ErrorCodes.ERROR_NONE)
        {
            AlarmManager.instance.AlarmServerMessage(res.CMD, res);
            return;
        }

        if(res.infos != null)
        {
            var lordUser = LordUserManager.instance.lordUser;
            for(int i = 0; i < res.infos.Count; ++i)
            {
                // is_reward is set on the server's info before UpdateOnlineReward reads it, so the
                // stored entry carries the claimed flag.
                res.infos[i].is_reward  = true;
                int slotIdx             = lordUser.UpdateOnlineReward(res.infos[i]);
                // A slot index that Global.IsInvalidValue rejects raises no GetReward event; the
                // loop moves on to the next info.
                if(Global.IsInvalidValue(slotIdx))
                {
                    continue;
                }
                EventGenerator.instance.OnlineRewardEvent(OnlineRewardEvent.GetReward, slotIdx);
            }
        }
    }
    #endregion

    #region Public Methods - Golden Bingo
    /// <summary>
    /// Opens the bingo window and fills it with the view result. On error, the window is never
    /// opened.
    /// </summary>
    public void OnGetBingoInfo(string postString, string responseString)
    {
        Packet_GET_BINGO_VIEW packet    = UtilFunc.JsonDeserialize<Packet_GET_BINGO_VIEW>(postString);
        Result_GET_BINGO_VIEW res       = ParseRecievePacket<Result_GET_BINGO_VIEW>(packet, responseString);

        if(res.ERROR != ErrorCodes.ERROR_NONE)
        {
            AlarmManager.instance.AlarmServerMessage(res.CMD, res);
            return;
        }

        // The cast with "as" yields null when the returned window is not a BingoGUI; DisplayView
        // is then skipped.
        var goldenBingo = GUIManager.instance.OpenAndReturnWindow(WindowType.BingoGUI) as BingoGUI;
        if(goldenBingo != null)
        {
            goldenBingo.DisplayView(res);
        }
    }

    /// <summary>
    /// Handles a bingo pick that the server answers with the shop-buy packet and result types. Lord
    /// data and spent items are applied first, then the bingo card refreshes from the same result.
    /// </summary>
    public void OnGetBingoRpint(string postString, string responseString)
    {
        Packet_SHOP_BUY packet  = UtilFunc.JsonDeserialize<Packet_SHOP_BUY>(postString);
        Result_SHOP_BUY res     = ParseRecievePacket<Result_SHOP_BUY>(packet, responseString);

        if(res.ERROR != ErrorCodes.ERROR_NONE)
        {
            AlarmManager.instance.AlarmServerMessage(res.CMD, res);
            return;
        }

        // 로드 데이타 업데이트 

        var lordUpdateType  = LordUserManager.instance.UpdateServerData(res.lord_info, false);
        // UpdateServerData reports which lord fields changed, and that value tells UpdateLordInfo
        // what to announce.
        EventGenerator.instance.UpdateLordInfo(lordUpdateType);

        if (res.use_items != null)
        {
            for (int i = 0; i < res.use_items.Count; ++i)
            {
                // The inventory entry is updated before its UpdateItem event fires, so listeners
                // see the new state.
                InventoryItemManager.instance.UpdateItem(res.use_items[i]);
                // item_code is converted with DataFunc.ConvertHexU32 into the int code that
                // EventGenerator.UpdateItem expects.
                int itemCode = DataFunc.ConvertHexU32(res.use_items[i].item_code);
                EventGenerator.instance.UpdateItem(itemCode);
            }
        }

        // GetWindow is used instead of OpenAndReturnWindow, so the card refreshes only if the
        // bingo window is already open; a pick never opens it.
        var goldenBingo = GUIManager.instance.GetWindow(WindowType.BingoGUI) as BingoGUI;
        if (goldenBingo != null)
        {
            goldenBingo.UpdateBingoCardInfo(res);
        }
    }
    #endregion

    #region Private Methods - 한계돌파 프로세스
    /// <summary>
    /// Applies a creature limit-break result. The order is: gold and lord data, the previous
    /// creature's max level, the new creature and items, then achievements. Statistics and events
    /// come last, so every manager is updated before any listener runs.
    /// </summary>
    private void OnLimitBreakCreature(string postString, string responseString)
    {
        Packet_CREATURE_TRANSCEND packet    = UtilFunc.JsonDeserialize<Packet_CREATURE_TRANSCEND>(postString);
        Result_CREATURE_TRANSCEND res       = ParseRecievePacket<Result_CREATURE_TRANSCEND>(packet, responseString);
        if (res.ERROR != ErrorCodes.ERROR_NONE)
        {
            AlarmManager.instance.AlarmServerMessage(res.CMD, res);
            return;
        }

        // Undefined is used as a sentinel. It stays Undefined when lord_info is absent, and the
        // lord-info event further down is then skipped.
        var lordUpdateType  = LordFlag.Undefined;
        var lord_info       = res.lord_info;

        var prevGold        = 0;

        if(lord_info != null)
        {
            // Computed before UpdateServerData overwrites gold, so it is the amount spent.
            // Example: local gold 5000 and server gold 3800 give 1200, recorded as -1200.
            prevGold        = LordUserManager.instance.lordUser.gold - lord_info.gold;
            lordUpdateType  = LordUserManager.instance.UpdateServerData(lord_info, false);
        }

        // The statistic is recorded even without lord_info, in which case the amount is 0.
        GameStatistics.instance.Gold("한계돌파", -prevGold);

        var creatureMaxLevel    = res.creature_level_max;
        // beforeData stays null unless the response has creature_level_max and the inventory holds
        // a creature with that crs_idx. The later statistic and rebirth event depend on it.
        var beforeData          = null as InventoryCreatureData;
        if (creatureMaxLevel != null)
        {
            // The creature already in inventory is looked up and given its new max level. It is
            // kept for the statistic and event below.
            beforeData          = InventoryCreatureManager.instance.GetItem(creatureMaxLevel.crs_idx);
            if (beforeData != null)
            {
                beforeData.SetMaxLevel(creatureMaxLevel.level_max);
            }
        }

        var creatureData        = res.creature;
        // The creature from the response is written to inventory under its own crs_idx.
        InventoryCreatureManager.instance.UpdateItem(creatureData.crs_idx, creatureData);

        var itemList            = res.item_list;
        if(itemList != null)
        {
            for(int i = 0; i < itemList.Count; ++i)
            {
                 var iteminfo   = itemList[i];
                InventoryItemManager.instance.UpdateItem(iteminfo);
            }
        }

        // Each permanent achievement flagged true is marked subjected and queued. Notify runs once
        // after all are queued, not once per achievement.
        var permanentAchieveArr = res.permanent_achieve_arr;
        var isExistUnsubjected  = false;
        if(permanentAchieveArr != null)
        {
            foreach (var permanent in permanentAchieveArr)
            {
                if (permanent.permanent_achieve)
                {
                    SystemNotificationManager.instance.Enqueue(
                        AchievementManager.instance.SetAchievementToSubjected(DataFunc.ConvertHexU32(permanent.acv_permanent_code)));
                    isExistUnsubjected  = true;
                }
            }
        }

        if (res.activate_event_achieve != null)
        {
            // The same list update takes true for event achievements and false for process
            // achievements.
            AchievementEventManager.instance.UpdateAchievementEventList(res.activate_event_achieve, true);
        }

        if (res.activate_process_achieve != null)
        {
            AchievementEventManager.instance.UpdateAchievementEventList(res.activate_process_achieve, false);
        }

        if (res.reward_info != null)
        {
            AchievementEventManager.instance.UpdateAchievementEventRewardInfo(res.reward_info);
        }

        // Queued notifications are shown only after all achievement data is applied.
        if(isExistUnsubjected)
        {
            SystemNotificationManager.instance.Notify();
        }
        
        if (beforeData != null)
        {
            // The statistic receives the creature entry that existed before this result was
            // applied.
            GameStatistics.instance.LimitBreak(beforeData);
        }

        // 자원 갱신
        if(lordUpdateType != LordFlag.Undefined)
        {
            // Raised only when lord_info arrived and UpdateServerData produced a flag.
            EventGenerator.instance.UpdateLordInfo(lordUpdateType);
        }

        // 생물에 전환에 대한 이벤트
        if (beforeData != null)
        {
            // The rebirth event uses the instanceId of the creature that was already in inventory.
            EventGenerator.instance.UpdateInventoryCreature(CreatureInventoryEventType.Rebirth, beforeData.instanceId, true);
        }
        // The monster-inventory event is always raised, even when beforeData is null.
        EventGenerator.instance.UpdateMonsterInventory(MonsterInventoryEventType.CreatureRebirth);
    }
    #endregion

    #region Private Methods - 티켓 던전 프로세스
    /// <summary>
    /// First start step of a ticket dungeon. On error, dungeonKey is reset to 0. Tutorial dungeon
    /// lists use an alert with the not-connected start-game callback; other lists use a plain
    /// server alert.
    /// </summary>
    private void OnTicketDungeonStartGame(string postString, string responseString)
    {
        Packet_REQ_RIDDLE_START_GAME packet     = UtilFunc.JsonDeserialize<Packet_REQ_RIDDLE_START_GAME>(postString);
        Result_REQ_RIDDLE_START_GAME result     = ParseRecievePacket<Result_REQ_RIDDLE_START_GAME>(packet, responseString);
        if(result.ERROR != ErrorCodes.ERROR_NONE)
        {
            LordUserManager.instance.lordUser.dungeonKey = 0;
            if(FriendManager.instance.isTutorialDungeonList == true)
            {
                // Passes OnMessageResultStartGameNotConnectServer to the alert, so closing it runs
                // that handler instead of the default.
                AlarmManager.instance.AlarmServerMessage(result.CMD, result, OnMessageResultStartGameNotConnectServer, false);
            }
            else
            {
                AlarmManager.instance.AlarmServerMessage(result.CMD, result);
            }
            return;
        }
        // The pending resend for this command is removed only on success; the error path returns
        // before reaching it.
        NetworkManager.instance.RemovePacketResend(packet.CMD);

        // 던전 시작
        OnStartGameWithFriend(packet, result);
    }

    /// <summary>
    /// Second start step of a ticket dungeon. Errors stop repeat play; on success, the resend entry
    /// is removed before the dungeon starts.
    /// </summary>
    private void OnTicketDungeonStartGame2ND(string postString, string responseString)
    {
        Packet_REQ_RIDDLE_START_GAME_2ND packet     = UtilFunc.JsonDeserialize<Packet_REQ_RIDDLE_START_GAME_2ND>(postString);
        Result_REQ_RIDDLE_START_GAME_2ND result     = ParseRecievePacket<Result_REQ_RIDDLE_START_GAME_2ND>(packet, responseString);
        if(result.ERROR != ErrorCodes.ERROR_NONE)
        {
            //메인 시나리오던전에 접근시 1차 작업후 2차에서 거의 거부가 돼었을 경우 키값을 0으로 초기화시켜준다.
            if (GameRule.instance.IsScenarioDungeonType(DungeonManager.instance.curDungeon.dgType))
            {
                // Only scenario-type dungeons have their key cleared here; other dungeon types
                // keep dungeonKey after a second-step refusal.
                LordUserManager.instance.lordUser.dungeonKey = 0;
            }

            // Repeat play stops with ServerResponse before the alert, so no further automatic run
            // starts from a rejected step.
            RepeatPlayManager.instance.StopRepeat(RepeatPlayStopReason.ServerResponse);
            AlarmManager.instance.AlarmServerMessage(result.CMD, result);
            return;
        }
        NetworkManager.instance.RemovePacketResend(packet.CMD);

        // 던전 시작
        OnStartGame2ndWithFriend(packet, result);
    }

    /// <summary>
    /// Handles a ticket dungeon result. This handler has no ERROR_NONE check, so rewards, save
    /// cleanup and mail handling run whatever the server answered.
    /// </summary>
    private void OnTicketDungeonGameResult(string postString, string responseString)
    {
        Packet_REQ_RIDDLE_GAME_RESULT packet    = UtilFunc.JsonDeserialize<Packet_REQ_RIDDLE_GAME_RESULT>(postString);
        Result_REQ_RIDDLE_GAME_RESULT result    = ParseRecievePacket<Result_REQ_RIDDLE_GAME_RESULT>(packet, responseString);

        // The raw request and response are kept in fields, because ExcuteDungeonResult takes no
        // arguments and is called here or later.
        dungeonPostString                   = postString;
        dungeonResponseString               = responseString;

        // game_reward is stored even when the result carries an error.
        DungeonTicketManager.instance.rewardData      = result.game_reward;

        // Local save data and the snapshot are deleted for every result except a not-connected
        // error. A network failure therefore keeps them.
        if(result.ERROR != ErrorCodes.ERROR_NOT_CONNECTED_NETWORK)
        {    
            ES2.Delete(Global.tagSave);
            GameSnapShotSystem.instance.DestroySnapShot();
        }

        //서버에 결과를 보내고 답이 맞았을 시 메일 지움 세팅
        if (packet.is_win == true)
        {
            // The win flag comes from the sent request, not the response. A winning run removes
            // its ticket mail and then asks for the current mail kind again.
            DungeonTicketManager.instance.RemoveMail(DungeonTicketManager.instance.ticketMailIdx);
            //메일을 갱신하게 함.
            instance.SendGetMailList(MailManager.instance.currentMailKind);
        }

        // ExcuteDungeonResult runs here only when the game-over window expects this refresh
        // packet.
        GameOverGUI gameOverGUI             = GUIManager.instance.GetWindow(WindowType.GameOver) as GameOverGUI;
        if (gameOverGUI.isExpectRefreshPacket == true)
        {
            // 던전 결과 처리
            ExcuteDungeonResult();
        }
    }
    #endregion

    #region Private Methods - 이벤트 타워 던전 프로세스
    /// <summary>
    /// First start step of an event-tower dungeon. It follows the ticket-dungeon start, but its
    /// error path also stops repeat play.
    /// </summary>
    private void OnEventTowerDungeonStartGame(string postString, string responseString)
    {
        Packet_TOG_START_GAME packet = UtilFunc.JsonDeserialize<Packet_TOG_START_GAME>(postString);
        Result_TOG_START_GAME result = ParseRecievePacket<Result_TOG_START_GAME>(packet, responseString);

        if(result.ERROR != ErrorCodes.ERROR_NONE)
        {
            LordUserManager.instance.lordUser.dungeonKey = 0;
            if (FriendManager.instance.isTutorialDungeonList == true)
            {
                AlarmManager.instance.AlarmServerMessage(result.CMD, result, OnMessageResultStartGameNotConnectServer, false);
            }
            else
            {
                AlarmManager.instance.AlarmServerMessage(result.CMD, result);
            }
            RepeatPlayManager.instance.StopRepeat(RepeatPlayStopReason.ServerResponse);
            return;
        }
        // The resend entry is cleared only after a successful answer, before the dungeon starts.
        NetworkManager.instance.RemovePacketResend(packet.CMD);

        // 던전 시작
        OnStartGameWithFriend(packet, result);
    }

    /// <summary>
    /// Second start step of an event-tower dungeon. Error handling matches the ticket second step;
    /// on success, practice mode is turned off before the dungeon starts.
    /// </summary>
    private void OnEventTowerDungeonStartGame2nd(string postString, string responseString)
    {
        Packet_TOG_START_GAME_2ND packet = UtilFunc.JsonDeserialize<Packet_TOG_START_GAME_2ND>(postString);
        Result_TOG_START_GAME_2ND result = ParseRecievePacket<Result_TOG_START_GAME_2ND>(packet, responseString);
        if(result.ERROR != ErrorCodes.ERROR_NONE)
        {
            //메인 시나리오던전에 접근시 1차 작업후 2차에서 거의 거부가 돼었을 경우 키값을 0으로 초기화시켜준다.
            if (GameRule.instance.IsScenarioDungeonType(DungeonManager.instance.curDungeon.dgType))
            {
                LordUserManager.instance.lordUser.dungeonKey = 0;
            }

            RepeatPlayManager.instance.StopRepeat(RepeatPlayStopReason.ServerResponse);
            AlarmManager.instance.AlarmServerMessage(result.CMD, result);
            return;
        }
        // Removing the resend entry comes before the practice-mode reset and the game start.
        NetworkManager.instance.RemovePacketResend(packet.CMD);

        // practicemode 종료
        GuildRaidManager.instance.isPracticeMode    = false;

        // 던전 시작
        OnStartGame2ndWithFriend(packet, result);
    }
    #endregion

    #region Private Methods == 길드 시스템 관련
    /// <summary>
    /// Login step that loads the player's guild. Achievement data from the response is applied
    /// first, then the guild state is set, and the handler always ends in ProcessLogin.
    /// </summary>
    private void OnGetGuildLoginInfo(string postString, string responseString)
    {
        Packet_GET_MY_GUILD_INFO packet = UtilFunc.JsonDeserialize<Packet_GET_MY_GUILD_INFO>(postString);
        Result_GET_MY_GUILD_INFO result = ParseRecievePacket<Result_GET_MY_GUILD_INFO>(packet, responseString);
        
        if(result.ERROR != ErrorCodes.ERROR_NONE)
        {
            AlarmManager.instance.AlarmServerMessage(result.CMD, result);
            // ProcessLogin also runs on error, so a guild lookup failure does not stop login.
            networkContentHelper.ProcessLogin();
            return;
        }

        bool isExistUnsubjected     = false;
        if(result.permanent_achieve_arr != null)
        {
            // Permanent achievements flagged true are marked subjected and queued; Notify fires
            // once after the loop if any were found.
            foreach(var permanentAchieve in result.permanent_achieve_arr)
            {
                if(permanentAchieve.permanent_achieve)
                {
                    SystemNotificationManager.instance.Enqueue(
                        AchievementManager.instance.SetAchievementToSubjected(DataFunc.ConvertHexU32(permanentAchieve.acv_permanent_code)));
                    isExistUnsubjected      = true;
                }
            }
        }

        if(result.activate_event_achieve != null)
        {
            AchievementEventManager.instance.UpdateAchievementEventList(result.activate_event_achieve);
        }
        if(result.activate_process_achieve != null)
        {
            AchievementEventManager.instance.UpdateAchievementEventList(result.activate_process_achieve, false);
        }
        if(result.reward_info != null)
        {
            AchievementEventManager.instance.UpdateAchievementEventRewardInfo(result.reward_info);
        }

        if(isExistUnsubjected)
        {
            SystemNotificationManager.instance.Notify();
        }
        
        // Guild attendance info is reset before SetMyGuildState applies guild_info and
        // guild_member.
        GuildSystemManager.instance.InitGuildAttInfo();
        GuildSystemManager.instance.SetMyGuildState(result.guild_info,
                                                    result.guild_member);
        networkContentHelper.ProcessLogin();
    }
    
    /// <summary>
    /// Loads recommended guilds for a player with no guild. Both an error and an empty list show
    /// the same client-side "no guild list" text instead of the server message.
    /// </summary>
    private void OnGetNoMemberGetRecommnedGuildList(string postString, string responseString)
    {
        Packet_REQ_SEARCH_GUILD packet  = UtilFunc.JsonDeserialize<Packet_REQ_SEARCH_GUILD>(postString);
        Result_REQ_SEARCH_GUILD result  = ParseRecievePacket<Result_REQ_SEARCH_GUILD>(packet, responseString);
        if(result.ERROR != ErrorCodes.ERROR_NONE)
        {
            AlarmManager.instance.AlarmClientMessage(StringTableManager.GetGuildText(GuildText.NotFoundGuildList));
            return;
        }

        // An empty list returns before UpdateGuildRecommendGuild, so the event is raised only when
        // at least one guild was stored.
        if(result.guild_lists.Count <= 0)
        {
            AlarmManager.instance.AlarmClientMessage(StringTableManager.GetGuildText(GuildText.NotFoundGuildList));
            return;
        }
        else
        {
            GuildSystemManager.instance.UpdateRecommendGuildList(result.guild_lists);
        }

        EventGenerator.instance.UpdateGuildRecommendGuild();
    }

    /// <summary>
    /// Loads recommended guilds after leaving a guild. The list is stored even if empty, then the
    /// lobby opens in no-member mode.
    /// </summary>
    private void OnGetRecommendGuildListAfterLeaveGuild(string postString, string responseString)
    {
        Packet_REQ_SEARCH_GUILD packet  = UtilFunc.JsonDeserialize<Packet_REQ_SEARCH_GUILD>(postString);
        Result_REQ_SEARCH_GUILD result  = ParseRecievePacket<Result_REQ_SEARCH_GUILD>(packet, responseString);
        if(result.ERROR != ErrorCodes.ERROR_NONE)
        {
            AlarmManager.instance.AlarmServerMessage(result.CMD, result);
            return;
        }

        GuildSystemManager.instance.UpdateRecommendGuildList(result.guild_lists);
        
        EventGenerator.instance.UpdateGuildRecommendGuild();
        EventGenerator.instance.UpdateGuildOpenLobby(GuildUserType.NoMember);
    }

    /// <summary>
    /// Loads guild invites and opens the invite-list tab. waitingServerTime is restored to 3 first,
    /// because the senders in this group set it to 0.
    /// </summary>
    public void OnGetGuildGetInviteList(string postString, string responseString)
    {
        PacketLockManager.instance.waitingServerTime = 3f;

        Packet_GET_INVITED_LIST packet  = UtilFunc.JsonDeserialize<Packet_GET_INVITED_LIST>(postString);
        Result_GET_INVITED_LIST result  = ParseRecievePacket<Result_GET_INVITED_LIST>(packet, responseString);
        if(result.ERROR != ErrorCodes.ERROR_NONE)
        {
            AlarmManager.instance.AlarmServerMessage(result.CMD, result);
            return;
        }

        GuildSystemManager.instance.UpdateInvitedGuildList(result.guild_list);
        EventGenerator.instance.UpdateGuildOpenTab(GuildNoMemberTabType.InviteList);
    }

    /// <summary>
    /// Requests the invite list with waitingServerTime set to 0. seq 0 routes the answer to the
    /// handler that updates guild new-info; any other value routes it to the menu handler that only
    /// sets the new mark. Returns what _Send returns.
    /// </summary>
    public bool SendGuildNewInfoInviteList(byte seq)
    {
        Packet_GET_INVITED_LIST packet  = new Packet_GET_INVITED_LIST();
        PacketLockManager.instance.waitingServerTime = 0f;

        if(seq == 0)
        {
            return _Send.Invoke(NetworkDefine.urlGameServer, packet, OnGetGuildGetNewInfoInviteList);
        }
        return _Send.Invoke(NetworkDefine.urlGameServer, packet, OnGetGuildGetNewInfoInviteListOpenMenu);
    }

    /// <summary>
    /// Stores the invite list and recomputes guild new-info. It restores waitingServerTime to 3
    /// before anything else.
    /// </summary>
    public void OnGetGuildGetNewInfoInviteList(string postString, string responseString)
    {
        PacketLockManager.instance.waitingServerTime = 3f;

        Packet_GET_INVITED_LIST packet  = UtilFunc.JsonDeserialize<Packet_GET_INVITED_LIST>(postString);
        Result_GET_INVITED_LIST result  = ParseRecievePacket<Result_GET_INVITED_LIST>(packet, responseString);
        if(result.ERROR != ErrorCodes.ERROR_NONE)
        {
            AlarmManager.instance.AlarmServerMessage(result.CMD, result);
            return;
        }

        GuildSystemManager.instance.UpdateInvitedGuildList(result.guild_list);
        GuildSystemManager.instance.UpdateGuildNewInfo();
    }

    /// <summary>
    /// Only drives the invite new mark. A non-empty list turns it on; an empty list or an error
    /// turns it off. The list itself is not stored.
    /// </summary>
    public void OnGetGuildGetNewInfoInviteListOpenMenu(string postString, string responseString)
    {
        PacketLockManager.instance.waitingServerTime = 3f;

        Packet_GET_INVITED_LIST packet = UtilFunc.JsonDeserialize<Packet_GET_INVITED_LIST>(postString);
        Result_GET_INVITED_LIST result = ParseRecievePacket<Result_GET_INVITED_LIST>(packet, responseString);
        if (result.ERROR != ErrorCodes.ERROR_NONE)
        {
            EventGenerator.instance.UpdateRequstInviteNewMark(false);
            AlarmManager.instance.AlarmServerMessage(result.CMD, result);
            return;
        }

        if(result.guild_list.Count > 0)
        {
            EventGenerator.instance.UpdateRequstInviteNewMark(true);
        }
        else
        {
            EventGenerator.instance.UpdateRequstInviteNewMark(false);
        }
    }

    /// <summary>
    /// Requests the join-request list with waitingServerTime at 0; its callback sets it back to 3.
    /// </summary>
    public bool SendGuildNewInfoJoinGuildList()
    {
        Packet_GET_REQ_LIST packet          = new Packet_GET_REQ_LIST();
        PacketLockManager.instance.waitingServerTime = 0f;
        return _Send.Invoke(NetworkDefine.urlGameServer, packet,
                                                        OnGetGuildNewInfoJoinGuildList);
    }

    /// <summary>
    /// Stores join requests and recomputes guild new-info, the same way the invite-list callback
    /// does for invites.
    /// </summary>
    public void OnGetGuildNewInfoJoinGuildList(string postString, string responseString)
    {
        PacketLockManager.instance.waitingServerTime = 3f;

        Packet_GET_REQ_LIST packet  = UtilFunc.JsonDeserialize<Packet_GET_REQ_LIST>(postString);
        Result_GET_REQ_LIST result  = ParseRecievePacket<Result_GET_REQ_LIST>(packet, responseString);
        if(result.ERROR != ErrorCodes.ERROR_NONE)
        {
            AlarmManager.instance.AlarmServerMessage(result.CMD, result);
            return;
        }

        GuildSystemManager.instance.UpdateRequestMember(result.req_list);
        GuildSystemManager.instance.UpdateGuildNewInfo();
    }

    /// <summary>
    /// Handles founding a guild. On error, the post-request guild-info step is removed. On success,
    /// gold is charged locally, achievements are applied, and the build directing event is queued
    /// before the guild menu opens.
    /// </summary>
    private void OnGetNoMemberBuildGuild(string postString, string responseString)
    {
        Packet_REQ_ESTABLISH_GUILD packet = UtilFunc.JsonDeserialize<Packet_REQ_ESTABLISH_GUILD>(postString);
        Result_REQ_ESTABLISH_GUILD result = ParseRecievePacket<Result_REQ_ESTABLISH_GUILD>(packet, responseString);
        if(result.ERROR != ErrorCodes.ERROR_NONE)
        {
            EventGenerator.instance.RemovePostAfterReqGuildInfo();
            AlarmManager.instance.AlarmServerMessage(result.CMD, result);
            return;
        }

        // A new LordInfo with only gold set is built from local data. Example: 10000 gold with a
        // requireGold of 3000 stores 7000.
        LordInfo lordInfo       = new LordInfo();
        lordInfo.gold           = LordUserManager.instance.lordUser.gold - GuildSystemManager.instance.guildBuildData.requireGold;
        var lordUpdateType      = LordUserManager.instance.UpdateServerData(lordInfo, false);
        EventGenerator.instance.UpdateLordInfo(lordUpdateType);

        bool isExistUnsubjected = false;
        if(result.permanent_achieve_arr != null)
        {
            foreach(var permanentAchieve in result.permanent_achieve_arr)
            {
                if(permanentAchieve.permanent_achieve)
                {
                    SystemNotificationManager.instance.Enqueue(
                        AchievementManager.instance.SetAchievementToSubjected(DataFunc.ConvertHexU32(permanentAchieve.acv_permanent_code)));
                    isExistUnsubjected = true;
                }
            }
        }

        if(result.activate_event_achieve != null)
        {
            AchievementEventManager.instance.UpdateAchievementEventList(result.activate_event_achieve);
        }
        if(result.activate_process_achieve != null)
        {
            AchievementEventManager.instance.UpdateAchievementEventList(result.activate_process_achieve, false);
        }
        if(result.reward_info != null)
        {
            AchievementEventManager.instance.UpdateAchievementEventRewardInfo(result.reward_info);
        }

        if(isExistUnsubjected)
        {
            SystemNotificationManager.instance.Notify();
        }
        
        GuildReserveEventData reserveEventData  = new GuildReserveEventData();
        // The guild name comes from the sent request, not the response.
        reserveEventData.guildname              = packet.guild_name;
        // The build directing event is set before OpenGuildMenu, so the menu opens with it
        // pending.
        GuildSystemManager.instance.SetGuildDirectingEvent(GuildDirectingEvent.GuildBuild, reserveEventData);
        GuildSystemManager.instance.OpenGuildMenu(GuildMenuOpenType.ResultNetworkRequstGuild);
    }
    
    /// <summary>
    /// Handles a guild master's manage action. manage_idx is narrowed to a byte and read as
    /// GuildManageType.
    /// </summary>
    private void OnGetGuildMasterRequestManage(string postString, string responseString)
    {
        Packet_REQ_MANAGE_GUILD packet      = UtilFunc.JsonDeserialize<Packet_REQ_MANAGE_GUILD>(postString);
        Result_REQ_MANAGE_GUILD result      = ParseRecievePacket<Result_REQ_MANAGE_GUILD>(packet, responseString);
        GuildManageType manageType          = (GuildManageType)((byte)packet.manage_idx);

        if(result.ERROR != ErrorCodes.ERROR_NONE)
        {
            // When the player has already joined another guild, the request-member view is still
            // refreshed before the alert, so the stale entry is updated.
            if(result.ERROR == ErrorCodes.ERROR_GUILD_ALREADY_JOINED)
            {
                EventGenerator.instance.UpdateGuildMasterRequestMember(manageType);
            }

            AlarmManager.instance.AlarmServerMessage(result.CMD, result);
            return;
        }

        EventGenerator.instance.UpdateGuildMasterRequestMember(manageType);

        // Accept and Refuse refresh the request new mark. Accept, Eliminate and Takeover post a
        // notice built from guildReserveData, and Takeover also clears member info. Any other
        // value adds nothing beyond the refresh above.
        switch(manageType)
        {
        case GuildManageType.Accept:
            {
                EventGenerator.instance.UpdateRequestNewMarkEvent();
                EventGenerator.instance.UpdateGuildNoticeEvent(GuildEvent.GuildMasterAccept,
                                                                GuildSystemManager.instance.guildReserveData);
            }
            break;
        case GuildManageType.Refuse:
            {
                EventGenerator.instance.UpdateRequestNewMarkEvent();
            }
            break;
        case GuildManageType.Eliminate:
            {
                EventGenerator.instance.UpdateGuildNoticeEvent(GuildEvent.GuildMemberEliminating,
                                                                GuildSystemManager.instance.guildReserveData);
            }
            break;
        case GuildManageType.Takeover:
            {
                EventGenerator.instance.UpdateGuildNoticeEvent(GuildEvent.GuildMasterTakeover,
                                                               GuildSystemManager.instance.guildReserveData);
                GuildSystemManager.instance.ClearMemberInfo();
            }
            break;
        }
    }
    
    /// <summary>
    /// Stores join requests for the guild master and raises UpdateRequestMember.
    /// </summary>
    private void OnGetRequestJoinGuildList(string postString, string responseString)
    {
        PacketLockManager.instance.waitingServerTime = 3f;

        Packet_GET_REQ_LIST packet  = UtilFunc.JsonDeserialize<Packet_GET_REQ_LIST>(postString);
        Result_GET_REQ_LIST result  = ParseRecievePacket<Result_GET_REQ_LIST>(packet, responseString);
        if(result.ERROR != ErrorCodes.ERROR_NONE)
        {
            AlarmManager.instance.AlarmServerMessage(result.CMD, result);
            return;
        }

        GuildSystemManager.instance.UpdateRequestMember(result.req_list);
        EventGenerator.instance.UpdateRequestMember();
    }

    /// <summary>
    /// Uses the same request list only for the guild new mark; GuildSystemManager keeps no copy
    /// here.
    /// </summary>
    private void OnGetRequestSimpleJoinGuildList(string postString, string responseString)
    {
        PacketLockManager.instance.waitingServerTime = 3f;

        Packet_GET_REQ_LIST packet  = UtilFunc.JsonDeserialize<Packet_GET_REQ_LIST>(postString);
        Result_GET_REQ_LIST result  = ParseRecievePacket<Result_GET_REQ_LIST>(packet, responseString);

        if(result.ERROR != ErrorCodes.ERROR_NONE)
        {
            AlarmManager.instance.AlarmServerMessage(result.CMD, result);
            return;
        }
        
        EventGenerator.instance.UpdateGuildNewMark(result.req_list);
    }

    /// <summary>
    /// Reuses the join-request packet types, but stores req_list as recommended invitees and
    /// refreshes the invite-member list.
    /// </summary>
    private void OnGetRecommedInvitedMemberList(string postString, string responseString)
    {
        PacketLockManager.instance.waitingServerTime = 3f;

        Packet_GET_REQ_LIST packet  = UtilFunc.JsonDeserialize<Packet_GET_REQ_LIST>(postString);
        Result_GET_REQ_LIST result  = ParseRecievePacket<Result_GET_REQ_LIST>(packet, responseString);
        if(result.ERROR != ErrorCodes.ERROR_NONE)
        {
            AlarmManager.instance.AlarmServerMessage(result.CMD, result);
            return;
        }

        GuildSystemManager.instance.UpdateRecommendMember(result.req_list);
        EventGenerator.instance.UpdateInviteMemberList();
    }
    
    /// <summary>
    /// Handles an invite sent by the guild master. A not-cleared-stage error shows client-side
    /// guild text; other errors show the server message.
    /// </summary>
    private void OnGetInviteMmeber(string postString, string responseString)
    {
        PacketLockManager.instance.waitingServerTime = 3f;

        Packet_REQ_INVITE_GUILD packet  = UtilFunc.JsonDeserialize<Packet_REQ_INVITE_GUILD>(postString);
        Result_REQ_INVITE_GUILD result  = ParseRecievePacket<Result_REQ_INVITE_GUILD>(packet, responseString);
        if(result.ERROR != ErrorCodes.ERROR_NONE)
        {
            if(result.ERROR == ErrorCodes.ERROR_GUILD_NOT_CLEAR_STAGE)
            {
                AlarmManager.instance.AlarmClientMessage(StringTableManager.GetGuildText(GuildText.GuildBuildNotEnoughStatge));
            }
            else
            {
                AlarmManager.instance.AlarmServerMessage(result.CMD, result);
            }

            return;
        }

        // On success, the invited lord index is taken from the sent request.
        GuildSystemManager.instance.SetGuildMasterInvitedMember(packet.invited_lord_idx);
    }

    /// <summary>
    /// Friend-search results become the recommended invitees and raise the same list event as the
    /// recommended-member handler.
    /// </summary>
    private void OnGetSearchInviteMember(string postString, string responseString)
    {
        PacketLockManager.instance.waitingServerTime = 3f;

        Packet_REQ_SEARCH_FRIEND packet = UtilFunc.JsonDeserialize<Packet_REQ_SEARCH_FRIEND>(postString);
        Result_REQ_SEARCH_FRIEND result = ParseRecievePacket<Result_REQ_SEARCH_FRIEND>(packet, responseString);
        if(result.ERROR != ErrorCodes.ERROR_NONE)
        {
            AlarmManager.instance.AlarmServerMessage(result.CMD, result);
            return;
        }

        GuildSystemManager.instance.UpdateRecommendMember(result.friend_lists);
        EventGenerator.instance.UpdateInviteMemberList();
    }

    /// <summary>
    /// After the guild is disbanded, only the guild directing event is raised.
    /// </summary>
    private void OnGetDisbandGuild(string postString, string responseString)
    {
        Packet_REQ_DESTROY_GUILD packet = UtilFunc.JsonDeserialize<Packet_REQ_DESTROY_GUILD>(postString);
        Result_REQ_DESTROY_GUILD result = ParseRecievePacket<Result_REQ_DESTROY_GUILD>(packet, responseString);
        if(result.ERROR != ErrorCodes.ERROR_NONE)
        {
            AlarmManager.instance.AlarmServerMessage(result.CMD, result);
            return;
        }
        
        EventGenerator.instance.UpdateGuildDirectingEvent();
    }

    /// <summary>
    /// Handles guild message edits. manage_idx 5 updates notice slot 0 and 6 updates slot 1; other
    /// values raise no notice event.
    /// </summary>
    private void OnGetModifyMessageGuild(string postString, string responseString)
    {
        Packet_REQ_MANAGE_GUILD packet  = UtilFunc.JsonDeserialize<Packet_REQ_MANAGE_GUILD>(postString);
        Result_REQ_MANAGE_GUILD result  = ParseRecievePacket<Result_REQ_MANAGE_GUILD>(packet, responseString);
        if(result.ERROR != ErrorCodes.ERROR_NONE)
        {
            AlarmManager.instance.AlarmServerMessage(result.CMD, result);
            return;
        }

        if(packet.manage_idx == 5)
        {
            EventGenerator.instance.UpdateGuildNotice(0, packet.guild_message);    
        }
        else if(packet.manage_idx == 6)
        {
            EventGenerator.instance.UpdateGuildNotice(1, packet.guild_message);
        }

        // A pending intro message is sent as a manage_idx 6 follow-up. The field is cleared before
        // sending, so a later pass through this handler finds it null and sends nothing more.
        if(GuildSystemManager.instance.tempIntroMessage != null)
        {
            string tempMessage    = GuildSystemManager.instance.tempIntroMessage;
            GuildSystemManager.instance.tempIntroMessage  = null;
            SendModifyMessageGuild(packet.selected_lord_idx, 6, tempMessage);
        }
    }
    #endregion
}
