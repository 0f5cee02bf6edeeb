/*
 * Runs the account flow end to end through GameWorld. Each test sets canned server replies by
 * command name, calls a NetworkManager send method, and runs the engine loop until the server has
 * answered. It then checks the requests that went out, the managers' state, the open windows and
 * any alarm or message box. Replies must be set before the send. Each test builds its own
 * GameWorld in a using block, and the assertions (such as lordID -1) expect manager state to start
 * fresh in each. SignIn opens a session whose access code is "session" and whose user code is
 * "1001". Most tests end by checking that no frame threw.
 */
using System;
using UnityEngine;
using Shared;
using Xunit;

public class AccountTests
{
    /// <summary>A LOGIN_ANDROID reply that opens a session (server_code switches the keys).</summary>
    static string LoginReply(int zoneOffset, string extra = "")
    {
        // Builds the JSON by concatenation: zoneOffset goes in as a bare number and extra is
        // pasted just before the closing brace, so extra must start with a comma, as
        // ",\"pay_start\":1" does. Passing UtilFunc.GetUtcOffset() makes the server's zone match
        // the client's, so no zone change is expected, while adding 60 makes them differ.
        return "{\"ERROR\":0,\"lord_idx\":1001,\"access_code\":\"ac-1001\",\"server_code\":\"srv-code\"," +
            "\"nick_name\":\"Hero\",\"reg_date\":\"2024-01-02T03:04:05\",\"delivery_list\":[],\"zone_offset\":" + zoneOffset + extra + "}";
    }

    /// <summary>A GET_MY_INFO reply that ends the login there (no lobby batch).</summary>
    static readonly string MyInfoRefused = "{\"ERROR\":" + ErrorCodes.ERROR_RESERVE_ERROR + "}";

    /// <summary>
    /// Sets the LOGIN_ANDROID reply, then sends the login with a device id, the site user and an
    /// empty third argument, and runs frames until answered. Any other reply the login leads to,
    /// such as GET_MY_INFO, must already be set by the caller.
    /// </summary>
    static void Login(GameWorld world, string reply)
    {
        world.server.SetReply("LOGIN_ANDROID", reply);
        NetworkManager.instance.SendLogin("device_id", "site-user", string.Empty);
        world.RunUntilAnswered();
    }

    [Fact]
    public void LoggingInOpensTheSessionAndAsksForMyInfo()
    {
        using (GameWorld world = new GameWorld())
        {
            // A refused GET_MY_INFO ends the login right after the info request, so only the login
            // step is checked, without the lobby batch.
            world.server.SetReply("GET_MY_INFO", MyInfoRefused);

            Login(world, LoginReply(UtilFunc.GetUtcOffset()));

            // Only the presence of the login_code field is checked, not its value.
            Assert.Contains("\"login_code\":", world.LastRequest("LOGIN_ANDROID"));
            Assert.Equal(1001, LordUserManager.instance.lordData.lordID);
            Assert.Equal("Hero", LordUserManager.instance.lordUser.nickName);
            // reg_date is expected to come back with the same wall-clock fields it was sent with,
            // with no zone shift.
            Assert.Equal(new DateTime(2024, 1, 2, 3, 4, 5), LordUserManager.instance.lordUser.accountRegisterTime);
            // Compares against NetworkManager.siteID as it stands after sending, not against the
            // "site-user" argument.
            Assert.Contains("\"site_user_id\":\"" + NetworkManager.instance.siteID + "\"", world.LastRequest("LOGIN_ANDROID"));
            // The game speaks with the session keys now, and the next request carried the session.
            Assert.NotEqual(NetworkCrypt.instance.EncryptString("x", true), NetworkCrypt.instance.EncryptString("x"));
            // The access_code from the login reply, "ac-1001", is what the next request carries as
            // its session.
            Assert.Contains("\"access_code\":\"ac-1001\"", world.LastRequest("GET_MY_INFO"));
            // The reply's zone equals the client's offset, so no CHANGE_COUNTRY is sent.
            Assert.Null(world.LastRequest("CHANGE_COUNTRY"));
            Assert.Empty(EngineLoop.Exceptions);
        }
    }

    [Fact]
    public void AnUnknownAccountPlaysTheIntroAndAsksForTheAge()
    {
        using (GameWorld world = new GameWorld())
        {
            // ERROR_NOT_FOUND_ACCOUNT takes the new-player path: the first intro plays and the age
            // check opens instead of a session.
            Login(world, "{\"ERROR\":" + ErrorCodes.ERROR_NOT_FOUND_ACCOUNT + "}");

            Assert.Equal(MovieType.IntroFirstPhase, GUIMovieManager.instance.currentMovie);
            Assert.True(GUIManager.instance.IsOpen(WindowType.CheckAgeLimit));
            Assert.Null(world.LastRequest("GET_MY_INFO"));
            // -1 marks that no lord was loaded.
            Assert.Equal(-1, LordUserManager.instance.lordData.lordID);
            Assert.Empty(EngineLoop.Exceptions);
        }
    }

