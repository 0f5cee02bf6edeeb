using UnityEngine;
using System;
using System.Text;
using System.Security.Cryptography.X509Certificates;
using System.Collections.Generic;
using System.IO;
using System.Security.Cryptography;

/// <summary>
/// Network 통신 Manager
/// </summary>
public partial class NetworkManager : MonoBehaviour
{
    //############################
    #region<result>
    //############################
    #region<_Server Info>
    //------------------------------------------------------------
    private void OnGetServerInfo(string postString, string responseString)
    {
        Packet_GET_SERVER_INFO packet = null;
        // postString is the JSON of the request that was sent. It is deserialized back into the
        // request packet so that ParseRecievePacket can pair it with responseString; every handler
        // below opens with the same pattern.
        packet = UtilFunc.JsonDeserialize<Packet_GET_SERVER_INFO>(postString);
        Result_GET_SERVER_INFO result = ParseRecievePacket<Result_GET_SERVER_INFO>(packet, responseString);
        // Any non-zero error shows the server message with ResendGetServerInfo as its callback and
        // skips all time, endpoint and version handling below.
        if (result.ERROR != ErrorCodes.ERROR_NONE)
        {
            AlarmManager.instance.AlarmServerMessage(result.CMD, result, ResendGetServerInfo);
            return;
        }

        // 서버 시간
        if (result.time_z > 0)
        {
            // The server timestamp and the local Unix time at which it arrived are stored together
            // as a pair. A time_z of zero or less leaves both previous values untouched.
            UtilFunc.lastServerTime = (uint)result.time_z;
            UtilFunc.lastGetServerTime = UtilFunc.ToUnixTimeStamp(System.DateTime.Now);
        }

        GameConfig.instance.isRenradorManse = result.RenradorManse;

        List<ServerInfo> exceptionServerInfoList = new List<ServerInfo>();
        List<ServerInfo> shopServerInfoList = new List<ServerInfo>();
        List<ServerInfo> chatServerInfoList = new List<ServerInfo>();
        string inspectGameServer = string.Empty;
        string inspectChatServer = string.Empty;
        string inspectShopServer = string.Empty;
        ServerInfo info;
        // Sorts the endpoints by exact server_type string. Exception, shop and chat entries are
        // collected as candidates. Each inspect type keeps only its last matching entry, formatted
        // as "ip:port", and any other type is ignored.
        for (int i = 0; i < result.server_info.Count; ++i)
        {
            info = result.server_info[i];
            if (info.server_type.CompareTo("exception") == 0)
                exceptionServerInfoList.Add(info);
            else if (info.server_type.CompareTo("shop") == 0)
                shopServerInfoList.Add(info);
            else if (info.server_type.CompareTo("chat") == 0)
                chatServerInfoList.Add(info);
            else if (info.server_type.CompareTo("inspect_game") == 0)
                inspectGameServer = string.Format("{0}:{1}", info.server_ip, info.server_port);
            else if (info.server_type.CompareTo("inspect_chat") == 0)
                inspectChatServer = string.Format("{0}:{1}", info.server_ip, info.server_port);
            else if (info.server_type.CompareTo("inspect_shop") == 0)
                inspectShopServer = string.Format("{0}:{1}", info.server_ip, info.server_port);
        }

        // 예외
        if (exceptionServerInfoList.Count > 0)
        {
            // One candidate is picked through UtilFunc.RandomRange with the bounds 0 and Count -
            // 1; with three entries the bounds are 0 and 2. An empty list leaves
            // urlExceptionServer at whatever value it already had.
            int random = UtilFunc.RandomRange(0, (exceptionServerInfoList.Count - 1));
            ServerInfo fountInfo = exceptionServerInfoList[random];
            NetworkDefine.urlExceptionServer = string.Format("{0}:{1}", fountInfo.server_ip, fountInfo.server_port);
        }

        // 상점
        if (shopServerInfoList.Count > 0)
        {
            // Uses the same random pick as the exception list. When there are no shop entries, the
            // shop URL falls back to the current game server URL, so shop requests are sent to the
            // game server.
            int random = UtilFunc.RandomRange(0, (shopServerInfoList.Count - 1));
            ServerInfo fountInfo = shopServerInfoList[random];
            NetworkDefine.urlShopServer = string.Format("{0}:{1}", fountInfo.server_ip, fountInfo.server_port);
        }
        else
            NetworkDefine.urlShopServer = NetworkDefine.urlGameServer;

        // 채팅
        if (chatServerInfoList.Count > 0)
        {
            // Unlike the shop URL, an empty chat list leaves urlChatServer unchanged instead of
            // pointing it at the game server.
            int random = UtilFunc.RandomRange(0, (chatServerInfoList.Count - 1));
            ServerInfo fountInfo = chatServerInfoList[random];
            NetworkDefine.urlChatServer = string.Format("{0}:{1}", fountInfo.server_ip, fountInfo.server_port);
        }

        if (result.version_info != null)
        {
            // Version entries are checked in order. The loop can end the method early through an
            // inspection match, a mandatory update or a recommended update; otherwise control
            // falls through to the default pass at the end of the method.
            for (int i = 0; i < result.version_info.Count; ++i) 
            {
                // Entries for any store other than Google Play are skipped before any comparison
                // is made.
                VersionInfo versionInfo = result.version_info[i];
                
                // 구글 플레이만 체크
                if (versionInfo.storetype != (byte)StoreType.GooglePlay)
                    continue;
                
                // 검수 버전일경우 강제 업데이트 체크 스킵
                string[] inspectVer = versionInfo.inspect_verion.Split('.');
                // Only the first two dot-separated parts are compared for the inspection check,
                // and they are compared as strings. An inspect_verion of "2.7.0" matches a client
                // "2.7.4" but not a client "2.8.0". Both strings need at least two parts or the
                // indexing throws.
                string[] currentVer = NetworkDefine.ClientVersion.Split('.');
                if (inspectVer[0].CompareTo(currentVer[0]) == 0 &&
                    inspectVer[1].CompareTo(currentVer[1]) == 0 )
                {
                    // An inspection build returns after PostOnGetServerInfo, so later version
                    // entries are never examined.
                    GameConfig.instance.isInspectServer = true;
                    
                    // Inspection endpoints replace the normal ones only when an inspect_game entry
                    // arrived. Chat is swapped only if its own inspect entry exists, and shop uses
                    // its inspect entry or else the inspection game URL.
                    if (!string.IsNullOrEmpty(inspectGameServer))
                    {
                        NetworkDefine.urlGameServer = inspectGameServer;
                        
                        if (!string.IsNullOrEmpty(inspectChatServer))
                            NetworkDefine.urlChatServer = inspectChatServer;
                        
                        if (string.IsNullOrEmpty(inspectShopServer))
                            NetworkDefine.urlShopServer = NetworkDefine.urlGameServer;
                        else
                            NetworkDefine.urlShopServer = inspectShopServer;
                    }
                    
                    gameUpdateStatus = GameUpdateStatus.UpdateSkipped;
                    PostOnGetServerInfo();
                    return;
                }
                
                // 이용자 제한 설정시 강제 업데이트 체크 스킵
                if (result.s_state == ServerState.AllowUser) 
                    continue;
                
                // [ver: x.y.z] 당시 설치되었던 버전의 클라이언트 버전 정보
                // 버전이 달라서 강제 업데이트를 해야하는 것과 권장 업데이트 표시
                string[] bundle = versionInfo.version.Split('.');
                
                // isNeededToRecommendUpdate starts false and is set only in the build-number step,
                // which runs only after both mandatory checks have passed.
                bool isNeededToMandatoryUpdate = false;
                bool isNeededToRecommendUpdate = false;
                int parsedServerVersion = 0;
                int parsedClientVersion = 0;
                
                // 주 버전 비교
                parsedServerVersion = int.Parse(bundle[0]);
                // The major parts must be equal. Any difference, including a client that is newer
                // than the server entry, forces a mandatory update: client "3.0.0" against server
                // "2.9.9" gives 3 != 2, so the update is mandatory. int.Parse throws on a part
                // that is not numeric.
                parsedClientVersion = int.Parse(currentVer[0]);
                if (parsedClientVersion != parsedServerVersion)
                    isNeededToMandatoryUpdate = true;
                    
                // 구 버전이면 강제 업데이트 필요
                if (isNeededToMandatoryUpdate == false)
                {
                    // With equal majors, a client minor below the server minor is mandatory:
                    // client "2.5.1" against server "2.6.0" gives 5 < 6. A client minor above the
                    // server minor passes this check.
                    parsedServerVersion = int.Parse(bundle[1]);
                    parsedClientVersion = int.Parse(currentVer[1]);
                    if (parsedClientVersion < parsedServerVersion)
                        isNeededToMandatoryUpdate = true;
                }
                    
                // 버전 체크, 서버 버전이 높을 경우
                if (isNeededToMandatoryUpdate == false && isNeededToRecommendUpdate == false)
                {
                    // The recommended check needs a third part in both strings. Client "2.6.1"
                    // against server "2.6.3" has equal minors and build 1 < 3, so an optional
                    // update is offered. Client "2.7.0" against "2.6.3" has unequal minors and
                    // passes without a prompt.
                    parsedServerVersion = int.Parse(bundle[1]);
                    parsedClientVersion = int.Parse(currentVer[1]);
                    int parsedServerBuildVersion = int.Parse(bundle[2]);
                    int parsedClientBuildVersion = int.Parse(currentVer[2]);
                    
                    // 동일한 구버전인데 빌드가 오래된 경우
                    if (parsedClientVersion == parsedServerVersion && 
                        parsedClientBuildVersion < parsedServerBuildVersion)
                        isNeededToRecommendUpdate = true;
                }
                
                // Both prompts return without calling PostOnGetServerInfo. The mandatory path sets
                // UpdateNeeded and does not continue startup. The recommended path leaves
                // gameUpdateStatus to its message box callback.
                if (isNeededToMandatoryUpdate)
                {
                    gameUpdateStatus = GameUpdateStatus.UpdateNeeded;
                    ShowMustUpdateNewVersionClient();
                    return;
                }
                else if(isNeededToRecommendUpdate)
                {
                    // Once a recommendation is shown, later version entries are not examined.
                    ShowRecommendUpdateNewVersionClient();
                    return;
                }
            }
        }

        // 기본 패스
        gameUpdateStatus = GameUpdateStatus.UpdateSkipped;
        // Reached when there are no version entries, when none of them is a Google Play entry,
        // when s_state is AllowUser, or when every checked entry needed no update.
        PostOnGetServerInfo();
    }

