/*
 * Handles the server's responses for tutorial completion, the daily reset, monthly delivery,
 * several attendance popups and the PvP features, as part of NetworkManager. Each handler gets the
 * request JSON it sent (postString) and the raw response. It deserializes the request into its
 * packet type and passes that with the response to ParseRecievePacket to get a typed result. If
 * ERROR is not SUCCESS, most handlers show a server alarm or raise a PvP failure event and return
 * early. On success they update singleton managers, then announce the change through
 * EventGenerator or open a window. The PvP team handlers call networkContentHelper.ProcessLogin on
 * both paths, so the login sequence continues whatever the server answers.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Ionic.Zlib;
using UnityEngine;
using System.Security.Cryptography;

public partial class NetworkManager : MonoBehaviour {
    /// <summary>
    /// Called with the CLEAR_TUTORIAL request and its reply; the request packet is kept because
    /// ResultTutorial and RemovePacketResend both need values from it.
    /// </summary>
    void OnClearTutorial(string postString, string responseString) {
        Packet_CLEAR_TUTORIAL pkt = UtilFunc.JsonDeserialize<Packet_CLEAR_TUTORIAL>(postString);
        Result_CLEAR_TUTORIAL recvPkt = ParseRecievePacket<Result_CLEAR_TUTORIAL>(pkt, responseString);

        // On failure the resend entry is not removed, and the message box routes its result to
        // ReSendCompletedTutorial so the player can retry the same request;
        // SetStopPuchButtonOnServerError gets false here and true on success.
        if (recvPkt.ERROR != ErrorCodes.SUCCESS) {
            TutorialManager.instance.SetStopPuchButtonOnServerError(false);
            AlarmManager.instance.AlarmServerMessage(recvPkt.CMD, recvPkt,
                new MessageBoxData.DelegateResultHanlder(ReSendCompletedTutorial), false);
            return;
        }

        // 성공했으면 지우자.
        instance.RemovePacketResend(pkt.CMD);

        TutorialManager.instance.SetStopPuchButtonOnServerError(true);
        // ResultTutorial receives both the request that was sent and the server result, after the
        // resend entry has already been dropped.
        TutorialManager.instance.ResultTutorial(pkt, recvPkt);

        // Records whether any permanent achievement was queued, so Notify below runs at most once
        // after the loop instead of once per achievement.
        bool hasAcvSubjected = false;
        if (recvPkt.permanent_achieve_arr != null) {
            foreach (PermanentAchieve achieve in recvPkt.permanent_achieve_arr) {
                // Only entries flagged permanent_achieve are used; the hex code string is turned
                // into an int by ConvertHexU32, and whatever SetAchievementToSubjected returns is
                // queued for notification.
                if (achieve.permanent_achieve) {
                    SystemNotificationManager.instance.Enqueue(
                        AchievementManager.instance.SetAchievementToSubjected(
                            DataFunc.ConvertHexU32(achieve.acv_permanent_code)));
                    hasAcvSubjected = true;
                }
            }
        }

        // Event achievements are passed with true and process achievements with false as the
        // second argument; each update is skipped when its list is null.
        if (recvPkt.activate_event_achieve != null)
            AchievementEventManager.instance.UpdateAchievementEventList(
                recvPkt.activate_event_achieve, true, false);
        if (recvPkt.activate_process_achieve != null)
            AchievementEventManager.instance.UpdateAchievementEventList(
                recvPkt.activate_process_achieve, false, false);
        if (recvPkt.reward_info != null)
            AchievementEventManager.instance.UpdateAchievementEventRewardInfo(
                recvPkt.reward_info);

        // Runs after every achievement has been queued, so a single Notify covers all of them.
        if (hasAcvSubjected == true) {
            SystemNotificationManager.instance.Notify();
        }
    }

    /// <summary>
    /// Only a RESEND choice sends the tutorial request again; any other button leaves it unsent.
    /// </summary>
    void ReSendCompletedTutorial(MessageBoxResult result) {
        if (result.resultType == MessageBoxType.RESEND) {
            TutorialManager.instance.ReSendServerRequest();
        }
    }

    /// <summary>
    /// Applies the server's daily rollover: it stores the countdown, resets daily counters and
    /// reloads them, then starts follow-up requests.
    /// </summary>
    void OnDailyDataUpdate(string postString, string responseString) {
        Packet_UPDATE_DAILY_DATA pkt = UtilFunc.JsonDeserialize<Packet_UPDATE_DAILY_DATA>(postString);
        Result_UPDATE_DAILY_DATA recvPkt = ParseRecievePacket<Result_UPDATE_DAILY_DATA>(pkt, responseString);

        if (recvPkt.ERROR != ErrorCodes.SUCCESS) {
            AlarmManager.instance.AlarmServerMessage(recvPkt.CMD, recvPkt);
            return;
        }

        // left_seconds becomes the scheduler's countdown to the next daily update.
        GameScheduler.instance.leftTimeToUpdateDailyData = recvPkt.left_seconds;

        // The resets run before AddLimitCount, so the server's daily_counts are applied on top of
        // the reset state and are not wiped by it; a null daily_counts leaves only the reset
        // state.
        FriendManager.instance.ResetDaliyData();
        DungeonManager.instance.ResetDaliyData(LimitCountPeriodType.Daily);
        LimitCountManager.instance.ResetDaliyData(LimitCountPeriodType.Daily);

        if (recvPkt.daily_counts != null) {
            foreach (DailyCountInfo dailyCountInfo in recvPkt.daily_counts) {
                LimitCountManager.instance.AddLimitCount(dailyCountInfo);
            }
        }

        // The follow-up requests are sent only after local daily state is refreshed, with the
        // daily-data event raised between the event-table request and the laboratory refresh.
        SendGetOnTimeEventTable();

        EventGenerator.instance.UpdateDailyData();
        SendGetLaboratoryInfoForRefresh();
    }

    /// <summary>
    /// Refreshes monthly delivery gift state on the lord user, then shows a lobby toast if the
    /// lobby is open.
    /// </summary>
    void OnResponseMonthlyDelivery(string postString, string responseString) {
        Packet_REQ_MONTHLY_DELIVERY pkt = UtilFunc.JsonDeserialize<Packet_REQ_MONTHLY_DELIVERY>(postString);
        Result_REQ_MONTHLY_DELIVERY recvPkt = ParseRecievePacket<Result_REQ_MONTHLY_DELIVERY>(pkt, responseString);

        if (recvPkt.ERROR != ErrorCodes.SUCCESS) {
            AlarmManager.instance.AlarmServerMessage(recvPkt.CMD, recvPkt);
            return;
        }

        {// 월정액 쿠기 선물 갱신
            LordUser localLordUser = LordUserManager.instance.lordUser;
            // An entry with an empty monthly_start_date, or one DateTime.TryParse cannot read, is
            // skipped without error and leaves that gift's stored data unchanged.
            foreach (CooCooGift deliveryData in recvPkt.delivery_list) {
                if (string.IsNullOrEmpty(deliveryData.monthly_start_date) == false) {
                    DateTime startDate;

                    if (DateTime.TryParse(deliveryData.monthly_start_date, out startDate)) {
                        // shop_code is a hex string; ConvertHexU32 turns it into the int that
                        // ShopDataManager maps to a MonthlyDeliveryType, which is passed with
                        // remain_count, the parsed date and rev_mail.
                        MonthlyDeliveryType monthlyDeliveryType = ShopDataManager.GetShopDataForMonthlyDelivery(DataFunc.ConvertHexU32(deliveryData.shop_code));

                        localLordUser.SetCoocooGiftData(monthlyDeliveryType, deliveryData.remain_count, startDate, deliveryData.rev_mail);
                    }
                }
            }
        }

        {//템플 갱신
            // The toast only appears when the main lobby window exists and is open; otherwise the
            // gift data is still updated but nothing is shown.
            MainLobbyGUI mainLobby = GUIManager.instance.GetWindow(WindowType.MainLobby) as MainLobbyGUI;
            if (mainLobby != null) {
                if (mainLobby.isOpened == true)
                    mainLobby.OnRequestMonthlyDeliveryToastMessage();
            }
        }
    }

    /// <summary>
    /// Stores the long-term attendance list when the server sends a new one, then always creates
    /// and opens the attendance popup.
    /// </summary>
    void OnResponseAttendanceList(string postString, string responseString) {
        Packet_GET_ATTENDANCE_LIST pkt = UtilFunc.JsonDeserialize<Packet_GET_ATTENDANCE_LIST>(postString);
        Result_GET_ATTENDANCE_LIST recvPkt = ParseRecievePacket<Result_GET_ATTENDANCE_LIST>(pkt, responseString);

        if (recvPkt.ERROR != ErrorCodes.SUCCESS) {
            AlarmManager.instance.AlarmServerMessage(recvPkt.CMD, recvPkt);
            return;
        }

        if (recvPkt.is_update == false) {
            // 업데이트 안해도됨. 무시.
        } else {
            // SaveData stores attendance_time_idx only when SetAttendanceData returns true, so the
            // saved index moves only when the new list was accepted.
            if (AttendanceDataManager.instance.SetAttendanceData(recvPkt.attendance_list) == true) {
				AttendanceDataManager.SaveData(recvPkt.attendance_time_idx);
            }
        }

		// The window is created through an event first so GetWindow can find it; the popup opens
		// whether or not the data changed.
		EventGenerator.instance.UpdateGUI(GUIEventType.Create, WindowType.AttendanceCheckPopupGUI);
		AttendanceCheckPopupGUI checkPopupGUI = GUIManager.instance.GetWindow(WindowType.AttendanceCheckPopupGUI) as AttendanceCheckPopupGUI;
		checkPopupGUI.OpenWindow();
    }

    /// <summary>
    /// Handles the short-term attendance list; on failure UpdatePostAttendanceEvent is still raised
    /// so the flow after attendance goes on even though no popup opens.
    /// </summary>
    void OnResponseShortTermAttendanceList(string postString, string responseString) {
        Packet_GET_ATTENDANCE_SHORT_LIST pkt = UtilFunc.JsonDeserialize<Packet_GET_ATTENDANCE_SHORT_LIST>(postString);
        Result_GET_ATTENDANCE_SHORT_LIST recvPkt = ParseRecievePacket<Result_GET_ATTENDANCE_SHORT_LIST>(pkt, responseString);

        if (recvPkt.ERROR != ErrorCodes.SUCCESS) {
            AlarmManager.instance.AlarmServerMessage(recvPkt.CMD, recvPkt);
            EventGenerator.instance.UpdatePostAttendanceEvent();
            return;
        }

        if (recvPkt.is_update == false) {
            // 업데이트 안해도됨. 무시.
        } else {
            // Popup data and reward data are held by two managers; each saves the shared
            // system_attendance_short_update_idx only when its own set call returns true, so one
            // may save while the other does not.
            if (ShortAttendPopupManager.instance.SetShortTermAttendanceData(
                recvPkt.system_attendance_short_popup) == true) {
                ShortAttendPopupManager.SaveData(recvPkt.system_attendance_short_update_idx);
            }
            if (ShortAttendDataManager.instance.SetShortTermAttendanceData(
                recvPkt.system_attendance_short_reward) == true) {
                ShortAttendDataManager.SaveData(recvPkt.system_attendance_short_update_idx);
            }
        }

        // The popup is created and opened in both is_update branches, using whatever data the
        // managers hold.
        EventGenerator.instance.UpdateGUI(GUIEventType.Create,
                                          WindowType.ShorTermAttendancePopupGUI);
        ShortTermAttendaceCheckPopupGUI checkPopupGUI =
            GUIManager.instance.GetWindow(WindowType.ShorTermAttendancePopupGUI)
                as ShortTermAttendaceCheckPopupGUI;
        checkPopupGUI.OpenWindow();
    }

    /// <summary>
    /// Same storage and failure handling as the short-term handler, but it opens the dormant
    /// attendance popup instead.
    /// </summary>
    void OnResponseShortTermDormantAttendanceList(string postString, string responseString) {
        Packet_GET_ATTENDANCE_SHORT_LIST pkt = UtilFunc.JsonDeserialize<Packet_GET_ATTENDANCE_SHORT_LIST>(postString);
        Result_GET_ATTENDANCE_SHORT_LIST recvPkt = ParseRecievePacket<Result_GET_ATTENDANCE_SHORT_LIST>(pkt, responseString);

        if (recvPkt.ERROR != ErrorCodes.SUCCESS) {
            AlarmManager.instance.AlarmServerMessage(recvPkt.CMD, recvPkt);
            EventGenerator.instance.UpdatePostAttendanceEvent();
            return;
        }

        if (recvPkt.is_update == false) {
            // 업데이트 안해도됨. 무시.
        } else {
            if (ShortAttendPopupManager.instance.SetShortTermAttendanceData(
                recvPkt.system_attendance_short_popup) == true) {
                ShortAttendPopupManager.SaveData(recvPkt.system_attendance_short_update_idx);
            }
            if (ShortAttendDataManager.instance.SetShortTermAttendanceData(
                recvPkt.system_attendance_short_reward) == true) {
                ShortAttendDataManager.SaveData(recvPkt.system_attendance_short_update_idx);
            }
        }

        EventGenerator.instance.UpdateGUI(GUIEventType.Create,
                                          WindowType.ShortTermDormantAttendancePopupGUI);
        ShortTermDormantAttendancePopupGUI checkPopupGUI =
            GUIManager.instance.GetWindow(WindowType.ShortTermDormantAttendancePopupGUI)
                as ShortTermDormantAttendancePopupGUI;
        checkPopupGUI.OpenWindow();
    }

    /// <summary>
    /// Stores the short-term data like the handlers above, then opens the event attendance popup
    /// only if the lord user still needs it.
    /// </summary>
    void OnResponseNewUserAttendanceList(string postString, string responseString) {
        Packet_GET_ATTENDANCE_SHORT_LIST pkt = UtilFunc.JsonDeserialize<Packet_GET_ATTENDANCE_SHORT_LIST>(postString);
        Result_GET_ATTENDANCE_SHORT_LIST recvPkt = ParseRecievePacket<Result_GET_ATTENDANCE_SHORT_LIST>(pkt, responseString);

        if (recvPkt.ERROR != ErrorCodes.SUCCESS) {
            AlarmManager.instance.AlarmServerMessage(recvPkt.CMD, recvPkt);
            EventGenerator.instance.UpdatePostAttendanceEvent();
            return;
        }

        if (recvPkt.is_update == false) {
            // 업데이트 안해도됨. 무시.
        } else {
            if (ShortAttendPopupManager.instance.SetShortTermAttendanceData(
                recvPkt.system_attendance_short_popup) == true) {
                ShortAttendPopupManager.SaveData(recvPkt.system_attendance_short_update_idx);
            }
            if (ShortAttendDataManager.instance.SetShortTermAttendanceData(
                recvPkt.system_attendance_short_reward) == true) {
                ShortAttendDataManager.SaveData(recvPkt.system_attendance_short_update_idx);
            }
        }

        // 로컬 상태를 바꾸고, 갱신전 GUI를 연다.
        LordUser lord = LordUserManager.instance.lordUser;
        // With the flag already false the handler ends after storing data, so the popup is not
        // opened twice.
        if (lord.isNeedShowNewUserAttendance == false) {
            return;
        }

        // Clearing isNeedShowNewUserAttendance here means a later response also returns early at
        // the flag check instead of reaching this test again.
        AttendanceShort attendanceShort = lord.newUserAttendanceData;
        if (attendanceShort == null || attendanceShort.check_list == null) {
            lord.isNeedShowNewUserAttendance = false;
            // 미정상적인 값, 서버에서 강제로 mCheckList가 0일 경우 nil 리턴이면 ISPOPUP도 false로 리턴해줌.
            // 방어코드로 열리지 않게
            return;
        }

        EventGenerator.instance.UpdateGUI(GUIEventType.Create,
                                          WindowType.EventAttendancePopupGUI);
        EventAttendancePopupGUI eventAttendanceCheckPopupGUI =
            GUIManager.instance.GetWindow(WindowType.EventAttendancePopupGUI)
                as EventAttendancePopupGUI;
        eventAttendanceCheckPopupGUI.OpenWindow();
    }

    /// <summary>
    /// The new-user button event fires before the error check, so it is raised on both success and
    /// failure.
    /// </summary>
    void OnResponseReleaseNewUserAttendanceList(string postString, string responseString) {
        Packet_GET_ATTENDANCE_SHORT_LIST pkt = UtilFunc.JsonDeserialize<Packet_GET_ATTENDANCE_SHORT_LIST>(postString);
        Result_GET_ATTENDANCE_SHORT_LIST recvPkt = ParseRecievePacket<Result_GET_ATTENDANCE_SHORT_LIST>(pkt, responseString);

        EventGenerator.instance.UpdateNewUserAttendanceButtonEvent();
        if (recvPkt.ERROR != ErrorCodes.SUCCESS) {
            AlarmManager.instance.AlarmServerMessage(recvPkt.CMD, recvPkt);
            return;
        }

        // Uses the same conditional save of popup and reward data as the other short-term
        // handlers.
        if (recvPkt.is_update == false) {
            // 업데이트 안해도됨. 무시.
        } else {
            if (ShortAttendPopupManager.instance.SetShortTermAttendanceData(
                recvPkt.system_attendance_short_popup) == true) {
                ShortAttendPopupManager.SaveData(recvPkt.system_attendance_short_update_idx);
            }
            if (ShortAttendDataManager.instance.SetShortTermAttendanceData(
                recvPkt.system_attendance_short_reward) == true) {
                ShortAttendDataManager.SaveData(recvPkt.system_attendance_short_update_idx);
            }
        }

        //쇼썸 이벤트가 아닌 뉴비 -> 신규 8일 출석부로 레이아웃 변경
        EventGenerator.instance.UpdateGUI(GUIEventType.Create,
                                          WindowType.EventAttendancePopupGUI);
        // Unlike OnResponseNewUserAttendanceList, this path opens the popup without checking
        // isNeedShowNewUserAttendance or the stored check list.
        EventAttendancePopupGUI eventAttendanceCheckPopupGUI =
            GUIManager.instance.GetWindow(WindowType.EventAttendancePopupGUI)
                as EventAttendancePopupGUI;
        eventAttendanceCheckPopupGUI.OpenWindow();
    }

    /// <summary>
    /// The response to an exception-log request is neither parsed nor checked; any reply is
    /// accepted.
    /// </summary>
    void OnLogExceptionErrors(string postString, string responseString)
    {
    }

    /// <summary>
    /// Loads the player's attack teams during login; ProcessLogin is called on both paths so one
    /// failed request does not stop the login sequence.
    /// </summary>
    void OnGetPVPTeam(string postString, string responseString) {
        Packet_GET_ATTACK_TEAM_PVP pkt = UtilFunc.JsonDeserialize<Packet_GET_ATTACK_TEAM_PVP>(postString);
        Result_GET_ATTACK_TEAM_PVP recvPkt = ParseRecievePacket<Result_GET_ATTACK_TEAM_PVP>(pkt, responseString);

        if (recvPkt.ERROR != ErrorCodes.SUCCESS) {
            AlarmManager.instance.AlarmServerMessage(recvPkt.CMD, recvPkt);
            networkContentHelper.ProcessLogin();
            return;
        }

        PVPManager.instance.SetMyPVPTeam(recvPkt.pvp_attack_teams);
        networkContentHelper.ProcessLogin();
    }

    /// <summary>
    /// Loads the defense teams and their decks during login, raising the registered or failed
    /// defense event before ProcessLogin on each path.
    /// </summary>
    void OnGetPVPDefenseTeam(string postString, string responseString) {
        Packet_GET_DEFENSE_TEAM_PVP pkt = UtilFunc.JsonDeserialize<Packet_GET_DEFENSE_TEAM_PVP>(postString);
        Result_GET_DEFENSE_TEAM_PVP recvPkt = ParseRecievePacket<Result_GET_DEFENSE_TEAM_PVP>(pkt, responseString);

        if (recvPkt.ERROR != ErrorCodes.SUCCESS) {
            AlarmManager.instance.AlarmServerMessage(recvPkt.CMD, recvPkt);
            EventGenerator.instance.UpdatePVPNetwork(PVPNetworkEventType.RegisterPVPDefenseTeamFailed, ErrorCodes.SUCCESS);			networkContentHelper.ProcessLogin();
            return;
        }
		PVPManager.instance.SetMyPVPDefenseTeam(recvPkt.pvp_defense_teams, recvPkt.pvp_defense_team_decks);
        EventGenerator.instance.UpdatePVPNetwork(PVPNetworkEventType.RegisterPVPDefenseTeamSucceeded, ErrorCodes.SUCCESS);		networkContentHelper.ProcessLogin();
    }

    /// <summary>
    /// Applies a defense team change; unlike the login loader, failure raises only the failed
    /// event, with no alarm and no ProcessLogin.
    /// </summary>
    void OnSetPVPDefenseTeam(string postString, string responseString) {
        Packet_SET_DEFENSE_TEAM_PVP pkt = UtilFunc.JsonDeserialize<Packet_SET_DEFENSE_TEAM_PVP>(postString);
        Result_SET_DEFENSE_TEAM_PVP recvPkt = ParseRecievePacket<Result_SET_DEFENSE_TEAM_PVP>(pkt, responseString);

        if (recvPkt.ERROR != ErrorCodes.SUCCESS) {
            EventGenerator.instance.UpdatePVPNetwork(PVPNetworkEventType.RegisterPVPDefenseTeamFailed, ErrorCodes.SUCCESS);
            return;
        }
        // With ES2, writes false under Global.tagPVPDefenseTeamLostEquipment before the new teams
        // are stored.
        ES2.Save(false, Global.tagPVPDefenseTeamLostEquipment);
        PVPManager.instance.SetMyPVPDefenseTeam(recvPkt.pvp_defense_teams, recvPkt.pvp_defense_team_decks);
        EventGenerator.instance.UpdatePVPNetwork(PVPNetworkEventType.RegisterPVPDefenseTeamSucceeded, ErrorCodes.SUCCESS);
    }

    /// <summary>
    /// Fetches the player's rank together with stamina data.
    /// </summary>
    void OnGetMyPVPRankingInfo(string postString, string responseString) {
        Packet_GET_MY_RANKING_INFO_PVP pkt =
            UtilFunc.JsonDeserialize<Packet_GET_MY_RANKING_INFO_PVP>(postString);
        Result_GET_MY_RANKING_INFO_PVP recvPkt =
            ParseRecievePacket<Result_GET_MY_RANKING_INFO_PVP>(pkt, responseString);

        if (recvPkt.ERROR != ErrorCodes.SUCCESS) {
            EventGenerator.instance.UpdatePVPNetwork(
                PVPNetworkEventType.GetMyRankingInfoFailed, recvPkt.ERROR);
            return;
        }

        // The server's rank is shifted up by one before storing, e.g. 0 becomes 1;
        // OnGetPVPFriendRanking subtracts one from this stored rank to undo the shift before its
        // own increment.
        ++recvPkt.my_rank;
        PVPManager.instance.SetMyRankInfoWithPVPStaminaInfo(recvPkt);
        EventGenerator.instance.UpdatePVPNetwork(
            PVPNetworkEventType.GetMyRankingInfoSucceeded, ErrorCodes.SUCCESS);
    }

    /// <summary>
    /// Replaces local stamina info with the server's and raises the matching event.
    /// </summary>
    void OnUpdatePVPStaminaInfo(string postString, string responseString) {
        Packet_UPDATE_STAMINA_TIME_PVP pkt =
            UtilFunc.JsonDeserialize<Packet_UPDATE_STAMINA_TIME_PVP>(postString);
        Result_UPDATE_STAMINA_TIME_PVP recvPkt =
            ParseRecievePacket<Result_UPDATE_STAMINA_TIME_PVP>(pkt, responseString);

        if (recvPkt.ERROR != ErrorCodes.SUCCESS) {
            EventGenerator.instance.UpdatePVPNetwork(
                PVPNetworkEventType.UpdatePVPStaminaFailed, recvPkt.ERROR);
            return;
        }

        PVPManager.instance.SetMyPVPStaminaInfo(recvPkt);
        EventGenerator.instance.UpdatePVPNetwork(
            PVPNetworkEventType.UpdatePVPStaminaSucceeded, ErrorCodes.SUCCESS);
    }

    /// <summary>
    /// The response is a plain ResultPacket, so on success the attack teams applied are the ones
    /// from the sent request packet.
    /// </summary>
    void OnReqRegisterPVP(string postString, string responseString) {
        Packet_REQ_REGISTER_PVP pkt =
            UtilFunc.JsonDeserialize<Packet_REQ_REGISTER_PVP>(postString);
        ResultPacket recvPkt =
            ParseRecievePacket<ResultPacket>(pkt, responseString);

        if (recvPkt.ERROR != ErrorCodes.SUCCESS) {
            EventGenerator.instance.UpdatePVPNetwork(
                PVPNetworkEventType.RegisterPVPTeamFailed, recvPkt.ERROR);
            return;
        }

        PVPManager.instance.SetMyPVPTeam(pkt.pvp_attack_teams);
        // Runs after SetMyPVPTeam so GetTeamCP reads the newly registered team, and its CP becomes
        // the dimension-break matching CP.
        PVPManager.instance.SetDimensionBreakMatchingCP(PVPManager.instance.myPVPTeam.GetTeamCP());
        EventGenerator.instance.UpdatePVPNetwork(
            PVPNetworkEventType.RegisterPVPTeamSucceeded, ErrorCodes.SUCCESS);
    }

    /// <summary>
    /// waitingServerTime is set to 3 seconds before parsing, so it applies whether or not the
    /// request succeeded.
    /// </summary>
    void OnReqPVPMatching(string postString, string responseString) {
        PacketLockManager.instance.waitingServerTime = 3f;

        Packet_REQ_MATCHING_PVP pkt =
            UtilFunc.JsonDeserialize<Packet_REQ_MATCHING_PVP>(postString);
        Result_REQ_MATCHING_PVP recvPkt =
            ParseRecievePacket<Result_REQ_MATCHING_PVP>(pkt, responseString);

        if (recvPkt.ERROR != ErrorCodes.SUCCESS) {
            EventGenerator.instance.UpdatePVPNetwork(
                PVPNetworkEventType.GetMatchingFailed, recvPkt.ERROR);
            return;
        }

        // These defaults are overwritten in both branches below; nextRefreshCondition stays 0 only
        // when some wait time remains.
        int nextRefreshCondition = 0;
        double nextRefreshSec = 60d;

        {
            DateTime rematchTime = recvPkt.rematch_time;
            // A rematch_time dated 1970-01-01, at any time of day, means refresh is allowed now:
            // condition 1 and 0 seconds.
            if (rematchTime.Year == 1970 &&
                rematchTime.Month == 1 &&
                rematchTime.Day == 1) {
                nextRefreshCondition = 1;
                nextRefreshSec = 0;
            } else {
                // The time is shifted by GetGameTimeZoneOffset minutes, and its Ticks become
                // seconds counted from DateTime.MinValue; adding 60 and subtracting
                // GameRule.totalSecond gives the wait. E.g. with totalSecond 20 seconds behind the
                // shifted time the wait is 40; with it 90 seconds ahead it is -30, clamped to 0.
                DateTime utcRematchTime =
                    recvPkt.rematch_time.AddMinutes(UtilFunc.GetGameTimeZoneOffset());
                TimeSpan kstRemainTimeTicks = new TimeSpan(utcRematchTime.Ticks);
                double calcedInterval =
                    kstRemainTimeTicks.TotalSeconds + 60d;
                nextRefreshSec = Math.Max(calcedInterval - GameRule.totalSecond, 0);

                // A clamped wait of 0 marks the refresh as available, as in the 1970 case.
                if (nextRefreshSec == 0) {
                    nextRefreshCondition = 1;
                }
            }
        }

        // The refresh timing is stored before the matching list, then the success event is raised.
        PVPManager.instance.SetMyPVPResetMatchingInfo(nextRefreshCondition, nextRefreshSec);
        PVPManager.instance.SetMyMatchingPVPTeams(recvPkt.pvp_matching_list, recvPkt.sort_type);
        EventGenerator.instance.UpdatePVPNetwork(
            PVPNetworkEventType.GetMatchingSucceeded, ErrorCodes.SUCCESS);
    }

    /// <summary>
    /// Starts a friendly PvP match: on failure the reserved visit mode and guild window stack are
    /// rolled back; on success a dungeon is picked and the scene switches to Dungeon.
    /// </summary>
    void OnReqFriendlyMatch(string postString, string responseString) {
        Packet_REQ_START_FRIENDLYPVP pkt =
            UtilFunc.JsonDeserialize<Packet_REQ_START_FRIENDLYPVP>(postString);
        Result_REQ_START_FRIENDLYPVP recvPkt =
            ParseRecievePacket<Result_REQ_START_FRIENDLYPVP>(pkt, responseString);

        if (recvPkt.ERROR != ErrorCodes.SUCCESS) {
            GUIManager.instance.visitReserveMode = VisitMode.None;
            GuildSystemManager.instance.PopWindowType();
            AlarmManager.instance.AlarmServerMessage(recvPkt.CMD, recvPkt);
            return;
        }

        GUIManager.instance.CloseWindow(WindowType.InputBreaker);

        // Gets the dimension-break dungeons and removes the one whose id matches the server's
        // dg_code, so the random choice below is never that dungeon.
        List<DungeonData> enhanceDungeons =
            DungeonManager.instance.GetDungeonsInRegion(DungeonRegion.PVPDimensionBreak);
        int dgId = DataFunc.ConvertHexU32(recvPkt.dg_code);
        enhanceDungeons.RemoveAll((DungeonData data) => { return data.dgId == dgId; });

        // With int arguments UnityEngine.Random.Range excludes the upper bound, so count is
        // between 0 and Count-1 of the list left after removal.
        int count = UnityEngine.Random.Range(0, enhanceDungeons.Count);

        DungeonManager.instance.SetCurrentDungeon(enhanceDungeons[count].dgId);
        // Before the scene switch the dungeon key is zeroed, the opponent and reward state are set
        // and mercenary friend info is cleared; OnStartGameCompleted comes last, after the scene
        // type change.
        LordUserManager.instance.lordUser.dungeonKey = 0;
        PVPManager.instance.SetOppPVPTeam(recvPkt.oppenent_lordinfo);
        LordUserManager.instance.dungeonClientReward.DungeonStart(null, false);
        BattleManager.instance.tagManager.ClearFriendInfoForMercenary();
        GameApp.instance.SetGameSceneType(GameSceneType.Dungeon);
        PVPManager.instance.OnStartGameCompleted();
    }

    /// <summary>
    /// Merges the global ranking page into PVPUserRankManager by lord_idx: known entries are
    /// updated, new ones added, and entries missing from the reply are left as they are.
    /// </summary>
    void OnGetPVPWholeRanking(string postString, string responseString) {
        PacketLockManager.instance.waitingServerTime = 3f;

        Packet_GET_WHOLE_RANKING_PVP pkt =
            UtilFunc.JsonDeserialize<Packet_GET_WHOLE_RANKING_PVP>(postString);
        Result_GET_WHOLE_RANKING_PVP recvPkt =
            ParseRecievePacket<Result_GET_WHOLE_RANKING_PVP>(pkt, responseString);

        if (recvPkt.ERROR != ErrorCodes.SUCCESS) {
            EventGenerator.instance.UpdatePVPNetwork(
                PVPNetworkEventType.GetRankingFailed, recvPkt.ERROR);
            return;
        }

        if (recvPkt.ranking_list != null) {
            foreach (RankingList rankInfo in recvPkt.ranking_list)
            {
                // Each server ranking_num is shifted up by one before merging, matching the shift
                // applied to the player's own rank.
                ++rankInfo.ranking_num;
                PVPUserRankInfo findUserInfo =
                    PVPUserRankManager.instance.GetUserRankInfo(PVPRankType.WholeRanking, rankInfo.lord_idx);

                if (findUserInfo != null) {
                    findUserInfo.Update(rankInfo);
                } else {
                    PVPUserRankManager.instance.AddUserRankInfo(PVPRankType.WholeRanking, new PVPUserRankInfo(rankInfo));
                }
            }
            // Sorting runs once after the whole page is merged; a null ranking_list skips the
            // merge but still raises the success event.
            PVPUserRankManager.instance.SortAndSCR(PVPRankType.WholeRanking);
        }

        EventGenerator.instance.UpdatePVPNetwork(PVPNetworkEventType.GetRankingSucceeded, ErrorCodes.SUCCESS);
    }

    /// <summary>
    /// Merges friend rankings; when the player's own team composition is valid, an entry for the
    /// player built from local data is appended to the list so the player is ranked among friends.
    /// </summary>
    void OnGetPVPFriendRanking(string postString, string responseString) {
        PacketLockManager.instance.waitingServerTime = 3f;

        Packet_GET_FRIEND_RANKING_INFO_PVP pkt =
            UtilFunc.JsonDeserialize<Packet_GET_FRIEND_RANKING_INFO_PVP>(postString);
        Result_GET_FRIEND_RANKING_INFO_PVP recvPkt =
            ParseRecievePacket<Result_GET_FRIEND_RANKING_INFO_PVP>(pkt, responseString);

        if (recvPkt.ERROR != ErrorCodes.SUCCESS) {
            EventGenerator.instance.UpdatePVPNetwork(
                PVPNetworkEventType.GetRankingFailed, recvPkt.ERROR);
            return;
        }

        if (PVPManager.instance.myPVPTeam.isValidTeamComposition) {
            RankingList newMyData = new RankingList();
            newMyData.lord_idx = LordUserManager.instance.lordData.lordID;
            newMyData.nick_name = LordUserManager.instance.lordUser.nickName;
            newMyData.lord_level = LordUserManager.instance.lordData.lordLevel;
            // Stored rank minus one, because the merge loop below adds one to every ranking_num;
            // e.g. rank 5 is written as 4 and merged as 5.
            newMyData.ranking_num = PVPManager.instance.myRankInfo.rank - 1;
            newMyData.pvp_point = PVPManager.instance.myRankInfo.honourPoint;
            newMyData.honour_info = new HonourInfo();
            // The grade goes through ConvertDecToHex and is stored as a string, like the other
            // codes in this entry.
            newMyData.grade_code = DataFunc.ConvertDecToHex(PVPManager.instance.myRankInfo.grade).ToString();

            // The creature in team slot 0 supplies the honour info; crs_code and sg_code are
            // written as uppercase hex via the "X" format.
            InventoryCreatureData crsData = PVPManager.instance.myPVPTeam.GetCreatureDataAt(0);
            newMyData.honour_info.crs_idx = crsData.instanceId;
            newMyData.honour_info.crs_code = crsData.dataId.ToString("X");
            newMyData.honour_info.crs_level = (byte)crsData.level;
            newMyData.honour_info.grade = crsData.grade;

            // Costume info is only attached when that creature has a costume; otherwise
            // costume_info stays unset.
            if (crsData.costume != null) {
                newMyData.costume_info = new CostumeInfo();
                newMyData.costume_info.costume_idx = crsData.costume.instanceId;
                newMyData.costume_info.crs_idx = crsData.costume.creatureInstanceID;
                newMyData.costume_info.costume_code = crsData.costume.dataId.ToString();
            }

            // pos 0 to 2 maps to SoulGearParts 1 to 3; empty parts are skipped and the list is
            // created only when at least one active gear exists, so it stays null otherwise.
            for (byte pos = 0; pos < 3; ++pos) {
                InventorySoulGearData sgData = crsData.GetActiveSoulGear((SoulGearParts)(pos + 1));
                if (sgData == null) {
                    continue;
                }

                if (newMyData.soulgear_info == null) {
                    newMyData.soulgear_info = new List<SoulGearInfo>();
                }

                SoulGearInfo newSgInfo = new SoulGearInfo();
                newSgInfo.sg_idx = sgData.instanceId;
                newSgInfo.crs_idx = sgData.creatureInstanceID;
                newSgInfo.enchant_cnt = sgData.enchantCount;
                newSgInfo.sg_code = sgData.dataId.ToString("X");
                newMyData.soulgear_info.Add(newSgInfo);
            }

            // A null friend list is replaced with an empty one so the player's entry can still be
            // added and ranked.
            if (recvPkt.friend_ranking_lists == null) {
                recvPkt.friend_ranking_lists = new List<RankingList>();
            }
            recvPkt.friend_ranking_lists.Add(newMyData);
        }

        // The same update-or-add merge by lord_idx as the global ranking, with the player's entry
        // going through the same increment.
        if (recvPkt.friend_ranking_lists != null) {
            foreach (RankingList rankInfo in recvPkt.friend_ranking_lists)
            {
                ++rankInfo.ranking_num;
                PVPUserRankInfo findUserInfo =
                    PVPUserRankManager.instance.GetUserRankInfo(PVPRankType.FriendRanking, rankInfo.lord_idx);

                if (findUserInfo != null) {
                    findUserInfo.Update(rankInfo);
                } else {
                    PVPUserRankManager.instance.AddUserRankInfo(PVPRankType.FriendRanking, new PVPUserRankInfo(rankInfo));
                }
            }
            PVPUserRankManager.instance.SortAndSCR(PVPRankType.FriendRanking);
        }

        EventGenerator.instance.UpdatePVPNetwork(PVPNetworkEventType.GetRankingSucceeded, ErrorCodes.SUCCESS);
    }

    /// <summary>
    /// Merges the previous season's ranking the same way as the global ranking, under PastRanking.
    /// </summary>
    void OnGetPVPPastRanking(string postString, string responseString) {
        PacketLockManager.instance.waitingServerTime = 3f;

        Packet_GET_PREVIOUS_RANKING_PVP pkt =
            UtilFunc.JsonDeserialize<Packet_GET_PREVIOUS_RANKING_PVP>(postString);
        Result_GET_PREVIOUS_RANKING_PVP recvPkt =
            ParseRecievePacket<Result_GET_PREVIOUS_RANKING_PVP>(pkt, responseString);

        if (recvPkt.ERROR != ErrorCodes.SUCCESS) {
            EventGenerator.instance.UpdatePVPNetwork(
                PVPNetworkEventType.GetRankingFailed, recvPkt.ERROR);
            return;
        }

        if (recvPkt.ranking_list != null) {
            foreach (RankingList rankInfo in recvPkt.ranking_list)
            {
                ++rankInfo.ranking_num;
                PVPUserRankInfo findUserInfo =
                    PVPUserRankManager.instance.GetUserRankInfo(PVPRankType.PastRanking, rankInfo.lord_idx);

                if (findUserInfo != null) {
                    findUserInfo.Update(rankInfo);
                } else {
                    PVPUserRankManager.instance.AddUserRankInfo(PVPRankType.PastRanking, new PVPUserRankInfo(rankInfo));
                }
            }
            PVPUserRankManager.instance.SortAndSCR(PVPRankType.PastRanking);
        }

        EventGenerator.instance.UpdatePVPNetwork(PVPNetworkEventType.GetRankingSucceeded, ErrorCodes.SUCCESS);
    }

    /// <summary>
    /// Completes an instant stamina purchase: stamina is filled locally, lord data and cash are
    /// refreshed, the spend is logged and limit counts and first-purchase state are updated.
    /// </summary>
    void OnShopChargePVPStamina(string postString, string responseString) {
        Packet_SHOP_BUY pkt = UtilFunc.JsonDeserialize<Packet_SHOP_BUY>(postString);
        Result_SHOP_BUY recvPkt = ParseRecievePacket<Result_SHOP_BUY>(pkt, responseString);

        if (recvPkt.ERROR != ErrorCodes.SUCCESS) {
            EventGenerator.instance.UpdatePVPNetwork(PVPNetworkEventType.ChargePVPStaminaFailed, recvPkt.ERROR);
            return;
        }

        // Stamina is filled before lord data is refreshed, so the stamina event is raised before
        // the lord info event.
        ProcessChargePVPStamina();

        // Cash is read before UpdateServerData replaces it; e.g. 500 before and 450 after logs 50
        // spent.
        int previousCash = LordUserManager.instance.lordUser.cash;
        LordFlag actionFlag = LordUserManager.instance.UpdateServerData(recvPkt.lord_info, false);
        EventGenerator.instance.UpdateLordInfo(actionFlag);

        int spendingCash = previousCash - LordUserManager.instance.lordUser.cash;
        GameStatistics.instance.CashConsume("상점", pkt.shop_code, spendingCash);

        // The daily limit matched by daily_type and its hex daily_code is updated in place, or
        // added if not yet known; a null daily_limit_count changes nothing.
        DailyCountInfo dailyCountInfo = recvPkt.daily_limit_count;
        if (dailyCountInfo != null) {
            LimitCountInfo limitCountInfo = LimitCountManager.instance.GetLimitCountInfo(dailyCountInfo.daily_type, DataFunc.ConvertHexU64(dailyCountInfo.daily_code));
            if (limitCountInfo == null) {
                LimitCountManager.instance.AddLimitCount(dailyCountInfo);
            } else {
                limitCountInfo.UpdateLimitCount(dailyCountInfo);
            }
        }

        // The shop code is recorded as a first purchase only once; later buys find it already
        // present.
        int shopCode = DataFunc.ConvertHexU32(pkt.shop_code);
        if (ShopManager.instance.IsHaveFirstPurchase(shopCode) == false) {
            ShopManager.instance.AddFirstPurchase(shopCode);
        }
        EventGenerator.instance.UpdatePVPNetwork(PVPNetworkEventType.ChargePVPStaminaSucceeded, ErrorCodes.SUCCESS);
        GameStatistics.instance.PVPStaminaCharging("즉시 충전");
    }

    /// <summary>
    /// Fills the local stamina to its maximum and raises the stamina-updated event, without a
    /// server round trip.
    /// </summary>
    void ProcessChargePVPStamina() {
        PVPManager.instance.myPVPStaminaInfo.ChargeToMax();
        EventGenerator.instance.UpdatePVPNetwork(PVPNetworkEventType.UpdatePVPStaminaSucceeded, ErrorCodes.SUCCESS);
    }

    /// <summary>
    /// Loads PvP battle history; the list is cleared first only in the MainLobby scene, so in other
    /// scenes the new entries are added to the existing ones.
    /// </summary>
    void OnGetPVPBattleHistory(string postString, string responseString) {
        PacketLockManager.instance.waitingServerTime = 3f;

        Packet_GET_MATCHING_HISTORY_PVP pkt =
            UtilFunc.JsonDeserialize<Packet_GET_MATCHING_HISTORY_PVP>(postString);
        Result_GET_MATCHING_HISTORY_PVP recvPkt =
            ParseRecievePacket<Result_GET_MATCHING_HISTORY_PVP>(pkt, responseString);

        if (recvPkt.ERROR != ErrorCodes.SUCCESS) {
            EventGenerator.instance.UpdatePVPNetwork(
                PVPNetworkEventType.GetBattleHistoryFailed, recvPkt.ERROR);
            return;
        }

        if (GameApp.instance.gameSceneType == GameSceneType.MainLobby) {
            PVPBattleHistoryManager.instance.Clear();
        }

        foreach (HistoryInfo historyInfo in recvPkt.history_list) {
            PVPBattleHistoryManager.instance.AddBattleHistoryInfo(new PVPBattleHistoryInfo(historyInfo));
        }

        // Sorting runs before categorizing, which groups entries using the current season from
        // myRankInfo.
        PVPBattleHistoryManager.instance.Sort();
        PVPBattleHistoryManager.instance.CategorizeDataByType(PVPManager.instance.myRankInfo.season);
        EventGenerator.instance.UpdatePVPNetwork(
            PVPNetworkEventType.GetBattleHistorySucceeded, ErrorCodes.SUCCESS);
    }

    /// <summary>
    /// Claims the season reward; the has-reward flag is cleared on both failure and success, so the
    /// reward is not offered again after a failed claim.
    /// </summary>
    void OnReqMyPVPReward(string postString, string responseString) {
        Packet_REQ_MY_REWARD_PVP pkt =
            UtilFunc.JsonDeserialize<Packet_REQ_MY_REWARD_PVP>(postString);
        Result_REQ_MY_REWARD_PVP recvPkt =
            ParseRecievePacket<Result_REQ_MY_REWARD_PVP>(pkt, responseString);

        if (recvPkt.ERROR != ErrorCodes.SUCCESS) {
            PVPManager.instance.myRankInfo.UpdateHasSeasonReward(false);
            EventGenerator.instance.UpdatePVPNetwork(
                PVPNetworkEventType.GetMyRewardFailed, recvPkt.ERROR);
            return;
        }

        PVPManager.instance.myRankInfo.UpdateHasSeasonReward(false);
        // The flag is cleared before TakeAndApplyReward, and the success event is raised after the
        // reward is applied and before achievements are processed.
        PVPManager.instance.TakeAndApplyReward(recvPkt);
        EventGenerator.instance.UpdatePVPNetwork(
            PVPNetworkEventType.GetMyRewardSucceeded, ErrorCodes.SUCCESS);

        //Achievement
        {
            // Same achievement handling as OnClearTutorial: permanent achievements are queued,
            // event and process lists are updated when present, and Notify runs at most once.
            bool hasAcvSubjected = false;
            if (recvPkt.permanent_achieve_arr != null) {
                foreach (PermanentAchieve achieve in recvPkt.permanent_achieve_arr) {
                    if (achieve.permanent_achieve) {
                        SystemNotificationManager.instance.Enqueue(
                            AchievementManager.instance.SetAchievementToSubjected(
                                DataFunc.ConvertHexU32(achieve.acv_permanent_code)));
                        hasAcvSubjected = true;
                    }
                }
            }

            if (recvPkt.activate_event_achieve != null)
                AchievementEventManager.instance.UpdateAchievementEventList(
                    recvPkt.activate_event_achieve, true, false);
            if (recvPkt.activate_process_achieve != null)
                AchievementEventManager.instance.UpdateAchievementEventList(
                    recvPkt.activate_process_achieve, false, false);
            if (recvPkt.reward_info != null)
                AchievementEventManager.instance.UpdateAchievementEventRewardInfo(
                    recvPkt.reward_info);

            if (hasAcvSubjected == true) {
                SystemNotificationManager.instance.Notify();
            }
        }

    }
}