    [Fact]
    public void AFailedVersionCheckAtLoginAsksForTheUpdate()
    {
        using (GameWorld world = new GameWorld())
        {
            Login(world, "{\"ERROR\":" + ErrorCodes.ERROR_VERSION_CHECK_FAIL + "}");

            // The alarm text comes from the define table entry for the version failure, not from
            // the reply.
            Assert.Equal(StringTableDefineManager.GetString(ClientMessageDefine.ERROR_VERSION_CHECK_FAIL), AlarmManager.instance.current.messageText);
            Assert.Null(world.LastRequest("GET_MY_INFO"));
            Assert.Empty(EngineLoop.Exceptions);
        }
    }

    [Fact]
    public void AnAccountAwaitingDeletionIsOfferedTheCancelAndRefusingReopensTheTitle()
    {
        using (GameWorld world = new GameWorld())
        {
            // ERROR_UNREGISTER marks an account waiting for deletion. An OK/CANCEL box offers the
            // rollback while the title's touch-to-start label stays hidden.
            Login(world, "{\"ERROR\":" + ErrorCodes.ERROR_UNREGISTER + "}");

            Assert.Equal(StringTableManager.GetString(UIText.WithdrawRollback), MessageBoxManager.instance.current.messageText);
            Assert.Equal(MessageBoxShowType.OK_CANCEL, MessageBoxManager.instance.current.messageBoxButtonType);
            TitleGUI_CN title = GUIManager.instance.GetWindow<TitleGUI_CN>(WindowType.Title);
            Assert.False(title.uiTouchToStartLabel.gameObject.activeSelf);

            // Answering Cancel refuses the rollback, and the title becomes touchable again.
            MessageBoxManager.instance.Answer(ResultType.Cancel);

            Assert.True(title.uiTouchToStartLabel.gameObject.activeSelf);
            Assert.Empty(EngineLoop.Exceptions);
        }
    }

    [Fact]
    public void AnyOtherLoginErrorReopensLoginAndTitle()
    {
        using (GameWorld world = new GameWorld())
        {
            // An error with no special case, here ERROR_XIGN_CODE_FAIL, raises an alarm with that
            // code and reopens Login and Title with no lord loaded.
            Login(world, "{\"ERROR\":" + ErrorCodes.ERROR_XIGN_CODE_FAIL + "}");

            Assert.True(GUIManager.instance.IsOpen(WindowType.Login));
            Assert.True(GUIManager.instance.IsOpen(WindowType.Title));
            Assert.Equal(ErrorCodes.ERROR_XIGN_CODE_FAIL, AlarmManager.instance.current.errorCode);
            Assert.True(GUIManager.instance.GetWindow<TitleGUI_CN>(WindowType.Title).uiTouchToStartLabel.gameObject.activeSelf);
            Assert.Equal(-1, LordUserManager.instance.lordData.lordID);
            Assert.Empty(EngineLoop.Exceptions);
        }
    }

    [Fact]
    public void ARestrictionWithANumberShowsThatRestrictionText()
    {
        using (GameWorld world = new GameWorld())
        {
            // A numeric msg is an offset into the define table: "1" selects the entry at
            // EtcFormatForException + 1.
            Login(world, "{\"ERROR\":" + ErrorCodes.ERROR_RESTRICTION + ",\"msg\":\"1\"}");

            Assert.Equal(StringTableDefineManager.GetStringAtValue((int)StringTableOffset.EtcFormatForException + 1), AlarmManager.instance.current.messageText);
            // Also pins the table's text, so editing that string table entry breaks this test.
            Assert.Equal("This account is restricted for using an unauthorized program.", AlarmManager.instance.current.messageText);
            Assert.True(GUIManager.instance.IsOpen(WindowType.Login));
            Assert.Empty(EngineLoop.Exceptions);
        }
    }

    [Fact]
    public void ARestrictionWithAPlainMessageShowsItAsSent()
    {
        using (GameWorld world = new GameWorld())
        {
            // A msg that is not a number is shown verbatim as the alarm text.
            Login(world, "{\"ERROR\":" + ErrorCodes.ERROR_RESTRICTION + ",\"msg\":\"Banned until Monday\"}");

            Assert.Equal("Banned until Monday", AlarmManager.instance.current.messageText);
            Assert.Equal(ErrorCodes.ERROR_RESTRICTION, AlarmManager.instance.current.errorCode);
            Assert.Empty(EngineLoop.Exceptions);
        }
    }