    //------------------------------------------------------------
    private void ShowMustUpdateNewVersionClient()
    {
        string msg = StringTableDefineManager.GetString(ClientMessageDefine.ERROR_VERSION_CHECK_FAIL);
        // ShowWebviewMustUpdateNewVersionClient is the callback, and it calls this method again
        // after opening the store page, so the mandatory message is raised again each time it is
        // answered.
        AlarmManager.instance.AlarmClientMessage (msg, ShowWebviewMustUpdateNewVersionClient);
    }

    //------------------------------------------------------------
    public void ShowWebviewMustUpdateNewVersionClient(MessageBoxResult result)
    {
        // The store URL is opened whatever button produced result.
        Application.OpenURL(GameDefs.GooglePlayUrl);
        ShowMustUpdateNewVersionClient();
    }
    
    //------------------------------------------------------------
    private void ShowRecommendUpdateNewVersionClient()
    {
        string msg = StringTableDefineManager.GetString(ClientMessageDefine.ERROR_VERSION_CHECK_FAIL);
        MessageBoxData messageBoxData = new MessageBoxData();
        // OK_CANCEL lets the player choose, and the answer is handled in
        // ShowWebviewRecommendUpdateNewVersionClient.
        messageBoxData.SetMessageBoxData(msg, ShowWebviewRecommendUpdateNewVersionClient, 
            MessageBoxShowType.OK_CANCEL);
        MessageBoxManager.instance.RequestOpen(ref messageBoxData);
    }
    
