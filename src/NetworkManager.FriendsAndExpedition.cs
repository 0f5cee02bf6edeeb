/*
 * Handles server replies for friend requests, friend removal, friendship point sending, user
 * visits, mercenaries, expeditions, the lord's one-line message, and mailbox counts and lists.
 * Each handler deserializes the posted request JSON again and parses the reply with
 * ParseRecievePacket against it. On an error code a handler usually shows an alarm and returns,
 * and a few first repair local state for specific codes. On success the reply is written into
 * singleton managers and an EventGenerator event is fired so open windows refresh. A guild member
 * visit runs from OnVisitFriend into ProcessVisitUser, which rebuilds the visited user's items
 * under local negative ids, and mail info runs through ProcessGetMailInfo and ProcessGetMailList,
 * which may send a list request whose reply lands in OnGetMailList.
 */
using System;
using System.Text;
using System.Collections.Generic;
using UnityEngine;
using Ionic.Zlib;
public partial class NetworkManager : MonoBehaviour
{
    //==========================================================================
    #region << ACCEPT_FRIEND >>
    private void OnAcceptFriend(string postString, string responseString)
    {
        // ★ 전달 받은 패킷
        Packet_ACCEPT_FRIEND sendPacket = UtilFunc.JsonDeserialize<Packet_ACCEPT_FRIEND>(postString);
        // ★ 응답 결과 처리
        Result_ACCEPT_FRIEND result = ParseRecievePacket<Result_ACCEPT_FRIEND>(sendPacket, responseString);

        // Handles the reply to accepting or refusing a friend request. sendPacket is the request
        // as posted, so friend_idx and accept come from what the client sent, not from the
        // response.
        if (result.ERROR != ErrorCodes.NONE)
        {
            // The request still sits in the MakeFriend list at this point, so the requester's
            // nickname can be looked up there and passed as the alarm's text parameter.
            FriendInfo friendInfo = FriendManager.instance.GetFriend(FriendType.MakeFriend, sendPacket.friend_idx);
            AlarmManager.instance.AlarmServerMessageWithParams(result.CMD, result, null, false,friendInfo.nickName);

            // Only these two errors mean the request can no longer be answered, so only they drop
            // it from the pending list and fire RefuseFriend to redraw. Any other error leaves the
            // request in place so it can be answered again.
            if (result.ERROR == ErrorCodes.ERROR_FRIEND_OVER_COUNT_FRIEND ||
                result.ERROR == ErrorCodes.ERROR_FRIEND_NOT_FOUND)
            {
                FriendManager.instance.RemoveFriend(FriendType.MakeFriend, sendPacket.friend_idx);
                EventGenerator.instance.UpdateFriend(FriendEventType.RefuseFriend, -1);
            }
            return;
        }

        if (sendPacket.accept == true)
        {
            // On accept the server returns the new friend's data, which becomes a Game-type entry.
            // It is also recorded as new and the menu badge is raised so the friend list marks it
            // as freshly added.
            FriendInfo friendInfo = new FriendInfo(result.friend_data, FriendType.Game);
            FriendManager.instance.AddFriend(FriendType.Game,friendInfo);

            // new friend
            FriendManager.instance.AddNewFriend(friendInfo.userId);
            EventGenerator.instance.UpdateMenuNotify(MenuNotifyType.FriendNewGet, true);

            //친구 요청에서 삭제 
            FriendManager.instance.RemoveFriend(FriendType.MakeFriend, sendPacket.friend_idx);
            // The same friend_idx is removed from both the pending-request list and the dungeon
            // mercenary recommendation list, so the accepted user no longer shows up as a
            // non-friend in either.
            FriendManager.instance.RemoveFriend(FriendType.DungeonRecommendMercenary, sendPacket.friend_idx);

            // The statistic runs after AddFriend and the removals, so it sees the list that
            // already contains the new friend.
            GameStatistics.instance.FriendCount();

            EventGenerator.instance.UpdateFriend(FriendEventType.AcceptFriend, -1);
        }
        else
        {
            // A refusal needs no data from the response: the request is dropped locally and
            // listeners redraw.
            FriendManager.instance.RemoveFriend(FriendType.MakeFriend, sendPacket.friend_idx);
            EventGenerator.instance.UpdateFriend(FriendEventType.RefuseFriend, -1);
        }

    }
    #endregion

    //==========================================================================
    #region << REQ_REMOVE_FRIEND >>
    private void OnRemoveFriend(string postString, string responseString)
    {
        // ★ 전달 받은 패킷
        Packet_REQ_REMOVE_FRIEND sendPacket = UtilFunc.JsonDeserialize<Packet_REQ_REMOVE_FRIEND>(postString);
        // ★ 응답 결과 처리
        Result_REQ_REMOVE_FRIEND result = ParseRecievePacket<Result_REQ_REMOVE_FRIEND>(sendPacket, responseString);
        // ERROR_FRIEND_ALREADY_REMOVED is treated like success. No alarm is shown, and control
        // falls through so the local list still drops the friend and ends up matching the server.
        if (result.ERROR != ErrorCodes.NONE)
        {
            if (result.ERROR != ErrorCodes.ERROR_FRIEND_ALREADY_REMOVED) // 이미 삭제된 친구에 대한 Error 는 보여주지 않는다.
            {
                AlarmManager.instance.AlarmServerMessage(result.CMD,result, null, false);
                return;
            }            
        }

        // RemoveFriend hands back the removed entry, or null when the id was not in the Game list.
        // In the null case the method stops here, so no cache or statistics work is done for an
        // unknown friend.
        FriendInfo friendInfo = FriendManager.instance.RemoveFriend(FriendType.Game, sendPacket.req_lord_idx);
        if (friendInfo == null)
            return;

        // The cached detail entry is keyed by the friend's userId through GetFriendListCacheTag,
        // so it is deleted from ES2 storage together with the friend.
        string friendListTag = FriendManager.instance.GetFriendListCacheTag(friendInfo.userId);
        //친구 상세 정보 캐시 삭제 
        ES2.Delete(friendListTag);

        // The RemoveFriend statistic takes the lord level from the entry that was just removed.
        // FriendCount then runs against the already shrunk list.
        GameStatistics.instance.RemoveFriend(friendInfo.lordLevel);
        GameStatistics.instance.FriendCount();
        EventGenerator.instance.UpdateFriend(FriendEventType.RemoveFriend, -1);
    }
    #endregion