    /// <summary>Replies to the login's lobby batch: one of each kind of my data.</summary>
    static void SetLobbyReplies(GameWorld world)
    {
        // Each reply holds one record with its own index (creature 11, monster 21, item 31,
        // costume 61 and so on), so every lobby assertion can pick out its own manager. Codes go
        // out as strings, and the tests look them up by the hexadecimal number with the same
        // digits.
        world.server.SetReply("GET_MY_INFO", "{\"ERROR\":0,\"my_info\":{\"lord_idx\":1001,\"nick_name\":\"Hero\",\"lord_level\":5,\"gold\":300}," +
            "\"left_seconds\":3600,\"total_tier_info\":{\"month_tier\":1,\"total_tier\":2},\"alchemy\":[]}");
        world.server.SetReply("GET_MY_CREATURE_INFO", "{\"ERROR\":0,\"creatures\":[{\"crs_idx\":11,\"crs_code\":\"100101\",\"crs_level\":7,\"grade\":1}]}");
        world.server.SetReply("GET_MY_MONSTER_INFO", "{\"ERROR\":0,\"monsters\":[{\"mon_idx\":21,\"mon_code\":\"200101\",\"mon_level\":3}]}");
        world.server.SetReply("GET_MY_ITEM_INFO", "{\"ERROR\":0,\"items\":[{\"item_idx\":31,\"item_code\":\"30001\",\"item_count\":5}]}");
        world.server.SetReply("GET_MY_COSTUME_INFO", "{\"ERROR\":0,\"costumes\":[{\"costume_idx\":61,\"crs_idx\":-1,\"costume_code\":\"400002\"}]}");
        world.server.SetReply("GET_MY_SOULGEAR_INFO", "{\"ERROR\":0,\"soulgears\":[{\"sg_idx\":71,\"crs_idx\":-1,\"sg_code\":\"910011\"}]}");
        world.server.SetReply("GET_MY_MASTERY_INFO", "{\"ERROR\":0,\"masteries\":[{\"mastery_idx\":81,\"mastery_code\":\"500001\",\"now_grade_cnt\":2}]}");
        world.server.SetReply("GET_MY_EQUIPMENT_INFO", "{\"ERROR\":0,\"equipments\":[{\"equip_idx\":41,\"crs_idx\":-1,\"equip_code\":\"510101\",\"options\":[]}]}");
        world.server.SetReply("GET_MY_RUNE_INFO", "{\"ERROR\":0,\"runes\":[{\"rune_idx\":51,\"crs_idx\":-1,\"rune_code\":\"810101\",\"options\":[]}]}");
        world.server.SetReply("GET_CLEAR_STAGE", "{\"ERROR\":0,\"clear_stage_info\":[{\"dg_code\":\"101001\",\"score\":3,\"clear_cnt\":1}]}");
        world.server.SetReply("INFINITY_CLEAR_LIST", "{\"ERROR\":0,\"clear_list\":[]}");
        world.server.SetReply("GET_FRIEND_LIST", "{\"ERROR\":0,\"friend_lists\":[]}");
        world.server.SetReply("GET_FRIEND_REQ_LIST", "{\"ERROR\":0,\"friend_req_lists\":[]}");
        // Tutorial numbers are sent as quoted strings of the enum's integer value.
        world.server.SetReply("GET_CLEAR_TUTORIAL", "{\"ERROR\":0,\"clear_tutorials\":[\"" + (int)TutorialNumbering.Equipment + "\"]}");
        world.server.SetReply("GET_MAIL_INFO", "{\"ERROR\":0,\"mail_count_list\":[{\"m_kind\":" + (int)MailKind.Mail + ",\"mail_count\":4,\"expire_date\":\"2099-01-01T00:00:00\"}]}");
    }

    [Fact]
    public void LoggingInLoadsMyDataAndEntersTheLobby()
    {
        using (GameWorld world = new GameWorld())
        {
            SetLobbyReplies(world);

            Login(world, LoginReply(UtilFunc.GetUtcOffset()));

            // With the whole batch answered, the scene is Lobby and MainLobby has replaced Title.
            Assert.Equal(GameSceneType.Lobby, GameApp.instance.gameSceneType);
            Assert.True(GUIManager.instance.IsOpen(WindowType.MainLobby));
            Assert.False(GUIManager.instance.IsOpen(WindowType.Title));
            Assert.Equal(300, LordUserManager.instance.lordUser.gold);
            Assert.Equal(7, InventoryCreatureManager.instance.GetItem(11L).level);
            Assert.NotNull(InventoryMonsterManager.instance.GetItem(21L));
            // Item "30001" with count 5 is counted under 0x30001.
            Assert.Equal(5, InventoryItemManager.instance.GetItemCount(0x30001));
            Assert.NotNull(InventoryCostumeManager.instance.GetItem(61L));
            Assert.NotNull(InventorySoulGearManager.instance.GetItem(71L));
            // Mastery "500001" is found as 0x500001 and keeps now_grade_cnt 2 as its grade count.
            Assert.Equal(2, LordUserManager.instance.lordData.lordMasteryPower.GetMastery(0x500001).gradeCount);
            Assert.NotNull(InventoryEquipmentManager.instance.GetItem(41L));
            Assert.NotNull(InventoryRuneManager.instance.GetItem(51L));
            // Stage "101001" is found as a dungeon clear under 0x101001.
            Assert.NotNull(DungeonManager.instance.GetDungeonClear(0x101001));
            Assert.True(TutorialManager.instance.IsGetTutorialClear(TutorialNumbering.Equipment));
            Assert.Equal(4, MailManager.instance.GetMailBox(MailKind.Mail).totalMailCount);
            // Once the batch completes, no packet lock is left over and no alarm is raised.
            Assert.False(PacketLockManager.instance.isAllPacketLock);
            Assert.Null(AlarmManager.instance.current);
            Assert.Empty(EngineLoop.Exceptions);
        }
    }