    //------------------------------------------------------------
    public void ShowWebviewRecommendUpdateNewVersionClient(MessageBoxResult result)
    {
        // OK marks the update as needed and opens the store page without continuing startup. Any
        // other answer marks the update as skipped and resumes through PostOnGetServerInfo. The
        // patch GUI is enabled afterwards on both paths.
        if (result.resultType == MessageBoxResultType.OK)
        {
            gameUpdateStatus = GameUpdateStatus.UpdateNeeded;
            Application.OpenURL(GameDefs.GooglePlayUrl);
        }
        else
        {
            gameUpdateStatus = GameUpdateStatus.UpdateSkipped;
            PostOnGetServerInfo();
        }

        EventGenerator.instance.UpdateGUI(GUIEventType.EnablePatchGUI, WindowType.None);
    }

    //------------------------------------------------------------
    private void PostOnGetServerInfo()
    {
        // isChangingServerNode is cleared before the scene check, so only the first call after a
        // node change can lead to TryAutoLogin. Later calls take the else branch.
        if (GameConfig.instance.isChangingServerNode == true)
        {
            GameConfig.instance.isChangingServerNode = false;
            // In the None or Title scene no relogin is attempted, and only the patch GUI is
            // enabled.
            if (GameApp.instance.gameSceneType == GameSceneType.None || GameApp.instance.gameSceneType == GameSceneType.Title)
            {
                EventGenerator.instance.UpdateGUI(GUIEventType.EnablePatchGUI, WindowType.None);
                return;
            }

            // siteID, which OnLogin takes from the posted login packet, is passed through
            // DecryptString before it is handed to TryAutoLogin.
            string decryptedSiteID = NetworkCrypt.instance.DecryptString(instance.siteID, true);
            instance.TryAutoLogin(decryptedSiteID);
        }
        else
            EventGenerator.instance.UpdateGUI(GUIEventType.EnablePatchGUI, WindowType.None);
    }

    #endregion

    #region<_Login>
    //------------------------------------------------------------
    private void OnLogOut(string postString, string responseString)
    {
        Packet_LOGOUT packet = null;
        packet = UtilFunc.JsonDeserialize<Packet_LOGOUT>(postString);
        // Local logout proceeds whatever error the parsed result carries.
        Result_LOGOUT result = ParseRecievePacket<Result_LOGOUT>(packet, responseString);
        // The crypt key is reset to its default only after ProcessLogOut has run.
        GameApp.instance.ProcessLogOut();

        // 기본 얼쇼이 만들기
        NetworkCrypt.instance.SetDefaultKey();
    }