    //==========================================================================
    #region << SEND_MAIL >>
    private void OnSendMail(string postString, string responseString)
    {
        // ★ 전달 받은 패킷
        Packet_SEND_MAIL sendPacket = UtilFunc.JsonDeserialize<Packet_SEND_MAIL>(postString);
        // ★ 응답 결과 처리
        Result_SEND_MAIL result = ParseRecievePacket<Result_SEND_MAIL>(sendPacket, responseString);
        // This is the reply to sending friendship points to a single friend. Only the first id in
        // recv_friend_list is used, both on error and on success.
        if (result.ERROR != ErrorCodes.NONE)
        {
            string additionalParam = string.Empty;
            // ALREADY_SEND means points already went to this friend. The local sent flag is set
            // anyway, and the nickname fills the message; any other error shows the message with
            // an empty parameter.
            if (result.ERROR == ErrorCodes.ERROR_MAIL_ALREADY_SEND)
            {
                FriendInfo friendInfo = FriendManager.instance.GetFriend(FriendType.Game, sendPacket.recv_friend_list[0]);
                friendInfo.isSendFriendshipPoint = true;

                additionalParam = friendInfo.nickName;
            }
            AlarmManager.instance.AlarmServerMessageWithParams(result.CMD, result,null, false, additionalParam);
            return;
        }
        // Each daily achievement the server marks as done is set as achieved and queued as a
        // system notification. Notify runs once per completed entry here, whereas the expedition
        // reward handler notifies once after all lists.
        if (result.daily_achieve_arr != null)
        {
            foreach (DailyAchieve pDailyAchieve in result.daily_achieve_arr)
            {
                if (pDailyAchieve.daily_achieve == true)
                {
                    SystemNotificationManager.instance.Enqueue(AchievementManager.instance.SetAchievementToSubjected(DataFunc.ConvertHexU32(pDailyAchieve.acv_daily_code)));
                    SystemNotificationManager.instance.Notify();
                }
            }
        }

        //일일업적 리셋
        if (result.is_daily_reset == true)
        {
            // This only raises the flag. Whatever reads isDailyAchieveReset is left to do the
            // actual reset.
            AchievementManager.instance.isDailyAchieveReset = true;
        }

        // The boolean argument picks the kind of list being updated: true for activated event
        // achievements, false for process achievements. Each list is applied only when the
        // response contains it.
        if (result.activate_event_achieve != null)
            AchievementEventManager.instance.UpdateAchievementEventList(result.activate_event_achieve, true);
        if (result.activate_process_achieve != null)
            AchievementEventManager.instance.UpdateAchievementEventList(result.activate_process_achieve, false);

        //보상 정보
        if (result.reward_info != null)
            AchievementEventManager.instance.UpdateAchievementEventRewardInfo(result.reward_info);

        // Setting the sent flag after success keeps that friend from being offered another send.
        // The event carries the userId so that only that friend's row needs refreshing.
        FriendInfo friend = FriendManager.instance.GetFriend(FriendType.Game, sendPacket.recv_friend_list[0]);
        friend.isSendFriendshipPoint = true;

        EventGenerator.instance.UpdateFriend(FriendEventType.SendFriendshipPoint, friend.userId);

        // The guide quest is checked last, after the friend state and achievements are already
        // updated.
        GuideQuestManager.instance.CheckQuestClear(GuideQuestSubClearType.SendFriendshipPoint);
    }
    #endregion

    //==========================================================================
    #region << SEND_MAIL_ALL >>
    private void OnSendMailAll(string postString, string responseString)
    {
        // ★ 전달 받은 패킷
        Packet_SEND_MAIL sendPacket = UtilFunc.JsonDeserialize<Packet_SEND_MAIL>(postString);
        // ★ 응답 결과 처리
        Result_SEND_MAIL result = ParseRecievePacket<Result_SEND_MAIL>(sendPacket, responseString);
        // This is the reply to sending points to all friends. On error the alarm takes the first
        // recipient's nickname, so the request is expected to list at least one friend.
        if (result.ERROR != ErrorCodes.NONE)
        {
            FriendInfo friendInfo = FriendManager.instance.GetFriend(FriendType.Game, sendPacket.recv_friend_list[0]);
            AlarmManager.instance.AlarmServerMessageWithParams(result.CMD,result, null, false, friendInfo.nickName);
            return;
        }
        // Achievement handling matches the single-send handler: notify per completed daily entry,
        // set the reset flag, then apply the event and process lists and the reward info.
        if (result.daily_achieve_arr != null)
        {
            foreach (DailyAchieve pDailyAchieve in result.daily_achieve_arr)
            {
                if (pDailyAchieve.daily_achieve == true)
                {
                    SystemNotificationManager.instance.Enqueue(AchievementManager.instance.SetAchievementToSubjected(DataFunc.ConvertHexU32(pDailyAchieve.acv_daily_code)));
                    SystemNotificationManager.instance.Notify();
                }
            }
        }
        //일일업적 리셋
        if (result.is_daily_reset == true)
        {
            AchievementManager.instance.isDailyAchieveReset = true;
        }
        if (result.activate_event_achieve != null)
            AchievementEventManager.instance.UpdateAchievementEventList(result.activate_event_achieve, true);
        if (result.activate_process_achieve != null)
            AchievementEventManager.instance.UpdateAchievementEventList(result.activate_process_achieve, false);
        //보상 정보
        if (result.reward_info != null)
            AchievementEventManager.instance.UpdateAchievementEventRewardInfo(result.reward_info);

        // Every Game friend is flagged as sent, not only those in recv_friend_list, so the whole
        // list shows as already sent after this reply.
        List<FriendInfo> friendList = FriendManager.instance.GetFriendList(FriendType.Game);
        foreach (FriendInfo friend in friendList)
        {
            friend.isSendFriendshipPoint = true;
        }

        // The number in the message is the count of recipients the client put in the request. For
        // example, a request with 12 friend ids shows 12.
        string text = string.Format(StringTableManager.GetString(ClientMessage.FriendSentFriendPointAll), sendPacket.recv_friend_list.Count);
        AlarmManager.instance.AlarmClientMessage(text, null, false);
        
        EventGenerator.instance.UpdateFriend(FriendEventType.SendFriendshipPointAll, -1);

        GuideQuestManager.instance.CheckQuestClear(GuideQuestSubClearType.SendFriendshipPoint);
    }
    #endregion