    [Fact]
    public void AnErrorInTheLobbyBatchGoesBackToTheLogin()
    {
        using (GameWorld world = new GameWorld())
        {
            SetLobbyReplies(world);
            // Makes one reply in the middle of the batch fail while all the others succeed.
            world.server.SetReply("GET_MY_ITEM_INFO", "{\"ERROR\":" + ErrorCodes.ERROR_RESERVE_ERROR + "}");

            Login(world, LoginReply(UtilFunc.GetUtcOffset()));

            // The scene drops back to None instead of entering the lobby.
            Assert.Equal(GameSceneType.None, GameApp.instance.gameSceneType);
            Assert.False(GUIManager.instance.IsOpen(WindowType.MainLobby));
            Assert.True(GUIManager.instance.IsOpen(WindowType.Login));
            Assert.True(GUIManager.instance.IsOpen(WindowType.Title));
            // The alarm names the command that failed.
            Assert.Equal("GET_MY_ITEM_INFO", AlarmManager.instance.current.cmd);
            // The login's data is dropped with the session.
            Assert.Equal(0, InventoryCreatureManager.instance.count);
            // GET_MAIL_INFO is never requested once GET_MY_ITEM_INFO has failed.
            Assert.Null(world.LastRequest("GET_MAIL_INFO"));
            Assert.Empty(EngineLoop.Exceptions);
        }
    }

    [Fact]
    public void LobbyEntryWithoutAnyHeroIsRefusedAndGoesBackToTheLogin()
    {
        using (GameWorld world = new GameWorld())
        {
            SetLobbyReplies(world);
            // An empty creature list is answered with ERROR 0, yet lobby entry is refused with
            // ERROR_NOT_FOUND_CREATURE_CODE.
            world.server.SetReply("GET_MY_CREATURE_INFO", "{\"ERROR\":0,\"creatures\":[]}");

            Login(world, LoginReply(UtilFunc.GetUtcOffset()));

            Assert.Equal(ErrorCodes.ERROR_NOT_FOUND_CREATURE_CODE, AlarmManager.instance.current.errorCode);
            Assert.NotEqual(GameSceneType.Lobby, GameApp.instance.gameSceneType);
            // Login and Title are checked only after the alarm is confirmed.
            AlarmManager.instance.Confirm();
            Assert.True(GUIManager.instance.IsOpen(WindowType.Login));
            Assert.True(GUIManager.instance.IsOpen(WindowType.Title));
            Assert.Empty(EngineLoop.Exceptions);
        }
    }

    [Fact]
    public void ALoginFromAnotherTimeZoneChangesTheZoneBeforeAskingForMyInfo()
    {
        using (GameWorld world = new GameWorld())
        {
            world.server.SetReply("GET_MY_INFO", MyInfoRefused);
            // A nonzero serverTimeOffset lets the test see it reset.
            UtilFunc.serverTimeOffset = 30;

            // The server's zone is 60 away from the client's. For example, if GetUtcOffset() is
            // 540 the reply says 600, and CHANGE_COUNTRY is expected to carry 540.
            Login(world, LoginReply(UtilFunc.GetUtcOffset() + 60));

            // The trailing comma pins the value as a whole field, so 540 cannot match a longer
            // number such as 5400.
            Assert.Contains("\"zone_offset\":" + UtilFunc.GetUtcOffset() + ",", world.LastRequest("CHANGE_COUNTRY"));
            // Changing the zone sets serverTimeOffset from 30 back to 0.
            Assert.Equal(0, UtilFunc.serverTimeOffset);
            Assert.NotNull(world.LastRequest("GET_MY_INFO"));
            Assert.Empty(EngineLoop.Exceptions);
        }
    }

    [Fact]
    public void AFailedTimeZoneChangeStillGoesOnToMyInfoOnceAnswered()
    {
        using (GameWorld world = new GameWorld())
        {
            world.SignIn();
            world.server.SetReply("CHANGE_COUNTRY", "{\"ERROR\":" + ErrorCodes.ERROR_RESERVE_ERROR + "}");
            world.server.SetReply("GET_MY_INFO", MyInfoRefused);

            // Called directly on a signed-in session, with no login in front of it.
            NetworkManager.instance.SendChangeTimeZone(540);
            world.RunUntilAnswered();

            // The failed change raises an alarm for CHANGE_COUNTRY and holds back the info
            // request.
            Assert.Equal("CHANGE_COUNTRY", AlarmManager.instance.current.cmd);
            Assert.Null(world.LastRequest("GET_MY_INFO"));
            // Confirming the alarm lets the flow go on, and a second run is needed for GET_MY_INFO
            // to be sent and answered.
            AlarmManager.instance.Confirm();
            world.RunUntilAnswered();
            Assert.NotNull(world.LastRequest("GET_MY_INFO"));
        }
    }