    //------------------------------------------------------------
    private void OnLogin(string postString, string responseString)
    {
        Packet_LOGIN_ANDROID packet = null;
        packet = UtilFunc.JsonDeserialize<Packet_LOGIN_ANDROID>(postString);
        Result_LOGIN result = ParseRecievePacket<Result_LOGIN>(packet, responseString);
        if (result.ERROR != ErrorCodes.ERROR_NONE)
        {
            // Each error leads to a different screen. An unknown account starts the first intro
            // movie, a version failure shows the mandatory update prompt, and an unregistered
            // account is asked whether to roll back the withdrawal.
            switch (result.ERROR)
            {
                case ErrorCodes.ERROR_NOT_FOUND_ACCOUNT:
                {
                    GUIMovieManager.Play(MovieType.IntroFirstPhase);
                    break;
                }
                    
                case ErrorCodes.ERROR_VERSION_CHECK_FAIL:
                {
                    ShowMustUpdateNewVersionClient();
                    break;
                }
                    
                case ErrorCodes.ERROR_UNREGISTER:
                {
                    MessageBoxData data = new MessageBoxData();
                    data.messageText = StringTableManager.GetString(UIText.WithdrawRollback);
                    data.messageBoxButtonType = MessageBoxShowType.OK_CANCEL;
                    // Whatever button closes this box, OnMessageBoxResultCancelWithdraw only
                    // reopens the title window; it sends no cancel request itself.
                    data.OnResultHandler += OnMessageBoxResultCancelWithdraw;
                    MessageBoxManager.instance.RequestOpen(ref data);
                    break;
                }
                    
                // ERROR_XIGN_CODE_FAIL shares the default handling, which reopens the Login and
                // Title windows before the error is reported.
                case ErrorCodes.ERROR_XIGN_CODE_FAIL:
                default:
                {
                    GUIManager.instance.OpenWindow(WindowType.Login);
                    GUIManager.instance.OpenWindow(WindowType.Title);
                        
                    if (result.ERROR == ErrorCodes.ERROR_RESTRICTION)
                    {
                        int formatIndex = 0;
                        // For a restriction, msg may hold an index into the exception format
                        // strings: msg "3" reads the string at EtcFormatForException + 3. A msg
                        // that is not numeric is shown as it is.
                        if (int.TryParse(result.msg, out formatIndex))
                        {
                            string restrictionMessage = StringTableDefineManager.GetStringAtValue(
                                (int)StringTableOffset.EtcFormatForException + formatIndex);
                            AlarmManager.instance.AlarmServerMessage(result.CMD, result.ERROR, 
                                restrictionMessage);
                        }
                        else
                            AlarmManager.instance.AlarmServerMessage(result.CMD, result.ERROR, result.msg);
                    }
                    else
                    {
                        // Errors other than a restriction show the server message and then reopen
                        // the title window through TitleGUI_CN.
                        AlarmManager.instance.AlarmServerMessage(result.CMD, result, null, false);
                            
                        TitleGUI_CN titleGUI = GUIManager.instance.GetWindow<TitleGUI_CN>(WindowType.Title);
                        titleGUI.ReopenWindow();
                    }
                        
                    break;
                }
            }

            return;
        }

        // siteID comes from the posted request, not from the response. The crypt key and the auth
        // data are set right after it, before any of the follow-up requests in this method are
        // sent.
        siteID = packet.site_user_id;

        // 로그인코드로 ixdetix 생성
        NetworkCrypt.instance.MakeKey(packet.login_code, result.server_code);

        //--------------------------------

        // 인증정보 저장
        instance.SetAuth(result.lord_idx, result.access_code);

        LordUser lordUser = LordUserManager.instance.lordUser;
        LordData lordData = LordUserManager.instance.lordData;
        // lordID is assigned before SendPayStart below, which passes it.
        lordData.lordID = result.lord_idx;

        //--------------------------------

        // 가입일 및 닉네임 설정
        lordUser.accountRegisterTime = result.reg_date;
        // A pay_start of exactly 1 sends SendPayStart, whose response OnPayStart applies as a shop
        // purchase.
        lordUser.nickName = result.nick_name;

        // 월정액 날짜 확인
        if ((int)result.pay_start == 1)
            SendPayStart(lordData.lordID);

        // 패치로그 출력 레벨 체크
        if (GameConfig.instance.serverNode == ServerNode.EquipmentDataUpdateStore)
        {
            // The patch-log flag is true only on the EquipmentDataUpdateStore node and only for
            // two fixed nicknames; every other case clears it.
            if (lordUser.nickName == "PatchLogTester1" || lordUser.nickName == "PatchLogTester2")
                GameConfig.instance.isPatchLogUser = true;
            else
                GameConfig.instance.isPatchLogUser = false;
        }
        else
            GameConfig.instance.isPatchLogUser = false;

        lordUser.userPermission = result.user_permission;
        // Each delivery entry needs a monthly_start_date that DateTime.TryParse accepts. Entries
        // with an empty or unparseable date are only traced and skipped. shop_code is converted
        // with ConvertHexU32 to look up the monthly delivery type.
        foreach (var cooCooGift in result.delivery_list)
        {
            if (string.IsNullOrEmpty(cooCooGift.monthly_start_date) == false)
            {
                DateTime tempResult;
                
                if (DateTime.TryParse(cooCooGift.monthly_start_date, out tempResult))
                {
                    MonthlyDeliveryType monthlyType = ShopDataManager.
                        GetShopDataForMonthlyDelivery(DataFunc.ConvertHexU32(cooCooGift.shop_code));
                    
                    lordUser.SetCoocooGiftData(monthlyType, cooCooGift.remain_count, tempResult, 
                        cooCooGift.rev_mail);
                }
                else 
                    UtilFunc.Trace("CooCooGift date is error !! {0}", cooCooGift.monthly_start_date);
            }
            else
                UtilFunc.Trace("CooCooGift date is null !! {0}", cooCooGift.shop_code);
        }
        
        // A count of -1 stored here is later replaced in OnGetMyInfo by the value saved under
        // attendanceInfo, if one exists.
        lordUser.attendanceCheckCount = result.attend_count;
        lordUser.SetShortAttendance(result.attend_short_list);
        lordUser.reservedAttendanceCheckCount = result.attend_accum_count;

        //--------------------------------

        // 일일 업적
        if (result.daily_achieve_arr != null)
        {
            // Only entries whose flag is set are passed to SetAchievementToSubjected, and what it
            // returns is queued as a system notification. The permanent loop below follows the
            // same rule.
            foreach (var dailyAchieve in result.daily_achieve_arr)
            {
                if (dailyAchieve.daily_achieve)
                    SystemNotificationManager.instance.Enqueue(AchievementManager.instance.
                        SetAchievementToSubjected(DataFunc.ConvertHexU32(dailyAchieve.acv_daily_code)));
            }
        }
        if (result.is_daily_reset)
            AchievementManager.instance.isDailyAchieveReset = true;

        // 평생 업적
        if (result.permanent_achieve_arr != null)
        {
            foreach (var permanentAchieve in result.permanent_achieve_arr)
            {
                if (permanentAchieve.permanent_achieve)
                    SystemNotificationManager.instance.Enqueue(AchievementManager.instance.
                        SetAchievementToSubjected(DataFunc.ConvertHexU32(permanentAchieve.acv_permanent_code)));
            }
        }

        // 마지막 플레이 시간
        lordUser.lastPlayTime = result.last_play_date;
        
        // 이벤트 업적
        if (result.activate_event_achieve != null)
            AchievementEventManager.instance.UpdateAchievementEventList(result.activate_event_achieve);

        // 진행형 이벤트 업적
        if (result.activate_process_achieve != null)
            AchievementEventManager.instance.UpdateAchievementEventList(result.activate_process_achieve, false);

        // 이벤트 업적 보상 정보 설정
        if (result.reward_info != null)
        {
            // After the reward info is stored, any entry for event 1 whose reward_choice is still
            // -1 gets a choice request sent with the value 28.
            AchievementEventManager.instance.UpdateAchievementEventRewardInfo(result.reward_info);

            for (int i = 0; i < result.reward_info.Count; ++i)
            {
                if (result.reward_info[i].event_id == 1 && result.reward_info[i].reward_choice == -1)
                    instance.SendAttendanceMissionSetChoice(result.reward_info[i].event_id, 28);
            }
        }

        //--------------------------------

        instance.SendLatency("Login", 
            (int)(GameStatistics.instance.loginLatency * 1000f));

        // 타임존 업데이트
        int timeZone = UtilFunc.GetUtcOffset();

        // By this point the login latency has been sent, multiplied by 1000 and truncated to an
        // int, so 0.2345 becomes 234.
        JPVoiceTableManager.PlayLogoVoice(JPVoiceTableManager.LogoVoiceType.Title);
        
        // When the server's zone_offset equals the local UTC offset, GetMyInfo is requested
        // directly. Otherwise the time zone is changed first, and OnChangeTimeZone or its failure
        // callback requests GetMyInfo afterwards.
        if (result.zone_offset == timeZone)
            SendGetMyInfo();
        else
            SendChangeTimeZone(UtilFunc.GetUtcOffset());
    }

    //------------------------------------------------------------
    private void OnPayStart(string postString, string responseString)
    {
        // The pay-start response reuses the cash purchase packet types.
        var packet = UtilFunc.JsonDeserialize<Packet_GET_BUY_CASH_AND_CN>(postString);
        var result = ParseRecievePacket<Result_GET_BUY_CASH_AND_CN>(packet, responseString);
        if (result.ERROR != ErrorCodes.ERROR_NONE)
        {
            AlarmManager.instance.AlarmServerMessage(result.CMD, result);
            return;
        }
        
        // A success is applied like a shop purchase, and the store purchase for the same shop_code
        // is consumed afterwards.
        OnUpdateShopBuy(result.shop_code, result, false, true);
        InAppPurchaseManager.instance.Consume(result.shop_code, true);
    }