    //==========================================================================
    #region << VISIT_FRIEND >>
    private void OnVisitFriend(string postString, string responseString)
    {
        // ★ 전달 받은 패킷
        Packet_VISIT_FRIEND sendPacket = UtilFunc.JsonDeserialize<Packet_VISIT_FRIEND>(postString);
        // ★ 응답 결과 처리
        Result_VISIT_FRIEND result = ParseRecievePacket<Result_VISIT_FRIEND>(sendPacket, responseString);
        // This is the reply to a visit request. On error the reserved visit mode is cleared so it
        // is not taken as still pending, and the guild window stack is popped before the alarm.
        if (result.ERROR != ErrorCodes.NONE)
        {
            GUIManager.instance.visitReserveMode = VisitMode.None;
            GuildSystemManager.instance.PopWindowType(); //방문창 Open중 방문에러 수신시 GuildWindow 열려있는 상태로 Root Cavas가 잠겨서 유저 조작이 막히는 문제 방지
            AlarmManager.instance.AlarmServerMessage(result.CMD, result, null, false);
            return;
        }

        //방문의 목적이 유저 검색이 아니라면 방문중인 유저 길드정보를 얻는다.
        //유저 정보보기는 길드정보 안보여준다...(;;)
        if (GUIManager.instance.visitReserveMode != VisitMode.VisitGuildMember)
        {
            // For any mode other than a guild member visit, the response is handed to the guild
            // system and a follow-up guild info request is sent. ProcessVisitUser is not run here
            // and visitReserveMode stays set.
            GuildSystemManager.instance.SetGuildVisitInfo(result, null, sendPacket.req_lord_idx);
            NetworkManager.instance.SendRequestUnknownUserGuildInfo(sendPacket.req_lord_idx);
        }
        else
        {
            // For a guild member visit the data is loaded at once. The mode is passed in as an
            // argument and then cleared, so the reservation is used only once.
            ProcessVisitUser(GUIManager.instance.visitReserveMode, sendPacket.req_lord_idx, result.f_lord_info, result.creatures, result.equipments, result.attack_teams, result.lord_mastery, result.costumes, result.all_costumes, result.soulgears, result.all_soulgears, result.runes, result.creature_level_max_list);
            GUIManager.instance.visitReserveMode = VisitMode.None;
        }
    }
    /// <summary>
    /// Rebuilds a visited user's lord, creatures, equipment, runes, teams, costumes and soul gears
    /// inside the managers' visit caches. Creatures are loaded first because every later section
    /// finds the owning creature by code through GetItemAsSameCreature and uses that creature's
    /// local instanceId, so the order of the sections matters.
    /// </summary>
    private void ProcessVisitUser(VisitMode visitMode, long userId, LordInfo lordInfo, List<CreatureInfo> creatures, List<EquipmentInfo_forFriend> equipments, string[] attack_teams, List<MasteryInfo> masteryInfos, List<CostumeInfo_forFriend> costumes, List<CostumeInfo_forFriend> retentionCostumes, List<SoulGearInfo> soulGears, List<SoulGearInfo> retentionSoulGears, List<RuneInfo_forFriend> Runes, List<CreatrureLevelMaxInfo> creature_level_max_list)
    {
         
        // None means no visit is pending, so nothing is cleared or loaded.
        if (visitMode == VisitMode.None)
            return;

        {
            // The caches for this userId are emptied before SetVisitMode switches the managers
            // over. This keeps data from an earlier visit of the same user from mixing with the
            // new response.
            LordUserManager.instance.ClearVisitCache(userId);
            InventoryCreatureManager.instance.ClearVisitCache(userId);
            InventoryEquipmentManager.instance.ClearVisitCache(userId);
            InventoryRuneManager.instance.ClearVisitCache(userId);
            InventoryCostumeManager.instance.ClearVisitCache(userId);

            PVPManager.instance.visiteePVPTeam.ClearVisitCache(userId);
            AttackTeamManager.instance.ClearVisitCache(userId);

            GUIManager.instance.SetVisitMode(visitMode, userId);
        }

        InventoryCreatureManager.instance.updateDynamicPotentialData = false;

        // Visit items get local ids counting down from -2 on one shared counter. With three
        // creatures they get -2, -3 and -4, and the first equipment piece then gets -5, so every
        // id handed out in this method is distinct.
        long visitInstanceNextGenerationID = -2;

        LordUserManager.instance.UpdateServerData(lordInfo);

        // Mastery power is created fresh and then each active mastery from the response is
        // applied. A null list leaves it created with no masteries.
        LordUserManager.instance.lordData.lordMasteryPower.Create();

        if (masteryInfos != null)
        {
            foreach (MasteryInfo masteryInfo in masteryInfos)
            {
                LordUserManager.instance.lordData.lordMasteryPower.UpdateActiveMastery(masteryInfo);
            }
        }

        if (creatures != null)
        {
            foreach (CreatureInfo pCreatureinfo in creatures)
            {
                // The server's creature id is overwritten with the next local negative id before
                // the inventory entry is built, so the entry carries that id.
                pCreatureinfo.crs_idx = visitInstanceNextGenerationID;
                visitInstanceNextGenerationID--;

                //Creature
                InventoryCreatureData inventoryCreatureData = new InventoryCreatureData(pCreatureinfo,LordType.Random);
                InventoryCreatureManager.instance.AddOwnedCreature(inventoryCreatureData);
            }
        }

        if (creature_level_max_list != null)
        {
            foreach (CreatrureLevelMaxInfo levelMaxInfo in creature_level_max_list)
            {
                // Creature codes arrive as hex strings and are converted before lookup. Codes that
                // Global.IsInvalidValue rejects are skipped, as they also are in the equipment,
                // rune and team loops below.
                int creatureCode = DataFunc.ConvertHexU32(levelMaxInfo.crs_code);

                //등록된 크리쳐 초기화 코드인 경우 인벤토리 확장 하지 않음.
                if (Global.IsInvalidValue(creatureCode) == true)
                    continue;

                // The max level goes to the visit creature with that code, which has to have been
                // added from the creatures list above.
                InventoryCreatureData viewCreature = InventoryCreatureManager.instance.GetItemAsSameCreature(creatureCode);
                viewCreature.SetMaxLevel(levelMaxInfo.level_max);

            }
        }


		if (equipments != null) 
		{
			foreach (var d in equipments) 
			{
                int creatureCode = DataFunc.ConvertHexU32(d.crs_code);

                //등록된 크리쳐 초기화 코드인 경우 인벤토리 확장 하지 않음.
                if (Global.IsInvalidValue(creatureCode) == true)
                    continue;

				InventoryCreatureData viewCreature = InventoryCreatureManager.instance.GetItemAsSameCreature(creatureCode);

				// Each piece gets the next negative id. It is linked to its owner by the owner's
				// local instance id rather than by a server id, which matches the ids given to the
				// creatures.
				d.equip_idx = visitInstanceNextGenerationID--;
				d.crs_idx  = viewCreature.instanceId;
                
				InventoryEquipmentData inventoryEquipmentData = new InventoryEquipmentData(d);
				InventoryEquipmentManager.instance.AddItem(inventoryEquipmentData);
			}

		}
		if (Runes != null) 
		{
			foreach (var d in Runes) 
			{
                int creatureCode = DataFunc.ConvertHexU32(d.crs_code);
                
                //등록된 크리쳐 초기화 코드인 경우 인벤토리 확장 하지 않음.
                if (Global.IsInvalidValue(creatureCode) == true)
                    continue;

				InventoryCreatureData viewCreature = InventoryCreatureManager.instance.GetItemAsSameCreature(creatureCode);

				// Runes follow the same pattern as equipment: the next negative id, and the owner
				// linked by its local instance id.
				d.rune_idx = visitInstanceNextGenerationID--;
				d.crs_idx  = viewCreature.instanceId;

				InventoryRuneData inventoryRuneData = new InventoryRuneData(d);
				InventoryRuneManager.instance.AddItem(inventoryRuneData);
			}
		}

        //Pvp
        if (visitMode == VisitMode.PVP || visitMode == VisitMode.PVPResult)
        {
            // A PVP visit fills one team of four from indexes 0 to 3 of attack_teams.
            for (int listIdx = 0; listIdx < 1; listIdx++) //현재는 방문시 PVP 팀은 하나만 사용합니다. 방문유저의 편성팀 index에 상관없이 0번째 편성 팀을 사용합니다. 
            {
                for (int pos = 0; pos < 4; pos++) 
                {
                    int attackTeamIndex = listIdx * 4 + pos;
                    // The break ends the scan when the array is shorter than the slots. For
                    // example, with two entries only positions 0 and 1 are set.
                    if (attackTeamIndex >= attack_teams.Length)
                        break;

                    int creatureCode = DataFunc.ConvertHexU32(attack_teams[attackTeamIndex]);

                    //등록된 크리쳐 초기화 코드인 경우 인벤토리 확장 하지 않음.
                    if (Global.IsInvalidValue(creatureCode) == true)
                        continue;

                    // Each team slot stores the owning creature's local instance id, not its code.
                    InventoryCreatureData viewCreature = InventoryCreatureManager.instance.GetItemAsSameCreature(creatureCode);

                    PVPManager.instance.visiteePVPTeam.SetMember(listIdx, pos, viewCreature.instanceId);
                }
            }
        }
        else
        {
            // Other modes fill five teams of five from a flat array at index listIdx * 5 + pos, so
            // team 2, position 3 reads entry 13. Once the array runs out, every later team breaks
            // at its first slot.
            for (int listIdx = 0; listIdx < 5; listIdx++) 
            {
                for (int pos = 0; pos < 5; pos++) 
                {
                    int attackTeamIndex = listIdx * 5 + pos;
                    if (attackTeamIndex >= attack_teams.Length)
                        break;

                    int creatureCode = DataFunc.ConvertHexU32(attack_teams[attackTeamIndex]);

                    //등록된 크리쳐 초기화 코드인 경우 인벤토리 확장 하지 않음.
                    if (Global.IsInvalidValue(creatureCode) == true)
                        continue;

                    InventoryCreatureData viewCreature = InventoryCreatureManager.instance.GetItemAsSameCreature(creatureCode);

                    AttackTeamManager.instance.SetMember(listIdx, pos, viewCreature.instanceId);
                }
            }
        }

        //코스튬
        if (retentionCostumes != null)
        {
            // As called from OnVisitFriend, retentionCostumes holds all of the user's costumes and
            // costumes holds the worn ones. Costume codes are parsed as decimal here, unlike the
            // hex codes used elsewhere, and codes with no table row are skipped.
            for (int i = 0; i < retentionCostumes.Count; i++)
            {
                CostumeInfo retentionCostumeInfo = retentionCostumes[i];
                int costumeCode = int.Parse(retentionCostumeInfo.costume_code);
                CostumeData costumeData = CostumeDataManager.GetDataWithValue(0, costumeCode);
                if (costumeData == null)
                    continue;

                InventoryCreatureData viewCreature = InventoryCreatureManager.instance.GetItemAsSameCreature(costumeData.creatureId);
                // The id is assigned after the table lookup, so skipped costumes use up no id.
                retentionCostumeInfo.costume_idx = visitInstanceNextGenerationID--;
                // When the costume's creature is absent from the visit inventory, a costume that
                // also appears in the worn list gets crs_idx 0. A costume that is not worn keeps
                // crs_idx as the server sent it, and either way the costume is added.
                if (viewCreature == null)
                {
                    if (costumes != null)
                    {
                        for (int j = 0; j < costumes.Count; j++)
                        {
                            if (costumes[j].costume_code.CompareTo(retentionCostumeInfo.costume_code) == 0)
                            {
                                retentionCostumeInfo.crs_idx = 0;
                                break;
                            }
                        }
                    }

                    InventoryCostumeData viewCostume = new InventoryCostumeData(retentionCostumeInfo);
                    InventoryCostumeManager.instance.AddItem(viewCostume);
                }
                else
                {
                    // With the creature present, a worn costume is tied to the creature's local
                    // instance id. A costume that is not worn keeps its crs_idx as sent.
                    if (costumes != null)
                    {
                        for (int j = 0; j < costumes.Count; j++)
                        {
                            if (costumes[j].costume_code.CompareTo(retentionCostumeInfo.costume_code) == 0)
                            {
                                retentionCostumeInfo.crs_idx = viewCreature.instanceId;
                                break;
                            }
                        }
                    }

                    InventoryCostumeData viewCostume = new InventoryCostumeData(retentionCostumeInfo);
                    InventoryCostumeManager.instance.AddItem(viewCostume);
                }
            }
        }

        //소울기어
        if (retentionSoulGears != null)
        {
            for (int i = 0; i < retentionSoulGears.Count; i++)
            {
                SoulGearInfo retentionSoulGearInfo = retentionSoulGears[i];
                // Soul gear codes are hex. Gear with no table entry is skipped before any id is
                // assigned.
                int soulGearCode = DataFunc.ConvertHexU32(retentionSoulGearInfo.sg_code);
                SoulGearTable soulGearData = SoulGearTableManager.GetDataWithValue(0, soulGearCode);
                if (soulGearData == null)
                    continue;

                retentionSoulGearInfo.sg_idx = visitInstanceNextGenerationID--;
                // Gear is tied to a creature's instance id only when it appears in the worn
                // soulGears list and its creature is in the visit inventory. All other gear keeps
                // crs_idx as sent and is still added with the true flag.
                if (soulGears != null)
                {
                    for (int j = 0; j < soulGears.Count; j++)
                    {
                        if (soulGears[j].sg_code.CompareTo(retentionSoulGearInfo.sg_code) == 0)
                        {
                            InventoryCreatureData viewCreature = InventoryCreatureManager.instance.GetItemAsSameCreature(soulGearData.creatureId);
                            if (viewCreature != null)
                            {
                                retentionSoulGearInfo.crs_idx = viewCreature.instanceId;
                            }
                            break;
                        }
                    }
                }

                InventorySoulGearData viewSoulGear = new InventorySoulGearData(retentionSoulGearInfo, true);
                InventorySoulGearManager.instance.AddItem(viewSoulGear);
            }
        }

        // Equip processing runs only after all items and creature ids are in place. The
        // VisitFriend event then tells the UI that the visit data is ready.
        networkContentHelper.ProcessPutonAllEquipment();
        EventGenerator.instance.UpdateFriend(FriendEventType.VisitFriend, -1);
    }
    #endregion

