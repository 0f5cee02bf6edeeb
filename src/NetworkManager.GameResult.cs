/*
 * Handles the server's replies to dungeon battle results and to the infinity-dungeon clear-list,
 * list and start requests, and turns a battle result into local rewards and clear records. Each
 * result handler deserializes the request it posted, parses the reply against it, and stores both
 * raw strings in dungeonPostString and dungeonResponseString. When the game-over window is waiting
 * for the packet, the handler calls ExcuteDungeonResult or ExcuteInfinityDungeonGameResult, which
 * parse those stored strings again and hand a successful result to ExceuteDungeonReward. That
 * method updates the lord, creatures, limit counts, clear records, inventories and achievements,
 * fires ReadyDungeonResultData and then empties the stored strings. A lost connection keeps the
 * local save, the snapshot and the stored strings, so the alarm can offer a fallback resend.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Security.Cryptography;

public partial class NetworkManager : MonoBehaviour
{
    #region OnResultGame
    /// <summary>
    /// 던전전투 결과 응답
    /// </summary>
    private void OnGameResult(string postString, string responseString)
    {
        // The request is deserialized again because ParseRecievePacket needs it to interpret the
        // response.
        Packet_GAME_RESULT sendPacket = UtilFunc.JsonDeserialize<Packet_GAME_RESULT>(postString);
        Result_GAME_RESULT result = ParseRecievePacket<Result_GAME_RESULT>(sendPacket, responseString);
        // Both raw strings go into shared fields because ExcuteDungeonResult takes no parameters
        // and reads only these, so they must be set before it runs.
        dungeonPostString = postString;
        dungeonResponseString = responseString;

        // The local save under Global.tagSave and the game snapshot are removed for success and
        // for every server error, but they are kept when the network was not reached, because
        // ExcuteDungeonResult then offers FallbackSendGameResult.
        if (result.ERROR != ErrorCodes.ERROR_NOT_CONNECTED_NETWORK)
        {
            ES2.Delete(Global.tagSave);
            GameSnapShotSystem.instance.DestroySnapShot();
        }

        //인스펙트 서버 경우에 실제 처리를 넘어 가지 않음
        if (GameConfig.instance.isInspectServer == false && result.game_reward != null)
        {
            // Whether the mission counts as completed comes from the client-side reward record,
            // not from the response; the dungeon code comes from the server's game_reward.
            if (LordUserManager.instance.dungeonClientReward.winner)
            {
                TDGAMission.OnCompleted(result.game_reward.dg_code);
            }
            else
            {
                // The failure reason string is passed exactly as written.
                TDGAMission.OnFailed(result.game_reward.dg_code, "失败");
            }
        }

        // The result is applied now only when the game-over window has flagged that it expects
        // this refresh packet.
        GameOverGUI gameOverGUI = GUIManager.instance.GetWindow(WindowType.GameOver) as GameOverGUI;
        if (gameOverGUI.isExpectRefreshPacket)
        {
            // The bool that ExcuteDungeonResult returns is not used here.
            ExcuteDungeonResult();
        }
    }
    #endregion

    #region OnResultGame - TOG
    /// <summary>
    /// TOG 던전전투 결과 응답
    /// </summary>
    private void OnTogGameResult(string postString, string responseString)
    {
        // Same flow as OnGameResult for the TOG result packet, but without mission tracking and
        // with a first-clear mail check afterwards.
        Packet_TOG_RESULT_GAME sendPacket = UtilFunc.JsonDeserialize<Packet_TOG_RESULT_GAME>(postString);
        Result_TOG_RESULT_GAME result = ParseRecievePacket<Result_TOG_RESULT_GAME>(sendPacket, responseString);
        dungeonPostString = postString;
        dungeonResponseString = responseString;

        // The save is kept only on a lost connection, as in OnGameResult.
        if (result.ERROR != ErrorCodes.ERROR_NOT_CONNECTED_NETWORK)
        {
            ES2.Delete(Global.tagSave);
            GameSnapShotSystem.instance.DestroySnapShot();
        }

        // The result is applied before the first-clear list below is stored, so
        // ExceuteDungeonReward runs without it on this call.
        GameOverGUI gameOverGUI = GUIManager.instance.GetWindow(WindowType.GameOver) as GameOverGUI;
        if (gameOverGUI.isExpectRefreshPacket)
        {
            ExcuteDungeonResult();
        }

        // The win flag is read from the request that was sent, not from the server reply.
        if (sendPacket.is_win == true)
        {
            List<FirstRewardSimple> firstRewardList = result.first_clear_reward_list;
            // The list is stored even when it is null, which replaces any earlier list.
            LordUserManager.instance.dungeonServerReward.firstClearRewardList = firstRewardList;
            
            //우편함 체크 처리
            if (firstRewardList != null && firstRewardList.Count > 0)
            {
                // Only the first entry's resource type decides the prompt. For example, a list
                // whose first entry is Gacha sets the flag, while a list whose first entry is
                // another type and whose second is Costume does not.
                FirstRewardSimple firstClearReward = firstRewardList[0];
                bool isNeedShowCheckMailMessageBox = IsNeedShowCheckMailMessageBox((ServerResourceType)firstClearReward.res_type);
                if (isNeedShowCheckMailMessageBox)
                {
                    // The flag is only ever set to true here; nothing in this method clears it.
                    LordUserManager.instance.dungeonServerReward.isNeedShowCheckMailMessageBox = isNeedShowCheckMailMessageBox;

                    //new 알림             
                    EventGenerator.instance.UpdateMenuNotify(MenuNotifyType.MailNewRewardGet, true);
                }
            }
        }
    }

    #endregion

    /// <summary>
    /// Returns true for exactly the six listed resource types and false for every other value,
    /// including ones not named in the enum. OnTogGameResult uses it to decide on the mail prompt.
    /// </summary>
    private static bool IsNeedShowCheckMailMessageBox(ServerResourceType rewardType)
    {
        switch(rewardType)
        {
            case ServerResourceType.Costume:
            case ServerResourceType.Gacha:
            case ServerResourceType.GachaSet:
            case ServerResourceType.SoulGear:
            case ServerResourceType.GachaRune:
            case ServerResourceType.Select_Equip:
                return true;
        }
        
        return false;
    }
    /// <summary>
    /// 던전전투 결과 처리
    /// </summary>
    /// <returns></returns>
    public bool ExcuteDungeonResult()
    {
        // Reads the strings that a result handler stored, so a call made after
        // ExceuteDungeonReward or the error path has emptied them parses empty strings.
        Packet_GAME_RESULT sendPacket = UtilFunc.JsonDeserialize<Packet_GAME_RESULT>(dungeonPostString);
        Result_GAME_RESULT result = ParseRecievePacket<Result_GAME_RESULT>(sendPacket, dungeonResponseString);

        // Target이 신입견습소 가이드 던전일 경우, 용병 추천이 있기에 정보 리셋
        if (FriendManager.instance.isTutorialDungeonList)
        {
    		// Recommended mercenaries are cleared before the error check, so they are reset on
    		// every outcome.
    		FriendManager.instance.Clear(FriendType.DungeonRecommendMercenary);
        }

        // There are three outcomes: success goes on to the reward path, a lost connection shows an
        // alarm with a resend callback, and any other error resets the dungeon state without
        // rewards.
        if (result.ERROR != ErrorCodes.ERROR_SUCCESS)
        {
            if (result.ERROR == ErrorCodes.ERROR_NOT_CONNECTED_NETWORK)
            {
                // Returns false and leaves the stored strings in place, so the fallback can still
                // use them.
                AlarmManager.instance.AlarmServerMessage(result.CMD, result,
                    new MessageBoxData.DelegateResultHanlder(FallbackSendGameResult));
                return false;
            }
            else
            {
                AlarmManager.instance.AlarmServerMessage(result.CMD, result);
    
                // These steps match the opening of ExceuteDungeonReward: the dungeon key is
                // cleared and statistics are counted, so the run ends even though the server
                // refused the result.
                LordUserManager.instance.lordUser.dungeonKey = 0;
                GameStatistics.instance.DungeonClear();
                if (GameRule.instance.IsCoocooRegion(DungeonManager.instance.curRegionId))
                    GameStatistics.instance.CoocooDungeon();                           

                // Both reward records are put into their failure state so the result screen has
                // data to show.
                LordUserManager.instance.dungeonServerReward.ReadyInfoOnRewardFail();
                LordUserManager.instance.dungeonClientReward.ReadyInfoOnRewardFail();
                GameConfig.instance.isUsedAuto = false;
                // ReadyDungeonResultData is fired on this error path as well as at the end of
                // ExceuteDungeonReward, so the result screen is released either way.
                EventGenerator.instance.DungeonEvent(DungeonEvent.ReadyDungeonResultData);
                // The strings are emptied only after the event, matching the order used on the
                // success path.
                dungeonPostString = string.Empty;
                dungeonResponseString = string.Empty;
                return true;
            }
        }

        // Passes isRecordWin as true, so a win is written into the clear records.
        ExceuteDungeonReward(sendPacket, result, sendPacket.is_win, true);

        // Returns true for success and for non-network errors; it returns false only when the
        // connection was lost.
        return true;
    }    
      

    #region OnGetInfinityDungeonClear
    /// <summary>
    /// Rebuilds the infinity-dungeon clear records and the lord's cleared-floor count from the
    /// server list, then either continues login or notifies the open screen.
    /// </summary>
    private void OnGetInfinityDungeonClear(string postString, string responseString)
    {
        Packet_INFINITY_CLEAR_LIST sendPacket = UtilFunc.JsonDeserialize<Packet_INFINITY_CLEAR_LIST>(postString);
        Result_INFINITY_CLEAR_LIST result = ParseRecievePacket<Result_INFINITY_CLEAR_LIST>(sendPacket, responseString);
        // Even on an error, an Intro scene still calls ProcessLogin so that login can go on
        // without the clear data.
        if (result.ERROR != ErrorCodes.ERROR_SUCCESS)
        {
            AlarmManager.instance.AlarmServerMessage(result.CMD, result);

            // 지하감옥 Clear 정보를 가져오는데 에러나는 상황이라 로그인으로 다시 패스
            if (GameApp.instance.gameSceneType == GameSceneType.Intro)
            {
                networkContentHelper.ProcessLogin();
            }

            return;
        }

        // 클리어한 층 갯수 0으로 초기화
        LordUserManager.instance.lordUser.infinityFloorCount = 0;

        // Records are cleared before the loop so that the list fully replaces them, in the same
        // way that the floor count is reset to 0 just above.
        DungeonInfinityManager.instance.ClearInfinityClearRecord();
        foreach (InfinityClear info in result.clear_list)
        {
            if (info == null) continue;

            // 클리어한 층 갯수 저장
            DungeonData infinityDungeonData = DungeonDataManager.GetData(DataFunc.ConvertHexU32(info.dg_code));
            // The floor count includes every entry that resolves to dungeon data and is not of
            // type InfinityHard_ArtifactExploration, whatever its yymm. For example, entries for
            // one normal floor, one artifact-exploration floor and one unknown code give a count
            // of 1.
            if (infinityDungeonData != null && infinityDungeonData.dgType != (byte)DungeonType.InfinityHard_ArtifactExploration
                && LordUserManager.instance != null && LordUserManager.instance.lordUser != null)
            {
                LordUserManager.instance.lordUser.infinityFloorCount++;
            }            
            
            // Only entries whose yymm matches the manager's current yymm become clear records,
            // while the count above covers all months.
            if (info.yymm != DungeonInfinityManager.instance.yymm) continue;
            DungeonInfinityManager.instance.AddDungeonClear(info);
        }

        // In the Intro scene the reply continues the login sequence instead of raising the update
        // event.
        if (GameApp.instance.gameSceneType == GameSceneType.Intro)
        {
            networkContentHelper.ProcessLogin();
        }
        else
        {
            //지하감옥 입장시 중복 요청이 발생한다 중복 이벤트를 방지
            EventGenerator.instance.UpdateInfinityDungeonEvent(InfinityDungeonEvent.UpdateClearList);
        }
    }
    #endregion

    #region OnInfinityDungeonList
    /// <summary>
    /// Applies the server's infinity-dungeon schedule and list data to the local tables, or blocks
    /// entry when the server data cannot be used.
    /// </summary>
    private void OnInfinityDungeonList(string postString, string responseString)
    {
        Packet_GET_INFINITY_LIST sendPacket = UtilFunc.JsonDeserialize<Packet_GET_INFINITY_LIST>(postString);
        Result_GET_INFINITY_LIST result = ParseRecievePacket<Result_GET_INFINITY_LIST>(sendPacket, responseString);

        // 지하감옥 응답을 수신했고, 새로운 시즌으로 재위치하면 신규시즌 정보(true) 업데이트
        DungeonInfinityManager.instance.isShowNewSeason = false;
        // isShowNewSeason is set to false before the error check, so it stays false whichever
        // branch returns.
        if (result.ERROR != ErrorCodes.ERROR_SUCCESS)
        {
            // A refused request clears the local cache and raises EnterPreventByNotUpdate, so the
            // dungeon cannot be entered until a later successful reply.
            AlarmManager.instance.AlarmServerMessage(result.CMD, result);

            // 서버에서 차단이 들어오면 지하던전 진입이 아예 불가능하다
            DungeonInfinityManager.instance.ClearLocalCache();

            // 지하감옥 진입 불가 처리
            EventGenerator.instance.UpdateInfinityDungeonEvent(InfinityDungeonEvent.EnterPreventByNotUpdate);
            return;
        }

        //지하감옥 월 변경되었으면 스케줄을 서버로 다시 받아오도록 변경
        if (DungeonInfinityManager.instance.yymm != result.yymm)
        {
            //지하감옥 스케줄 UI 업데이트
            EventGenerator.instance.UpdateInfinityDungeonEvent(InfinityDungeonEvent.UpdateScheduleData);
        }
    
        DungeonInfinityManager.instance.yymm = result.yymm;

        // yymm % 100 keeps the last two digits, which are compared against each schedule entry's
        // stageMonth.
        int month = result.yymm % 100;
        // This count is not used before it is reset to 0 ahead of the list update.
        int count = 0;

        //1.2스는 서버에서 관리한다. 월이 넘어가면 스테이지 정보가 오니 이부분을 로컬에 저장 하면 안된다.
        if (result.system_infinity_stage != null)
        {
            // For each local schedule entry of this month, the matching server stage (same dungeon
            // code) overwrites its fields in place. Entries with no match keep their old values,
            // and nothing here saves them.
            foreach (InfinityDungeonSchedule info in InfinityDungeonScheduleManager.instance.data)
            {
                if (info.stageMonth != month) continue;

                foreach (InfinityStage item in result.system_infinity_stage)
                {
                    int dgCode = DataFunc.ConvertHexU32(item.dg_code);
                    if (info.dgId != dgCode) continue;

                    // stageMonth is taken from the server item, so an entry can move to another
                    // month after this update.
                    info.stageMonth = (byte)item.stage_month;
                    info.dgId = dgCode;
                    info.stageId = DataFunc.ConvertHexU32(item.stage_id);
                    // Values that Global.IsInvalidValue rejects become 0; monster_first_turn below
                    // is cast without that check.
                    info.endTurn = Global.IsInvalidValue(item.end_turn) ? (byte)0 : (byte)item.end_turn;
                    info.extraLevel = Global.IsInvalidValue(item.extra_level) ? 0 : item.extra_level;
                    info.extraSkillLevel = Global.IsInvalidValue(item.extra_skill_level) ? (byte)0 : (byte)item.extra_skill_level;
                    info.monsterFirstTurn = (byte)item.monster_first_turn;
                }
            }
        }

        // 서버에서 데이터 업데이트가 없을 경우 리스트 생성
        if (!result.is_update)
        {            
            if (DungeonInfinityManager.instance.VerificationInfinityDungeon())
            { 
                // 혼자 하는 층 / 동맹과 같이 하는 층  이익스텐드 로컬 저장
                EventGenerator.instance.UpdateInfinityDungeonEvent(InfinityDungeonEvent.UpdateInifnityData);
            }   
            else
            {
                DungeonInfinityManager.instance.ClearLocalCache();

                //지하감옥 서버 점검시 진입 불가
                EventGenerator.instance.UpdateInfinityDungeonEvent(InfinityDungeonEvent.EnterPreventByNotUpdate);
            }

            return;
        }

        // 던전리스트 버전정보 업데이트
        DungeonInfinityManager.instance.infinityDungeonSystemListVersion = result.system_infinity_update_idx;

        // 필터링 후 던전 리스트 생성
        count = 0;
        // The server list is applied by position, so it has to match the local table entry for
        // entry.
        if (result.system_infinity_data != null)
        {
            // A length mismatch clears the cache and blocks entry. For example, 40 local entries
            // against 41 from the server blocks entry, and the version stored above is left as
            // set.
            int localCount = InfinityDungeonDataManager.instance.data.Length;
            if (localCount != result.system_infinity_data.Count)
            {
                //지하감옥이 다른 버전으로 생성되어 게임이 실행되지 않도록 처리
                DungeonInfinityManager.instance.ClearLocalCache();

                //지하감옥 진입 불가 처리
                EventGenerator.instance.UpdateInfinityDungeonEvent(InfinityDungeonEvent.EnterPreventByNotUpdate);
                return;
            }
            
            // The nth server item updates the nth local record, which means any reordering on the
            // server would write stage ids to the wrong dungeons.
            foreach (InfinityData item in result.system_infinity_data)
            {
                InfinityDungeonData dungeonData = InfinityDungeonDataManager.instance.data[count];
                dungeonData.stageId = DataFunc.ConvertHexU32(item.stage_id);
                dungeonData.mapPrefeb = item.map_prefeb;
                dungeonData.miNo = (byte)item.mi_no;

                count++;
            }
        }

        //로컬에 저장
        DungeonInfinityManager.instance.SaveInfinityDungeonData();
        // UpdateInifnityData is raised only after SaveInfinityDungeonData has run.
        EventGenerator.instance.UpdateInfinityDungeonEvent(InfinityDungeonEvent.UpdateInifnityData);
    }
    #endregion

    #region OnInfinityDungeonStartGame
    /// <summary>
    /// Handles the infinity-dungeon start reply: a month mismatch blocks entry, other errors show
    /// an alarm, and success passes on to OnStartGameWithFriend.
    /// </summary>
    private void OnInfinityDungeonStartGame(string postString, string responseString)
    {
        // 지하감옥 게임시작 응답
        Packet_INFINITY_START_GAME sendPacket = UtilFunc.JsonDeserialize<Packet_INFINITY_START_GAME>(postString);
        Result_INFINITY_START_GAME result = ParseRecievePacket<Result_INFINITY_START_GAME>(sendPacket, responseString);

        // ERROR_INFINITY_NOT_MATCH_MONTH clears the cache and raises the block event without
        // showing a server alarm.
        if (result.ERROR != ErrorCodes.ERROR_SUCCESS)
        {
            if (result.ERROR == ErrorCodes.ERROR_INFINITY_NOT_MATCH_MONTH)
            {
                DungeonInfinityManager.instance.ClearLocalCache();

                //지하감옥 서버 월변경 발생
                EventGenerator.instance.UpdateInfinityDungeonEvent(InfinityDungeonEvent.EnterPreventByNotUpdate);
            }
            else
            {
                AlarmManager.instance.AlarmServerMessage(result.CMD, result);
            }

            return;
        }
        
        //발판처리
        OnStartGameWithFriend(sendPacket, result);
    }
    #endregion

    #region OnInfinityDungeonStartGame2nd
    /// <summary>
    /// Handles the second start step of the infinity dungeon, using the same error split as
    /// OnInfinityDungeonStartGame.
    /// </summary>
    private void OnInfinityDungeonStartGame2nd(string postString, string responseString)
    {
        // 지하감옥 게임준비 응답
        Packet_INFINITY_START_GAME_2ND sendPacket = UtilFunc.JsonDeserialize<Packet_INFINITY_START_GAME_2ND>(postString);
        Result_INFINITY_START_GAME_2ND result = ParseRecievePacket<Result_INFINITY_START_GAME_2ND>(sendPacket, responseString);

        // On any error in a scenario-type current dungeon, the dungey key is cleared before the
        // error is classified.
        if (result.ERROR != ErrorCodes.ERROR_SUCCESS)
        {
            //시나리오 던전인 경우
            if (GameRule.instance.IsScenarioDungeonType((DungeonType)DungeonManager.instance.curDungeon.dgType))
            {
                LordUserManager.instance.lordUser.dungeonKey = 0;
            }

            if (result.ERROR == ErrorCodes.ERROR_INFINITY_NOT_MATCH_MONTH)
            {
                DungeonInfinityManager.instance.ClearLocalCache();

                //지하감옥 서버 월변경 발생
                EventGenerator.instance.UpdateInfinityDungeonEvent(InfinityDungeonEvent.EnterPreventByNotUpdate);
            }
            else
            {
                AlarmManager.instance.AlarmServerMessage(result.CMD, result);
            }
                    
            return;
        }
    
        // 힘파괴 플래그 초기화
        DungeonInfinityManager.instance.ClearGameFlag();
        // The game flags and practice mode are reset before OnStartGame2ndWithFriend runs, so the
        // new run does not inherit them.
        GuildRaidManager.instance.isPracticeMode = false;
        OnStartGame2ndWithFriend(sendPacket, result);
    }
    #endregion

    #region OnInfinityDungeonGameReulst
    private void OnInfinityDungeonGameReulst(string postString, string responseString)
    {
        // Same save, snapshot and refresh handling as OnGameResult, with the reply parsed as the
        // shared Result_GAME_RESULT type.
        Packet_INFINITY_RESULT_GAME sendPacket = UtilFunc.JsonDeserialize<Packet_INFINITY_RESULT_GAME>(postString);
        Result_GAME_RESULT result = ParseRecievePacket<Result_GAME_RESULT>(sendPacket, responseString);
        dungeonPostString = postString;
        dungeonResponseString = responseString;

        // The local save is kept only on a lost connection, so ExcuteInfinityDungeonGameResult can
        // offer its fallback.
        if (result.ERROR != ErrorCodes.ERROR_NOT_CONNECTED_NETWORK)
        {
            ES2.Delete(Global.tagSave);
            GameSnapShotSystem.instance.DestroySnapShot();
        }

        GameOverGUI gameOverGUI = GUIManager.instance.GetWindow(WindowType.GameOver) as GameOverGUI;
        if (gameOverGUI.isExpectRefreshPacket)
        {
            // The bool result is not used here.
            ExcuteInfinityDungeonGameResult();
        }
    }
    #endregion

    /// <summary>
    /// Applies a parsed battle result to local state: lord values, creature experience, limit
    /// counts, clear records and unlocks, item rewards, event coins, repeat and sweep progress, and
    /// achievements. It ends by firing ReadyDungeonResultData and emptying the stored strings.
    /// </summary>
    private void ExceuteDungeonReward(Packet_GAME_RESULT_BASE sendPacket, Result_GAME_RESULT result, bool isWin, bool isRecordWin = true)
    {
        LordUser myLord = LordUserManager.instance.lordUser;
        // The differences below compare lordInfo with these local values before UpdateServerData
        // runs, so they must be read first.
        LordData origLordData = LordUserManager.instance.lordData;
        DungeonClientReward dungeonClientReward = LordUserManager.instance.dungeonClientReward;
        DungeonServerReward dungeonServerReward = LordUserManager.instance.dungeonServerReward;

        RegionData curRegionData = DungeonManager.instance.CurRegion;
        RegionType curRegionType = (RegionType)curRegionData.regionType;
        
        LordInfo lordInfo = null;

        // The dungeon key is cleared and statistics are counted for wins and losses alike.
        myLord.dungeonKey = 0;
        GameStatistics.instance.DungeonClear();
        
        if (GameRule.instance.IsCoocooRegion(DungeonManager.instance.curRegionId))
            GameStatistics.instance.CoocooDungeon();
            
        // The reward manager is reset before any reward is queued on it.
        GUIManager.instance.rewardManager.Init();

        lordInfo = result.lord_info;

        if (lordInfo != null)
        {
            // Infinity, nightmare and clear-once dungeons skip the lord level-up reward entry.
            if (curRegionType != RegionType.InfinityDungeon
                && curRegionType != RegionType.NightmareDungeon
                && GameRule.IsClearOnceDungeon(curRegionType, DungeonManager.instance.curDungeon) == false)
            {
                GUIManager.instance.rewardManager.LordLevelUpReward(origLordData.lordLevel, lordInfo.lord_level,
                    lordInfo.max_stamina, lordInfo.bt_lord_point , lordInfo.ut_lord_point );
            }

            // Each value is the server value minus the local one. Experience and gold count only
            // on a win. Gold is compared with gold minus cashGold; for example, with local gold
            // 1000, cashGold 200 and server gold 1300, the result is 1300 - 800 = 500.
            dungeonServerReward.DungeonLordReward(lordInfo.lord_level - origLordData.lordLevel,
                lordInfo.bt_lord_point - origLordData.battlePoint,
                lordInfo.ut_lord_point - origLordData.supportPoint,
                (isWin == false) ? 0 : ((lordInfo.experience - origLordData.exp)),
                (isWin == false) ? 0 : ((lordInfo.gold - (myLord.gold - myLord.cashGold))), 0, result.return_stamina);
            		
            // Cash is captured before UpdateServerData so that the cash gained can be logged
            // afterwards.
            int oriCash = myLord.cash;//유저의 결과가 사망일 경우 보상이 전부 0이 올수도 있므로 검증하여 보상목록에 적용한다.
            // Each currency is logged only when the server sent a valid value, as that value minus
            // the local value before the update.
            if (Global.IsValidValue(lordInfo.gold)) GameStatistics.instance.Gold("던전 보상", lordInfo.gold - myLord.gold);
            if (Global.IsValidValue(lordInfo.manastone)) GameStatistics.instance.Manastone("던전 보상", lordInfo.manastone - myLord.manaStone);
            if (Global.IsValidValue(lordInfo.coin)) GameStatistics.instance.Coin("던전 보상", lordInfo.coin - myLord.coin, null);
            if (Global.IsValidValue(lordInfo.friendship_point)) GameStatistics.instance.Friendship("던전 보상", lordInfo.friendship_point - myLord.friendShipPoint);

            // UpdateServerData applies lordInfo, and the flags it returns tell UpdateLordInfo
            // which lord fields changed.
            LordFlag flag = LordUserManager.instance.UpdateServerData(lordInfo, true);
            EventGenerator.instance.UpdateLordInfo(flag, LordFlagParameter.None);
            
            if (myLord.cash - oriCash != 0) GameStatistics.instance.Cash("던전 보상", (myLord.cash - oriCash));
        }

        // Hero experience shown for creatures comes from the client reward, and only on a win
        // outside infinity, nightmare and clear-once dungeons; otherwise it is 0. The same value
        // is passed for every creature.
        if (result.crs_exp_result != null)
        {
            int heroExp = 0;
            if (curRegionType != RegionType.InfinityDungeon
                && curRegionType != RegionType.NightmareDungeon
                && GameRule.IsClearOnceDungeon(curRegionType, DungeonManager.instance.curDungeon) == false 
                && isWin)
            {
                heroExp = dungeonClientReward.dungeonRewardHeroEXP;
            }

            foreach (GetCreatureExp packet in result.crs_exp_result)
            {
                // A failed creature entry shows an alarm and is skipped, while the remaining
                // entries are still applied.
                if (packet.ERROR != ErrorCodes.ERROR_SUCCESS)
                {
                    AlarmManager.instance.AlarmServerMessage(result.CMD, packet.ERROR, string.Empty);
                    continue;
                }

                InventoryCreatureData creatureData = InventoryCreatureManager.instance.GetItem(packet.crs_idx);
                dungeonServerReward.RewardCreatureStatus(packet.crs_idx, creatureData.grade, packet.now_exp, packet.now_level, heroExp);
            }
        }

        // Daily counts are dispatched by type: region counts go to the region's clear object,
        // dungeon counts go to DungeonManager, and every other type is added to or updated in
        // LimitCountManager by type and 64-bit code.
        if (result.daily_count != null)
        {
            foreach (DailyCountInfo dailyCount in result.daily_count)
            {
                switch (dailyCount.daily_type)
                {
                    case LimitCountType.RegionClear:
                        int regionKey = DataFunc.ConvertHexU32(dailyCount.daily_code);
                        RegionClear regionClear = DungeonManager.instance.GetRegionClear(regionKey);
                        regionClear.UpdateRegionClearCount(dailyCount);
                        break;                   
                    
                    case LimitCountType.DungeonClear:
                        DungeonManager.instance.UpdateDungeonClear(dailyCount);
                        break;
                    default:
                        DailyCountInfo info = dailyCount;
                        if (info != null)
                        {
                            LimitCountInfo limit = LimitCountManager.instance.GetLimitCountInfo(info.daily_type, DataFunc.ConvertHexU64(info.daily_code));
                            // A count not yet known locally is added; one that is already known is
                            // updated in place.
                            if (limit == null)
                            {
                                LimitCountManager.instance.AddLimitCount(info);
                            }
                            else
                            {
                                limit.UpdateLimitCount(info);
                            }
                        }
                        break;
                }
            }
        }

        // 클리어 세부정보
        DungeonData dungeonData = DungeonManager.instance.curDungeon;
        // The current dungeon is read after the rewards above, and its id is the key for the clear
        // records below.
        int curDungeonId = dungeonData.dgId;

        if (isWin == true)
        {
            bool isFirstClear = false;

            // ExcuteDungeonResult and ExcuteInfinityDungeonGameResult both pass true, so the clear
            // record is written on their wins.
            if (isRecordWin == true)
            {
                // In the infinity dungeon a first clear is decided locally by the absence of a
                // record, and a new record is added with the id in uppercase hex (255 becomes
                // "FF"), the same form ConvertHexU32 reads elsewhere.
                if (curRegionType == RegionType.InfinityDungeon)
                {
                    DungeonClear clear = DungeonInfinityManager.instance.GetDungeonClear(curDungeonId);
                    if (clear != null)
                    {
                        isFirstClear = false;
                    }
                    else
                    {
                        isFirstClear = true;

                        InfinityClear infinityClear = new InfinityClear();
                        infinityClear.dg_code = curDungeonId.ToString("X");
                        DungeonInfinityManager.instance.AddDungeonClear(infinityClear);

                    }
                }
                else if (curRegionType == RegionType.WorldBossDungeon)
                {
                    // A world-boss win records a clear only for scenario-type dungeons, without a
                    // score, and leaves isFirstClear false.
                    if (GameRule.instance.IsScenarioDungeonType((DungeonType)dungeonData.dgType) == true)
                    {
                        ClearStageInfo clearStageInfo = new ClearStageInfo(curDungeonId);
                        DungeonClear clear = DungeonManager.instance.UpdateDungeonClear(clearStageInfo);
                    }
                }
                else
                {
                    // For other regions, the score and grade come from the request that was sent,
                    // and the grade is stored as the result screen's score type.
                    int score = sendPacket.clear_stage.score;
                    int reviseScore = sendPacket.clear_stage.score_type;
                    LordUserManager.instance.dungeonServerReward.scoreType = (ScoreGradeType)System.Convert.ToByte(reviseScore);

                    bool isBeatRecord = false;

                    // Here a first clear is decided by the server's first_clear_reward flag.
                    if (result.first_clear_reward != null && result.first_clear_reward.is_first_clear == true)
                    {
                        isFirstClear = true;
                    }

                    DungeonClear clearDungeonForCheckScore = DungeonManager.instance.GetDungeonClear(curDungeonId);
                    // The higher score is kept, and a lower grade number counts as a better grade.
                    // For example, with a previous score of 800 and grade 2, a new run scoring 700
                    // with grade 1 keeps 800, takes grade 1 and beats the record, while grade 3
                    // keeps grade 2.
                    if (clearDungeonForCheckScore != null)
                    {
                        score = (clearDungeonForCheckScore.dungeonScore > score) ? clearDungeonForCheckScore.dungeonScore : score;
                        if (reviseScore < clearDungeonForCheckScore.scoreGrade)             // 이전 점수보다 높은 스코어 등급을 받았다
                        {
                            isBeatRecord = true;
                        }
                        else
                        {
                            reviseScore = clearDungeonForCheckScore.scoreGrade;
                        }
                    }
                    else
                    {
                        // With no earlier clear record, this win may unlock dungeons; the three
                        // menu dungeon ids are compared only in the else-if branches below.
                        int lostIslandDungeonID = GameRule.GetDungeonIDAsOpenMenu(MenuLockType.LostIsland); 
                        int dailyLordID = GameRule.GetDungeonIDAsOpenMenu(MenuLockType.DailyDungeon);
                        int defenseID = GameRule.GetDungeonIDAsOpenMenu(MenuLockType.Defense);

                        // In these region types, the next dungeon on the route is saved as new
                        // only when it lies in the same region.
                        if (curRegionType == RegionType.LostIsland || curRegionType == RegionType.DailyDungeon
                            || curRegionType == RegionType.NightmareDungeon || curRegionType == RegionType.TOGEventDungeon
                            || curRegionType == RegionType.Defense)
                        {
                            RouteData curRouteData = RouteDataManager.GetRouteAtDungeonId(curDungeonId);
                            int nextDungeonId = curRouteData.nextdgId;                            
                            // 다음 던전 (미해금) 이 같은 지역일 경우
                            DungeonData nextDungeonData = DungeonDataManager.GetData(nextDungeonId);
                            if (nextDungeonData != null && nextDungeonData.regionId == dungeonData.regionId)
                            {
                                DungeonManager.instance.SaveNewDungeon(nextDungeonId);
                            }
                        }
                        else if (curDungeonId == lostIslandDungeonID)
                        {
                            List<int> lostIslandDungeons = DungeonManager.instance.GetFirstDungeonsAsRegionGroup(RegionType.LostIsland);
                            for (int index = 0; index < lostIslandDungeons.Count; index++)
                            {
                                DungeonManager.instance.SaveNewDungeon(lostIslandDungeons[index]);
                            }   
                            // The list is emptied after its ids have been saved.
                            lostIslandDungeons.Clear();
                        }
                        else if (curDungeonId == dailyLordID)
                        {
                            List<int> dailyLordDungeons = DungeonManager.instance.GetFirstDungeonsAsRegionGroup(RegionType.DailyDungeon);
                            for (int index = 0; index < dailyLordDungeons.Count; index++)
                            {
                                DungeonManager.instance.SaveNewDungeon(dailyLordDungeons[index]);
                            }   
                            dailyLordDungeons.Clear();
                        }
                        else if (curDungeonId == defenseID)
                        {
                            List<int> defenseDungeons = DungeonManager.instance.GetFirstDungeonsAsRegionGroup(RegionType.Defense);
                            for (int index = 0; index < defenseDungeons.Count; index++)
                            {
                                DungeonManager.instance.SaveNewDungeon(defenseDungeons[index]);
                            }   
                            defenseDungeons.Clear();
                        }
                    }

                    // The record is written with the kept best score and grade, not necessarily
                    // this run's values.
                    ClearStageInfo clearStageInfo = new ClearStageInfo(curDungeonId);
                    clearStageInfo.score = score;
                    clearStageInfo.score_type = reviseScore;

                    DungeonClear clear = DungeonManager.instance.UpdateDungeonClear(clearStageInfo);
                    // Region clear data is recomputed only on a first clear or a beaten grade.
                    if (isBeatRecord == true || isFirstClear == true)
                    {
                        DungeonManager.instance.UpdateRegionClearData(DungeonManager.instance.curRegionId);
                    }

                    if (result.game_reward != null)
                    {
                        // hasDailyReward is updated only when the server sent game_reward.
                        LordUserManager.instance.dungeonServerReward.hasDailyReward = result.game_reward.has_daily_reward;
                    }
                }
            }

            //win일때 이벤트는 이부분에서 표시 되도록 한다
            if (isRecordWin == true)
            {
                // The clear event carries isFirstClear, which at this point can be true only from
                // the infinity check or the server flag.
                EventGenerator.instance.UpdateDungeonClear(curDungeonId, isFirstClear);

                FirstClearReward_forResult firstClearReward = result.first_clear_reward;
                if (firstClearReward != null)
                {
                    dungeonServerReward.RewardFirstClear(firstClearReward.is_first_clear, firstClearReward.reward_gold, firstClearReward.reward_jewelry,
                        firstClearReward.reward_manastone, firstClearReward.reward_lord_exp, 0, (RecruitType)firstClearReward.recruit_type,
                        firstClearReward.reward_creature, firstClearReward.reward_equipment, firstClearReward.reward_rune,
                        firstClearReward.reward_monster, firstClearReward.reward_item, firstClearReward.reward_gacha,
                        firstClearReward.reward_gacha_set, firstClearReward.reward_costume, firstClearReward.reward_equip_selector, firstClearReward.reward_gene);

                    // The clear alarm fires whenever first_clear_reward is present, whatever its
                    // is_first_clear value.
                    EventGenerator.instance.UpdateDungeonClearAlram((DungeonType)dungeonData.dgType);
                }
            }

            // Each reward kind is added to its inventory, marked as newly obtained, added to the
            // result screen and logged.
            if (result.mon_reward_result != null)
            {
                foreach (MonsterInfo info in result.mon_reward_result)
                {
                    InventoryMonsterData monsterData = new InventoryMonsterData(info);
                    InventoryMonsterManager.instance.AddItem(monsterData);
                    InventoryMonsterManager.instance.SaveNewCreatureOptain(monsterData.instanceId);
                    dungeonServerReward.RewardNewCreature(monsterData);
                    GameStatistics.instance.OptainMonster("던전 보상", info);
                }
            }
            if (result.equip_reward_result != null)
            {
                foreach (EquipmentInfo info in result.equip_reward_result)
                {
                    InventoryEquipmentData equipmentData = new InventoryEquipmentData(info);
                    InventoryEquipmentManager.instance.AddItem(equipmentData);
                    InventoryEquipmentManager.instance.SaveNewEquipmentOptain(equipmentData.instanceId);
                    dungeonServerReward.RewardNewEquipment(equipmentData);
                    GameStatistics.instance.OptainEquipment("던전 보상", info);
                }
            }
            if (result.rune_reward_result != null)
            {
                foreach (RuneInfo info in result.rune_reward_result)
                {
                    InventoryRuneData runeData = new InventoryRuneData(info);
                    InventoryRuneManager.instance.AddItem(runeData);
                    InventoryRuneManager.instance.SaveNewRuneOptain(runeData.instanceId);
                    dungeonServerReward.RewardNewRune(runeData);
                    GameStatistics.instance.OptainRune("던전 보상", info);
                }
            }
            if (result.equip_books != null)
            {
                foreach (EquipBook it in result.equip_books)
                {
                    EquipmentDictionaryManager.instance.AddEquipmentDataID(it.equip_code, it.book_idx);
                }

                // The dictionary is saved once, after all entries have been added.
                EquipmentDictionaryManager.instance.SaveEquipmentDictionary();
            }
            if (result.item_reward_result != null)
            {
                foreach (ItemInfo info in result.item_reward_result)
                {
                    InventoryItemData itemData = null;
                    // The server sends the total item count, so the gain is that total minus the
                    // local count, which must be read before UpdateItem. For example, holding 5
                    // with a total of 8 gives 3, and a new item with a total of 8 gives 8.
                    int newItemCount = info.item_count;

                    itemData = InventoryItemManager.instance.GetItem(info.item_idx);
                    if (itemData != null)
                    {
                        newItemCount -= itemData.count;
                    }
		
                    itemData = InventoryItemManager.instance.UpdateItem(info);
                    dungeonServerReward.RewardNewItem(itemData, newItemCount);

                    int itemCode = DataFunc.ConvertHexU32(info.item_code);
                    // These two item codes are also recorded through SaveNewGeneOptain.
                    if (itemCode == 196609 || itemCode == 196610)
                    {
                        InventoryItemManager.instance.SaveNewGeneOptain(itemCode);
                    }
                }
            }
            if (result.gene_reward_result != null)
            {
                foreach (GeneInfo info in result.gene_reward_result)
                {
                    dungeonServerReward.RewardGene(info);
                    GameStatistics.instance.OptainGene(info.gene_code);
                }
            }
            if (result.gene_reward_creature != null)
            {
                foreach (CreatureInfo info in result.gene_reward_creature)
                {
                    if (info == null) continue;

                    // Gene creatures are created with LordType.System, and null entries are
                    // skipped.
                    InventoryCreatureData creatureItem = new InventoryCreatureData(info, LordType.System);
                    InventoryCreatureManager.instance.AddItem(creatureItem);
                    dungeonServerReward.RewardGeneCreature(creatureItem);
                    GameStatistics.instance.OptainCreature("던전", creatureItem);
                }
            }

            // Grade rewards are aligned when the win is recorded or a sweep is running.
            if (isRecordWin == true || SweepPlayManager.instance.isSweeping)
            {
                dungeonServerReward.AlignDungeonScoreGradeReward();
            }

            // 쿠쿠상자 첫클리어 보상  
            if (result.coocoobox_reward != null && result.coocoobox_reward.reward_type != ServerResourceType.None)
            {
                // A Gacha-type box reward sets the mail prompt and the mail notification.
                dungeonServerReward.coocooBoxReward = new ScoreGradeReward(result.coocoobox_reward);
                dungeonServerReward.SetRewardAddtionalData(dungeonServerReward.coocooBoxReward);

                if(dungeonServerReward.coocooBoxReward.rewardType == RewardType.Gacha)
                {
                    LordUserManager.instance.dungeonServerReward.isNeedShowCheckMailMessageBox = true;

                    EventGenerator.instance.UpdateMenuNotify(MenuNotifyType.MailNewRewardGet, true);
                }
            }

            // 소탕시
            if (SweepPlayManager.instance.isSweeping && result.coocoobox_reward_list != null)
            {
                // During a sweep every non-empty box reward is listed, and the mail prompt is
                // raised once after the loop if any of them is Gacha.
                bool hasGachaReward = false;
                foreach(RewardObject cRewardObject in result.coocoobox_reward_list)
                {
                    if (cRewardObject.reward_type != ServerResourceType.None)
                    {
                        ScoreGradeReward cScoreGradeReward = new ScoreGradeReward(cRewardObject);
                        dungeonServerReward.SetRewardAddtionalData(cScoreGradeReward);
                        dungeonServerReward.coocooBoxRewardList.Add(cScoreGradeReward);

                        if(cScoreGradeReward.rewardType == RewardType.Gacha)
                        {
                            hasGachaReward = true;
                        }
                    }
                }


                if(hasGachaReward == true)
                {
                    LordUserManager.instance.dungeonServerReward.isNeedShowCheckMailMessageBox = true;
                    EventGenerator.instance.UpdateMenuNotify(MenuNotifyType.MailNewRewardGet, true);
                }
            }

            // 이벤트 던젼
            if (dungeonData.dgType == (byte)DungeonType.Event)
            {
                // In an event dungeon the gain is the server count minus the local count (negative
                // local values count as 0), but only when the coin code matches the lord's;
                // otherwise 0 is added. For example, local 30 and server 45 give 15.
                if (result.event_coin_result.ecoin_code > 0 && result.event_coin_result.ecoin_count > 0)
                {
                    int rewardEventCoin = 0;
                    if (Global.IsValidValue(result.event_coin_result.ecoin_code) == true
                        && myLord.eventCoinCode == result.event_coin_result.ecoin_code)
                    {
                        rewardEventCoin = result.event_coin_result.ecoin_count - Mathf.Max(myLord.eventCoin, 0);
                    }

                    myLord.AddEventCoin(result.event_coin_result.ecoin_code, rewardEventCoin);
                    dungeonServerReward.rewardEventCoin = rewardEventCoin;
                }
            }
            else
            {        
                // client.수동으로 만들어서 넣어주던 경우
                if (dungeonClientReward.eventCoinCode > 0)
                {
                    // Outside event dungeons the client-side coin is used: the shown value starts
                    // as the count floored at 0 and becomes the raw count when AddEventCoin
                    // returns true.
                    int rewardEventCoin = Mathf.Max(dungeonClientReward.eventCoinCount, 0);
                    if (myLord.AddEventCoin(dungeonClientReward.eventCoinCode, dungeonClientReward.eventCoinCount))
                    {
                        rewardEventCoin = dungeonClientReward.eventCoinCount;
                    }
                
                    dungeonServerReward.rewardEventCoin = rewardEventCoin;
                }
            }
            
            // When repeat play is running, each win adds one clear, adds the dungeon's stamina
            // cost and adds the reward record to the running total.
            if (RepeatPlayManager.instance.isRepeating)
            {
                RepeatPlayManager.instance.clearCount++;
                RepeatPlayManager.instance.accmulateCostStamina += dungeonData.costStamina;
                RepeatPlayManager.instance.AddReward(dungeonServerReward);
            }
        
            if (SweepPlayManager.instance.isSweeping)
            {
                // The sweep is told that the run is complete only after every reward above has
                // been filled in.
                SweepPlayManager.instance.OnSweepComplete(dungeonServerReward);
            }
            
            // MAT COMPLETE
            if (isFirstClear == true && isRecordWin == true)
            {
                // These measurement events are sent only on a recorded first clear of these two
                // dungeon ids.
                if (curDungeonId == 1048640)
                {
                    MATManager.instance.MeasureEvent(MATManager.MATMeasureType.TutorialComplete, npaUserCode);
                }
                else if (curDungeonId == 1056832) //돌아온 웅크리는 강맹돼지 클리어
                {
                    MATManager.instance.MeasureEvent(MATManager.MATMeasureType.ClearedDungeon_2_4, npaUserCode, origLordData.lordLevel);
                }
            }

            //가이드 퀘스트 체크 타이밍은 결과가 정상적으로 완료 되었을때로 변경 되었다
            if(!isFirstClear)
            {
                // The guide quest check runs only on wins that are not first clears.
                GuideQuestManager.instance.CheckQuestClear(dungeonData);
            }
        }
        else
        {
            // A loss outside the infinity, guild raid, world boss and nightmare regions records a
            // failed attempt, but only when the dungeon has never been cleared.
            if (curRegionType != RegionType.InfinityDungeon && curRegionType != RegionType.GuildRaid && curRegionType != RegionType.WorldBossDungeon
                && curRegionType != RegionType.NightmareDungeon)
            {
                DungeonClear clear = DungeonManager.instance.GetDungeonClear(curDungeonId);
                if (clear == null)
                {
                    ClearStageInfo clearStageInfo = new ClearStageInfo(curDungeonId);
                    DungeonManager.instance.AddDungeonClearFail(clearStageInfo);
                }
            }
        }

        #region 업적
        // Each daily or permanent achievement that the server marks as achieved is flagged
        // locally, and its notification is queued.
        if (result.daily_achieve_arr != null)
        {
            foreach (DailyAchieve daily in result.daily_achieve_arr)
            {
                if (daily.daily_achieve == true)
                {
                    SystemNotificationManager.instance.Enqueue(
                        AchievementManager.instance.SetAchievementToSubjected(DataFunc.ConvertHexU32(daily.acv_daily_code)));
                }
            }
        }

        if (result.is_daily_reset == true)
        {
            // isDailyAchieveReset is only ever set to true here; nothing in this method sets it
            // back to false.
            AchievementManager.instance.isDailyAchieveReset = result.is_daily_reset;
        }

        if (result.permanent_achieve_arr != null)
        {
            foreach (PermanentAchieve daily in result.permanent_achieve_arr)
            {
                if (daily.permanent_achieve == true)
                {
                    SystemNotificationManager.instance.Enqueue(
                        AchievementManager.instance.SetAchievementToSubjected(DataFunc.ConvertHexU32(daily.acv_permanent_code)));
                }
            }
        }
        #endregion

        if (result.activate_event_achieve != null)
        {
            // Activated and in-progress event achievements go through the same update call, told
            // apart by the second argument.
            AchievementEventManager.instance.UpdateAchievementEventList(result.activate_event_achieve, true, false);
        }

        if (result.activate_process_achieve != null)
        {
            AchievementEventManager.instance.UpdateAchievementEventList(result.activate_process_achieve, false, false);
        }

        if (result.reward_info != null)
        {
            AchievementEventManager.instance.UpdateAchievementEventRewardInfo(result.reward_info);
        }

        // Auto mode is reset and the result screen is released for wins and losses alike; the
        // strings are emptied after the event fires.
        GameConfig.instance.isUsedAuto = false;
        EventGenerator.instance.DungeonEvent(DungeonEvent.ReadyDungeonResultData);
        dungeonPostString = string.Empty;
        dungeonResponseString = string.Empty;

        // 퍼널 [입문자] 경우
        if (DungeonManager.instance.curDungeonId == 1052688)
        {
            // This check reads DungeonManager's current id directly rather than the curDungeonId
            // captured above.
            GameStatistics.instance.SendFunnel("21_1-1Stage_Complete");
        }
    }




    /// <summary>
    /// 지하감옥 던전전투 결과 처리
    /// </summary>
    /// <returns></returns>
    public bool ExcuteInfinityDungeonGameResult()
    {
        // Reads the strings stored by OnInfinityDungeonGameReulst in the infinity-dungeon request
        // format.
        Packet_INFINITY_RESULT_GAME sendPacket = UtilFunc.JsonDeserialize<Packet_INFINITY_RESULT_GAME>(dungeonPostString);
        Result_GAME_RESULT result = ParseRecievePacket<Result_GAME_RESULT>(sendPacket, dungeonResponseString);

        if (result.ERROR == ErrorCodes.ERROR_NOT_CONNECTED_NETWORK)
        {
            // On a lost connection the alarm offers FallbackSendReqInfinityDungeonResult, and
            // false is returned while the strings are kept.
            AlarmManager.instance.AlarmServerMessage(result.CMD, result, new MessageBoxData.DelegateResultHanlder(FallbackSendReqInfinityDungeonResult));
            return false;
        }

        if (result.ERROR != ErrorCodes.ERROR_SUCCESS)
        {
            // Other errors also return false but, unlike ExcuteDungeonResult, do not reset the
            // dungeon key or release the result screen.
            AlarmManager.instance.AlarmServerMessage(result.CMD, result);
            return false;
        }

        // 지하감옥 월 변경 되었는지 확인
        if (result.dungeon_yymm != result.server_yymm)
        {
            // When the dungeon's month differs from the server's month, moving to the next dungeon
            // is blocked; nothing here sets the flag back to true.
            DungeonInfinityManager.instance.canEtnerNextDungeon = false;
        }

        // is_win is numeric here, and any value above 0 counts as a win.
        bool win = sendPacket.is_win > 0 ? true : false;
        // isRecordWin keeps its default of true, so the infinity clear record is written on a win.
        ExceuteDungeonReward(sendPacket, result, win);
        return true;
    }
}