    [Fact]
    public void AMonthlyPurchaseWaitingAtLoginIsAppliedAndConsumed()
    {
        using (GameWorld world = new GameWorld())
        {
            // The reply's jewelry and cash_jewelry add up to the lord's cash: 10 + 60 = 70.
            world.server.SetReply("GET_BUY_PAY_START", "{\"ERROR\":0,\"shop_code\":\"330001\",\"lord_info\":{\"jewelry\":10,\"cash_jewelry\":60}}");
            world.server.SetReply("GET_MY_INFO", MyInfoRefused);

            // pay_start 1 in the login reply leads to a GET_BUY_PAY_START request for lord 1001.
            Login(world, LoginReply(UtilFunc.GetUtcOffset(), ",\"pay_start\":1"));

            Assert.Contains("\"lord_idx\":1001", world.LastRequest("GET_BUY_PAY_START"));
            Assert.Equal(70, LordUserManager.instance.lordUser.cash);
            // Shop code "330001" is recorded as a first purchase under 0x330001 and listed once as
            // delivered.
            Assert.True(ShopManager.instance.IsHaveFirstPurchase(0x330001));
            Assert.Equal(new[] { "330001" }, InAppPurchaseManager.instance.deliveredShopCodes);
            Assert.Empty(EngineLoop.Exceptions);
        }
    }

    [Fact]
    public void LoggingOutClearsThePlayerAndGoesBackToTheTitle()
    {
        using (GameWorld world = new GameWorld())
        {
            world.SignIn();
            // Loads a lord with 300 gold so that the logout's reset of gold is visible.
            LordUserManager.instance.UpdateServerData(new LordInfo { lord_idx = 1001, nick_name = "Hero", gold = 300 });
            GameApp.instance.EnterLobby();

            // SendLogout returns true when a session exists and a request goes out.
            Assert.True(NetworkManager.instance.SendLogout());
            world.RunUntilAnswered();

            // The request carries the session's access code, which is "session" after SignIn.
            Assert.Contains("\"access_code\":\"session\"", world.LastRequest("LOGOUT"));
            Assert.Equal(GameSceneType.None, GameApp.instance.gameSceneType);
            Assert.False(GUIManager.instance.IsOpen(WindowType.MainLobby));
            Assert.True(GUIManager.instance.IsOpen(WindowType.Title));
            // After logout, -1 is the cleared value read back for gold.
            Assert.Equal(-1, LordUserManager.instance.lordUser.gold);
            Assert.Equal(string.Empty, NetworkManager.instance.npaUserCode);
            Assert.False(NetworkManager.instance.isEnableLivePacket);
            Assert.Empty(EngineLoop.Exceptions);
        }
    }

    [Fact]
    public void WithoutASessionLogoutSendsNothing()
    {
        using (GameWorld world = new GameWorld())
        {
            // With no session, SendLogout returns false. One frame is still run so that any stray
            // request would be recorded.
            Assert.False(NetworkManager.instance.SendLogout());
            EngineLoop.RunFrame();

            Assert.Null(world.LastRequest("LOGOUT"));
            Assert.True(GUIManager.instance.IsOpen(WindowType.Title));
        }
    }

    [Fact]
    public void CreatingAnAccountPlaysTheSecondIntroAndClosesTheForm()
    {
        using (GameWorld world = new GameWorld())
        {
            // Starts the first intro so the test can see the switch to the second.
            GUIMovieManager.Play(MovieType.IntroFirstPhase);
            world.server.SetReply("CREATE_ACCOUNT", "{\"ERROR\":0,\"lord_idx\":1001,\"nick_name\":\"NewHero\"}");

            NetworkManager.instance.SendCreateAccount("NewHero", "site-user", string.Empty, false);
            world.RunUntilAnswered();

            string request = world.LastRequest("CREATE_ACCOUNT");
            Assert.Contains("\"nick_name\":\"NewHero\"", request);
            // The request is expected to carry lord_gender 2 and the line from
            // UIText.DefaultMyWord.
            Assert.Contains("\"lord_gender\":2", request);
            Assert.Contains("\"line\":\"" + StringTableManager.GetString(UIText.DefaultMyWord) + "\"", request);
            Assert.Equal(MovieType.IntroSecondPhase, GUIMovieManager.instance.currentMovie);
            Assert.False(GUIManager.instance.IsOpen(WindowType.CreateAccount));
            Assert.Empty(EngineLoop.Exceptions);
        }
    }