    //==========================================================================
    #region << SET_HIRED_SOLDIER >>
    public void OnUpdateFriendMercenary(string postString, string responseString)
    {
        // ★ 전달 받은 패킷
        Packet_SET_HIRED_SOLDIER sendPacket = UtilFunc.JsonDeserialize<Packet_SET_HIRED_SOLDIER>(postString);
        // ★ 응답 결과 처리
        Result_SET_HIRED_SOLDIER result = ParseRecievePacket<Result_SET_HIRED_SOLDIER>(sendPacket, responseString);
        if (result.ERROR != ErrorCodes.NONE)
        {
            AlarmManager.instance.AlarmServerMessage(result.CMD,result, null, false);
            return;
        }


    }
    #endregion

    //==========================================================================
    #region << GET_HIRED_SOLDIER_DECK >>
    public void OnGetHiredSoldier(string postString, string responseString)
    {
        // ★ 전달 받은 패킷
        Packet_GET_HIRED_SOLDIER_DECK sendPacket = UtilFunc.JsonDeserialize<Packet_GET_HIRED_SOLDIER_DECK>(postString);
        // ★ 응답 결과 처리
        Result_GET_HIRED_SOLDIER_DECK result = ParseRecievePacket<Result_GET_HIRED_SOLDIER_DECK>(sendPacket, responseString);
        if (result.ERROR != ErrorCodes.NONE)
        {
            AlarmManager.instance.AlarmServerMessage(result.CMD, result, null, false);
            return;
        }

		// mercenaryID and the saved deck are replaced by what the server returns. When no deck
		// comes back, the cleared list stays, so no equipment from an earlier mercenary remains
		// for UpdateMercenary to use.
		ExpeditionManager.instance.mercenaryID = result.hired_soldier_idx;
        ExpeditionManager.instance.savedEquipmentDatas.Clear();
		if(result.hired_soldier_deck != null)
            ExpeditionManager.instance.savedEquipmentDatas = result.hired_soldier_deck;

        ExpeditionManager.instance.UpdateMercenary();
        EventGenerator.instance.UpdateExpeditionEvent(ExpeditionEvent.GetMercenary, -1);

    }
    #endregion