    //------------------------------------------------------------
    private void OnMessageBoxResultCancelWithdraw(MessageBoxResult result)
    {
        TitleGUI_CN titleGUI = GUIManager.instance.GetWindow<TitleGUI_CN>(WindowType.Title);
        titleGUI.ReopenWindow();
    }

    //------------------------------------------------------------
    private void OnResultChangeTimeZone(MessageBoxResult result)
    {
        // Any answer other than OK skips the change and loads profile data with the current
        // setting. OK sends SendChangeTimeZone again with the local offset.
        if (result.resultType != MessageBoxResultType.OK)
        {
            SendGetMyInfo();
            return;
        }

        SendChangeTimeZone(UtilFunc.GetUtcOffset());
    }

    //------------------------------------------------------------
    private void OnChangeTimeZone(string postString, string responseString)
    {
        Packet_CHANGE_COUNTRY packet = null;
        packet = UtilFunc.JsonDeserialize<Packet_CHANGE_COUNTRY>(postString);
        Result_CHANGE_COUNTRY result = ParseRecievePacket<Result_CHANGE_COUNTRY>(packet, responseString);
        if (result.ERROR != ErrorCodes.ERROR_NONE)
        {
            // A failed change still reaches SendGetMyInfo through OnFailResultChangeTimeZone, so
            // login continues on both paths.
            AlarmManager.instance.AlarmServerMessage(result.CMD, result, OnFailResultChangeTimeZone);
            return;
        }

        // After a successful change the server offset is reset to 0 before profile data is
        // fetched.
        UtilFunc.serverTimeOffset = 0;
        SendGetMyInfo();
    }

    //------------------------------------------------------------
    private void OnFailResultChangeTimeZone(MessageBoxResult result)
    {
        SendGetMyInfo();
    }

    #endregion

    #region<_Account>
    //------------------------------------------------------------
    private void OnCreateAccount(string postString, string responseString)
    {
        Packet_CREATE_ACCOUNT packet = null;
        packet = UtilFunc.JsonDeserialize<Packet_CREATE_ACCOUNT>(postString);
        Result_CREATE_ACCOUNT result = ParseRecievePacket<Result_CREATE_ACCOUNT>(packet, responseString);
        if (result.ERROR != ErrorCodes.ERROR_NONE)
        {
            // Every failure reopens the MakeNickname window first and then shows a message.
            GUIManager.instance.OpenWindow(WindowType.MakeNickname);

            switch (result.ERROR)
            {
                // A reserve error is reported with the same nickname-exists text as a duplicate
                // nickname.
                case ErrorCodes.ERROR_RESERVE_ERROR:
                case ErrorCodes.ERROR_ALREADY_HAS_NICK:
                {
                    // 지정한 '닉네임'이 이미 사용되고 있습니다. 다른 이름으로 생성해주세요
                    string body  = StringTableManager.GetString (ErrorCodes.ERROR_NPA_NICKNAME_EXIST_ALREADY); 
                    AlarmManager.instance.AlarmClientMessage (body, null, false);
                    break;
                }
                    
                default:
                {
                    AlarmManager.instance.AlarmServerMessage(result.CMD, result, null, false);
                    break;
                }
            }

            return;
        }


        // packet.nick_name, the value that was sent, goes to UpdatePlayerLevel, while the
        // analytics account below uses result.nick_name.
        instance.UpdatePlayerLevel("createRole", "1", result.lord_idx.ToString(), packet.nick_name);

        // Analytics
        if (GameConfig.instance.isInspectServer == false)
        {
            // Analytics are skipped on an inspection server, as flagged by OnGetServerInfo.
            TDGAAccount account = TDGAAccount.SetAccount(result.lord_idx.ToString());
            account.SetAccountType(AccountType.REGISTERED);
            account.SetLevel(1);
            account.SetAccountName(result.nick_name);
        }

        MATManager.instance.MeasureEvent(MATManager.MATMeasureType.Registration, npaUserId );

        // 퍼널(닉네임생성)
        GameStatistics.instance.SendFunnel("08_Create_Nickname");

        // 인트로 영상 이어서 시작
        GUIMovieManager.instance.Clear();
        // The movie queue is cleared before the second intro phase plays, and both account
        // creation windows are closed after it starts.
        GUIMovieManager.Play(MovieType.IntroSecondPhase);

        GUIManager.instance.CloseWindow(WindowType.CreateAccount);
        GUIManager.instance.CloseWindow(WindowType.MakeNickname);
    }

    //------------------------------------------------------------
    private void OnBangding(string postString, string responseString)
    {
        CHECK_Teldevia_Bind success = null;
        success = UtilFunc.JsonDeserialize<CHECK_Teldevia_Bind>(postString);
        // The bind response follows the same success steps as OnCreateAccount, but without
        // UpdatePlayerLevel and without the account analytics.
        Result_BANGDING result = ParseRecievePacket<Result_BANGDING>(success, responseString);
        
        if (result.ERROR != ErrorCodes.ERROR_NONE)
        {
            AlarmManager.instance.AlarmServerMessage(result.CMD, result, null, false);
            return;
        }


        MATManager.instance.MeasureEvent(MATManager.MATMeasureType.Registration, npaUserId );

        // 퍼널(닉네임생성)
        GameStatistics.instance.SendFunnel("08_Create_Nickname");

        // 인트로 영상 이어서 시작
        GUIMovieManager.instance.Clear();
        GUIMovieManager.Play(MovieType.IntroSecondPhase);

        GUIManager.instance.CloseWindow(WindowType.CreateAccount);
        GUIManager.instance.CloseWindow(WindowType.MakeNickname);
    }

