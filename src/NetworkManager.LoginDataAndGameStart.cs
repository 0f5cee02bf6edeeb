/*
 * Handles server responses for inventory loading, attack teams, stamina, dungeon clears, friends,
 * expeditions, events, mastery and the two-step game start. Each handler deserializes the request
 * JSON it sent and passes it with the response text to ParseRecievePacket. It checks ERROR against
 * ServerErrorCode.Success, shows AlarmServerMessage on failure, and otherwise writes the response
 * into a singleton manager. Many handlers then call networkContentHelper.ProcessLogin, some only
 * when GameApp.instance.gameSceneType is Game, so a chain of requests keeps moving even after a
 * failure. Game start has two rounds: OnStartGame sets up mercenary candidates and picks the
 * second-stage request, and OnStartGame2nd applies stamina, mercenary, reward and achievement
 * data.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public partial class NetworkManager : MonoBehaviour
{
    #region Public Function
    /// <summary>
    /// Adds every soul gear from the response to InventorySoulGearManager; on error nothing is
    /// added, but ProcessLogin is still called so the chain does not stall.
    /// </summary>
    void OnGetMySoulGearInfo(string postString, string responseString)
    {
        PacketBase sendPacket = UtilFunc.JsonDeserialize<Packet_GET_MY_SOULGEAR_INFO>(postString);
        Result_GET_MY_SOULGEAR_INFO recvPacket = ParseRecievePacket<Result_GET_MY_SOULGEAR_INFO>(sendPacket, responseString);
        if (recvPacket.ERROR != (sbyte)ServerErrorCode.Success)
        {
            AlarmManager.instance.AlarmServerMessage(recvPacket.CMD, recvPacket);
            // ProcessLogin is called on this error path as well as after success, so the next step
            // runs either way.
            networkContentHelper.ProcessLogin();
            return;
        }
        // Items are added on top of whatever the manager already holds; nothing here clears it
        // first.
        foreach (SoulGearInfo info in recvPacket.soulgears)
        {
            InventorySoulGearData itemData = new InventorySoulGearData(info, true);
            InventorySoulGearManager.instance.AddItem(itemData);
        }

        networkContentHelper.ProcessLogin();
    }

    /// <summary>
    /// Same pattern as the soul gear handler, but fills InventoryEquipmentManager from
    /// recvPacket.equipments.
    /// </summary>
    void OnGetMyEquipmentInfo(string postString, string responseString)
    {
        PacketBase sendPacket = UtilFunc.JsonDeserialize<Packet_GET_MY_EQUIPMENT_INFO>(postString);
        Result_GET_MY_EQUIPMENT_INFO recvPacket = ParseRecievePacket<Result_GET_MY_EQUIPMENT_INFO>(sendPacket, responseString);
        if (recvPacket.ERROR != (sbyte)ServerErrorCode.Success)
        {
            AlarmManager.instance.AlarmServerMessage(recvPacket.CMD, recvPacket);
            networkContentHelper.ProcessLogin();
            return;
        }
        foreach (EquipmentInfo info in recvPacket.equipments)
        {
            InventoryEquipmentData itemData = new InventoryEquipmentData(info);
            InventoryEquipmentManager.instance.AddItem(itemData);
        }

        networkContentHelper.ProcessLogin();
    }

    /// <summary>
    /// Same pattern again, filling InventoryRuneManager from recvPacket.runes.
    /// </summary>
    void OnGetMyRuneInfo(string postString, string responseString)
    {
        PacketBase sendPacket = UtilFunc.JsonDeserialize<Packet_GET_MY_RUNE_INFO>(postString);
        Result_GET_MY_RUNE_INFO recvPacket = ParseRecievePacket<Result_GET_MY_RUNE_INFO>(sendPacket, responseString);
        if (recvPacket.ERROR != (sbyte)ServerErrorCode.Success)
        {
            AlarmManager.instance.AlarmServerMessage(recvPacket.CMD, recvPacket);
            networkContentHelper.ProcessLogin();
            return;
        }
        foreach (RuneInfo info in recvPacket.runes)
        {
            InventoryRuneData itemData = new InventoryRuneData(info);
            InventoryRuneManager.instance.AddItem(itemData);
        }

        networkContentHelper.ProcessLogin();
    }

    /// <summary>
    /// Loads the 5 by 5 attack team grid and the team names, then continues with ProcessLogin.
    /// </summary>
    void OnGetAttackTeam(string postString, string responseString)
    {
        PacketBase sendPacket = UtilFunc.JsonDeserialize<Packet_GET_ATTACK_TEAM>(postString);
        Result_GET_ATTACK_TEAM recvPacket = ParseRecievePacket<Result_GET_ATTACK_TEAM>(sendPacket, responseString);
        if (recvPacket.ERROR != (sbyte)ServerErrorCode.Success)
        {
            AlarmManager.instance.AlarmServerMessage(recvPacket.CMD, recvPacket);
            networkContentHelper.ProcessLogin();
            return;
        }

        // The active slot is stored even when attack_teams is null and the grid below is skipped.
        AttackTeamManager.instance.playedTeamIndex = recvPacket.active_slot;

        if (recvPacket.attack_teams != null)
        {
            // The flat attack_teams array is read row by row, five instance ids per team row.
            for (int row = 0; row < 5; row++)
            {
                for (int col = 0; col < 5; col++)
                {
                    long instanceId = -1;
                    // Flat index is row * 5 + col; for example row 2, col 3 gives 13.
                    int idx = row * 5 + col;
                    // Slots past the end of a short array are filled with -1. With an array of
                    // length 10, index 13 is out of range, so that slot gets -1.
                    if (recvPacket.attack_teams.Length <= idx)
                    {
                        instanceId = -1;
                    }
                    else
                    {
                        instanceId = recvPacket.attack_teams[row * 5 + col];
                    }

                    AttackTeamManager.instance.SetMember(row, col, instanceId);
                }

                // Team names are keyed by the row index cast to short. Rows without a name entry
                // get the string "-1".
                if (recvPacket.attack_team_name.ContainsKey((short)row))
                {
                    AttackTeamManager.instance.SetTeamName(row, recvPacket.attack_team_name[(short)row]);
                }
                else
                {
                    AttackTeamManager.instance.SetTeamName(row, "-1");
                }
            }
        }

        networkContentHelper.ProcessLogin();
    }

    /// <summary>
    /// Applies a team rename only after the server confirms it. The name and position come from the
    /// request packet, not from the response.
    /// </summary>
    void OnSetAttackTeamName(string postString, string responseString)
    {
        PacketBase sendPacket = UtilFunc.JsonDeserialize<Packet_SET_ATTACK_TEAM_NAME>(postString);
        Result_SET_ATTACK_TEAM_NAME recvPacket = ParseRecievePacket<Result_SET_ATTACK_TEAM_NAME>(sendPacket, responseString);
        if (recvPacket.ERROR != (sbyte)ServerErrorCode.Success)
        {
            AlarmManager.instance.AlarmServerMessage(recvPacket.CMD, recvPacket);
            return;
        }

        // The cast is safe because sendPacket was deserialized as Packet_SET_ATTACK_TEAM_NAME just
        // above.
        Packet_SET_ATTACK_TEAM_NAME packet = sendPacket as Packet_SET_ATTACK_TEAM_NAME;
        AttackTeamManager.instance.SetTeamName(packet.team_pos, packet.team_name);
        // The event is raised only after SetTeamName, so listeners see the new name.
        EventGenerator.instance.UpdateAttackTeamSave(AttackTeamSaveKind.ChangeTeamName);
    }

    /// <summary>
    /// Copies the server stamina timer, current stamina and max stamina into the lord user, then
    /// raises a stamina update event.
    /// </summary>
    void OnUpdateStamina(string postString, string responseString)
    {
        PacketBase sendPacket = UtilFunc.JsonDeserialize<Packet_UPDATE_STAMINA_TIME>(postString);
        Result_UPDATE_STAMINA_TIME recvPacket = ParseRecievePacket<Result_UPDATE_STAMINA_TIME>(sendPacket, responseString);
        if (recvPacket.ERROR != (sbyte)ServerErrorCode.Success)
        {
            AlarmManager.instance.AlarmServerMessage(recvPacket.CMD, recvPacket);
            networkContentHelper.ProcessLogin();
            return;
        }

        // left_seconds is stored before SetStamina so the timer and the value change together,
        // before the event fires.
        LordUserManager.instance.lordUser.leftTimeUpdateStamina = recvPacket.left_seconds;
        LordUserManager.instance.lordUser.SetStamina(recvPacket.left_stamina, recvPacket.max_stamina);

        EventGenerator.instance.UpdateLordInfo(LordFlag.Stamina, LordFlagParameter.None);

        networkContentHelper.ProcessLogin();
    }

    /// <summary>
    /// Rebuilds dungeon clear records from the server. It runs both in the Game scene, where it
    /// continues ProcessLogin, and elsewhere, where it raises region UI events.
    /// </summary>
    void OnGetDungeonClear(string postString, string responseString)
    {
        PacketBase sendPacket = UtilFunc.JsonDeserialize<Packet_GET_CLEAR_STAGE>(postString);
        Result_GET_CLEAR_STAGE recvPacket = ParseRecievePacket<Result_GET_CLEAR_STAGE>(sendPacket, responseString);
        if (recvPacket.ERROR != (sbyte)ServerErrorCode.Success)
        {
            AlarmManager.instance.AlarmServerMessage(recvPacket.CMD, recvPacket);

            // Outside the Game scene the error path only shows the alarm.
            if (GameApp.instance.gameSceneType == GameSceneType.Game)
            {
                networkContentHelper.ProcessLogin();
            }
            return;
        }

        // Holds the largest dungeonID among entries with clear_cnt > 0. It stays -1 if nothing was
        // cleared.
        int updateRegionId = -1;

        // The existing clear count is read before anything changes. If records already exist,
        // entries are updated; otherwise they are added fresh.
        int count = DungeonManager.instance.GetDungeonClearCount();
        // Failed entries are rebuilt from scratch each time, so stale failures are dropped.
        DungeonManager.instance.ClearDungeonClearFail();
        foreach (ClearStageInfo info in recvPacket.clear_stage_info)
        {
            if (info.clear_cnt > 0)
            {
                DungeonClear dungeonClear;
                if (count > 0)
                {
                    dungeonClear = DungeonManager.instance.UpdateDungeonClear(info);
                }
                else
                {
                    dungeonClear = DungeonManager.instance.AddDungeonClear(info);
                }

                // Keeps the maximum. Cleared dungeonIDs 3, 7, 5 leave updateRegionId at 7.
                if (updateRegionId < dungeonClear.dungeonID)
                {
                    updateRegionId = dungeonClear.dungeonID;
                }
            }
            else
            {
                // Entries with clear_cnt of zero or less go into the fail list instead of the
                // clear list.
                DungeonManager.instance.AddDungeonClearFail(info);
            }
        }

        // Runs after all entries are applied, so the last region and dungeon are derived from the
        // complete data.
        DungeonManager.instance.FindLastRegionAndDungeon();

        if (GameApp.instance.gameSceneType == GameSceneType.Game)
        {
            networkContentHelper.ProcessLogin();
        }
        else
        {
            // Outside the Game scene, the highest cleared id drives new lord skill direction, and
            // then the region view is refreshed.
            LordActiveSkillManager.instance.ProcessNewLordSkillDirection(updateRegionId);
            EventGenerator.instance.UpdateExpeditionEvent(ExpeditionEvent.UpdateRegionInfo, -1);
        }
    }

    /// <summary>
    /// Passes each read sub-story entry to SubScenarioClearManager. A null list is skipped, and
    /// ProcessLogin still runs.
    /// </summary>
    void OnGetMyReadSubStory(string postString, string responseString)
    {
        PacketBase sendPacket = UtilFunc.JsonDeserialize<Packet_GET_MY_READ_SUB_STORY_INFO>(postString);
        
        Result_GET_MY_READ_SUB_STORY_INFO recvPacket = ParseRecievePacket<Result_GET_MY_READ_SUB_STORY_INFO>(sendPacket, responseString);
        if (recvPacket.ERROR != (sbyte)ServerErrorCode.Success)
        {
            AlarmManager.instance.AlarmServerMessage(recvPacket.CMD, recvPacket);
            networkContentHelper.ProcessLogin();
            return;
        }

        if (recvPacket.read_sub_stories != null)
        {
            foreach(ReadSubStoryInfo info in recvPacket.read_sub_stories)
            {
                SubScenarioClearManager.instance.VerifyStoryListData(info);
            }
        }
        networkContentHelper.ProcessLogin();
    }

    /// <summary>
    /// Rebuilds the game friend list, marks newly seen friends, and applies achievement data
    /// carried in the same response.
    /// </summary>
    void OnGetFriendList(string postString, string responseString)
    {
        // 서버에서 Friend 정보를 얻어와 그에 따른 것들을 3초 후까지 패킷 관련 행동 제한
        PacketLockManager.instance.waitingServerTime = 3.0f;

        PacketBase sendPacket = UtilFunc.JsonDeserialize<Packet_GET_FRIEND_LIST>(postString);
        Result_GET_FRIEND_LIST recvPacket = ParseRecievePacket<Result_GET_FRIEND_LIST>(sendPacket, responseString);
        if (recvPacket.ERROR != (sbyte)ServerErrorCode.Success)
        {
            AlarmManager.instance.AlarmServerMessage(recvPacket.CMD, recvPacket);

            if (GameApp.instance.gameSceneType == GameSceneType.Game)
            {
                networkContentHelper.ProcessLogin();
            }
            return;
        }

        // The list is cleared first, so the response fully replaces the local game friends.
        FriendManager.instance.Clear(FriendType.Game);
        List<LordFriend> list = recvPacket.friend_lists;
        for (int i = 0; i < list.Count; ++i)
        {
            // Duplicate friend_idx values in the response are skipped, so the first occurrence
            // wins.
            if (FriendManager.instance.GetFriend(FriendType.Game, list[i].friend_idx) != null)
            {
                continue;
            }

            FriendInfo friendInfo
                = new FriendInfo(list[i], FriendType.Game);
            FriendManager.instance.AddFriend(FriendType.Game, friendInfo);
        }

        // New-friend marking only happens when the cache file already exists. On a first run with
        // no cache, no friend is flagged as new.
        if (ES2.Exists(FriendManager.instance.GetFriendCacheFileName()))
        {
            for (int i = 0; i < recvPacket.friend_lists.Count; ++i)
            {
                string tag = FriendManager.instance.GetFriendListCacheTag(recvPacket.friend_lists[i].friend_idx);
                // A friend whose cache tag already exists was seen before. Only friends without a
                // tag get AddNewFriend and the menu badge.
                if (ES2.Exists(tag))
                {
                    continue;
                }
                FriendManager.instance.AddNewFriend(recvPacket.friend_lists[i].friend_idx);
                EventGenerator.instance.UpdateMenuNotify(MenuNotifyType.FriendNewGet, true);
            }
        }

        if (GameApp.instance.gameSceneType == GameSceneType.Game)
        {
            networkContentHelper.ProcessLogin();
        }
        else
        {
            EventGenerator.instance.UpdateFriend(FriendEventType.UpdateGameList, -1);
        }

        // Check Activate Achieve Pop Up
        bool isPopupController = false;
        // Each permanent achievement marked true is queued as a notification, and the popup flag
        // is set.
        if (recvPacket.permanent_achieve_arr != null)
        {
            foreach (PermanentAchieve arrayInfo in recvPacket.permanent_achieve_arr)
            {
                if (arrayInfo.permanent_achieve == true)
                {
                    // The hex achievement code is converted and marked subjected, and the result
                    // is queued for display.
                    SystemNotificationManager.instance.Enqueue(AchievementManager.instance.SetAchievementToSubjected(DataFunc.ConvertHexU32(arrayInfo.acv_permanent_code)));
                    isPopupController = true;
                }
            }
        }

        if (recvPacket.activate_event_achieve != null)
        {
            // The same list-update method serves both kinds; true marks event achievements and
            // false marks process achievements.
            AchievementEventManager.instance.UpdateAchievementEventList(recvPacket.activate_event_achieve, true);
        }

        if (recvPacket.activate_process_achieve != null)
        {
            AchievementEventManager.instance.UpdateAchievementEventList(recvPacket.activate_process_achieve, false);
        }

        if (recvPacket.reward_info != null)
        {
            AchievementEventManager.instance.UpdateAchievementEventRewardInfo(recvPacket.reward_info);
        }

        // Queued notifications are shown right away only outside the Game scene. In the Game scene
        // they stay queued.
        if (isPopupController == true && GameApp.instance.gameSceneType != GameSceneType.Game)
        {
            SystemNotificationManager.instance.Notify();
        }

		// Statistics
        if (GameApp.instance.gameSceneType != GameSceneType.Game)
        {
            GameStatistics.instance.FriendCount(); 
        }
        // Clears the refresh-needed flag once the list has been rebuilt, on the success path only.
        FriendManager.instance.SetNeedUpdateList(FriendType.Game, false);
    }

    /// <summary>
    /// Rebuilds the incoming friend request list, keeping at most the last 30 entries from the
    /// response.
    /// </summary>
    void OnGetFriendReqList(string postString, string responseString)
    {
        // 서버에서 Friend 정보를 얻어와 그에 따른 것들을 3초 후까지 패킷 관련 행동 제한
        PacketLockManager.instance.waitingServerTime = 3.0f;

        PacketBase sendPacket = UtilFunc.JsonDeserialize<Packet_GET_FRIEND_REQ_LIST>(postString);
        Result_GET_FRIEND_REQ_LIST recvPacket = ParseRecievePacket<Result_GET_FRIEND_REQ_LIST>(sendPacket, responseString);
        if (recvPacket.ERROR != (sbyte)ServerErrorCode.Success)
        {
            AlarmManager.instance.AlarmServerMessage(recvPacket.CMD, recvPacket);
            networkContentHelper.ProcessLogin();
            return;
        }

        // Existing requests are cleared so the response replaces them completely.
        FriendManager.instance.Clear(FriendType.MakeFriend);

       int start = 0;
        int size = recvPacket.friend_req_lists.Count();
        const int MAX = 30;
       if (size > MAX)
       {
          // When there are more than MAX entries, only the tail is kept. For size 45, start is 15
          // and indices 15 to 44 give 30 requests.
          start = size - MAX;
       }

       for (int i = start; i < size; ++i)
       {
             FriendInfo friendInfo
               = new FriendInfo(recvPacket.friend_req_lists[i], FriendType.MakeFriend);
            FriendManager.instance.AddFriend(FriendType.MakeFriend, friendInfo);
        }

       if (GameApp.instance.gameSceneType == GameSceneType.Game)
        {
            // In the Game scene, a badge is raised when any requests remain after loading;
            // elsewhere the friend UI is told to refresh.
            if (FriendManager.instance.GetCount(FriendType.MakeFriend) > 0 )
            {
               EventGenerator.instance.UpdateMenuNotify(MenuNotifyType.FriendMadeNewGet, true);
            }

            networkContentHelper.ProcessLogin();
        }
        else
        {
            EventGenerator.instance.UpdateFriend(FriendEventType.UpdateMakeFriendList, -1);
        }

        FriendManager.instance.SetNeedUpdateList(FriendType.MakeFriend, false);
    }

    /// <summary>
    /// Refreshes expedition state from the server and cancels every local push notification before
    /// applying it.
    /// </summary>
    void OnGetMyExpeditionInfo(string postString, string responseString)
    {
        PacketBase sendPacket = UtilFunc.JsonDeserialize<Packet_GET_MY_EXPEDITION_INFO>(postString);
        Result_GET_MY_EXPEDITION_INFO recvPacket = ParseRecievePacket<Result_GET_MY_EXPEDITION_INFO>(sendPacket, responseString);
        if (recvPacket.ERROR != (sbyte)ServerErrorCode.Success)
        {
            AlarmManager.instance.AlarmServerMessage(recvPacket.CMD, recvPacket);

            if (GameApp.instance.gameSceneType == GameSceneType.Game)
            {
                networkContentHelper.ProcessLogin();
            }
            return;
        }

        // Local Push 를 모두 취소
        CancelAllLocalPush();

        if (recvPacket.expeditions != null)
        {
            foreach (ExpeditionGroupInfo info in recvPacket.expeditions)
            {
                // Each expedition group is updated in place through ExpeditionManager, not cleared
                // and re-added.
                ExpeditionManager.instance.UpdateExpedition(info);
            }
        }

        if (GameApp.instance.gameSceneType == GameSceneType.Game)
        {
            networkContentHelper.ProcessLogin();
        }
    }

    /// <summary>
    /// Replaces the on-time event list with the server's event tables.
    /// </summary>
    void OnGetOnTimeEventTable(string postString, string responseString)
    {
        PacketBase sendPacket = UtilFunc.JsonDeserialize<Packet_GET_EVENT_TABLE>(postString);
        Result_GET_EVENT_TABLE recvPacket = ParseRecievePacket<Result_GET_EVENT_TABLE>(sendPacket, responseString);
        if (recvPacket.ERROR != (sbyte)ServerErrorCode.Success)
        {
            AlarmManager.instance.AlarmServerMessage(recvPacket.CMD, recvPacket);

            if (GameApp.instance.gameSceneType == GameSceneType.Game)
            {
                networkContentHelper.ProcessLogin();
            }
            return;
        }

        // Clearing comes first, so a null event_tables leaves the manager with no on-time events.
        EventManager.instance.ClearOnTimeEvent();
        if (recvPacket.event_tables != null)
        {
            foreach (EventTable info in recvPacket.event_tables)
            {
                GameEventInfo eventInfo = new GameEventInfo(info);
                EventManager.instance.AddEvent(eventInfo);
            }
        }

        if (GameApp.instance.gameSceneType == GameSceneType.Game)
        {
            networkContentHelper.ProcessLogin();
        }
        else
        {
            // Outside the Game scene, listeners are told the event list changed instead of
            // continuing ProcessLogin.
            EventGenerator.instance.UpdateOnTimeEvent();
        }
    }

    /// <summary>
    /// Resets the event timer in GameScheduler after the server grants an event reward.
    /// </summary>
    void OnGetEventReward(string postString, string responseString)
    {
        PacketBase sendPacket = UtilFunc.JsonDeserialize<Packet_GET_EVENT_REWARD>(postString);
        Result_GET_EVENT_REWARD recvPacket = ParseRecievePacket<Result_GET_EVENT_REWARD>(sendPacket, responseString);
        if (recvPacket.ERROR != (sbyte)ServerErrorCode.Success)
        {
            AlarmManager.instance.AlarmServerMessage(recvPacket.CMD, recvPacket);

            if (GameApp.instance.gameSceneType == GameSceneType.Game)
            {
                networkContentHelper.ProcessLogin();
            }
            return;
        }
        // 보상을 받아서 타이머 재설정 리셋 시간이 해당 시간 이후면 -1로 호출되게됨
        if (recvPacket.left_time > 0)
        {
            GameScheduler.instance.leftTimeEvent = recvPacket.left_time;
        }
        else
        {
            GameScheduler.instance.leftTimeEvent = 3600;
        }

        if (GameApp.instance.gameSceneType == GameSceneType.Game)
        {
            networkContentHelper.ProcessLogin();
        }
    }

    /// <summary>
    /// The request is read only as PacketAuth because nothing beyond the base fields is needed
    /// here. The lord and mastery data in the response go to the upgrade controller.
    /// </summary>
    void OnOpenMastery(string postString, string responseString)
    {
        PacketAuth sendPacket = UtilFunc.JsonDeserialize<PacketAuth>(postString);
        Result_OPEN_MASTERY recvPacket = ParseRecievePacket<Result_OPEN_MASTERY>(sendPacket, responseString);


        if (recvPacket.ERROR != (sbyte)ServerErrorCode.Success)
        {
            AlarmManager.instance.AlarmServerMessage(recvPacket.CMD, recvPacket);
            return;
        }

        LordMasteryUpgradeController.instance.ExcuteLearnMastery(recvPacket.lord_info , recvPacket.mastery_info);
        // Guide quest progress is checked only after the learned mastery is applied.
        GuideQuestManager.instance.CheckQuestClear(GuideQuestSubClearType.LordMasteryUpgrade);
    }

    /// <summary>
    /// Resets a mastery tree, applies achievement data, records the gold spent, and updates the
    /// lord from the server state.
    /// </summary>
    void OnResetMastery(string postString, string responseString)
    {
        Packet_RESET_MASTERY sendPacket = UtilFunc.JsonDeserialize<Packet_RESET_MASTERY>(postString);
        Result_RESET_MASTERY recvPacket = ParseRecievePacket<Result_RESET_MASTERY>(sendPacket, responseString);

        if (recvPacket.ERROR != (sbyte)ServerErrorCode.Success)
        {
            AlarmManager.instance.AlarmServerMessage(recvPacket.CMD, recvPacket);
            return;
        }

        LordMasteryType resetType = LordMasteryType.None;
        // reset_idx selects the tree: -1 is BattleMastery and -2 is SupportMastery. Any other
        // value leaves the type as None.
        if (sendPacket.reset_idx == -1)
        {
            resetType = LordMasteryType.BattleMastery;
        }
        else if (sendPacket.reset_idx == -2)
        {
            resetType = LordMasteryType.SupportMastery;
        }
        LordUserManager.instance.lordData.lordMasteryPower.ResetMastery(resetType);


        // Same achievement handling as the friend list handler, except Notify is not limited by
        // scene here.
        bool isPopupController = false;
        if (recvPacket.permanent_achieve_arr != null)
        {
            foreach (PermanentAchieve arrayInfo in recvPacket.permanent_achieve_arr)
            {
                if (arrayInfo.permanent_achieve == true)
                {
                    SystemNotificationManager.instance.Enqueue(AchievementManager.instance.SetAchievementToSubjected(DataFunc.ConvertHexU32(arrayInfo.acv_permanent_code)));
                    isPopupController = true;
                }
            }
        }

        if (recvPacket.activate_event_achieve != null)
        {
            AchievementEventManager.instance.UpdateAchievementEventList(recvPacket.activate_event_achieve, true);
        }

        if (recvPacket.activate_process_achieve != null)
        {
            AchievementEventManager.instance.UpdateAchievementEventList(recvPacket.activate_process_achieve, false);
        }

        if (recvPacket.reward_info != null)
        {
            AchievementEventManager.instance.UpdateAchievementEventRewardInfo(recvPacket.reward_info);
        }
        if (isPopupController == true)
        {
            SystemNotificationManager.instance.Notify();
        }
        // Must run before UpdateServerData overwrites gold. For example, 5000 local gold and 3000
        // from the server means spentGold is 2000, logged as -2000.
        int spentGold = LordUserManager.instance.lordUser.gold - recvPacket.lord_info.gold;
        GameStatistics.instance.Gold("로드 마스터리", -spentGold);
        // Copies the server lord info in and raises a lord event with whatever flags
        // UpdateServerData reports as changed.
        LordFlag updateFlag = LordUserManager.instance.UpdateServerData(recvPacket.lord_info); 
        EventGenerator.instance.UpdateLordInfo(updateFlag, LordFlagParameter.None);
       // The controller is re-initialized after the lord data update, so it reads the post-reset
       // state.
       LordMasteryUpgradeController.instance.Init();
       EventGenerator.instance.UpdateMasteryController(LordSkillMsteryEventType.Init);
    }

    /// <summary>
    /// First stage of entering a dungeon. On success it removes the pending resend for this command
    /// and hands off to OnStartGameWithFriend.
    /// </summary>
    void OnStartGame(string postString, string responseString)
    {
        Packet_START_GAME sendPacket = UtilFunc.JsonDeserialize<Packet_START_GAME>(postString);
        Result_START_GAME recvPacket = ParseRecievePacket<Result_START_GAME>(sendPacket, responseString);
        if (recvPacket.ERROR != (sbyte)ServerErrorCode.Success)
        {
            // Clears the dungeon key on failure so no key from this attempt is left behind.
            LordUserManager.instance.lordUser.dungeonKey = 0;

            if (FriendManager.instance.isTutorialDungeonList == true)
            {
                // In the tutorial flow, closing the alarm calls
                // OnMessageResultStartGameNotConnectServer, which sends the start request again.
                AlarmManager.instance.AlarmServerMessage(recvPacket.CMD, recvPacket, OnMessageResultStartGameNotConnectServer);
            }
            else
            {
                AlarmManager.instance.AlarmServerMessage(recvPacket.CMD, recvPacket);
            }

            // Repeat play stops on any failed start, whichever alarm variant was shown.
            RepeatPlayManager.instance.StopRepeat(RepeatPlayStopReason.ServerResponse);

            return;
        }

        instance.RemovePacketResend(sendPacket.CMD);

        OnStartGameWithFriend(sendPacket, recvPacket);
    }

    /// <summary>
    /// Stores the dungeon key and replay flag, fills the recommended mercenary list, then either
    /// opens mercenary selection or sends the second-stage start.
    /// </summary>
    void OnStartGameWithFriend(Packet_START_GAME sendPacket, Result_START_GAME result)
    {
        LordUserManager.instance.lordUser.dungeonKey = result.dungeon_key;
        LordUserManager.instance.lordUser.replay = result.replay;
        
        if (FriendManager.instance.isTutorialDungeonList == true)
        {
            FriendManager.instance.Clear(FriendType.DungeonRecommendMercenary);

            // The tutorial builds one local recommended friend from DummyPacketWidget instead of
            // using the server list.
            DummyPacketWidget loader = new DummyPacketWidget();
            var friend = loader.CreateDungeonRecommendData();
            FriendInfo recomendInfo = new FriendInfo(friend, FriendType.DungeonRecommendMercenary);
            FriendManager.instance.AddFriend(FriendType.DungeonRecommendMercenary, recomendInfo);

            // Takes inventory creature 0 as the player's first creature. Its potentials are copied
            // index by index onto the friend's first creature.
            var myFirstCreature = InventoryCreatureManager.instance.GetItem(0);

            var myPotential = myFirstCreature.potentials;
            var friendPotential = recomendInfo.firstCreatureData.potentials;

            for (int i = 0; i < myPotential.Length; i++)
            {
                friendPotential[i].DeepCopy(myPotential[i]);
            }
        }
        else if (result.recommend_list != null &&
            result.recommend_list.Count > 0)
        {
            List<LordFriend> list = result.recommend_list;

            FriendManager.instance.Clear(FriendType.DungeonRecommendMercenary);

            for (int i = 0; i < list.Count; ++i)
            {
                FriendInfo recomendInfo
                    = new FriendInfo(list[i], FriendType.DungeonRecommendMercenary);
                FriendManager.instance.AddFriend(FriendType.DungeonRecommendMercenary, recomendInfo);
            }
        }

        // Anyone already in the game friend list is removed from the recommendation list, so the
        // same user does not appear in both.
        var gameList = FriendManager.instance.GetFriendList(FriendType.Game);
        foreach (var friendInfo in gameList)
        {
            FriendManager.instance.RemoveFriend(FriendType.DungeonRecommendMercenary, friendInfo.userId);
        }

        bool isNormalStartGame = true;
        // Tutorial regions and scenario dungeon types skip mercenary selection and go straight to
        // a second-stage request.
        var tempStageType = GameRule.GetGameStageTypeFromRegionId(DungeonManager.instance.curDungeon.regionId);
        if (tempStageType == GameStageType.Tutorial)
        {
            isNormalStartGame = false;
        }

        if (GameRule.instance.IsScenarioDungeonType((DungeonType)DungeonManager.instance.curDungeon.dgType))
        {
            isNormalStartGame = false;
        }

        // The normal path opens the small creature inventory in DungeonMercenary mode. The
        // second-stage request is not sent from here.
        if (isNormalStartGame == true)
        {
            EventGenerator.instance.UpdateGUI(GUIEventType.Create, WindowType.InventoryCreatureSmall);
            InventoryCreatureSmallGUI gui = GUIManager.instance.GetWindow(WindowType.InventoryCreatureSmall) as InventoryCreatureSmallGUI;
            gui.SetInventoryType(SmallInventoryType.DungeonMercenary);
            GUIManager.instance.OpenWindow(WindowType.InventoryCreatureSmall);

            EventGenerator.instance.UpdateNormalStartGameCompleted();
        }
        else if (GameRule.instance.IsInfinityDungeon(DungeonManager.instance.curDungeon.regionId))
        {
            SendInfinityDungeonStartGame2nd(sendPacket.dg_code, result.dungeon_key, -1);
        }
        else if (GameRule.instance.IsDefenseDungeon(DungeonManager.instance.curDungeon.regionId))
        {
            SendDefenseStartGame2nd(sendPacket.dg_code, result.dungeon_key, -1, AttackTeamManager.instance.GetTeamCombatPower());
        }
        else if(GameRule.instance.IsTicketDungeon(DungeonManager.instance.curDungeon.regionId))
        {
            SendTicketDungeonStartGame2ND(sendPacket.dg_code, result.dungeon_key, -1, AttackTeamManager.instance.GetTeamCombatPower());
        }
        else if(GameRule.instance.IsTOGEventRegion(DungeonManager.instance.curDungeon.regionId))
        {
            SendEventTowerDungeonStartGame2nd(sendPacket.dg_code, result.dungeon_key, -1, AttackTeamManager.instance.GetTeamCombatPower());
        }
        else
        {
            SendStartGame2nd(sendPacket.dg_code, result.dungeon_key, -1, AttackTeamManager.instance.GetTeamCombatPower());
        }
    }

    /// <summary>
    /// Callback for the tutorial start failure alarm. It retries the start for the current dungeon
    /// whatever button result arrives.
    /// </summary>
    void OnMessageResultStartGameNotConnectServer(MessageBoxResult result)
    {
        SendStartGame(DungeonManager.instance.curDungeonId, false);
    }

    /// <summary>
    /// Second stage of entering a dungeon. On success it clears practice mode and passes everything
    /// to OnStartGame2ndWithFriend.
    /// </summary>
    void OnStartGame2nd(string postString, string responseString)
    {
        Packet_START_GAME_2ND sendPacket = UtilFunc.JsonDeserialize<Packet_START_GAME_2ND>(postString);
        Result_START_GAME_2ND recvPacket = ParseRecievePacket<Result_START_GAME_2ND>(sendPacket, responseString);
        if (recvPacket.ERROR != (sbyte)ServerErrorCode.Success)
        {
            // Only scenario dungeons drop their dungeon key on failure. Other types keep the key
            // from the first stage.
            if (GameRule.instance.IsScenarioDungeonType((DungeonType)DungeonManager.instance.curDungeon.dgType))
            {
                LordUserManager.instance.lordUser.dungeonKey = 0;
            }

            RepeatPlayManager.instance.StopRepeat(RepeatPlayStopReason.ServerResponse);

            AlarmManager.instance.AlarmServerMessage(recvPacket.CMD, recvPacket);

            return;
        }

        // The pending resend is removed only on success, so a failed request stays queued for
        // resend.
        instance.RemovePacketResend(sendPacket.CMD);

        // Setting this to false before the call means the guild raid branch below always uses and
        // records the guild mercenary when reached from here.
        GuildRaidManager.instance.isPracticeMode = false;
        OnStartGame2ndWithFriend(sendPacket, recvPacket);
    }

    /// <summary>
    /// Applies the second-stage result: stamina, event info, hired mercenary, dungeon rewards and
    /// achievements. It then tells the dungeon GUI that the start is complete.
    /// </summary>
    void OnStartGame2ndWithFriend(Packet_START_GAME_2ND sendPacket, Result_START_GAME_2ND result)
    {
		// 로드 DB Update
        LordUserManager.instance.lordUser.SetStamina(result.left_stamina, LordUserManager.instance.lordUser.maxStamina);
        // Lord gauge is set to the fixed value 15 on every successful start.
        LordUserManager.instance.lordData.SetLordGauge(15);
        UpdateEventInfo(result);
        if (FriendManager.instance.isTutorialDungeonList == true)
        {
            // The tutorial uses the single recommended friend created in OnStartGameWithFriend at
            // index 0.
            var friend = FriendManager.instance.GetFriendAtIndex(FriendType.DungeonRecommendMercenary, 0);

            // 튜토리얼의 경우 미리 받아둔 크레쳐를 사용하여 영입 몬스터를 세팅해준다
            InventoryCreatureData recommendFirstCreatureData = friend.firstCreatureData;
            DummyPacketWidget loader = new DummyPacketWidget();

            // 코스튬 정보 고정으로 맞춰줌
            CostumeInfo_forFriend costumeData
                = loader.friendCostumeDataFromTable(3029, friend.firstCreatureData.dataId);

            // The fixed costume is tied to the recommended creature's instance id, so it is set as
            // that creature's costume and added to its retained costumes.
            costumeData.crs_idx = recommendFirstCreatureData.instanceId;

            InventoryCostumeData invenCostumeData
                = new InventoryCostumeData(costumeData);
            recommendFirstCreatureData.SetCostome(invenCostumeData, true);
            recommendFirstCreatureData.AddRetentionCostumes(invenCostumeData);
            // Dynamic data is recalculated after both costume calls, so it reflects the new
            // costume.
            recommendFirstCreatureData.UpdateDynamicData();

            List<CostumeInfo_forFriend> costumes = new List<CostumeInfo_forFriend>();
            costumes.Add(costumeData);

            BattleManager.instance.tagManager.SetFriendInfoForMercenary(friend, costumeData, costumes, null, null, null, null);
        }
        else if (result.hired_info == null)
        {
            // With no hired mercenary, the tag manager's mercenary is cleared and the first
            // recommendation is removed three times.
            BattleManager.instance.tagManager.ClearFriendInfoForMercenary();

            for (int i = 0; i < 3; ++i)
            {
                FriendManager.instance.RemoveFriendAt(FriendType.DungeonRecommendMercenary, 0);
            }
        }
        else
        {
            // Builds a creature from the hired data in the response, including costumes,
            // equipment, soul gears and runes.
            InventoryCreatureData recommendFirstCreatureData
                = GameRule.instance.CreateDummyInventoryCreature(result.hired_info, LordType.Player, result.hired_costume, result.all_costumes, result.hired_equips, result.hired_soulgears, result.all_soulgears, result.hired_runes);

            // 얻어온 정보를 토대로 친구 목록 마다 친구 정보 갱신할 것
            FriendInfo recommendInfo = null;
            FriendInfo removeInfo = null;

			// Guild raids take the mercenary from guild member data. Other dungeons look it up in
			// the game friend list.
			if (DungeonManager.instance.curDungeon.dgType == (int)DungeonType.GuildRaid)
			{
                GuildCustomMember guildMemberInfo = GuildSystemManager.instance.guilduserinfo.GetGuildMemberLordIndex(sendPacket.friend_idx);
                LordFriend lordFrd = guildMemberInfo.ChangeDataLordFirend();
                recommendInfo = new FriendInfo(lordFrd, FriendType.GuildMemberMercenary);


                if(!GuildRaidManager.instance.isPracticeMode)
                {
                    // The chosen guild member is removed from the guild mercenary list, and one
                    // daily use is recorded for that friend.
                    removeInfo = FriendManager.instance.RemoveFriend(FriendType.GuildMemberMercenary, sendPacket.friend_idx);

                    LimitCountInfo info = new LimitCountInfo(LimitCountType.GuildRaidMercenary, LimitCountPeriodType.Day, sendPacket.friend_idx);

                    info.usedCount = 1;
                    LimitCountManager.instance.AddLimitCount(info);
                }
			}
			else
			{
                recommendInfo = FriendManager.instance.GetFriend(FriendType.Game, sendPacket.friend_idx);
                // The chosen friend is taken off the recommendation list, and one daily
                // DungeonMercenary use is recorded for them.
                removeInfo = FriendManager.instance.RemoveFriend(FriendType.DungeonRecommendMercenary, sendPacket.friend_idx);

                LimitCountInfo info = new LimitCountInfo(LimitCountType.DungeonMercenary, LimitCountPeriodType.Day, sendPacket.friend_idx);
                info.usedCount = 1;
                LimitCountManager.instance.AddLimitCount(info);
            }

            if (recommendInfo == null)
            {
                //로컬에서 선택한 용병의 서버 데이터가 없다면 로컬에서 삭제한 용병의 서버 데이터를 이용한다. 
                recommendInfo = removeInfo;
            }
            else
            {
                // Only a friend found locally gets the server-built creature; the fallback from
                // the removed entry keeps its own data.
                recommendInfo.SetMecenary(recommendFirstCreatureData);
            }
            
            BattleManager.instance.tagManager.SetFriendInfoForMercenary(recommendInfo, result.hired_costume, result.all_costumes, result.hired_equips, result.hired_soulgears, result.all_soulgears, result.hired_runes);
        }

        GUIManager.instance.CloseWindow(WindowType.InventoryCreatureSmall);

        bool isDungeonResultPopupSkip = false;

        // The result reward popup is skipped in StubbornSnail once the dungeon is already cleared,
        // and always in infinity dungeons.
        if (DungeonManager.instance.curRegionId == (int)RegionType.StubbornSnail)
        {
            // 클리어를 했다면 무조건 평화적으로 해결하기로 했으니까.
            if (DungeonManager.instance.isClearDungeon(DungeonManager.instance.curDungeonId, false) == true)
            {
                isDungeonResultPopupSkip = true;
            }
        }
        else if (GameRule.instance.IsInfinityDungeon(DungeonManager.instance.curRegionId))
        {
            isDungeonResultPopupSkip = true;
        }

        if (isDungeonResultPopupSkip == false)
        {
			LordUserManager.instance.dungeonClientReward.DungeonStart(result.game_reward, result.is_win_box);
		}
		else
		{
	        // When the popup is skipped, client and server rewards and the score are cleared
	        // instead of starting the client reward.
	        ClearRewardBeforeStartGame();
		}

        bool isPopupController = false;
        if (result.daily_achieve_arr != null)
        {
            // Each daily achievement entry can both queue a popup and update its condition count.
            foreach (DailyAchieve arrayInfo in result.daily_achieve_arr)
            {
                if (arrayInfo.daily_achieve == true)
                {
                    SystemNotificationManager.instance.Enqueue(AchievementManager.instance.SetAchievementToSubjected(DataFunc.ConvertHexU32(arrayInfo.acv_daily_code)));
                    isPopupController = true;
                }
                if (arrayInfo.acv_daily_code != null)
                {
                    // The type comes from the first character of the code alone. The rank comes
                    // from converting the whole code.
                    AchievementType tempType = (AchievementType)DataFunc.ConvertHexU32(arrayInfo.acv_daily_code.Substring(0, 1));
                    int tempRank = DataFunc.ConvertHexU32(arrayInfo.acv_daily_code);

                    Achievement tempAchieve = AchievementManager.instance.GetAchievement(tempType, tempRank);

                    // The server's daily_count overwrites the local count only when the
                    // achievement exists locally.
                    if (tempAchieve != null)
                    {
                        // 서버의 업적 Daily_achive가 true면 서버에선 업적 완료 얻어왔다고 판단하고 count 삭제 시킴
                        // 이로 인해 처리 달성 도달 체크가 계속 되는 일은 없음.
                        tempAchieve.UpdateSubjectedConditionCount(arrayInfo.daily_count);
                    }
                }

            }
        }

        // Only a true is_daily_reset sets the flag; a false value never clears it here.
        if (result.is_daily_reset == true)
        {
            AchievementManager.instance.isDailyAchieveReset = true;
        }

        if (result.permanent_achieve_arr != null)
        {
            foreach (PermanentAchieve arrayInfo in result.permanent_achieve_arr)
            {
                if (arrayInfo.permanent_achieve == true)
                {
                    SystemNotificationManager.instance.Enqueue(AchievementManager.instance.SetAchievementToSubjected(DataFunc.ConvertHexU32(arrayInfo.acv_permanent_code)));
                    isPopupController = true;
                }
            }
        }

        if (result.activate_event_achieve != null)
        {
            AchievementEventManager.instance.UpdateAchievementEventList(result.activate_event_achieve, true);
        }

        if (result.activate_process_achieve != null)
        {
            AchievementEventManager.instance.UpdateAchievementEventList(result.activate_process_achieve, false);
        }

        if (result.reward_info != null)
        {
            AchievementEventManager.instance.UpdateAchievementEventRewardInfo(result.reward_info);
        }
        // The popup is shown and the menu badge raised only when a daily or permanent achievement
        // came back true.
        if (isPopupController == true)
        {
            SystemNotificationManager.instance.Notify();
            EventGenerator.instance.UpdateMenuNotify(MenuNotifyType.ShowNewAchieve, true);
        }

        GUIManager.instance.dungeonGUIManager.OnStartGameCompleted();
    }

    /// <summary>
    /// Resets client rewards, server rewards and the score manager together before a start that
    /// skips the result popup.
    /// </summary>
    static void ClearRewardBeforeStartGame()
    {
        LordUserManager.instance.dungeonClientReward.ClearReward();
        LordUserManager.instance.dungeonServerReward.ClearReward();
        ScoreManager.instance.Clear();
    }


    /// <summary>
    /// Syncs the dungeon's event from the start result and sets the event reward types used on
    /// entry.
    /// </summary>
    static void UpdateEventInfo(Result_START_GAME_2ND result)
    {
        GameEventInfo eventInfo = null;
        // With no event table, every event tied to the current dungeon's region or dungeon id is
        // removed.
        if (result.event_table == null)
        {
            DungeonData dgData = DungeonManager.instance.curDungeon;
            EventManager.instance.RemoveEventFromRegionID(dgData.regionId);
            EventManager.instance.RemoveEventFromDungeonID(dgData.dgId);
        }
        else
        {
            // An event already known by idx is updated in place; an unknown one is created and
            // added.
            eventInfo = EventManager.instance.GetEventInfo(result.event_table.idx);
            if (eventInfo == null)
            {
                eventInfo = new GameEventInfo(result.event_table);
                EventManager.instance.AddEvent(eventInfo);
            }
            else
            {
                eventInfo.UpdateEventInfo(result.event_table);
            }
        }
        // eventInfo stays null when the response has no event table, and that null is passed to
        // GetEventRewardTypeList.
        GameConfig.instance.dungeonEnterEventRewardTypeList = EventManager.instance.GetEventRewardTypeList(eventInfo);
    }

    #endregion
}