    //==========================================================================
    #region << SET_HIRED_SOLDIER >>
    public void OnSetHiredSoldier(string postString, string responseString)
    {
        // ★ 전달 받은 패킷
        Packet_SET_HIRED_SOLDIER sendPacket = UtilFunc.JsonDeserialize<Packet_SET_HIRED_SOLDIER>(postString);
        // ★ 응답 결과 처리
        Result_SET_HIRED_SOLDIER result = ParseRecievePacket<Result_SET_HIRED_SOLDIER>(sendPacket, responseString);
        if (result.ERROR != ErrorCodes.NONE)
        {
            AlarmManager.instance.AlarmServerMessage(result.CMD,result, null, false);
            return;
        }
        //용병 장비 교체 시 손실을 방지 하기 위해 (장비별 롤 기능) 
        ES2.Delete(Global.tagMyMercenaryLostEquipment);
        // This is the same state update as in OnGetHiredSoldier, done after the stored
        // lost-equipment entry has been deleted.
        ExpeditionManager.instance.mercenaryID = result.hired_soldier_idx;
        ExpeditionManager.instance.savedEquipmentDatas.Clear();
        if(result.hired_soldier_deck != null)
            ExpeditionManager.instance.savedEquipmentDatas = result.hired_soldier_deck;

        ExpeditionManager.instance.UpdateMercenary();

        //일일업적 완료 
        if (result.daily_achieve_arr != null)
        {
            // Completed daily achievements are queued and shown one at a time, and the reset flag
            // is raised when the server reports a daily reset.
            foreach (DailyAchieve pDailyAchieve in result.daily_achieve_arr)
            {
                if (pDailyAchieve.daily_achieve == true)
                {
                    SystemNotificationManager.instance.Enqueue(AchievementManager.instance.SetAchievementToSubjected(DataFunc.ConvertHexU32(pDailyAchieve.acv_daily_code)));
                    SystemNotificationManager.instance.Notify();
                }
            }
        }
        //일일업적 리셋
        if (result.is_daily_reset == true)
        {
            AchievementManager.instance.isDailyAchieveReset = true;
        }

        // SetMercenary is fired only after the mercenary and the achievements are updated.
        EventGenerator.instance.UpdateExpeditionEvent(ExpeditionEvent.SetMercenary, -1);

    }
    #endregion