    //------------------------------------------------------------
    private void OnUnregister(string postString, string responseString)
    {
        Packet_UNREGISTER packet = null;
        packet = UtilFunc.JsonDeserialize<Packet_UNREGISTER>(postString);
        Result_UNREGISTER result = ParseRecievePacket<Result_UNREGISTER>(packet, responseString);
        
        if (result.ERROR != ErrorCodes.ERROR_NONE)
        {
            AlarmManager.instance.AlarmServerMessage(result.CMD, result, null, false);
            return;
        }

        string body  = StringTableManager.GetString (UIText.WithdrawFinish); 
        // Withdrawal finishes only through OnMessageBoxResultFinishWithdraw, and that callback
        // logs out only on OK.
        AlarmManager.instance.AlarmClientMessage (body, OnMessageBoxResultFinishWithdraw, false);
    }

    //------------------------------------------------------------
    private void OnMessageBoxResultFinishWithdraw(MessageBoxResult result)
    {
        if (result.resultType != MessageBoxResultType.OK)
            return;

        // The logout type is set before ProcessLogOut runs.
        GameConfig.instance.logOutType = LogOutType.UserLogOut;
        GameApp.instance.ProcessLogOut();
    }   

    //------------------------------------------------------------
    private void OnUnregisterCancel(string postString, string responseString)
    {
        Packet_UNREGISTER_CANCEL packet = null;
        packet = UtilFunc.JsonDeserialize<Packet_UNREGISTER_CANCEL>(postString);
        Result_UNREGISTER_CANCEL result = ParseRecievePacket<Result_UNREGISTER_CANCEL>(packet, responseString);
        
        if (result.ERROR != ErrorCodes.ERROR_NONE)
        {
            AlarmManager.instance.AlarmServerMessage(result.CMD, result, null, false);
            return;
        }

        LoginGUI loginGui = GUIManager.instance.GetWindow(WindowType.Login) as LoginGUI;
        // After the withdrawal is cancelled, auto-login is tried again with the ID currently typed
        // into the Login window's uiID field.
        instance.TryAutoLogin(loginGui.uiID.text);
    }

    #endregion

