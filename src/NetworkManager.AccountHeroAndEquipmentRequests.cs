/*
 * Sends requests to the game server and handles the replies for world boss actions. Each world
 * boss handler turns the posted JSON back into its request packet and passes it with the reply to
 * ParseRecievePacket. On an error result it hands the result to
 * WorldBossRaidManager.HandlingWorldBossErrorCode and stops; on success it updates raid or lord
 * state and then raises an EventGenerator event. Each Send method fills a Packet_ object and
 * passes it, with its reply callback, to _Send.Invoke against NetworkDefine.urlGameServer, and
 * most return the bool that call gives back. Game result packets are also saved through ES2 under
 * Global.tagSave, with a flag that tells FallbackSendGameResult which packet type to rebuild and
 * resend.
 */
using UnityEngine;
using System.Collections.Generic;
using System.IO;
using System;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
public partial class NetworkManager : MonoBehaviour
	{
        #region Respond

        /// <summary>
        /// The reply alone is not parsed: the posted request is deserialized again so
        /// ParseRecievePacket gets both the packet and the response string. On success the raid
        /// info is set from battle_info, with -1 as the second argument, before the rescue event is
        /// raised, so the event follows the state change.
        /// </summary>
        void OnWorldBossRequestRescue(string postString, string responseString)
        {
            Packet_WORLDBOSS_REQUEST_RESCUE packet = UtilFunc.JsonDeserialize<Packet_WORLDBOSS_REQUEST_RESCUE>(postString);
            Result_WORLDBOSS_REQUEST_RESCUE result = ParseRecievePacket<Result_WORLDBOSS_REQUEST_RESCUE>(packet, responseString);

            // Any ERROR other than SUCCESS goes to the world boss error handler with
            // WorldBossEvent.None, and the method returns without touching raid state or raising
            // the rescue event.
            if (eERROR_TYPE.SUCCESS != result.ERROR)
            {
                WorldBossRaidManager.instance.HandlingWorldBossErrorCode(result, WorldBossEvent.None);
                return;
            }
            WorldBossRaidManager.instance.SetWorldBossRaidInfoByBattleInfo(result.battle_info, -1);

            EventGenerator.instance.UpdateWorldBossRaid(WorldBossEvent.WorldBossRequestRescue);
        }

        /// <summary>
        /// Follows the same steps as the rescue request handler. Only the packet and result types
        /// and the raised event differ.
        /// </summary>
        void OnWorldBossCancelRescue(string postString, string responseString)
        {
            Packet_WORLDBOSS_CANCEL_RESCUE packet = UtilFunc.JsonDeserialize<Packet_WORLDBOSS_CANCEL_RESCUE>(postString);
            Result_WORLDBOSS_CANCEL_RESCUE result = ParseRecievePacket<Result_WORLDBOSS_CANCEL_RESCUE>(packet, responseString);

            if (eERROR_TYPE.SUCCESS != result.ERROR)
            {
                WorldBossRaidManager.instance.HandlingWorldBossErrorCode(result, WorldBossEvent.None);
                return;
            }
            WorldBossRaidManager.instance.SetWorldBossRaidInfoByBattleInfo(result.battle_info, -1);

            EventGenerator.instance.UpdateWorldBossRaid(WorldBossEvent.WorldBossCancelRequestRescue);
        }

        /// <summary>
        /// Unlike the other world boss handlers, this reply can carry lord_info. When it is
        /// present, lord data is updated and announced first. Then raid info, ship info and trophy
        /// updates are applied, and the revive-repair event is raised last.
        /// </summary>
        void OnWorldBossReviveRepair(string postString, string responseString)
        {
            Packet_WORLDBOSS_REVIVE_REPAIR packet = UtilFunc.JsonDeserialize<Packet_WORLDBOSS_REVIVE_REPAIR>(postString);
            Result_WORLDBOSS_REVIVE_REPAIR result = ParseRecievePacket<Result_WORLDBOSS_REVIVE_REPAIR>(packet, responseString);

            if (eERROR_TYPE.SUCCESS != result.ERROR)
            {
                WorldBossRaidManager.instance.HandlingWorldBossErrorCode(result, WorldBossEvent.None);
                return;
            }
            LordUser lordUser = LordUserManager.instance.lordUser;

            if (result.lord_info != null)
            {
                // The recorded amount is the server's new cash_jewelry minus the local
                // lordUser.cashJewelry, so it is taken here, before UpdateServerData is called
                // with the same lord_info. For example, 950 from the server against 1000 locally
                // records -50. Nothing is recorded when Global.IsValidValue rejects the server
                // value.
                if (Global.IsValidValue(result.lord_info.cash_jewelry))
                {
                    GameStatistics.instance.Cash("상점", result.lord_info.cash_jewelry - lordUser.cashJewelry);
                }

                // UpdateServerData returns a LordFlag, and that flag is passed on to
                // UpdateLordInfo so the event carries what was reported as changed.
                LordFlag flag = LordUserManager.instance.UpdateServerData(result.lord_info, false);

                EventGenerator.instance.UpdateLordInfo(flag, LordFlagParameter.None);
            }

            WorldBossRaidManager.instance.SetWorldBossRaidInfoByBattleInfo(result.battle_info, -1);
            WorldBossRaidManager.instance.SetWorldBossShipInfo(result.ship_info);
            // trophy_update_arr is registered for notification with true as the second argument,
            // the same call the rowing result handler makes.
            WorldBossRaidManager.instance.RegisterTrophyNotification(result.trophy_update_arr, true);

            EventGenerator.instance.UpdateWorldBossRaid(WorldBossEvent.WorldBossReviveRepair);
        }

        /// <summary>
        /// Applies battle_info and the trophy updates, then raises the rowing result event. Error
        /// replies are handled as in the other world boss handlers.
        /// </summary>
        void OnWorldBossResultRowing(string postString, string responseString)
        {
            Packet_WORLDBOSS_RESULT_ROWING packet = UtilFunc.JsonDeserialize<Packet_WORLDBOSS_RESULT_ROWING>(postString);
            Result_WORLDBOSS_RESULT_ROWING result = ParseRecievePacket<Result_WORLDBOSS_RESULT_ROWING>(packet, responseString);

            if (eERROR_TYPE.SUCCESS != result.ERROR)
            {
                WorldBossRaidManager.instance.HandlingWorldBossErrorCode(result, WorldBossEvent.None);
                return;
            }

            WorldBossRaidManager.instance.SetWorldBossRaidInfoByBattleInfo(result.battle_info, -1);
            WorldBossRaidManager.instance.RegisterTrophyNotification(result.trophy_update_arr, true);

            EventGenerator.instance.UpdateWorldBossRaid(WorldBossEvent.WorldBossResultRowing);
        }

        /// <summary>
        /// Only battle_info is applied before the voyage-full event is raised.
        /// </summary>
        void OnWorldBossRequestVoyageFull(string postString, string responseString)
        {
            Packet_WORLDBOSS_REQUEST_VOYAGE_FULL packet = UtilFunc.JsonDeserialize<Packet_WORLDBOSS_REQUEST_VOYAGE_FULL>(postString);
            Result_WORLDBOSS_REQUEST_VOYAGE_FULL result = ParseRecievePacket<Result_WORLDBOSS_REQUEST_VOYAGE_FULL>(packet, responseString);

            if (eERROR_TYPE.SUCCESS != result.ERROR)
            {
                WorldBossRaidManager.instance.HandlingWorldBossErrorCode(result, WorldBossEvent.None);
                return;
            }

            WorldBossRaidManager.instance.SetWorldBossRaidInfoByBattleInfo(result.battle_info, -1);

            EventGenerator.instance.UpdateWorldBossRaid(WorldBossEvent.WorldBossRequestVoyageFull);
        }
        #endregion

        /// <summary>
        /// Runs the lobby request batch after login. It sets PacketLockManager.isProceedToLogin,
        /// raises the packet timeout to 120 seconds and clears AchievementManager. It then calls
        /// each Send method in the order written, so the requests are queued in that order.
        /// </summary>
        void RequestLobbyPacket()
        {
            PacketLockManager.instance.isProceedToLogin = true;
            // The timeout goes to 120 seconds here, and nothing in this method sets it back.
            NetworkDefine.PacketTimeOutSecond = 120f;
            AchievementManager.instance.Clear();
            SendUpdateDailyAchievementsWhenLogin();               
            SendUpdatePermanentAchievementsWhenLogin();           
            // The mastery request gets -1, and the creature and equipment requests each get a new
            // empty list, instead of specific instance ids.
            SendGetMyMasteryInfo(-1);
            var empty = new List<long>();
            SendGetMyCreatureInfo(empty);
            SendGetMyMonsterInfo();
            var emptyEquip = new List<long>();
            SendGetMyEquipmentInfo(emptyEquip);
            SendGetMyRuneInfo();
            SendGetMyItemInfo();
            SendGetMyCostumeInfo();
            SendGetMySoulGearInfo();
            SendGetAttackTeam();
            SendUpdateStaminaTime();
            SendGetClearStage();
            SendGetClearInfinityDungeon();                        
            SendGetMyReadSubStoryInfo();
            SendGetFriendList();
            SendGetFriendReqList();
            SendTutorialGetClear();
            SendGetPVPTeam();
            SendGetPVPDefenseTeam();
            SendGetPresetInfo();
            SendGetWorldBossPresetInfo();
            Send_GetMyExpeditionInfo();
            SendGetOnTimeEventTable();
            SendGetEventCoinEvent();
            SendShopDataList();
            SendAchieveEventScheduleData();
            SendGetLaboratoryInfo();
            SendGetEventReward();
            SendGetDimensionStatInfo();
            SendGetMyPackageShopPopupInfoWhenLogin();
            SendGetGuildLoginInfo();
            SendGetClearGuideQuest();
            SendGetArcadeAttackTeam();
            SendGetMyShopEventInfo();
            SendEventBuffInfo();
            SendGetAttendanceMissionList();
            SendOnlineEventData();
            SendGetWorldBossRaidTeam();
            // The login flag is cleared before SendGetWorldBossInfo, so the world boss info
            // request is the only one in this batch sent while isProceedToLogin is false.
            PacketLockManager.instance.isProceedToLogin = false;
            SendGetWorldBossInfo();
        }

        #region Game Info

        /// <summary>
        /// Sends an empty server info packet under the default key. The result of _Send.Invoke is
        /// stored and not used, and the reply goes to OnGetPreServerInfo.
        /// </summary>
        public void SendGetPreServerInfo()
        {
            var packet = new Packet_GET_SERVER_INFO();
            NetworkCrypt.instance.SetDefaultKey();
            bool result =  _Send.Invoke(NetworkDefine.urlGameServer, packet, OnGetPreServerInfo);
        }

        public void SendGetServerInfo()
        {
            var packet = new Packet_GET_SERVER_INFO();
            // gameUpdateStatus becomes Queried as soon as the request is built. The channel id is
            // copied from LogoGUI into the field and then into packet.server_info, so the field
            // and the packet hold the same value.
            gameUpdateStatus = GameUpdateStatus.Queried;
            TELDEVIA_CHANNEL_ID = LogoGUI.TELDEVIA_CHANNEL_ID;
            packet.server_info = TELDEVIA_CHANNEL_ID;
            // The default key is set after the packet fields are filled and before the send.
            NetworkCrypt.instance.SetDefaultKey();
            bool result = _Send.Invoke( NetworkDefine.urlGameServer, packet, OnGetServerInfo );
        }

        #endregion

        #region Account

        /// <summary>
        /// Builds the login packet with the cookie from SecureDataManager, country and language
        /// strings, the encrypted account id and platform type CHINA.
        /// </summary>
        public bool SendLogin( string accountType, string accountID, string password )
        {
            var packet = new Packet_LOGIN_ANDROID();
            packet.xign_cookie = SecureDataManager.xigncodeCookie;
            packet.country = GetCountry().ToString();
            packet.language = GetLanguage().ToString();
            // The default state must be set before EncryptString encrypts the account id.
            NetworkCrypt.instance.SetDefaultKey();
            packet.site_user_id = NetworkCrypt.instance.EncryptString(accountID);
            packet.platform_type = (int)(PlatformType.CHINA);
            // Four random bytes become a UInt32, and its decimal text is MD5-hashed into
            // login_code, so each call sends a new code. For example, on a little-endian machine
            // the bytes 01 00 00 00 give 1, and the string "1" is hashed.
            var _rand = new byte[4];
            using (var rng = RandomNumberGenerator.Create())
            {
                rng.GetBytes(_rand);
            }
            packet.login_code = NetworkCrypt.instance.GetMD5Hash(BitConverter.ToUInt32(_rand, 0).ToString());

            // The cast with as gives null when the title window is missing or is not a
            // TitleGUI_CN, and then the wait screen is not opened. The wait screen opens before
            // the packet is sent.
            TitleGUI_CN parentWin = GUIManager.instance.GetWindow(WindowType.Title) as TitleGUI_CN;
            if (parentWin != null)
            {
                parentWin.OpenWaitGoLobby();
            }
            return _Send.Invoke( NetworkDefine.urlGameServer, packet, OnLogin );
        }

        /// <summary>
        /// Sends only the lord index. The reply is handled by OnPayStart.
        /// </summary>
        public bool SendPayStart( long lordID )
        {
            Packet_GET_BUY_PAY_START packet = new Packet_GET_BUY_PAY_START();
            packet.lord_idx = lordID;

            return _Send.Invoke( NetworkDefine.urlGameServer, packet, OnPayStart );
        }

        /// <summary>
        /// The packet type is Packet_CHANGE_COUNTRY, but the only field set is zone_offset.
        /// </summary>
        public bool SendChangeTimeZone( int zone_offset )
        {
            var packet = new Packet_CHANGE_COUNTRY();
            packet.zone_offset = zone_offset;

            return _Send.Invoke( NetworkDefine.urlGameServer, packet, OnChangeTimeZone );
        }

        /// <summary>
        /// In the start scene no packet is sent: the local ProcessLogOut runs and the method
        /// returns false. It also returns false without sending when _lordIdx is -1 or _accessCode
        /// equals string.Empty.
        /// </summary>
        public bool SendLogout()
        {
            if (GameApp.instance.gameSceneType == GameSceneType.start)
            {
                GameApp.instance.ProcessLogOut();
                return false;
            }

            if ( _lordIdx == -1 )
            {
                return false;
            }

            // This comparison uses string equality, so a null _accessCode is not equal to
            // string.Empty and passes this check.
            if ( string.Empty == _accessCode )
            {
                return false;
            }

            // Live packets are turned off before the send and stay off even when _Send.Invoke
            // returns false.
            instance.isEnableLivePacket = false;

            var packet = new Packet_LOGOUT();

            bool result = _Send.Invoke( NetworkDefine.urlGameServer, packet, OnLogOut );

            return result;
        }

        public bool SendGetMyInfo()
        {
            var packet = new Packet_GET_MY_INFO();
            
            bool result = _Send.Invoke( NetworkDefine.urlGameServer, packet, OnGetMyInfo );

            // isAllPacketLock is set after the send call, whatever that call returned.
            PacketLockManager.instance.isAllPacketLock = true;

            return result;
        }

        /// <summary>
        /// The gender byte is 1 for a male lord and 2 otherwise. The zone offset comes from
        /// UtilFunc.GetUtcOffset, and the greeting line is the DefaultMyWord entry from the string
        /// table.
        /// </summary>
        public bool SendCreateAccount(string nickName, string accountID, string unknown = "", bool isMaleLord = true)
        {
            var packet = new Packet_CREATE_ACCOUNT();
            // SetDefaultKey runs before EncryptString, in the same order as in SendLogin.
            NetworkCrypt.instance.SetDefaultKey();
            packet.nick_name = nickName;
            packet.site_user_id = NetworkCrypt.instance.EncryptString(accountID);
            packet.kakao_id = string.Empty;
            packet.lord_gender = (byte)(isMaleLord ? 1 : 2);
            packet.country = GetCountry().ToString();
            packet.language = GetLanguage().ToString();
            packet.zone_offset = UtilFunc.GetUtcOffset();
            packet.line = StringTableManager.GetString(UIText.DefaultMyWord);
            // Account creation uses PlatformType.TSILOGIN, while SendLogin sends
            // PlatformType.CHINA.
            packet.platform_type = (int)PlatformType.TSILOGIN;

            return _Send.Invoke( NetworkDefine.urlGameServer, packet, OnCreateAccount );
        }
        /// <summary>
        /// Sends the nickname and uid as given, without setting a key or encrypting either value.
        /// The reply goes to OnBangding.
        /// </summary>
        public bool SendBangding(string nickname, string uid)
        {
            var packet = new CHECK_Teldevia_Bind();
            packet.nick_name = nickname;
            packet.uid = uid;
            return _Send.Invoke( NetworkDefine.urlGameServer, packet, OnBangding );
        }
        #endregion
        #region Unregister

        public bool SendUnregister()
        {
            var packet = new Packet_UNREGISTER();

            // Uses the stored siteID as it stands; it is not passed through EncryptString here.
            packet.site_user_id = siteID;

            return _Send.Invoke( NetworkDefine.urlGameServer, packet, OnUnregister );
        }

        /// <summary>
        /// instance.Clear() runs first, then the default key is set, and only then is the account
        /// id encrypted, keeping the key-before-encrypt order used at login.
        /// </summary>
        public bool SendUnregisterCancel( string accountID )
        {
            var packet = new Packet_UNREGISTER_CANCEL();
            instance.Clear();
            NetworkCrypt.instance.SetDefaultKey();
            packet.site_user_id = NetworkCrypt.instance.EncryptString( accountID );
            return _Send.Invoke( NetworkDefine.urlGameServer, packet, OnUnregisterCancel );
        }

        #endregion

        #region GetMyInfo

        /// <summary>
        /// The list of ReqOpenMastery entries is sent as passed. The method does not check it for
        /// null or empty.
        /// </summary>
        public bool SendOpenMastery(List<ReqOpenMastery> openCodes)
        {
            var packet = new Packet_OPEN_MASTERY();
            packet.open_codes = openCodes;
            return _Send.Invoke(NetworkDefine.urlGameServer, packet, OnOpenMastery);
        }

        public bool SendResetMastery(long resetIdx)
        {
            var packet = new Packet_RESET_MASTERY();
            packet.reset_idx = resetIdx;
            return _Send.Invoke(NetworkDefine.urlGameServer, packet, OnResetMastery);
        }

        /// <summary>
        /// RequestLobbyPacket calls this with an empty list.
        /// </summary>
        public bool SendGetMyCreatureInfo(List<long> crsIdxList)
        {
            var packet = new Packet_GET_MY_CREATURE_INFO();
            packet.crs_idx_list = crsIdxList;
            return _Send.Invoke(NetworkDefine.urlGameServer, packet, OnGetMyCreatureInfo);
        }

        public bool SendGetMyMonsterInfo()
        {
            var packet = new Packet_GET_MY_MONSTER_INFO();
            return _Send.Invoke( NetworkDefine.urlGameServer, packet, OnGetMyMonsterInfo );
        }

        public bool SendGetMyItemInfo()
        {
            var packet = new Packet_GET_MY_ITEM_INFO();
            return _Send.Invoke( NetworkDefine.urlGameServer, packet, OnGetMyItemInfo );
        }

        public bool SendGetMyCostumeInfo()
        {
            var packet = new Packet_GET_MY_COSTUME_INFO();
            return _Send.Invoke( NetworkDefine.urlGameServer, packet, OnGetMyCostumeInfo );
        }

        //솔기어 요청
        public bool SendGetMySoulGearInfo()
        {
            var packet = new Packet_GET_MY_SOULGEAR_INFO();
            return _Send.Invoke( NetworkDefine.urlGameServer, packet, OnGetMySoulGearInfo );
        }

        /// <summary>
        /// RequestLobbyPacket passes -1 here.
        /// </summary>
        public bool SendGetMyMasteryInfo( long masteryIdx )
        {
            var packet = new Packet_GET_MY_MASTERY_INFO();
            packet.mastery_idx = masteryIdx;
            return _Send.Invoke( NetworkDefine.urlGameServer, packet, OnGetMyMasteryInfo );
        }

        #endregion

        #region Creature

        /// <summary>
        /// The creature's origin index and the potential instance id are sent together. The reply
        /// goes to OnPotentialRenovate.
        /// </summary>
        public bool SendPotentialRenovate( long originIdx, long ptInstanceID )
        {
            var packet = new Packet_GRADEUP_CREATURE();
            packet.origin_idx = originIdx;
            packet.potential_idx = ptInstanceID;
            return _Send.Invoke(NetworkDefine.urlGameServer, packet, OnPotentialRenovate);
        }

        //10회 진급
        public bool SendPotential10Renovate(long originIdx, long ptInstanceID)
        {
            // Takes the same two ids as the single grade-up but sends
            // Packet_GRADEUP_MULTI_CREATURE, and the reply goes to OnPotential10Renovate.
            var packet = new Packet_GRADEUP_MULTI_CREATURE();
            packet.origin_idx = originIdx;
            packet.potential_idx = ptInstanceID;
            return _Send.Invoke(NetworkDefine.urlGameServer, packet, OnPotential10Renovate);
        }

        public bool SendUnlockPotential( long originIdx, long ptInstanceID )
        {
            var packet = new Packet_UNLOCK_POTENTIAL();
            packet.origin_idx = originIdx;
            packet.potential_idx = ptInstanceID;
            return _Send.Invoke(NetworkDefine.urlGameServer, packet, OnUnlockPotential);
        }

        public bool SendUpgradePotentialSlot( long originIdx, long ptInstanceID )
        {
            var packet = new Packet_UPGRADE_POTENTIAL_SLOT();
            packet.origin_idx = originIdx;
            packet.potential_idx = ptInstanceID;
            return _Send.Invoke(NetworkDefine.urlGameServer, packet, OnUpgradePotentialSlot);
        }

        /// <summary>
        /// The petential_idx argument is sent in the packet's rollback_idx field.
        /// </summary>
        public bool Send_RollbackGradeUpCreature( long crs_idx, long petential_idx )
        {
            var packet = new Packet_ROLLBACK_GRADEUP_CREATURE();
            packet.crs_idx = crs_idx;
            packet.rollback_idx = petential_idx;
            return _Send.Invoke(NetworkDefine.urlGameServer, packet, OnRollbackGradeUpCreature);
        }

        public bool SendSelectPotentialGradeUPCreature( long crs_idx, long potential_idx )
        {
            var packet = new Packet_SELECT_GRADEUP_CREATURE();
            packet.crs_idx = crs_idx;
            packet.potential_idx = potential_idx;
            return _Send.Invoke(NetworkDefine.urlGameServer, packet, OnSelectPotentailGradeUpCreature);
        }

        //10연속 전진
        public bool SendSelectPotentialGradeUP10Creature(long crs_idx, long before_potential_idx, long potential_multi_idx, int selectIndex)
        {
            var packet = new Packet_SELECT_GRADEUP_MULTI_CREATURE();
            packet.crs_idx = crs_idx;
            packet.potential_idx = before_potential_idx;
            packet.potential_multi_idx = potential_multi_idx;
            // The client index is zero-based and the packet's is one-based. When
            // Global.IsValidValue accepts selectIndex, the value sent is selectIndex + 1, so 0
            // becomes 1 and 9 becomes 10. Otherwise -1 is sent.
            packet.selected_num = Global.IsValidValue(selectIndex) ? selectIndex + 1 : -1;
            return _Send.Invoke(NetworkDefine.urlGameServer, packet, OnSelectPotentailGradeUp10Creature);
        }

        //던전으로 접속 재접속하여 잠재력10 전진중인 데이터가 남아 있을때 해당 데이터를 가져 오기위해 요청 함.
        public bool SendGetPotentialMultiListForRestore()
        {
            // The packet has no fields set. The server returns the stored multi grade-up list to
            // OnGetPotentialMultiListForRestore.
            var packet = new Packet_GET_GRADEUP_MULTI_CREATURE();
            return _Send.Invoke(NetworkDefine.urlGameServer, packet, OnGetPotentialMultiListForRestore);
        }

        /// <summary>
        /// The material creature ids go into stuff_idx_list as the list passed in.
        /// </summary>
        public bool SendSumExpCreature( long creatureInstanceID,List<long> materialCreatureList )
        {
            var packet = new Packet_SUMEXP_CREATURE();
            packet.origin_idx = creatureInstanceID;
            packet.stuff_idx_list = materialCreatureList;
            return _Send.Invoke(NetworkDefine.urlGameServer, packet, OnSumExpCreature);
        }
        #endregion

        #region AttackTeam

        public bool SendSaveAttackTeam( int activeTeamIndex, long[] attackTeams )
        {
            var packet = new Packet_SET_ATTACK_TEAM();
            // The active team index is narrowed to short, so it must fit that range.
            packet.active_slot = (short)activeTeamIndex;
			packet.attack_teams = attackTeams;

            // waitingServerTime is reset to 0 only when _Send.Invoke returns true. On false it is
            // left unchanged and the method returns false.
            if ( _Send.Invoke( NetworkDefine.urlGameServer, packet, OnSaveAttackTeam ) )
            {
                PacketLockManager.instance.waitingServerTime = 0f;
                return true;
            }

            return false;
        }

        public bool SendGetAttackTeam()
        {
            var packet = new Packet_GET_ATTACK_TEAM();
            return _Send.Invoke( NetworkDefine.urlGameServer, packet, OnGetAttackTeam );
        }
        /// <summary>
        /// The team position is narrowed to short and sent with the name as given.
        /// </summary>
        public bool SendSetAttackTeamName(int index, string name)
        {
            var packet = new Packet_SET_ATTACK_TEAM_NAME();
            packet.team_pos = (short)index;
            packet.team_name = name;
            return _Send.Invoke( NetworkDefine.urlGameServer, packet, OnSetAttackTeamName);
        }



        #endregion

        #region Game

        /// <summary>
        /// dg_code is dungeonID in lowercase hex, so 255 becomes "ff" and 4096 becomes "1000".
        /// Score, score bonus and replay data are filled only on a win; a loss sends the packet's
        /// defaults for them.
        /// </summary>
        public bool SendGameResult( int dungeonKey,
                                     bool isWin,
                                     int lordGauge,
                                     int dungeonID,
                                     int scoreType,
                                     int score,
                                     int killCount,
                                     int abusingScore,
                                     string abusingTraceLog )
        {
            var packet = new Packet_GAME_RESULT();
            packet.dungeon_key = dungeonKey;
            packet.is_win = isWin;
            packet.now_lord_gauge = lordGauge;
            packet.clear_stage.dg_code = dungeonID.ToString("x");
            packet.clear_stage.score_type = scoreType;
            packet.kill_count = killCount;
            if ( isWin == true )
            {
                packet.clear_stage.score = score;
                packet.score_bonus = abusingScore;
                // The trace log is attached when abusingScore is above 0 or the lord's replay flag
                // is set. Otherwise the next check attaches it when the dungeon is marked for
                // replay or another replay issue is pending. If neither holds, replay_data stays
                // null.
                packet.replay_data = (abusingScore > 0 || LordUserManager.instance.lordUser.replay) ? abusingTraceLog : null;
				if (packet.replay_data == null) {

					if(StatChangeTraceLogManager.instance.IsDungeonToSendReplay == true || StatChangeTraceLogManager.instance.AnotherIsueToSendReplay != eReplayDataIssue.none )
					{
						packet.replay_data = abusingTraceLog;
					}
				}

            }

            // The packet is saved after the send whatever the send returned, replacing any earlier
            // saved result. The flag is set to false so that the fallback reads the saved JSON
            // back as Packet_GAME_RESULT.
            bool result = _Send.Invoke( NetworkDefine.urlGameServer, packet, OnGameResult );
            ES2.Save( UtilFunc.JsonSerialize( packet ), Global.tagSave );
            _lastSavedResultIsTog = false;

            return result;
        }

        /// <summary>
        /// Builds its packet with the same rules as SendGameResult, including lowercase hex and the
        /// win-only replay logic, but uses Packet_TOG_RESULT_GAME and OnTogGameResult.
        /// </summary>
        public bool SendTogGameResult(int dungeonKey,
                                     bool isWin,
                                     int lordGauge,
                                     int dungeonID,
                                     int scoreType,
                                     int score,
                                     int killCount,
                                     int abusingScore,
                                     string abusingTraceLog)
        {
            Packet_TOG_RESULT_GAME packet = new Packet_TOG_RESULT_GAME();
            packet.dungeon_key = dungeonKey;
            packet.is_win = isWin;
            packet.now_lord_gauge = lordGauge;
            packet.clear_stage.dg_code = dungeonID.ToString("x");
            packet.clear_stage.score_type = scoreType;
            packet.kill_count = killCount;
            if (isWin == true)
            {
                packet.clear_stage.score = score;
                packet.score_bonus = abusingScore;
                packet.replay_data = (abusingScore > 0 || LordUserManager.instance.lordUser.replay) ? abusingTraceLog : null;
                if (packet.replay_data == null)
                {

                    if (StatChangeTraceLogManager.instance.IsDungeonToSendReplay == true || StatChangeTraceLogManager.instance.AnotherIsueToSendReplay != eReplayDataIssue.none)
                    {
                        packet.replay_data = abusingTraceLog;
                    }
                }

            }

            bool result = _Send.Invoke(NetworkDefine.urlGameServer, packet, OnTogGameResult);
            ES2.Save(UtilFunc.JsonSerialize(packet), Global.tagSave);
            // Setting the flag to true makes the fallback rebuild this saved JSON as
            // Packet_TOG_RESULT_GAME.
            _lastSavedResultIsTog = true;

            return result;
        }

        /// <summary>
        /// Records which packet type the single saved result holds. It is an instance field only,
        /// so a new instance starts at false and reads the saved result as Packet_GAME_RESULT.
        /// </summary>
        private bool _lastSavedResultIsTog;

        public void FallbackSendGameResult( MessageBoxResult result )
        {
            // The saved JSON is read back as the packet type that was saved last and sent to its
            // matching handler. The result argument is not used.
            if (_lastSavedResultIsTog)
            {
                var togPacket = UtilFunc.JsonDeserialize<Packet_TOG_RESULT_GAME>(ES2.Load<string>(Global.tagSave));
                _Send.Invoke(NetworkDefine.urlGameServer, togPacket, OnTogGameResult);
                return;
            }
            // On both paths the bool returned by _Send.Invoke is ignored, and the saved entry is
            // left in place.
            var packet = UtilFunc.JsonDeserialize<Packet_GAME_RESULT>(ES2.Load<string>(Global.tagSave));
            _Send.Invoke(NetworkDefine.urlGameServer, packet, OnGameResult);
        }

		public bool SendUpdateStaminaTime()
		{
			// The packet has no fields set. The reply goes to OnUpdateStamina.
			var packet = new Packet_UPDATE_STAMINA_TIME();

			return _Send.Invoke( NetworkDefine.urlGameServer, packet, OnUpdateStamina );
		}

        public bool SendStartGame( int dungeonID, bool req_recommend_friend )
        {
            var packet = new Packet_START_GAME();
            packet.req_recommend_friend = req_recommend_friend;
            // Unlike the game result packets, this dg_code is uppercase hex, so 255 becomes "FF".
            packet.dg_code = string.Format("{0:X}", dungeonID);
            bool result = _Send.Invoke( NetworkDefine.urlGameServer, packet, OnStartGame );

            // The packet is registered for resend, under its CMD and with the same callback, only
            // when the send succeeded and repeat play is active.
            if (result && RepeatPlayManager.instance.isRepeating)
                AddPacketResend(packet.CMD, packet, OnStartGame);
            return result;
        }

        public bool SendStartGame2nd( string dg_code, int dungeon_key, long friend_idx,int teamCombatPower )
        {
            var packet = new Packet_START_GAME_2ND();
            packet.dg_code = dg_code;
            packet.dg_key = (int)dungeon_key;
            packet.friend_idx = friend_idx;
            packet.combat_force = teamCombatPower;

            // The region type comes from the current dungeon's regionId, so
            // DungeonManager.curDungeon must already be set. That region type picks the buff event
            // number, and the attack team is the current team's instance ids.
            var regionType = (RegionType)RegionDataManager.GetData(DungeonManager.instance.curDungeon.regionId).regionType;
            packet.buff_event_no = EventManager.instance.GetCurrentBuffEventNo(regionType);
            packet.attack_team = AttackTeamManager.instance.GetCurrentTeamInstanceIdList();

            bool result = _Send.Invoke( NetworkDefine.urlGameServer, packet, OnStartGame2nd );

            if (result && RepeatPlayManager.instance.isRepeating)
                AddPacketResend(packet.CMD, packet, OnStartGame2nd);

            // The mission-begin call for dg_code runs after the send, whatever the send returned,
            // and is skipped on an inspect server.
            if (!GameConfig.instance.isInspectServer)
                TDGAMission.OnBegin(dg_code);

            return result;
        }

        public bool SendGetClearStage()
        {
            var packet = new Packet_GET_CLEAR_STAGE();
            // The reply is handled by OnGetDungeonClear.
            bool result = _Send.Invoke( NetworkDefine.urlGameServer, packet, OnGetDungeonClear );
            return result;
        }

        #endregion

        #region Equipment/Smelt/Information

        /// <summary>
        /// The list of equipment instance ids is sent as passed, and RequestLobbyPacket passes an
        /// empty one.
        /// </summary>
        public bool SendGetMyEquipmentInfo( List<long> optainEquipments )
        {
            var packet = new Packet_GET_MY_EQUIPMENT_INFO();
            packet.equip_idx_list = optainEquipments;
            return _Send.Invoke( NetworkDefine.urlGameServer, packet, OnGetMyEquipmentInfo );
        }

        public bool SendGetMyRuneInfo()
        {
            var packet = new Packet_GET_MY_RUNE_INFO();
            return _Send.Invoke( NetworkDefine.urlGameServer, packet, OnGetMyRuneInfo );
        }

        public bool SendGradeUpEquipment( long base_idx, bool useEventCoin )
        {
            var packet = new Packet_GRADEUP_EQUIPMENT();
            packet.base_idx = base_idx;
            // stuff_idx is always -1 in this request.
            packet.stuff_idx = -1;
            packet.use_event_coin = useEventCoin;

            return _Send.Invoke( NetworkDefine.urlGameServer, packet, OnGradeUpEquipment );
        }

        public bool SendDecidedGradeUpEquipment( long base_idx )
        {
            var packet = new Packet_EQUIPMENT_AUTO_GRADEUP();
            packet.base_idx = base_idx;
            // The target enchant count is fixed at 9. The rune auto enchant below takes its target
            // from the caller instead.
            packet.set_enchant_cnt = 9;

            return _Send.Invoke( NetworkDefine.urlGameServer, packet, OnDecidedGradeUpEquipment );
        }

        public bool SendGradeUpRune( long base_idx, bool useEventCoin )
        {
            var packet = new Packet_RUNE_ENCHANT();
            packet.base_idx = base_idx;

            // Both rune enchant requests share OnGradeUpRune: this one wraps it with false, and
            // the auto enchant wraps it with true.
            return _Send.Invoke( NetworkDefine.urlGameServer, packet, ( postString, responseString ) => OnGradeUpRune( postString, responseString, false ) );
        }

        public bool SendDecideGradeUpRune( long base_idx, int destination_enchantCnt )
        {
            var packet = new Packet_RUNE_AUTO_ENCHANT();
            packet.base_idx = base_idx;
            packet.set_enchant_cnt = destination_enchantCnt;

            return _Send.Invoke( NetworkDefine.urlGameServer, packet, ( postString, responseString ) => OnGradeUpRune( postString, responseString, true ) );
        }

        public bool SendSmeltEquipment( long base_idx )
        {
            var packet = new Packet_SMELT_EQUIPMENT();
            packet.base_idx = base_idx;

            return _Send.Invoke( NetworkDefine.urlGameServer, packet, OnSmeltEquipment );
        }

        public bool SendSmeltMaterialCompose( int baseItemID, SmeltMaterialComposeType type, int excuteCount )
        {
            var packet = new Packet_METAL_PROCCESS();

            // is_decomposition is false only for SmeltMaterialMix and true for any other type. The
            // metal code is baseItemID in uppercase hex.
            packet.is_decomposition = type == SmeltMaterialComposeType.SmeltMaterialMix ? false : true;
            packet.metal_code = (baseItemID.ToString("X"));
            packet.count = excuteCount;

            return _Send.Invoke( NetworkDefine.urlGameServer, packet, OnSmeltMaterialCompose );
        }

        public bool SendOptionChangeEquipment( long base_idx, int[] option_lock )
        {
            var packet = new Packet_EQUIPMENT_OPTION_CHANGE();
            packet.base_idx = base_idx;

            packet.lock_list = new List<short>();
            // lock_list holds the positions of the entries that Global.IsValidValue accepts. For
            // example, if only entries 0 and 2 pass, the list is [0, 2]. A null option_lock throws
            // at Length before anything is sent.
            for ( int i = 0; i < option_lock.Length; i++ )
            {
                if ( Global.IsValidValue( option_lock[i] ) == true )
                {
                    packet.lock_list.Add( (short)i );
                }
            }

            return _Send.Invoke( NetworkDefine.urlGameServer, packet, OnOptionChangeEquipment );
        }

        public bool SendDisAssemblyEquipment( List<long> equips )
        {
            var packet = new Packet_EQUIPMENT_DISASSEMBLE();
            packet.equip_list = equips;

            return _Send.Invoke( NetworkDefine.urlGameServer, packet, OnDisAssemblyEquipment );
        }

        public bool SendEquipmentDivert( long instanceID, int destEquipTableID, string divertItemCode = "-1" )
        {
            var packet = new Packet_EQUIPMENT_DIVERT();

            packet.base_idx = instanceID;
            // The target equipment id is sent in uppercase hex, and use_item_code defaults to "-1"
            // when no item code is given.
            packet.divert_equip_code = destEquipTableID.ToString("X");
            packet.use_item_code = divertItemCode;

            return _Send.Invoke( NetworkDefine.urlGameServer, packet, OnEquipmentDivert );
        }

        public bool SendSetEquipment(long crs_idx, long equip_idx, bool useJewelry = false, string shopCode = "")
        {
            Packet_SET_EQUIPMENT packet = new Packet_SET_EQUIPMENT();
            packet.crs_idx = crs_idx;
            packet.equip_idx = equip_idx;
            packet.use_jewelry = useJewelry;
            packet.shop_code = shopCode;

            return _Send.Invoke( NetworkDefine.urlGameServer, packet, OnSetEquipment );
        }

        public bool SendTakeOffEquipment(long crs_idx, List<long> grade_list, string shop_code)
        {
            Packet_EQUIPMENT_UNDRESS packet = new Packet_EQUIPMENT_UNDRESS();
            packet.crs_idx = crs_idx;
            // The grade list is copied into an array, so a null list throws before the packet is
            // sent.
            packet.grade_list = grade_list.ToArray();
            packet.shop_code = shop_code;

            return _Send.Invoke( NetworkDefine.urlGameServer, packet, OnTakeOffEquipment );
        }

        public bool SendExchangeEquipment(long crs_idx_01, long crs_idx_02, List<long> grade_list, string shop_code)
        {
            var packet = new Packet_EQUIPMENT_SWAP();
            packet.crs_idx_01 = crs_idx_01;
            packet.crs_idx_02 = crs_idx_02;
            // Swaps equipment between two creatures, sending the grade list as an array and the
            // shop code as given.
            packet.grade_list = grade_list.ToArray();
            packet.shop_code = shop_code;

            return _Send.Invoke( NetworkDefine.urlGameServer, packet, OnExchangeEquipment );
        }

        public bool SendSetEquipmentList(long crs_idx, List<long> equip_idx_list, bool useJewelry = false, string shopCode = "")
        {
            Packet_SET_EQUIPMENT_LIST packet = new Packet_SET_EQUIPMENT_LIST();
            packet.crs_idx = crs_idx;
            // Unlike SendSetEquipment, which sends one id, this sends a whole list of equipment
            // ids for the creature in one request.
            packet.equip_idx_list = equip_idx_list;
            packet.use_jewelry = useJewelry;
            packet.shop_code = shopCode;

            return _Send.Invoke( NetworkDefine.urlGameServer, packet, OnSetEquipmentList );
        }

        public bool SendSetRune( long crs_idx, long equip_idx, bool useJewelry = false, string shopCode = "" )
        {
            Packet_RUNE_MOUNT packet = new Packet_RUNE_MOUNT();
            packet.crs_idx = crs_idx;
            // equip_idx is sent in the packet's rune_idx field, and only the creature and rune
            // indices are set.
            packet.rune_idx = equip_idx;

            return _Send.Invoke( NetworkDefine.urlGameServer, packet, OnSetRune );
        }

        public bool SendTakeOffRune(long crs_idx, List<int> slot_list, string shop_code)
        {
            Packet_RUNE_UNDRESS packet = new Packet_RUNE_UNDRESS();
            packet.crs_idx = crs_idx;
            // The slot list is copied into an array, so a null list throws before the packet is
            // sent.
            packet.slot_list = slot_list.ToArray();
            packet.shop_code = shop_code;

            return _Send.Invoke( NetworkDefine.urlGameServer, packet, OnTakeOffRune );
        }

        #endregion
    }