    //==========================================================================
    #region << START_EXPEDITION >>
    public void OnStartExpedition(string postString, string responseString)
    {
        // ★ 전달 받은 패킷
        Packet_START_EXPEDITION sendPacket = UtilFunc.JsonDeserialize<Packet_START_EXPEDITION>(postString);
        // ★ 응답 결과 처리
        Result_START_EXPEDITION result = ParseRecievePacket<Result_START_EXPEDITION>(sendPacket, responseString);

        // On ALREADY_START the expedition has already been started elsewhere, so the expedition
        // info is requested again to catch up. Other errors only show the alarm.
        if (result.ERROR != ErrorCodes.NONE)
        {
            AlarmManager.instance.AlarmServerMessage(result.CMD, result, null, false);

            // 탐험 시작처리를 이미 한곳에서 했을 때
            if (result.ERROR == ErrorCodes.ERROR_EXPEDITION_ALREADY_START)
            {
                Send_GetMyExpeditionInfo();
            }

            return;
        }

        // 통계
        int memberCount = 0;
        // memberCount counts the filled slots: the player's own creature plus up to two friends,
        // giving 0 to 3. For example, a valid own creature and a valid friend_idx_1 give 2.
        if (Global.IsValidValue(result.expedition.my_crs_idx))
        {
            memberCount++;
        }
        if (Global.IsValidValue(result.expedition.friend_idx_1))
        {
            memberCount++;
        }
        if (Global.IsValidValue(result.expedition.friend_idx_2))
        {
            memberCount++;
        }
        GameStatistics.instance.StartExpedition(memberCount, result.expedition.region_code);

        // ★ 현재 StartInfo가 리턴되지 않아서 임시방편으로 이벤트를 보내서 차감된 금액을 이펙트 해줌.
        GameStatistics.instance.Friendship(MailSendType.ExceptionReward, result.left_fp - LordUserManager.instance.lordUser.friendShipPoint);
        LordUserManager.instance.lordUser.friendShipPoint = result.left_fp;
        EventGenerator.instance.UpdateLordInfo(LordFlag.FriendshipPoint);

        // ExpeditionManager stores the started expedition exactly as the response describes it.
        ExpeditionInfo updatedExpeditionInfo = ExpeditionManager.instance.UpdateExpedition(result.expedition);

        LimitCountInfo limitCountInfo = null;

        // 생성된 파견 정보에, 친구의 파견 마지막 날짜를 갱신해준다
        if (Global.IsValidValue(result.expedition.friend_idx_1))
        {
            // Each friend whose mercenary joined gets a daily ExpeditionMercenary limit entry
            // keyed by that friend's id, with its used count raised by one.
            limitCountInfo = new LimitCountInfo(LimitCountType.ExpeditionMercenary, LimitCountPeriodType.Daily, result.expedition.friend_idx_1);
            limitCountInfo.usedCount++;
            LimitCountManager.instance.AddLimitCount(limitCountInfo);
        }

        if (Global.IsValidValue(result.expedition.friend_idx_2))
        {
            limitCountInfo = new LimitCountInfo(LimitCountType.ExpeditionMercenary, LimitCountPeriodType.Daily, result.expedition.friend_idx_2);
            limitCountInfo.usedCount++;
            LimitCountManager.instance.AddLimitCount(limitCountInfo);
        }

        // The Start event carries the slot number so that only that slot refreshes.
        EventGenerator.instance.UpdateExpeditionEvent(ExpeditionEvent.Start, result.expedition.ex_slot);

        GuideQuestManager.instance.CheckQuestClear(GuideQuestSubClearType.StartExpedition);
    }
    #endregion

    //==========================================================================
    #region << EXPEDITION_RESULT >>
    public void OnRewardExpedition(string postString, string responseString)
    {
        // ★ 전달 받은 패킷
        Packet_EXPEDITION_RESULT sendPacket = UtilFunc.JsonDeserialize<Packet_EXPEDITION_RESULT>(postString);
        // ★ 응답 결과 처리
        Result_EXPEDITION_RESULT result = ParseRecievePacket<Result_EXPEDITION_RESULT>(sendPacket, responseString);

        if (result.ERROR != ErrorCodes.NONE)
        {
            AlarmManager.instance.AlarmServerMessage(result.CMD,result, null, false);
            return;
        }

        // The expedition is fetched before RemoveExpedition below because ProcessReward needs its
        // data. Removing it first would leave nothing to look up.
        ExpeditionInfo expedition = ExpeditionManager.instance.GetExpedition(sendPacket.ex_idx);
        ExpeditionServerReward expeditionReward = ExpeditionManager.instance.expeditionServerReward;

        //이벤트 코인 획득량
        LordUser lordUser = LordUserManager.instance.lordUser;
        int eventCoinCount = 0;
        // A positive ecoin_code means the reply contains event coins. The gain is the new count
        // minus the held count, floored at 0, so holding 10 with ecoin_count 25 gives 15. When
        // SetEventCoin returns true, the full new count is taken as the gain instead.
        if (result.event_coin_info != null && result.event_coin_info.ecoin_code > 0)
        {
            eventCoinCount = Math.Max(result.event_coin_info.ecoin_count - lordUser.eventCoin, 0);
            if (lordUser.SetEventCoin(result.event_coin_info.ecoin_code, result.event_coin_info.ecoin_count) == true)
                eventCoinCount = result.event_coin_info.ecoin_count;
        }

        // ProcessReward receives the expedition looked up above, the slot and gains from the
        // result, and the event coin gain worked out here.
        expeditionReward.ProcessReward(expedition, result.ex_slot, result.price_jewelry, result.lord_info, result.creature_info, eventCoinCount, result.gene, result.gene_creature, result.item);

        ExpeditionManager.instance.RemoveExpedition(sendPacket.ex_idx);
        EventGenerator.instance.UpdateExpeditionEvent(ExpeditionEvent.Finish, result.ex_slot);

        //일일업적 완료 체크
        bool channelNotiUpdateCheck = false;
        // Achievements completed in this reply are queued, and channelNotiUpdateCheck records that
        // any were. Notify therefore runs once after both the daily and the permanent lists,
        // rather than once per entry.
        if (result.daily_achieve_arr != null)
        {
            foreach (DailyAchieve pDailyAchieve in result.daily_achieve_arr)
            {
                if (pDailyAchieve.daily_achieve == true)
                {
                    SystemNotificationManager.instance.Enqueue(AchievementManager.instance.SetAchievementToSubjected(DataFunc.ConvertHexU32(pDailyAchieve.acv_daily_code)));
                    channelNotiUpdateCheck = true;
                }
            }
        }
        //일일업적 리셋
        if (result.is_daily_reset == true)
        {
            AchievementManager.instance.isDailyAchieveReset = true;
        }
        
        //방치형업적 완료 체크
        if (result.permanent_achieve_arr != null)
        {
            foreach (PermanentAchieve pPermanentAchieve in result.permanent_achieve_arr)
            {
                if (pPermanentAchieve.permanent_achieve == true)
                {
                    SystemNotificationManager.instance.Enqueue(AchievementManager.instance.SetAchievementToSubjected(DataFunc.ConvertHexU32(pPermanentAchieve.acv_permanent_code)));
                    channelNotiUpdateCheck = true;
                }
            }
        }
        
        //이벤트 업적 갱신
        if (result.activate_event_achieve != null)
            AchievementEventManager.instance.UpdateAchievementEventList(result.activate_event_achieve, true);
        // As in the send handlers, true updates the activated event list and false updates the
        // process list, each only when present.
        if (result.activate_process_achieve != null)
            AchievementEventManager.instance.UpdateAchievementEventList(result.activate_process_achieve, false);

        //보상 정보
        if (result.reward_info != null)
            AchievementEventManager.instance.UpdateAchievementEventRewardInfo(result.reward_info);

        //채널 노티 체크
        if (channelNotiUpdateCheck == true)
            SystemNotificationManager.instance.Notify();

        //인벤토리 사수 갱신
        EventGenerator.instance.UpdateInventoryCreature(CreatureInventoryEventType.ExpeditionReward, result.creature_info.crs_idx, true);
    }