    #region<_Character>
    //------------------------------------------------------------
    private void OnGetMyInfo(string postString, string responseString)
    {
        // The global packet lock is lifted while this handler runs and is set again at its end. An
        // error return leaves it false.
        PacketLockManager.instance.isAllPacketLock = false;

        Packet_GET_MY_INFO packet = null;
        packet = UtilFunc.JsonDeserialize<Packet_GET_MY_INFO>(postString);
        Result_GET_MY_INFO result = ParseRecievePacket<Result_GET_MY_INFO>(packet, responseString);
        if (result.ERROR != ErrorCodes.ERROR_NONE)
        {
            AlarmManager.instance.AlarmServerMessage(result.CMD, result);
            return;
        }
        // Saved-file formats are checked before the attendance files below are read. loginNum in
        // PlayerPrefs then counts successful GetMyInfo responses, starting from 0.
        GameSnapShotSystem.EnsureNewFileFormat();
        PackageShopManager.EnsureNewFileFormat();
        DimensionBreakManager.EnsureNewFileFormat();

        // 로그인 횟수 누적 
        PlayerPrefs.SetInt("loginNum", PlayerPrefs.GetInt("loginNum", 0) + 1);

        LordUser lordUser = LordUserManager.instance.lordUser;
        LordData lordData = LordUserManager.instance.lordData;

        // 한마디
        lordUser.myWord = result.line;

        // 다음 튜토리얼을 위해 내 군주력 한번 계산한다
        lordData.lordMasteryPower.Create();

        // my_info is applied with false as the second argument. The analytics account below reads
        // its level and nickname from the same my_info.
        LordUserManager.instance.UpdateServerData(result.my_info, false);
        
        ExpeditionManager.instance.mercenaryID = result.hired_soldier_idx;
        // Analytics
        if (GameConfig.instance.isInspectServer == false)
        {
            TDGAAccount account = TDGAAccount.SetAccount(result.my_info.lord_idx.ToString());
            account.SetAccountType(AccountType.REGISTERED);
            account.SetLevel(result.my_info.lord_level);
            account.SetAccountName(result.my_info.nick_name);
        }

        // savedEquipmentDatas is cleared and then replaced by the server deck when one is sent.
        // UpdateMercenary therefore sees either this response's deck or an empty list.
        ExpeditionManager.instance.savedEquipmentDatas.Clear();
        if (result.hired_soldier_deck != null)
        {
            ExpeditionManager.instance.savedEquipmentDatas = result.hired_soldier_deck;
        }
        ExpeditionManager.instance.UpdateMercenary();
        if (result.guild_hired_soldier_info != null) // 길드 소환수
        {
            // Guild raid mercenary info is updated only when the response carries it; otherwise
            // the previous value stays.
            GuildRaidManager.instance.SetGuildRaidMercenaryInfo(result.guild_hired_soldier_info);
        }

        ShopManager.instance.monthTier = result.total_tier_info.month_tier;
        ShopManager.instance.totalTier = result.total_tier_info.total_tier;
        // 이벤트 코인
        if (result.event_coin != null)
            lordUser.SetEventCoin(result.event_coin.ecoin_code, result.event_coin.ecoin_count);

        GUIManager.instance.menuNotifyManager.Create();

        // 유전
        GeneDataManager.instance.Create();

        if (result.gene_list != null)
        {
            foreach (var geneInfo in result.gene_list)
                GeneDataManager.instance.UpdateGene(geneInfo);
        }

        //--------------------------------
        
        // 기간제한 상품구매 개수
        if (result.daily_count != null)
        {
            // Limit counts and first-purchase records are added from the response only when their
            // lists are present.
            foreach (var dailyCount in result.daily_count)
                LimitCountManager.instance.AddLimitCount(dailyCount);
        }

        // 최초 구매 기록
        if (result.shop_buy_count_list != null)
        {
            foreach (var shopBuyCount in result.shop_buy_count_list)
                ShopManager.instance.AddFirstPurchase(shopBuyCount.shop_code);
        }
    
        //--------------------------------

        string attendanceFileName; 

        // 휴면계정 릴레이 출석 일수 저장
        attendanceFileName = UtilFunc.SFWSaveFilePath (SFWSaveDataType.SFWUserData, "shorttermdormantattendanceinfo") ;
        // Each of the three attendance counts uses the same rule. -1 is treated as unset, so the
        // count is read with ES2.Load from its file when ES2.Exists reports the file, and stays -1
        // otherwise. Any value other than -1 is then passed to ES2.Save. For example, if the
        // server sends -1 and the file holds 5, the count becomes 5 and 5 is saved again.
        if(lordUser.shortTermTargetAttendanceCheckCount == -1)
            lordUser.shortTermTargetAttendanceCheckCount = ES2.Exists(attendanceFileName) ?
                ES2.Load<int>(attendanceFileName) : -1;

        if(lordUser.shortTermTargetAttendanceCheckCount != -1)
            ES2.Save<int>(lordUser.shortTermTargetAttendanceCheckCount, attendanceFileName);

        // 계정 릴레이 출석 일수 저장
        attendanceFileName = UtilFunc.SFWSaveFilePath (SFWSaveDataType.SFWUserData, "shorttermattendanceinfo");
        if(lordUser.shortTermAttendanceCheckCount == -1)
            lordUser.shortTermAttendanceCheckCount = ES2.Exists(attendanceFileName) ?
                ES2.Load<int>(attendanceFileName) : -1;

        if (lordUser.shortTermAttendanceCheckCount != -1)
            ES2.Save<int>(lordUser.shortTermAttendanceCheckCount, attendanceFileName);

        // 올 출석 일수 저장
        attendanceFileName = UtilFunc.SFWSaveFilePath (SFWSaveDataType.SFWUserData, "attendanceInfo");
        if (lordUser.attendanceCheckCount == -1)
            lordUser.attendanceCheckCount = ES2.Exists(attendanceFileName) ? 
                ES2.Load<int>(attendanceFileName) : -1;

        if (lordUser.attendanceCheckCount != -1)
            ES2.Save<int>(lordUser.attendanceCheckCount, attendanceFileName);

        //--------------------------------

        GameScheduler.instance.leftTimeToUpdateDailyData = result.left_seconds;
        // left_seconds feeds both scheduler timers.
        GameScheduler.instance.leftTimeToMidnightInULT = result.left_seconds;
        EventManager.instance.midnightOffsetMinute = result.midnight_add_minutes;
        
        // DateTime.MinValue marks a missing local_time. In that case the login time, the server
        // time pair and startSecond all keep their previous values.
        if (result.local_time != DateTime.MinValue)
        {
            UtilFunc.userLoginLocalTime = result.local_time;

            // 서버 시간 갱신을 돕기위한 세팅
            UtilFunc.lastServerTime = UtilFunc.ToUnixTimeStamp(result.local_time);
            // As in OnGetServerInfo, the server timestamp is stored together with the local time
            // at which it arrived.
            UtilFunc.lastGetServerTime = UtilFunc.ToUnixTimeStamp(DateTime.Now);

            // 서버시간이 변경된 경우 타이머를 보정한다.
            GameScheduler.instance.SetLeftTimeToUTCMidnight(UtilFunc.userLoginUniversalTime);

            // 흐른 시간 계산 (소환술서 연금 등에서 사용)
            var utcNow = UtilFunc.GetUtcNow();
            // A TimeSpan built from the UTC ticks gives the seconds elapsed since DateTime's zero
            // tick, so startSecond is an absolute count rather than a time of day.
            TimeSpan tickCurTime = new TimeSpan(utcNow.Ticks);
            GameRule.startSecond = tickCurTime.TotalSeconds;
        }

        // 연금 세트 정보 갱신
        foreach (var alchemySetEquipmentsCount in result.alchemy)
        {
            // Current and maximum alchemy set counts are stored per grade.
            lordUser.SetAlcemySetCount(alchemySetEquipmentsCount.grade, alchemySetEquipmentsCount.current_count);

            lordUser.SetMaxAlcemySetCount(alchemySetEquipmentsCount.grade, alchemySetEquipmentsCount.max_count);
        }

        // 레벨업 패키지 보상 정보 갱신
        if (result.levelup_bonus != null)
            foreach (int shopCode in result.levelup_bonus)
                lordUser.SetLevelupPackageRewardReceived(shopCode);

        // PVP 스태미나 정보
        if (result.pvp_stamina_update_info != null)
        {
            PVPStaminaInfo.Data pvpStaminaInfo = new PVPStaminaInfo.Data ();
            pvpStaminaInfo.curValue = result.pvp_stamina_update_info.left_stamina;
            pvpStaminaInfo.maxValue = result.pvp_stamina_update_info.max_stamina;
            PVPManager.instance.myPVPStaminaInfo.SetData (pvpStaminaInfo);
        }
        
        // 차원 정보
        if (result.penetration_reset_info != null)
        {
            // Only potion_count and left_seconds are copied into a new Result_UPDATE_RESET_COUNT
            // so that SetMyDimensionStaminaInfo can take it.
            Result_UPDATE_RESET_COUNT resetInfo = new Result_UPDATE_RESET_COUNT();
            resetInfo.potion_count = result.penetration_reset_info.potion_count;
            resetInfo.left_seconds = result.penetration_reset_info.left_seconds;
            DimensionBreakManager.instance.SetMyDimensionStaminaInfo(resetInfo);
        }

        // The lobby requests are sent while the packet lock is still false.
        RequestLobbyPacket();

        TimeSpan tempDayGap = UtilFunc.userLoginUniversalTime - lordUser.accountRegisterTime;

        // TimeSpan.Days counts whole days, so an account registered 7 days and 23 hours earlier
        // still counts as a newbie, while one registered 8 days earlier does not. This method only
        // ever sets the flag to true.
        if (tempDayGap.Days <= 7)
            lordUser.isNewbieUser = true;

        PacketLockManager.instance.isAllPacketLock = true;

        instance.UpdatePlayerLevel("loginRole", lordData.lordLevel.ToString(), lordData.lordID.ToString(), lordUser.nickName);
    }