    [Fact]
    public void ATakenNicknameAtAccountCreationKeepsTheFormForAnotherName()
    {
        using (GameWorld world = new GameWorld())
        {
            GUIMovieManager.Play(MovieType.IntroFirstPhase);
            GUIManager.instance.OpenWindow(WindowType.CreateAccount);
            world.server.SetReply("CREATE_ACCOUNT", "{\"ERROR\":" + ErrorCodes.ERROR_ALREADY_HAS_NICK + "}");

            NetworkManager.instance.SendCreateAccount("Taken", "site-user");
            world.RunUntilAnswered();

            // The form of this build is CreateAccount (no MakeNickname window to reopen).
            Assert.True(GUIManager.instance.IsOpen(WindowType.CreateAccount));
            // The text is looked up under ERROR_NPA_NICKNAME_EXIST_ALREADY, not under the
            // ERROR_ALREADY_HAS_NICK code the server sent.
            Assert.Equal(StringTableManager.GetString(ErrorCodes.ERROR_NPA_NICKNAME_EXIST_ALREADY), AlarmManager.instance.current.messageText);
            // The intro stays on the first phase while the form stays open for another name.
            Assert.Equal(MovieType.IntroFirstPhase, GUIMovieManager.instance.currentMovie);
            Assert.Empty(EngineLoop.Exceptions);
        }
    }

    [Fact]
    public void UnregisteringTellsThePlayerAndLogsOutOnceConfirmed()
    {
        using (GameWorld world = new GameWorld())
        {
            world.SignIn();
            // Sets siteID so the test can check that UNREGISTER sends it unchanged.
            NetworkManager.instance.siteID = "site-enc";
            GameApp.instance.EnterLobby();

            NetworkManager.instance.SendUnregister();
            world.RunUntilAnswered();

            Assert.Contains("\"site_user_id\":\"site-enc\"", world.LastRequest("UNREGISTER"));
            // The finish message is shown while the scene is still Lobby, and logout waits for it
            // to be confirmed.
            Assert.Equal(StringTableManager.GetString(UIText.WithdrawFinish), AlarmManager.instance.current.messageText);
            Assert.Equal(GameSceneType.Lobby, GameApp.instance.gameSceneType);
            AlarmManager.instance.Confirm();
            // Confirming logs out as UserLogOut and returns to the title with the user code
            // cleared.
            Assert.Equal(LogOutType.UserLogOut, GameConfig.instance.logOutType);
            Assert.Equal(GameSceneType.None, GameApp.instance.gameSceneType);
            Assert.True(GUIManager.instance.IsOpen(WindowType.Title));
            Assert.Equal(string.Empty, NetworkManager.instance.npaUserCode);
            Assert.Empty(EngineLoop.Exceptions);
        }
    }

    [Fact]
    public void AFailedUnregisterKeepsTheSession()
    {
        using (GameWorld world = new GameWorld())
        {
            world.SignIn();
            GameApp.instance.EnterLobby();
            world.server.SetReply("UNREGISTER", "{\"ERROR\":" + ErrorCodes.ERROR_RESERVE_ERROR + "}");

            NetworkManager.instance.SendUnregister();
            world.RunUntilAnswered();

            // The alarm names UNREGISTER. After confirming, the lobby and the user code "1001" are
            // both kept.
            Assert.Equal("UNREGISTER", AlarmManager.instance.current.cmd);
            AlarmManager.instance.Confirm();
            Assert.Equal(GameSceneType.Lobby, GameApp.instance.gameSceneType);
            Assert.Equal("1001", NetworkManager.instance.npaUserCode);
        }
    }

    [Fact]
    public void CancellingTheDeletionLogsInAgainWithTheIdTyped()
    {
        using (GameWorld world = new GameWorld())
        {
            world.SignIn();
            GUIManager.instance.OpenWindow(WindowType.Login);
            // Fills the login window's ID field with the same ID that is passed to the cancel.
            GUIManager.instance.GetWindow<LoginGUI>(WindowType.Login).uiIDInput.value = "site-user";
            world.server.SetReply("LOGIN_ANDROID", "{\"ERROR\":" + ErrorCodes.ERROR_NOT_FOUND_ACCOUNT + "}");

            NetworkManager.instance.SendUnregisterCancel("site-user");
            world.RunUntilAnswered();

            string cancel = world.LastRequest("UNREGISTER_CANCEL");
            // The cancel request goes out without a session access code.
            Assert.DoesNotContain("access_code", cancel);
            // Resets the crypt to its default key, so the expected encrypted ID must match what
            // both requests carried.
            NetworkCrypt.instance.SetDefaultKey();
            string site = NetworkCrypt.instance.EncryptString("site-user");
            Assert.Contains("\"site_user_id\":\"" + site + "\"", cancel);
            Assert.Contains("\"site_user_id\":\"" + site + "\"", world.LastRequest("LOGIN_ANDROID"));
            Assert.Empty(EngineLoop.Exceptions);
        }
    }