    #endregion

    //==========================================================================
    #region << LordUser >>
    //--------------------------------------------------------------------------
    public void OnSetLine(string postString, string responseString)
    {
        Packet_SET_LINE sendPacket = UtilFunc.JsonDeserialize<Packet_SET_LINE>(postString);

        Result_SET_LINE result = ParseRecievePacket<Result_SET_LINE>(sendPacket, responseString);
        // A failure fires FailToSetMyWord before the alarm so the input UI can react. On success,
        // the text stored below is the one from the request, because the reply does not carry it.
        if (result.ERROR != ErrorCodes.NONE)
        {
            //////////////////////////////////////////////////////////////////////////
            // 특수 : 나만의 한마디 처리
            EventGenerator.instance.LordEvent(LordEventType.FailToSetMyWord);
            //////////////////////////////////////////////////////////////////////////

            AlarmManager.instance.AlarmServerMessage(result.CMD,result, null, false);
            return;
        }

        //////////////////////////////////////////////////////////////////////////
        // 특수 : 나만의 한마디 처리
        LordUserManager.instance.lordUser.myWord = sendPacket.line;
        EventGenerator.instance.LordEvent(LordEventType.SetMyWord);
        //////////////////////////////////////////////////////////////////////////
    }

    //--------------------------------------------------------------------------
    private void OnGetMailInfoOnLogin(string postString, string responseString)
    {
        // ★ 전달 받은 패킷
        Packet_GET_MAIL_INFO sendPacket = UtilFunc.JsonDeserialize<Packet_GET_MAIL_INFO>(postString);
        // ★ 응답 결과 처리
        Result_GET_MAIL_INFO result = ParseRecievePacket<Result_GET_MAIL_INFO>(sendPacket, responseString);

        // This is the login variant. On success it drops the pending resend for this command and
        // processes counts only, without fetching a mail list.
        if (result.ERROR != ErrorCodes.NONE)
        {
            AlarmManager.instance.AlarmServerMessage(result.CMD,result, null, false);
            return;
        }

        // The resend entry is removed only on success, because the error branch above returns
        // before reaching this line.
        instance.RemovePacketResend(sendPacket.CMD);

        ProcessGetMailInfo(sendPacket, result);
    }
    private void OnGetMailInfo(string postString, string responseString)
    {
        // Outside the lobby the packet lock wait is set to 3 seconds; in the lobby it is left
        // unchanged.
        if(GameApp.instance.gameSceneType != GameSceneTypes.Lobby)
            PacketLockManager.instance.waitingServerTime = 3f;

        // ★ 전달 받은 패킷
        Packet_GET_MAIL_INFO sendPacket = UtilFunc.JsonDeserialize<Packet_GET_MAIL_INFO>(postString);
        // ★ 응답 결과 처리
        Result_GET_MAIL_INFO result = ParseRecievePacket<Result_GET_MAIL_INFO>(sendPacket, responseString);

        if (result.ERROR != ErrorCodes.NONE)
        {
            AlarmManager.instance.AlarmServerMessage(result.CMD, result, null, false);
            return;
        }

        // Counts and badges are updated first, and then ProcessGetMailList decides whether more
        // mail needs fetching.
        ProcessGetMailInfo(sendPacket, result);
        ProcessGetMailList(sendPacket, result);
    }