    //------------------------------------------------------------
    private void OnGetMyMasteryInfo(string postString, string responseString)
    {
        Packet_GET_MY_MASTERY_INFO packet = null;
        packet = UtilFunc.JsonDeserialize<Packet_GET_MY_MASTERY_INFO>(postString);

        Result_GET_MY_MASTERY_INFO result = ParseRecievePacket<Result_GET_MY_MASTERY_INFO>(packet, responseString);
        if (result.ERROR != ErrorCodes.ERROR_NONE)
        {
            AlarmManager.instance.AlarmServerMessage(result.CMD, result);
            // ProcessLogin is called on both the error and the success path.
            networkContentHelper.ProcessLogin();
            return;
        }

        if (result.masteries != null)
        {
            foreach (var item in result.masteries)
            {
                LordUserManager.instance.lordData.lordMasteryPower.UpdateActiveMastery(item);
            }
        }

        // The upgrade controller is created only after every active mastery has been applied.
        LordMasteryUpgradeController.instance.Create();

        networkContentHelper.ProcessLogin();
    }

    //------------------------------------------------------------
    private void OnGetMyCreatureInfo(string postString, string responseString)
    {
        Packet_GET_MY_CREATURE_INFO packet = null;
        packet = UtilFunc.JsonDeserialize<Packet_GET_MY_CREATURE_INFO>(postString);

        Result_GET_MY_CREATURE_INFO result = ParseRecievePacket<Result_GET_MY_CREATURE_INFO>(packet, responseString);
        if (result.ERROR != ErrorCodes.ERROR_NONE)
        {
            AlarmManager.instance.AlarmServerMessage(result.CMD, result);
            networkContentHelper.ProcessLogin();
            return;
        }

        //에러 로그 릴리스 베이스 암호화 할 때 쓰기.
        LogReporter.responseString = UtilFunc.EncryptString(responseString, SecureDataManager.GetCryptKey(), SecureDataManager.GetCryptIV());

        // Before this loop the raw response is encrypted with the SecureDataManager key and IV
        // into LogReporter.responseString. Every creature is then added as owned by LordType.Mine.
        foreach (var creature in result.creatures)
        {
            InventoryCreatureData creatureData = new InventoryCreatureData(creature, LordType.Mine);
            InventoryCreatureManager.instance.AddOwnedCreature(creatureData);
        }

        if (null != result.creature_level_max_list && result.creature_level_max_list.Count > 0)
        {
            foreach (var data in result.creature_level_max_list)
            {
                // Max levels are applied only to creatures found by crs_idx; unknown indexes are
                // ignored.
                InventoryCreatureData creatureData = InventoryCreatureManager.instance.GetItem(data.crs_idx);
                if (null != creatureData)
                    creatureData.SetMaxLevel(data.level_max);
            }
        }
        networkContentHelper.ProcessLogin();
    }

    //------------------------------------------------------------
    private void OnGetMyMonsterInfo(string postString, string responseString)
    {
        Packet_GET_MY_MONSTER_INFO packet = null;
        packet = UtilFunc.JsonDeserialize<Packet_GET_MY_MONSTER_INFO>(postString);
        Result_GET_MY_MONSTER_INFO result = ParseRecievePacket<Result_GET_MY_MONSTER_INFO>(packet, responseString);
        if (result.ERROR != ErrorCodes.ERROR_NONE)
        {
            AlarmManager.instance.AlarmServerMessage(result.CMD, result);
            networkContentHelper.ProcessLogin();
            return;
        }

        // 연금에서는 유저가 가지고 있는 몬스터만 별도로 처리한다.
        if (GameApp.instance.gameSceneType != GameSceneType.Title)
        {
            // Outside the Title scene, only monsters that are not already in the inventory are
            // added, and each one is recorded through SaveNewCreatureOptain. This branch does not
            // call ProcessLogin.
            foreach (var item in result.monsters)
            {
                if (null == InventoryMonsterManager.instance.GetItem(item.mon_idx))
                {
                    InventoryMonsterData userMonster = new InventoryMonsterData(item);
                    InventoryMonsterManager.instance.AddItem(userMonster);
                    InventoryMonsterManager.instance.SaveNewCreatureOptain(userMonster.instanceId);
                }
            }
        }
        else
        {
            // In the Title scene every monster is added without a duplicate check, and then the
            // login sequence continues.
            foreach (var item in result.monsters)
            {
                InventoryMonsterData inventoryMonsterData = new InventoryMonsterData(item);
                InventoryMonsterManager.instance.AddItem(inventoryMonsterData);
            }

            networkContentHelper.ProcessLogin();
        }
    }

    //------------------------------------------------------------
    private void OnGetMyItemInfo(string postString, string responseString)
    {
        Packet_GET_MY_ITEM_INFO packet = null;
        packet = UtilFunc.JsonDeserialize<Packet_GET_MY_ITEM_INFO>(postString);
        Result_GET_MY_ITEM_INFO result = ParseRecievePacket<Result_GET_MY_ITEM_INFO>(packet, responseString);
        if (result.ERROR != ErrorCodes.ERROR_NONE)
        {
            AlarmManager.instance.AlarmServerMessage(result.CMD, result);
            networkContentHelper.ProcessLogin();
            return;
        }

        // Items are passed to UpdateItem rather than added directly.
        foreach (var item in result.items)
        {
            InventoryItemManager.instance.UpdateItem(item);
        }

        networkContentHelper.ProcessLogin();
    }

    //------------------------------------------------------------
    private void OnGetMyCostumeInfo(string postString, string responseString)
    {
        Packet_GET_MY_COSTUME_INFO packet = null;
        packet = UtilFunc.JsonDeserialize<Packet_GET_MY_COSTUME_INFO>(postString);
        Result_GET_MY_COSTUME_INFO result = ParseRecievePacket<Result_GET_MY_COSTUME_INFO>(packet, responseString);
        if (result.ERROR != ErrorCodes.ERROR_NONE)
        {
            AlarmManager.instance.AlarmServerMessage(result.CMD, result);
            networkContentHelper.ProcessLogin();
            return;
        }

        // Each costume is wrapped in InventoryCostumeData and added to the inventory, and
        // ProcessLogin follows.
        foreach (var item in result.costumes)
        {
            InventoryCostumeData costumeData = new InventoryCostumeData(item);
            InventoryCostumeManager.instance.AddItem(costumeData);
        }

        networkContentHelper.ProcessLogin();
    }

    #endregion

    #endregion
}