    [Fact]
    public void ACertifiedUserIsKnownByTheUidAndLogsIn()
    {
        using (GameWorld world = new GameWorld())
        {
            // site_user_id "cn_abc123" is expected to give uid "abc123" and to be kept whole as
            // siteID.
            world.server.SetReply("CHECK_CERTIFICATION", "{\"ERROR\":0,\"site_user_id\":\"cn_abc123\"}");
            world.server.SetReply("LOGIN_ANDROID", "{\"ERROR\":" + ErrorCodes.ERROR_NOT_FOUND_ACCOUNT + "}");

            NetworkManager.instance.SendCheckCertification("signed");
            world.RunUntilAnswered();

            Assert.Contains("\"cert_key\":\"signed\"", world.LastRequest("CHECK_CERTIFICATION"));
            Assert.Equal("abc123", NetworkManager.instance.uid);
            Assert.Equal("cn_abc123", NetworkManager.instance.siteID);
            // A known user goes on to LOGIN_ANDROID, and the account-not-found reply then opens
            // the age check.
            Assert.NotNull(world.LastRequest("LOGIN_ANDROID"));
            Assert.True(GUIManager.instance.IsOpen(WindowType.CheckAgeLimit));
            Assert.Empty(EngineLoop.Exceptions);
        }
    }

    [Fact]
    public void AnUnknownCertifiedUserIsToldAndTheTitleReopens()
    {
        using (GameWorld world = new GameWorld())
        {
            // A site_user_id of "0" is treated as an unknown user.
            world.server.SetReply("CHECK_CERTIFICATION", "{\"ERROR\":0,\"site_user_id\":\"0\"}");
            // Puts the title into its waiting state first, so that a visible label afterwards
            // shows the title was restored.
            GUIManager.instance.GetWindow<TitleGUI_CN>(WindowType.Title).OpenWaitGoLobby();

            NetworkManager.instance.SendCheckCertification("signed");
            world.RunUntilAnswered();

            // The alarm shows the literal text "Unknown userID" and no login is attempted.
            Assert.Equal("Unknown userID", AlarmManager.instance.current.messageText);
            Assert.True(GUIManager.instance.GetWindow<TitleGUI_CN>(WindowType.Title).uiTouchToStartLabel.gameObject.activeSelf);
            Assert.Null(world.LastRequest("LOGIN_ANDROID"));
            Assert.Empty(EngineLoop.Exceptions);
        }
    }

    [Fact]
    public void OpeningAMasteryLearnsItsGradesAndSpendsThePoints()
    {
        using (GameWorld world = new GameWorld())
        {
            world.SignIn();
            LordUserManager.instance.lordData.lordMasteryPower.Create();
            LordSkillMsteryEventType? heard = null;
            // Records the event type raised when the masteries are updated.
            EventGenerator.instance.OnUpdateMasteryController += type => heard = type;
            // bt_lord_point in the reply becomes the lord's battlePoint.
            world.server.SetReply("OPEN_MASTERY", "{\"ERROR\":0,\"lord_info\":{\"bt_lord_point\":1}," +
                "\"mastery_info\":[{\"mastery_idx\":81,\"mastery_code\":\"500001\",\"now_grade_cnt\":2}]}");

            NetworkManager.instance.SendOpenMastery(new System.Collections.Generic.List<ReqOpenMastery> { new ReqOpenMastery("500001", 2) });
            world.RunUntilAnswered();

            // Each ReqOpenMastery is sent as an open_code and count pair.
            Assert.Contains("\"open_code\":\"500001\",\"count\":2", world.LastRequest("OPEN_MASTERY"));
            LordMasteryPower.Mastery mastery = LordUserManager.instance.lordData.lordMasteryPower.GetMastery(0x500001);
            Assert.Equal(2, mastery.gradeCount);
            // mastery_idx 81 from the reply becomes the mastery's instance id.
            Assert.Equal(81, mastery.instanceId);
            Assert.Equal(1, LordUserManager.instance.lordData.battlePoint);
            // Opening a mastery is expected to raise the Init event type.
            Assert.Equal(LordSkillMsteryEventType.Init, heard);
            Assert.Empty(EngineLoop.Exceptions);
        }
    }

    [Fact]
    public void ResettingBattleMasteryUnlearnsOnlyBattleMasteriesAndTakesTheGold()
    {
        using (GameWorld world = new GameWorld())
        {
            world.SignIn();
            LordMasteryPower masteryPower = LordUserManager.instance.lordData.lordMasteryPower;
            masteryPower.Create();
            // Two masteries are set with different codes: 500001 at grade 3 and 501001 at grade 2.
            masteryPower.UpdateActiveMastery(new MasteryInfo { mastery_idx = 81, mastery_code = "500001", now_grade_cnt = 3 });
            masteryPower.UpdateActiveMastery(new MasteryInfo { mastery_idx = 82, mastery_code = "501001", now_grade_cnt = 2 });
            LordUserManager.instance.UpdateServerData(new LordInfo { gold = 5000 });
            world.server.SetReply("RESET_MASTERY", "{\"ERROR\":0,\"lord_info\":{\"gold\":3000}}");

            // reset_idx -1 resets 0x500001 to grade 0 while 0x501001 keeps grade 2.
            NetworkManager.instance.SendResetMastery(-1);
            world.RunUntilAnswered();

            Assert.Contains("\"reset_idx\":-1", world.LastRequest("RESET_MASTERY"));
            Assert.Equal(0, masteryPower.GetMastery(0x500001).gradeCount);
            Assert.Equal(2, masteryPower.GetMastery(0x501001).gradeCount);
            // Gold is taken from the reply, going from 5000 before the reset to 3000 after.
            Assert.Equal(3000, LordUserManager.instance.lordUser.gold);
            Assert.Empty(EngineLoop.Exceptions);
        }
    }