    /// <summary>
    /// For each mail kind in the reply, updates the expiry warning flag and the total count, and
    /// raises that kind's new-mail badge when the total grew.
    /// </summary>
    private void ProcessGetMailInfo(Packet_GET_MAIL_INFO sendPacket, Result_GET_MAIL_INFO result)
    {
        //메일창이 열린 경우에는 notification뜨운 상태 변화 되면 안됨.
        bool isInMail = GUIManager.instance.IsOpen(WindowType.Mail);

        foreach (MailCount mailCount in result.mail_count_list)
        {
            MailBox pMailBox = MailManager.instance.GetMailBox(mailCount.m_kind);

            if (isInMail == false)
            {
                //만료 기간이 하루 넘지 않은 메일이 있는 경우, 메일함 Expire 스케쥴링을 수동으로 갱신
                System.DateTime currentDateTime = System.DateTime.UtcNow;
                {
                    // The warning flag is true when expire_date has already passed or is less than
                    // 24 hours away, so 10 hours left gives true. It is false when 24 or more
                    // hours remain, so 30 hours left gives false.
                    if (currentDateTime.Ticks > mailCount.expire_date.Ticks)
                    {
                        //이미 지난 메일인 경우 
                        pMailBox.isShowExpiredMail = true;
                    }
                    else
                    {
                        TimeSpan timeSpan = (mailCount.expire_date - currentDateTime);
                        if (timeSpan.TotalHours < 24)
                        {
                            //만료 기간이 하루 넘지 않은 메일이 존재 하는 경우
                            pMailBox.isShowExpiredMail = true;
                        }
                        else
                        {
                            //만료 기간이 하루 넘는 메일만 남은 경우 
                            pMailBox.isShowExpiredMail = false;
                        }
                    }
                }
            }

            // Only a rise in the total raises a badge: going from 3 to 5 raises it, while 5 to 5
            // or 5 to 2 does not. Kinds outside the four cases only get their total updated.
            int prevTotalMailCount = pMailBox.totalMailCount;
            pMailBox.totalMailCount = mailCount.mail_count;

            if (mailCount.mail_count > prevTotalMailCount)
            {
                switch (mailCount.m_kind)
                {
                    case MailKind.Friendpoint:
                        EventGenerator.instance.UpdateMenuNotify(MenuNotifyType.MailNewFriendPointGet, true);
                        break;
                    case MailKind.Mail:
                        EventGenerator.instance.UpdateMenuNotify(MenuNotifyType.MailNewNormalGet, true);
                        break;
                    case MailKind.Event:
                        EventGenerator.instance.UpdateMenuNotify(MenuNotifyType.MailNewEventGet, true);
                        break;
                    case MailKind.Rward:
                        EventGenerator.instance.UpdateMenuNotify(MenuNotifyType.MailNewRewardGet, true);
                        break;
                    default:
                        break;
                }
            }
        }
    }

    private void ProcessGetMailList(Packet_GET_MAIL_INFO sendPacket, Result_GET_MAIL_INFO result)
    {
        // When expired mails were found, a single OK message box shows their count.
        if (result.mail_expire_count > 0)
        {
            MessageBoxData messageBoxData = new MessageBoxData();
            messageBoxData.messageText = string.Format(StringTableManager.GetString(ClientMessage.MailFoundExpiredMails), result.mail_expire_count);
            messageBoxData.messageBoxButtonType = MessageBoxShowType.OK;
            MessageBoxManager.instance.RequestOpen(ref messageBoxData);
        }

        //현재 우편 타입을 기준으로만 자동으로 얻어 옵니다.
        MailRequsetTempInfo requestMailInfo = MailManager.instance.mailRequsetTempInfo;

        // When the current box is empty, the page size stays 200 and mailId stays -1. When the box
        // has mails, mailId is the ID of the last loaded mail, so the list request continues after
        // it.
        long mailId = -1;
        int pageCount = 200;
        //현재 우편함 리스트의 가장 마지막 리스트 정보를 얻어 낸다. 
        List<MailInfo> mailList = MailManager.instance.GetCurrentMailBox().mailContainer;
        if (mailList.Count > 0)
        {
            mailId = mailList[mailList.Count - 1].mailID;
        }

        List<MailCount> mailCountList = result.mail_count_list;
        if (mailCountList != null)
        {
            for (int i = 0; i < mailCountList.Count; ++i)
            {
                MailKind respKind = mailCountList[i].m_kind;
                // When the reply's kind matches the requested kind and mailId passes IsValidValue,
                // only the missing mails are requested. A server total of 57 with 50 loaded gives
                // pageCount 7; with 57 loaded it gives 0.
                if (respKind == requestMailInfo.mailKind && Global.IsValidValue(mailId)) //결과가 현재 메일 리스트와 같은지...
                {
                    pageCount = mailCountList[i].mail_count - MailManager.instance.GetMailBox(respKind).mailContainer.Count;
                }

                //전체 메일 개수 정보 갱신
                MailManager.instance.GetMailBox(respKind).totalMailCount = mailCountList[i].mail_count;

            }
        }
        // A zero or negative page count means nothing is missing, so the list is just redrawn
        // without a request. Otherwise the reply to SendGetMailList arrives in OnGetMailList.
        if (pageCount <= 0)
        {
            EventGenerator.instance.UpdateMail(MailEventType.UpdateList, 0);
        }
        else
        {
            instance.SendGetMailList(requestMailInfo.mailKind, mailId, pageCount);
        }
    }
    private void OnGetMailList(string postString, string responseString)
    {
        // The packet lock wait is set to 3 seconds here without the lobby check that OnGetMailInfo
        // has.
        PacketLockManager.instance.waitingServerTime = 3f;

        // ★ 전달 받은 패킷
        Packet_GET_MAIL_LIST sendPacket = UtilFunc.JsonDeserialize<Packet_GET_MAIL_LIST>(postString);
        // ★ 응답 결과 처리
        Result_GET_MAIL_LIST result = ParseRecievePacket<Result_GET_MAIL_LIST>(sendPacket, responseString);

        if (result.ERROR != ErrorCodes.NONE)
        {
            AlarmManager.instance.AlarmServerMessage(result.CMD, result, null, false);
            return;
        }
        //색인 : ascending (1,2,3...) 과거에서 미래 순으로 색인됨. DB에서 역순으로 10개단위로 가져옴.
        
        foreach (var mail in result.mails)
        {
            // Each mail goes into the box of its own kind, which need not be the current box. A
            // mail whose mail_idx is already in that box is skipped so that repeated pages add no
            // duplicates, and the lookup is skipped when the box is empty.
            MailBox mailBox = MailManager.instance.GetMailBox(mail.m_kind);
            bool isExistMailLast = mailBox.mailContainer.Count > 0 ? true : false;

            if (isExistMailLast == true && mailBox.GetMail(mail.mail_idx) != null)
                continue;

            MailInfo mailInfo = new MailInfo(mail);
            mailBox.AddMail(mailInfo);
        }

        // A single UpdateList event is fired after the whole batch, not per mail.
        EventGenerator.instance.UpdateMail(MailEventType.UpdateList, 0);
    }
    #endregion
}