    [Fact]
    public void AFailedMasteryResetKeepsTheMasteries()
    {
        using (GameWorld world = new GameWorld())
        {
            world.SignIn();
            LordMasteryPower masteryPower = LordUserManager.instance.lordData.lordMasteryPower;
            masteryPower.UpdateActiveMastery(new MasteryInfo { mastery_idx = 81, mastery_code = "500001", now_grade_cnt = 3 });
            world.server.SetReply("RESET_MASTERY", "{\"ERROR\":" + ErrorCodes.ERROR_RESERVE_ERROR + "}");

            NetworkManager.instance.SendResetMastery(-1);
            world.RunUntilAnswered();

            // After the failure the grade stays at 3 and an alarm names RESET_MASTERY.
            Assert.Equal(3, masteryPower.GetMastery(0x500001).gradeCount);
            Assert.Equal("RESET_MASTERY", AlarmManager.instance.current.cmd);
            Assert.Empty(EngineLoop.Exceptions);
        }
    }

    [Fact]
    public void CheckingAFreeNicknameSendsItAndRaisesNoAlarm()
    {
        using (GameWorld world = new GameWorld())
        {
            world.SignIn();

            // No CHECK_NICK_NAME reply is set here, and the check is expected to pass with no
            // alarm.
            NetworkManager.instance.SendCheckNickName("NewName");
            world.RunUntilAnswered();

            Assert.Contains("\"nick_name\":\"NewName\"", world.LastRequest("CHECK_NICK_NAME"));
            Assert.Null(AlarmManager.instance.current);
            Assert.Empty(EngineLoop.Exceptions);
        }
    }

    [Fact]
    public void ATakenNicknameIsToldByTheServersMessage()
    {
        using (GameWorld world = new GameWorld())
        {
            world.SignIn();
            world.server.SetReply("CHECK_NICK_NAME", "{\"ERROR\":" + ErrorCodes.ERROR_ALREADY_HAS_NICK + "}");

            NetworkManager.instance.SendCheckNickName("Taken");
            world.RunUntilAnswered();

            Assert.Equal(ErrorCodes.ERROR_ALREADY_HAS_NICK, AlarmManager.instance.current.errorCode);
            // Here the text is looked up under the code the server sent, unlike account creation,
            // which maps to ERROR_NPA_NICKNAME_EXIST_ALREADY.
            Assert.Equal(StringTableManager.GetString(ErrorCodes.ERROR_ALREADY_HAS_NICK), AlarmManager.instance.current.messageText);
        }
    }

    [Fact]
    public void ChangingTheNicknameRenamesTheLordAndRaisesShopBuyComplete()
    {
        using (GameWorld world = new GameWorld())
        {
            world.SignIn();
            LordUserManager.instance.UpdateServerData(new LordInfo { lord_idx = 1001, nick_name = "Hero", jewelry = 100 });
            int boughtShop = -1;
            // Captures the shop ID that the completion event reports.
            EventGenerator.instance.OnShopBuyComplete += (shopID, result) => boughtShop = shopID;
            world.server.SetReply("SHOP_BUY", "{\"ERROR\":0,\"lord_info\":{\"jewelry\":50}}");

            // The rename is a shop purchase: shop "380001" and the new name go out in one
            // SHOP_BUY.
            NetworkManager.instance.SendChangeNickName("380001", "NewName");
            world.RunUntilAnswered();

            Assert.Contains("\"nick_name\":\"NewName\"", world.LastRequest("SHOP_BUY"));
            Assert.Equal("NewName", LordUserManager.instance.lordUser.nickName);
            // Cash follows the reply's jewelry, from 100 down to 50.
            Assert.Equal(50, LordUserManager.instance.lordUser.cash);
            // The event reports shop "380001" as 0x380001.
            Assert.Equal(0x380001, boughtShop);
            Assert.Empty(EngineLoop.Exceptions);
        }
    }

    [Fact]
    public void AFailedNicknameChangeKeepsTheName()
    {
        using (GameWorld world = new GameWorld())
        {
            world.SignIn();
            LordUserManager.instance.UpdateServerData(new LordInfo { lord_idx = 1001, nick_name = "Hero" });
            bool heard = false;
            EventGenerator.instance.OnShopBuyComplete += (shopID, result) => heard = true;
            world.server.SetReply("SHOP_BUY", "{\"ERROR\":" + ErrorCodes.ERROR_RESERVE_ERROR + "}");

            NetworkManager.instance.SendChangeNickName("380001", "NewName");
            world.RunUntilAnswered();

            // On failure nothing is applied: the name stays "Hero", no completion event is heard,
            // and the alarm names SHOP_BUY.
            Assert.Equal("Hero", LordUserManager.instance.lordUser.nickName);
            Assert.False(heard);
            Assert.Equal("SHOP_BUY", AlarmManager.instance.current.cmd);
        }
    }
}
