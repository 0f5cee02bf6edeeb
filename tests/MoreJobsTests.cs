/*
 * Tests for the client's less common server requests, each running a session against scripted
 * replies and checking what the client sent, what state it kept, which events it raised and
 * whether it showed an alarm. A typical test builds a signed-in lobby session, scripts the replies
 * with Reply, calls a NetworkManager send method, and pumps the engine with RunUntilAnswered until
 * the request is answered. It then reads the logged request back through Sent, or reads
 * world.LastRequest directly when the request may be absent. The tests share singleton managers,
 * so each one sets up the state it relies on and ends by checking that EngineLoop recorded no
 * exceptions.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Shared;
using Xunit;

/// <summary>
/// The jobs no other group sends: attendance books, monthly deliveries, stamina and daily timers,
/// events, side stories, mercenaries, coupons, the laboratory and gene culture, the dimension
/// break, birthdays and terms, boards, keep-alive and logs, and the title's server info.
/// </summary>
public class MoreJobsTests
{
    /// <summary>
    /// A reply that carries only an ERROR code, ERROR_RESERVE_ERROR, and no data. The tests use it
    /// as a generic refusal, and it is written with ' so that Reply can pass it through the same
    /// quote swap as every other scripted reply.
    /// </summary>
    static readonly string Refused = "{'ERROR':" + ErrorCodes.ERROR_RESERVE_ERROR + "}";

    /// <summary>A session in the lobby (login replies call ProcessLogin, which only acts at the title).</summary>
    static GameWorld Lobby()
    {
        // Each GameWorld is disposed by its test's using statement, so none of the tests below
        // shares a session.
        GameWorld world = new GameWorld();
        world.SignIn();
        // The scene type changes only after SignIn returns, so the login itself runs at the title
        // and every request made afterwards runs as it would in the lobby.
        GameApp.instance.SetGameSceneType(GameSceneType.Lobby);
        return world;
    }

    /// <summary>The stand-in's reply to cmd, its JSON written with ' for ".</summary>
    static void Reply(GameWorld world, string cmd, string json)
    {
        // Swapping ' for " lets JSON sit in C# literals without escapes, so a scripted value can
        // never contain an apostrophe. For example, {'ERROR':0} reaches the server as {"ERROR":0}.
        world.server.SetReply(cmd, json.Replace('\'', '"'));
    }

    /// <summary>The last request of cmd the stand-in got, written with ' for ".</summary>
    static string Sent(GameWorld world, string cmd)
    {
        // Calling Replace on a null request throws. A test that expects a command never to have
        // been sent therefore checks world.LastRequest directly, as the PVP visit failure does for
        // GET_FRIEND_GUILD_INFO.
        return world.LastRequest(cmd).Replace('"', '\'');
    }

    /// <summary>
    /// Reads lordUser afresh on every access, so a test sees whichever LordUser the manager holds
    /// at that moment, including the one a visit puts in place.
    /// </summary>
    static LordUser Lord
    {
        get { return LordUserManager.instance.lordUser; }
    }

    #region Attendance and deliveries

    [Fact]
    public void TheShortTermAttendanceTablesAreKeptWithTheirVersionAndThePopupOpens()
    {
        using GameWorld world = Lobby();
        // With is_update true, the client is expected to replace its tables: two reward entries
        // and one popup entry, stored under version 7.
        Reply(world, "GET_ATTENDANCE_SHORT_LIST", "{'ERROR':0,'is_update':true,'system_attendance_short_update_idx':7," +
            "'system_attendance_short_popup':[{}],'system_attendance_short_reward':[{},{}]}");

        // The request carries the stored version. A fresh world has stored none, so 0 is sent, as
        // the first assertion checks.
        Assert.True(NetworkManager.instance.SendRequestShortTermAttendanceEvent(ShortAttendDataManager.LoadVersion()));
        world.RunUntilAnswered();

        Assert.Contains("'system_attendance_short_update_idx':0", Sent(world, "GET_ATTENDANCE_SHORT_LIST"));
        Assert.Equal(7, ShortAttendDataManager.LoadVersion());
        // The popup manager keeps its own copy of the version, so both managers have to report 7.
        Assert.Equal(7, ShortAttendPopupManager.LoadVersion());
        Assert.Equal(2, ShortAttendDataManager.instance.data.Count);
        Assert.True(GUIManager.instance.IsOpen(WindowType.ShorTermAttendancePopupGUI));
        Assert.Empty(EngineLoop.Exceptions);
    }

    [Fact]
    public void ADormantAttendanceListNotUpdatedKeepsTheTablesAndOpensItsPopup()
    {
        using GameWorld world = Lobby();
        // One existing entry and version 4 are seeded first, so the test can show that a reply
        // with is_update false leaves them alone.
        ShortAttendDataManager.instance.SetShortTermAttendanceData(new List<AttendanceShortRewardInfo> { new AttendanceShortRewardInfo() });
        ShortAttendDataManager.SaveData(4);
        // The reply's index of 9 is expected to be ignored because is_update is false, so the
        // stored version stays at 4 below.
        Reply(world, "GET_ATTENDANCE_SHORT_LIST", "{'ERROR':0,'is_update':false,'system_attendance_short_update_idx':9}");

        Assert.True(NetworkManager.instance.SendRequestShortTermDormantAttendanceEvent(ShortAttendDataManager.LoadVersion()));
        world.RunUntilAnswered();

        Assert.Contains("'system_attendance_short_update_idx':4", Sent(world, "GET_ATTENDANCE_SHORT_LIST"));
        Assert.Equal(4, ShortAttendDataManager.LoadVersion());
        Assert.True(GUIManager.instance.IsOpen(WindowType.ShortTermDormantAttendancePopupGUI));
        // The dormant path opens its own window, not the regular short-term popup.
        Assert.False(GUIManager.instance.IsOpen(WindowType.ShorTermAttendancePopupGUI));
        Assert.Empty(EngineLoop.Exceptions);
    }

    [Fact]
    public void ARefusedAttendanceListIsToldAndTheNextLoginPopupGoesOn()
    {
        using GameWorld world = Lobby();
        bool postAttendance = false;
        // The post-attendance event stands for the next login popup in the chain. A refusal still
        // has to raise it, or the chain would stop at this request.
        EventGenerator.instance.OnUpdatePostAttendanceEvent += () => postAttendance = true;
        Reply(world, "GET_ATTENDANCE_SHORT_LIST", Refused);

        NetworkManager.instance.SendRequestShortTermAttendanceEvent(0);
        world.RunUntilAnswered();

        Assert.NotNull(AlarmManager.instance.current);
        Assert.True(postAttendance);
        // The refusal stores no version, so the next request sends 0 again.
        Assert.Equal(0, ShortAttendDataManager.LoadVersion());
        Assert.False(GUIManager.instance.IsOpen(WindowType.ShorTermAttendancePopupGUI));
        Assert.Empty(EngineLoop.Exceptions);
    }

    [Fact]
    public void TheNewUserAttendanceOpensTheEventAttendancePopupForALordWithItsCheckList()
    {
        using GameWorld world = Lobby();
        // The lord is marked as owing a new-user attendance popup, with one checked day and
        // is_popup set. The popup is expected to open only because the check list is not empty.
        Lord.newUserAttendanceData = new AttendanceShort { short_type = LordUser.ShortAttendanceNewUser, check_list = new List<int> { 1 }, is_popup = true };
        Lord.isNeedShowNewUserAttendance = true;
        Reply(world, "GET_ATTENDANCE_SHORT_LIST", "{'ERROR':0,'is_update':true,'system_attendance_short_update_idx':3,'system_attendance_short_reward':[{}]}");

        Assert.True(NetworkManager.instance.SendRequstNewUserAttendance(0));
        world.RunUntilAnswered();

        Assert.Equal(3, ShortAttendDataManager.LoadVersion());
        Assert.True(GUIManager.instance.IsOpen(WindowType.EventAttendancePopupGUI));
        Assert.Empty(EngineLoop.Exceptions);
    }

    [Fact]
    public void ANewUserAttendanceWithoutACheckListOpensNothingAndIsNotTriedAgain()
    {
        using GameWorld world = Lobby();
        // Nothing but short_type is set here, so check_list is left unset and there is no day to
        // show.
        Lord.newUserAttendanceData = new AttendanceShort { short_type = LordUser.ShortAttendanceNewUser };
        Lord.isNeedShowNewUserAttendance = true;
        Reply(world, "GET_ATTENDANCE_SHORT_LIST", "{'ERROR':0,'is_update':false}");

        NetworkManager.instance.SendRequstNewUserAttendance(0);
        world.RunUntilAnswered();

        // The flag is cleared even though nothing opened, so the popup is not tried again later in
        // the session.
        Assert.False(Lord.isNeedShowNewUserAttendance);
        Assert.False(GUIManager.instance.IsOpen(WindowType.EventAttendancePopupGUI));
        Assert.Empty(EngineLoop.Exceptions);
    }

    [Fact]
    public void TheNewUserAttendanceButtonOpensTheEightDayBookWhateverTheLordsFlag()
    {
        using GameWorld world = Lobby();
        bool buttonEvent = false;
        EventGenerator.instance.OnUpdateNewUserAttendanceButtonEvent += () => buttonEvent = true;
        Reply(world, "GET_ATTENDANCE_SHORT_LIST", "{'ERROR':0,'is_update':false}");

        // The second argument, false, takes the button path. isNeedShowNewUserAttendance is never
        // set in this test, yet the window opens and the button event fires.
        Assert.True(NetworkManager.instance.SendRequstNewUserAttendance(0, false));
        world.RunUntilAnswered();

        Assert.True(buttonEvent);
        Assert.True(GUIManager.instance.IsOpen(WindowType.EventAttendancePopupGUI));
        Assert.Empty(EngineLoop.Exceptions);
    }

    [Fact]
    public void TheMonthlyDeliveryKeepsEachStartedGiftByItsProduct()
    {
        using GameWorld world = Lobby();
        // Both entries have the same shop code, but the second has an empty start date. The test
        // expects only the first to be kept, with its count of 29 and its received-mail flag.
        Reply(world, "REQ_MONTHLY_DELIVERY", "{'ERROR':0,'delivery_list':[" +
            "{'shop_code':'330001','monthly_start_date':'2024-03-01','remain_count':29,'rev_mail':true}," +
            "{'shop_code':'330001','monthly_start_date':'','remain_count':5}]}");

        Assert.True(NetworkManager.instance.SendRequestMonthlyDelivery());
        world.RunUntilAnswered();

        // The kept gift is read under MonthlyDeliveryType value 1. Assert.Single then shows that
        // the second, unstarted entry added no key of its own.
        LordUser.CoocooGiftData gift = Lord.coocooGifts[(MonthlyDeliveryType)1];
        Assert.Equal(29, gift.remainCount);
        Assert.Equal(new DateTime(2024, 3, 1), gift.startDate);
        Assert.True(gift.isReceivedMail);
        Assert.Single(Lord.coocooGifts);
        Assert.Empty(EngineLoop.Exceptions);
    }

    #endregion

    #region Stamina and timers

    [Fact]
    public void ThePVPStaminaUpdateKeepsTheServersStamina()
    {
        using GameWorld world = Lobby();
        List<PVPNetworkEventType> events = new List<PVPNetworkEventType>();
        // Only the event type is recorded. The list lets the test assert both which events were
        // raised and that each was raised once.
        EventGenerator.instance.OnPVPNetworkEvent += (type, error) => events.Add(type);
        Reply(world, "UPDATE_STAMINA_TIME_PVP", "{'ERROR':0,'pvp_stamina_update_info':{'left_stamina':3,'max_stamina':5}}");

        Assert.True(NetworkManager.instance.SendUpdatePVPStaminaInfo());
        world.RunUntilAnswered();

        Assert.Equal(3, PVPManager.instance.myPVPStaminaInfo.curValue);
        Assert.Equal(5, PVPManager.instance.myPVPStaminaInfo.maxValue);
        // Exactly one event, the success, is expected: the reply's left_stamina of 3 and
        // max_stamina of 5 become curValue and maxValue.
        Assert.Equal(new[] { PVPNetworkEventType.UpdatePVPStaminaSucceeded }, events);
        Assert.Empty(EngineLoop.Exceptions);
    }

    [Fact]
    public void ARefusedPVPStaminaUpdateRaisesOnlyTheFailure()
    {
        using GameWorld world = Lobby();
        // A value of 1 is seeded so the test can show that the refusal leaves the stamina
        // untouched.
        PVPManager.instance.myPVPStaminaInfo.SetData(new PVPStaminaInfo.Data { curValue = 1, maxValue = 5 });
        List<PVPNetworkEventType> events = new List<PVPNetworkEventType>();
        EventGenerator.instance.OnPVPNetworkEvent += (type, error) => events.Add(type);
        Reply(world, "UPDATE_STAMINA_TIME_PVP", Refused);

        NetworkManager.instance.SendUpdatePVPStaminaInfo();
        world.RunUntilAnswered();

        Assert.Equal(1, PVPManager.instance.myPVPStaminaInfo.curValue);
        Assert.Equal(new[] { PVPNetworkEventType.UpdatePVPStaminaFailed }, events);
        // This refusal is reported only through the PVP failure event and raises no alarm, unlike
        // most refusals in this file.
        Assert.Null(AlarmManager.instance.current);
        Assert.Empty(EngineLoop.Exceptions);
    }

    [Fact]
    public void ChargingPVPStaminaFillsItForTheJewelsSpent()
    {
        using GameWorld world = Lobby();
        LordUserManager.instance.UpdateServerData(new LordInfo { jewelry = 500 }, false);
        PVPManager.instance.myPVPStaminaInfo.SetData(new PVPStaminaInfo.Data { curValue = 0, maxValue = 5 });
        List<PVPNetworkEventType> events = new List<PVPNetworkEventType>();
        EventGenerator.instance.OnPVPNetworkEvent += (type, error) => events.Add(type);
        // The shop code is the product's enum value written in hexadecimal, the same form as codes
        // such as '380001' elsewhere. The daily_limit_count entry in the reply is what records the
        // first purchase checked below.
        Reply(world, "SHOP_BUY", "{'ERROR':0,'lord_info':{'jewelry':380}," +
            "'daily_limit_count':{'daily_type':" + (int)LimitCountType.ShopPurchaseCount + ",'daily_code':'" + ((int)NetworkManager.enumSHOP_PRODUCT_ID.PVP_STAMINA).ToString("X") + "'}}");

        Assert.True(NetworkManager.instance.SendShopChargePVPStamina());
        world.RunUntilAnswered();

        Assert.Contains("'shop_code':'" + ((int)NetworkManager.enumSHOP_PRODUCT_ID.PVP_STAMINA).ToString("X") + "'", Sent(world, "SHOP_BUY"));
        // The purchase fills stamina to its maximum of 5 from 0. The jewels fall from 500 to 380
        // because lord_info replaces the lord's jewelry, and Lord.cash reads it.
        Assert.Equal(5, PVPManager.instance.myPVPStaminaInfo.curValue);
        Assert.Equal(380, Lord.cash);
        Assert.True(ShopManager.instance.IsHaveFirstPurchase((int)NetworkManager.enumSHOP_PRODUCT_ID.PVP_STAMINA));
        // Other PVP events may come before the charge success, so only the last one is checked.
        Assert.Equal(PVPNetworkEventType.ChargePVPStaminaSucceeded, events.Last());
        Assert.Empty(EngineLoop.Exceptions);
    }

    [Fact]
    public void TheStaminaUpdateKeepsTheLordsStaminaAndItsTimer()
    {
        using GameWorld world = Lobby();
        // The flag is nullable so that the test fails if OnLordInfo is never raised at all.
        LordFlag? flag = null;
        EventGenerator.instance.OnLordInfo += (f, p) => flag = f;
        Reply(world, "UPDATE_STAMINA_TIME", "{'ERROR':0,'left_seconds':240,'left_stamina':17,'max_stamina':60}");

        Assert.True(NetworkManager.instance.SendUpdateStaminaTime());
        world.RunUntilAnswered();

        Assert.Equal(17, Lord.stamina);
        Assert.Equal(60, Lord.maxStamina);
        // left_seconds of 240 becomes the lord's float countdown of 240 seconds until the next
        // stamina update.
        Assert.Equal(240f, Lord.leftTimeUpdateStamina);
        Assert.Equal(LordFlag.Stamina, flag);
        Assert.Empty(EngineLoop.Exceptions);
    }

    [Fact]
    public void WhenTheDailyTimerRunsOutTheDailyDataAndTheEventTableAreRenewed()
    {
        using GameWorld world = Lobby();
        // The seeded daily count for 360001 and event idx 1 have to disappear after the renewal.
        // That shows the reply replaces the earlier data and does not merge with it.
        LimitCountManager.instance.AddLimitCount(new DailyCountInfo { daily_type = LimitCountType.ShopPurchaseCount, daily_code = "360001" });
        EventManager.instance.AddEvent(new GameEventInfo(new EventTable { idx = 1 }));
        bool dailyData = false, onTimeEvent = false;
        EventGenerator.instance.OnUpdateDailyData += () => dailyData = true;
        EventGenerator.instance.OnUpdateOnTimeEvent += () => onTimeEvent = true;
        Reply(world, "UPDATE_DAILY_DATA", "{'ERROR':0,'left_seconds':3600,'daily_counts':[{'daily_type':" + (int)LimitCountType.ShopPurchaseCount + ",'daily_code':'380001'}]}");
        // The region code '101' and the split date and time fields check how the event table is
        // parsed: the code is read as hex, and the end time takes its day from end_date and its
        // hour from end_time.
        Reply(world, "GET_EVENT_TABLE", "{'ERROR':0,'event_tables':[{'idx':5,'region_code':'101','start_date':'2024-01-01T00:00:00','start_time':'2024-01-01T09:00:00'," +
            "'end_date':'2024-01-07T00:00:00','end_time':'2024-01-01T18:00:00','main_gold_rate':2.0}]}");
        // With scheduling started and the timer set just above zero, the next engine tick lets the
        // timer run out and send UPDATE_DAILY_DATA without any direct call.
        GameScheduler.instance.StartSchduling();
        GameScheduler.instance.leftTimeToUpdateDailyData = 0.01f;

        // The first pump answers UPDATE_DAILY_DATA. The second answers the requests it leads to,
        // GET_EVENT_TABLE and GET_LABORATORY_INFO.
        world.RunUntilAnswered();
        world.RunUntilAnswered();

        Assert.NotNull(world.LastRequest("UPDATE_DAILY_DATA"));
        // The scheduler keeps counting down after the reply sets 3600 seconds, so only a range
        // just under 3600 can be checked.
        Assert.InRange(GameScheduler.instance.leftTimeToUpdateDailyData, 3590f, 3600f);
        // Codes are looked up as numbers, so 0x360001 finds the entry stored as '360001' if one is
        // still kept.
        Assert.Null(LimitCountManager.instance.GetLimitCountInfo(LimitCountType.ShopPurchaseCount, 0x360001));
        Assert.NotNull(LimitCountManager.instance.GetLimitCountInfo(LimitCountType.ShopPurchaseCount, 0x380001));
        Assert.True(dailyData);
        Assert.NotNull(world.LastRequest("GET_LABORATORY_INFO"));
        GameEventInfo onTime = Assert.Single(EventManager.instance.eventList);
        // '101' is read as the hex value 0x101, not as decimal 101.
        Assert.Equal(0x101, onTime.regionId);
        // The expected value combines the date from end_date with the 18:00 clock time from
        // end_time. The date in start_time and end_time is not used.
        Assert.Equal(new DateTime(2024, 1, 7, 18, 0, 0), onTime.endTime);
        Assert.True(onTimeEvent);
        Assert.Empty(EngineLoop.Exceptions);
    }

    [Fact]
    public void WhenTheEventTimerRunsOutTheEventRewardSetsItAgain()
    {
        using GameWorld world = Lobby();
        Reply(world, "GET_EVENT_REWARD", "{'ERROR':0,'left_time':600}");
        GameScheduler.instance.StartSchduling();
        // Setting the event timer just above zero makes the scheduler send GET_EVENT_REWARD on the
        // next tick. left_time of 600 then restarts the countdown, which is why a range just under
        // 600 is checked.
        GameScheduler.instance.leftTimeEvent = 0.01f;

        world.RunUntilAnswered();
        world.RunUntilAnswered();

        Assert.NotNull(world.LastRequest("GET_EVENT_REWARD"));
        Assert.InRange(GameScheduler.instance.leftTimeEvent, 590f, 600f);
        Assert.Empty(EngineLoop.Exceptions);
    }

    [Fact]
    public void AnEventRewardWithoutATimeLeftAsksAgainInAnHour()
    {
        using GameWorld world = Lobby();
        // A left_time of -1 means the reply gives no time. The client is expected to ask again
        // after 3600 seconds.
        Reply(world, "GET_EVENT_REWARD", "{'ERROR':0,'left_time':-1}");

        Assert.True(NetworkManager.instance.SendGetEventReward());
        world.RunUntilAnswered();

        // Scheduling was never started in this test, so the timer does not tick down and can be
        // checked for an exact value.
        Assert.Equal(3600f, GameScheduler.instance.leftTimeEvent);
        Assert.Empty(EngineLoop.Exceptions);
    }

    #endregion

    #region Events and achievements

    [Fact]
    public void TheBuffEventTableReplacesTheBuffEventsAndItsIndex()
    {
        using GameWorld world = Lobby();
        // The index and the event already stored must be replaced, not merged: the request sends
        // the old index of 2, and afterwards only event 8 remains under index 6.
        EventManager.instance.buffEventTableIdx = 2;
        EventManager.instance.buffEventList.Add(new BuffEvent { eventNo = 1 });
        Reply(world, "EVENT_BUFF_INFO", "{'ERROR':0,'idx':6,'buff_event_list':[{'eventNo':8,'numbering':3,'regionType':0," +
            "'startDate':'2024-01-01T00:00:00','endDate':'2099-01-01T00:00:00'}]}");

        Assert.True(NetworkManager.instance.SendEventBuffInfo());
        world.RunUntilAnswered();

        Assert.Contains("'idx':2", Sent(world, "EVENT_BUFF_INFO"));
        Assert.Equal(6, EventManager.instance.buffEventTableIdx);
        Assert.Equal(8, Assert.Single(EventManager.instance.buffEventList).eventNo);
        Assert.Empty(EngineLoop.Exceptions);
    }

    [Fact]
    public void TheAchievementEventScheduleKeepsItsIndexAndLists()
    {
        using GameWorld world = Lobby();
        AchievementEventManager.instance.event_time_idx = 4;
        // The reply holds two event achievements, one process achievement and one reward choice.
        // The request sends the stored time index of 4, and the stored index becomes 5.
        Reply(world, "GET_ACHIEVENT_SCHEDULE", "{'ERROR':0,'achieve_time_idx':5,'activate_event_achieve':[{},{}]," +
            "'activate_process_achieve':[{}],'reward_info':[{'event_id':12,'reward_choice':1}]}");

        Assert.True(NetworkManager.instance.SendAchieveEventScheduleData());
        world.RunUntilAnswered();

        Assert.Contains("'achieve_time_idx':4", Sent(world, "GET_ACHIEVENT_SCHEDULE"));
        Assert.Equal(5, AchievementEventManager.instance.event_time_idx);
        Assert.Equal(2, AchievementEventManager.instance.eventAchievementList.Count);
        Assert.Single(AchievementEventManager.instance.processAchievementList);
        Assert.Equal(12, AchievementEventManager.instance.rewardInfoList[0].event_id);
        Assert.Empty(EngineLoop.Exceptions);
    }

    [Fact]
    public void ARegisteredLordAsksOnceForThePermanentAccountAchievement()
    {
        using GameWorld world = Lobby();
        bool newAchieve = false;
        // Uses |= so that a later notification with show set to false, or of another type, does
        // not clear a hit already seen.
        EventGenerator.instance.OnUpdateMenuNotify += (type, show) => newAchieve |= type == MenuNotifyType.ShowNewAchieve && show;
        Reply(world, "REQ_ACHIEVE_PERMANENT_ACCOUNT", "{'ERROR':0,'permanent_achieve_arr':[{'acv_permanent_code':'B00003','permanent_achieve':true}]}");

        // It is called twice, but Assert.Single on the request log expects one request. Once
        // isRequestedPermanentAccount is set, the second call sends nothing.
        AchievementManager.instance.CheckAchievePermanentAccount();
        world.RunUntilAnswered();
        AchievementManager.instance.CheckAchievePermanentAccount();
        world.RunUntilAnswered();

        Assert.Single(world.server.Requests);
        Assert.True(AchievementManager.instance.isRequestedPermanentAccount);
        // The code 'B00003' is looked up as 0xB00003. Its achievement type comes from
        // GetAchievementType, and the entry has to be rewardable after the reply.
        Assert.True(AchievementManager.instance.GetAchievement(AchievementManager.GetAchievementType(0xB00003), 0xB00003).isRewardable);
        Assert.True(newAchieve);
        Assert.Empty(EngineLoop.Exceptions);
    }

    [Fact]
    public void ARefusedPermanentAccountAchievementIsAskedAgainNextTime()
    {
        using GameWorld world = Lobby();
        Reply(world, "REQ_ACHIEVE_PERMANENT_ACCOUNT", Refused);

        AchievementManager.instance.CheckAchievePermanentAccount();
        world.RunUntilAnswered();

        // The refusal leaves isRequestedPermanentAccount false, so the next
        // CheckAchievePermanentAccount sends the request again.
        Assert.False(AchievementManager.instance.isRequestedPermanentAccount);
        Assert.NotNull(AlarmManager.instance.current);
        Assert.Empty(EngineLoop.Exceptions);
    }

    #endregion

    #region Side stories, heroes and friends

    [Fact]
    public void ReadingASideStoryAndTakingItsRewardMarkThemAndGiveTheReward()
    {
        using GameWorld world = Lobby();
        LordUserManager.instance.UpdateServerData(new LordInfo { gold = 100 }, false);
        List<SubScenarioEvent> events = new List<SubScenarioEvent>();
        EventGenerator.instance.OnUpdateSubScenarioEvent += (type, id) => events.Add(type);
        // READ_SUB_STORY gets no scripted reply. Only the reward reply carries data: gold of 700,
        // one equipment item with index 901, and one equipment book entry with index 41.
        Reply(world, "RECV_REWARD_SUB_STORY", "{'ERROR':0,'lord_info':{'gold':700},'add_equip':{'equip_idx':901,'equip_code':'510101'}," +
            "'equip_books':[{'book_idx':41,'equip_code':'510101'}]}");

        Assert.True(NetworkManager.instance.SendReadSubStory(102));
        world.RunUntilAnswered();
        Assert.True(NetworkManager.instance.SendRecvRewardSubStory(102));
        world.RunUntilAnswered();

        Assert.Contains("'ss_code':102", Sent(world, "READ_SUB_STORY"));
        Assert.Equal(new List<int> { 102 }, SubScenarioClearManager.instance.readStoryCodes);
        // After rewarding story code 102, the rewarded scene list is expected to hold 1. The read
        // list holds the story code itself.
        Assert.Equal(new List<int> { 1 }, SubScenarioClearManager.instance.rewardedSubScenes);
        Assert.Equal(700, Lord.gold);
        Assert.NotNull(InventoryEquipmentManager.instance.GetItem(901L));
        Assert.True(EquipmentDictionaryManager.instance.equipBooks.ContainsKey(41));
        // The read event comes before the reward event, matching the order of the two sends. The
        // event name Reawrd is the enum member as declared.
        Assert.Equal(new[] { SubScenarioEvent.Read, SubScenarioEvent.Reawrd }, events);
        Assert.Empty(EngineLoop.Exceptions);
    }

    [Fact]
    public void ARefusedSideStoryReadMarksNothing()
    {
        using GameWorld world = Lobby();
        Reply(world, "READ_SUB_STORY", Refused);

        // The return value of the send is not checked here; only the state after the refused reply
        // matters.
        NetworkManager.instance.SendReadSubStory(101);
        world.RunUntilAnswered();

        Assert.Empty(SubScenarioClearManager.instance.readStoryCodes);
        Assert.NotNull(AlarmManager.instance.current);
        Assert.Empty(EngineLoop.Exceptions);
    }

    [Fact]
    public void TheLoginsReadSideStoriesAreKeptWhenTheSceneTableKnowsThem()
    {
        using GameWorld world = Lobby();
        // Story 999 is expected to be dropped because the scene table does not know it. Story 101
        // is read but has no reward, so only 201 adds a rewarded scene.
        Reply(world, "GET_MY_READ_SUB_STORY_INFO", "{'ERROR':0,'read_sub_stories':[{'ss_code':201,'recv_reward':true},{'ss_code':101},{'ss_code':999,'recv_reward':true}]}");

        Assert.True(NetworkManager.instance.SendGetMyReadSubStoryInfo());
        world.RunUntilAnswered();

        // Known codes keep the order in which the reply sent them.
        Assert.Equal(new List<int> { 201, 101 }, SubScenarioClearManager.instance.readStoryCodes);
        Assert.Equal(new List<int> { 2 }, SubScenarioClearManager.instance.rewardedSubScenes);
        Assert.Empty(EngineLoop.Exceptions);
    }

    [Fact]
    public void TakingACreatureSendsItsCode()
    {
        using GameWorld world = Lobby();

        // No reply is scripted for TAKE_CREATURE. The test checks only the code in the request and
        // that no alarm appears.
        Assert.True(NetworkManager.instance.SendTakeCreature("100101"));
        world.RunUntilAnswered();

        Assert.Contains("'crs_code':'100101'", Sent(world, "TAKE_CREATURE"));
        Assert.Null(AlarmManager.instance.current);
        Assert.Empty(EngineLoop.Exceptions);
    }

    [Fact]
    public void TheHiredSoldierDeckIsKeptAndSettingTheMercenaryReplacesIt()
    {
        using GameWorld world = Lobby();
        // Both creatures are owned before the replies arrive, so the mercenary index 12 can be
        // matched to an inventory object.
        InventoryCreatureManager.instance.AddOwnedCreature(new InventoryCreatureData(new CreatureInfo { crs_idx = 11, crs_code = "100101" }, LordType.Mine));
        InventoryCreatureManager.instance.AddOwnedCreature(new InventoryCreatureData(new CreatureInfo { crs_idx = 12, crs_code = "100201" }, LordType.Mine));
        List<ExpeditionEvent> events = new List<ExpeditionEvent>();
        EventGenerator.instance.OnUpdateExpedition += (type, param) => events.Add(type);
        Reply(world, "GET_HIRED_SOLDIER_DECK", "{'ERROR':0,'hired_soldier_idx':11,'hired_soldier_deck':[{'crs_idx':11,'equip_idx':301,'equip_code':'510101'}]}");
        Reply(world, "SET_HIRED_SOLDIER", "{'ERROR':0,'hired_soldier_idx':12,'is_daily_reset':true}");

        Assert.True(NetworkManager.instance.SendGetHiredSoldier());
        world.RunUntilAnswered();
        // The hired deck's equipment entry with index 301 is kept before the mercenary is changed.
        Assert.Equal(301, Assert.Single(ExpeditionManager.instance.mercenaryEquipments).equip_idx);
        Assert.True(NetworkManager.instance.SendSetHiredSoldier(12));
        world.RunUntilAnswered();

        Assert.Contains("'crs_idx':12", Sent(world, "SET_HIRED_SOLDIER"));
        Assert.Equal(12, ExpeditionManager.instance.mercenaryID);
        // Assert.Same requires the very inventory object for creature 12, not a copy built from
        // the reply.
        Assert.Same(InventoryCreatureManager.instance.GetItem(12L), ExpeditionManager.instance.mercenaryCreature);
        // Setting a new mercenary empties the equipment saved for the old one.
        Assert.Empty(ExpeditionManager.instance.savedEquipmentDatas);
        // is_daily_reset in the SET_HIRED_SOLDIER reply sets the daily achievement reset flag.
        Assert.True(AchievementManager.instance.isDailyAchieveReset);
        Assert.Equal(new[] { ExpeditionEvent.GetMercenary, ExpeditionEvent.SetMercenary }, events);
        Assert.Empty(EngineLoop.Exceptions);
    }

    [Fact]
    public void SettingMyWordKeepsItAndARefusalKeepsTheOldOne()
    {
        using GameWorld world = Lobby();
        Lord.myWord = "Hello";
        List<LordEventType> events = new List<LordEventType>();
        EventGenerator.instance.OnLordEvent += type => events.Add(type);

        // The first SET_LINE has no scripted reply and is expected to succeed. The refusal is
        // scripted only for the second send.
        Assert.True(NetworkManager.instance.SendSetLine("Onward!"));
        world.RunUntilAnswered();
        Assert.Equal("Onward!", Lord.myWord);
        Reply(world, "SET_LINE", Refused);
        NetworkManager.instance.SendSetLine("Rest.");
        world.RunUntilAnswered();

        Assert.Contains("'line':'Rest.'", Sent(world, "SET_LINE"));
        // The refused line "Rest." was sent, as the request check shows, but the word kept is
        // still "Onward!".
        Assert.Equal("Onward!", Lord.myWord);
        Assert.Equal(new[] { LordEventType.SetMyWord, LordEventType.FailToSetMyWord }, events);
        Assert.NotNull(AlarmManager.instance.current);
        Assert.Empty(EngineLoop.Exceptions);
    }

    [Fact]
    public void SearchingAnotherLordKeepsTheFirstFoundAndNamesHim()
    {
        using GameWorld world = Lobby();
        long found = 0;
        // Only the search event is recorded, so other friend events raised during the reply cannot
        // change found.
        EventGenerator.instance.OnUpdateFriend += (type, id) => { if (type == FriendEventType.SearchOtherLord) found = id; };
        Reply(world, "REQ_SEARCH_FRIEND", "{'ERROR':0,'friend_lists':[{'friend_idx':3001,'friend_nick':'Rival','lord_level':20},{'friend_idx':3002,'friend_nick':'Rival2'}]}");

        Assert.True(NetworkManager.instance.SendSearchOtherLord("Rival"));
        world.RunUntilAnswered();

        Assert.Contains("'look_for_nick':'Rival'", Sent(world, "REQ_SEARCH_FRIEND"));
        // The reply lists two lords, but only the first, 3001, is reported and kept in the search
        // list.
        Assert.Equal(3001, found);
        Assert.Equal("Rival", Assert.Single(FriendManager.instance.GetFriendList(FriendType.Search)).nickName);
        Assert.Empty(EngineLoop.Exceptions);
    }

    [Fact]
    public void VisitingAPVPLordAsksForHisGuildAndThenShowsHim()
    {
        using GameWorld world = Lobby();
        // The reserved visit mode has to be set before sending. After a success it moves to
        // visitMode and is reset to None.
        GUIManager.instance.visitReserveMode = VisitMode.PVP;
        Reply(world, "GET_VISIT_ATTACK_TEAM_PVP", "{'ERROR':0,'f_lord_info':{'nick_name':'Rival','lord_level':33}," +
            "'creatures':[{'crs_idx':77,'crs_code':'100101','grade':2}],'pvp_attack_teams':['100101']}");
        Reply(world, "GET_FRIEND_GUILD_INFO", "{'ERROR':0,'guild_info':{'guild_idx':88,'guild_name':'Wolves'}}");

        Assert.True(NetworkManager.instance.SendVisitPVPUser(3001));
        // One pump covers both requests, since the guild request for the same lord index goes out
        // after the PVP team reply.
        world.RunUntilAnswered();

        Assert.Contains("'req_lord_idx':3001", Sent(world, "GET_VISIT_ATTACK_TEAM_PVP"));
        Assert.Contains("'selected_lord_idx':3001", Sent(world, "GET_FRIEND_GUILD_INFO"));
        Assert.Equal(VisitMode.PVP, GUIManager.instance.visitMode);
        Assert.Equal(3001, GUIManager.instance.visitUserId);
        // Lord.nickName now reads "Rival" because, after the visit, lordUser holds the visited
        // lord's info.
        Assert.Equal("Rival", Lord.nickName);
        Assert.Equal("Wolves", VisitManager.instance.visitMemberGuildInfo.guild_name);
        Assert.Equal(VisitMode.None, GUIManager.instance.visitReserveMode);
        Assert.Empty(EngineLoop.Exceptions);
    }

    [Fact]
    public void AFailedPVPVisitGivesBackTheWindowLeft()
    {
        using GameWorld world = Lobby();
        GUIManager.instance.visitReserveMode = VisitMode.PVP;
        // A window is pushed so the test can show that a failed visit reopens it.
        GuildSystemManager.instance.PushWindowType(WindowType.NormalShop);
        Reply(world, "GET_VISIT_ATTACK_TEAM_PVP", Refused);

        NetworkManager.instance.SendVisitPVPUser(3001);
        world.RunUntilAnswered();

        // The refusal stops the chain before the guild request is sent.
        Assert.Null(world.LastRequest("GET_FRIEND_GUILD_INFO"));
        Assert.Equal(VisitMode.None, GUIManager.instance.visitReserveMode);
        Assert.True(GUIManager.instance.IsOpen(WindowType.NormalShop));
        Assert.NotNull(AlarmManager.instance.current);
        Assert.Empty(EngineLoop.Exceptions);
    }

    [Fact]
    public void TheDungeonsRecommendedMercenariesLeaveOutMyFriends()
    {
        using GameWorld world = Lobby();
        // Friend 502 is already a game friend, so of the two recommended lords only 501 is
        // expected to be kept.
        FriendManager.instance.AddFriend(FriendType.Game, new FriendInfo(new LordFriend { friend_idx = 502, friend_nick = "Pal" }, FriendType.Game));
        Reply(world, "DUNGEON_RECOM_INFO", "{'ERROR':0,'recommend_list':[{'friend_idx':501,'friend_nick':'Ally'},{'friend_idx':502,'friend_nick':'Pal'}]}");

        // The dungeon code 0x101001 is sent as the hex string '101001'.
        Assert.True(NetworkManager.instance.SendRecommendHero(0x101001));
        world.RunUntilAnswered();

        Assert.Contains("'dg_code':'101001'", Sent(world, "DUNGEON_RECOM_INFO"));
        Assert.Equal(501, Assert.Single(FriendManager.instance.GetFriendList(FriendType.DungeonRecommendMercenary)).userId);
        Assert.Empty(EngineLoop.Exceptions);
    }

    #endregion

    #region Menus, coupons and items

    [Fact]
    public void TheRecommendedEquipmentKeepsEachValidSetGroupOnce()
    {
        using GameWorld world = Lobby();
        // Set group 9 is seeded so the test can show that the reply replaces the list.
        RecommendEquipmentManager.instance.recommendedSetGroupIds.Add(9);
        Reply(world, "GET_RECOMMEND_EQUIPMENTS", "{'ERROR':0,'set_group_list':[3,-1,5,3]}");

        Assert.True(NetworkManager.instance.SendGetRecommendEquipmentInfo());
        world.RunUntilAnswered();

        // From [3,-1,5,3], the -1 and the repeated 3 are dropped, and the order of first
        // appearance is kept.
        Assert.Equal(new List<int> { 3, 5 }, RecommendEquipmentManager.instance.recommendedSetGroupIds);
        Assert.Empty(EngineLoop.Exceptions);
    }

    [Fact]
    public void TheSideMenuTableIsKeptInMenuOrderTiesAsSent()
    {
        using GameWorld world = Lobby();
        // The null entry is dropped, and the rest are sorted by menuOrder. The two entries with
        // order 2 keep the order in which they were sent.
        Reply(world, "GET_SIDE_MENU_CONTROL", "{'ERROR':0,'side_menu_list':[{'menuOrder':2},null,{'menuOrder':1},{'menuOrder':2}]}");

        Assert.True(NetworkManager.instance.SendGetSideMenuControlTable());
        world.RunUntilAnswered();

        Assert.Equal(new[] { 1, 2, 2 }, SideMenuControlManager.instance.data.Select(entry => entry.menuOrder));
        Assert.Empty(EngineLoop.Exceptions);
    }

    [Fact]
    public void TheInspectServerAsksForNoSideMenu()
    {
        using GameWorld world = Lobby();
        // On the inspect server the send returns false and no request is logged, so pumping has
        // nothing to answer.
        GameConfig.instance.isInspectServer = true;

        Assert.False(NetworkManager.instance.SendGetSideMenuControlTable());
        world.RunUntilAnswered();

        Assert.Empty(world.server.Requests);
    }

    [Fact]
    public void ACouponGivesWhatItHoldsAndMarksTheMailItSent()
    {
        using GameWorld world = Lobby();
        LordUserManager.instance.UpdateServerData(new LordInfo { jewelry = 10 }, false);
        bool mailMark = false;
        // The mail-reward mark has to be raised, since the coupon's game_reward is delivered by
        // mail.
        EventGenerator.instance.OnUpdateMenuNotify += (type, show) => mailMark |= type == MenuNotifyType.MailNewRewardGet && show;
        Reply(world, "USE_COUPON_CN", "{'ERROR':0,'lord_info':{'jewelry':110},'items':[{'item_idx':77,'item_code':'250001','item_count':2}]," +
            "'game_reward':[{'reward_type':1,'code':'250001','count':1}]}");

        Assert.True(NetworkManager.instance.SendUseCoupon(CouponType.Normal, "WELCOME"));
        world.RunUntilAnswered();

        Assert.Contains("'coupon_code':'WELCOME'", Sent(world, "USE_COUPON_CN"));
        // The lord's jewelry rises from 10 to the 110 in lord_info, and item 250001 is held twice.
        Assert.Equal(110, Lord.cash);
        Assert.Equal(2, InventoryItemManager.instance.GetItemCount(0x250001));
        Assert.True(mailMark);
        Assert.Empty(EngineLoop.Exceptions);
    }

    [Fact]
    public void UsingAnItemKeepsTheStackLeftAndWhatItGave()
    {
        using GameWorld world = Lobby();
        // A stack of 3 is seeded. The reply's count of 2 is the stack left after the use, so the
        // inventory takes that count rather than subtracting.
        InventoryItemManager.instance.UpdateItem(new ItemInfo { item_idx = 77, item_code = "250001", item_count = 3 });
        ItemInfo used = null;
        EventGenerator.instance.OnUseInvenItemEvent += item => used = item;
        Reply(world, "USE_ITEM", "{'ERROR':0,'lord_info':{'gold':900},'use_item':{'item_idx':77,'item_code':'250001','item_count':2}}");

        NetworkManager.instance.SendUseInvenItem("250001");
        world.RunUntilAnswered();

        Assert.Contains("'item_code':'250001'", Sent(world, "USE_ITEM"));
        Assert.Equal(2, InventoryItemManager.instance.GetItemCount(0x250001));
        Assert.Equal(900, Lord.gold);
        // The event receives the item as updated from the reply, with 2 left.
        Assert.Equal(2, used.item_count);
        Assert.Empty(EngineLoop.Exceptions);
    }

    [Fact]
    public void AnItemUseReplyWithoutTheStackStillNamesTheItemHeld()
    {
        using GameWorld world = Lobby();
        InventoryItemManager.instance.UpdateItem(new ItemInfo { item_idx = 77, item_code = "250001", item_count = 3 });
        ItemInfo used = null;
        EventGenerator.instance.OnUseInvenItemEvent += item => used = item;

        // No USE_ITEM reply is scripted here, so the reply has no use_item. The event still gets
        // the held item, index 77, with its count of 3 unchanged.
        NetworkManager.instance.SendUseInvenItem("250001");
        world.RunUntilAnswered();

        Assert.Equal(77, used.item_idx);
        Assert.Equal(3, used.item_count);
        Assert.Empty(EngineLoop.Exceptions);
    }

    #endregion

    #region Laboratory, genes and the dimension break

    [Fact]
    public void TheLaboratoryToolsSendTheirKindAndGiveWhatTheyMade()
    {
        using GameWorld world = Lobby();
        LordUserManager.instance.UpdateServerData(new LordInfo { jewelry = 100 }, false);
        Reply(world, "USE_LABORATORY", "{'ERROR':0,'lord_info':{'jewelry':90},'items':[{'item_idx':5,'item_code':'30001','item_count':4}]}");

        // The three laboratory sends share USE_LABORATORY and the same scripted reply. They differ
        // only in tool_type and use_cash.
        Assert.True(NetworkManager.instance.SendGoodsCollection(GoodsCollectionType.Instant, true));
        world.RunUntilAnswered();
        Assert.True(NetworkManager.instance.SendGoodsDrawCuts(GoodsDrawCutsType.Normal, false));
        world.RunUntilAnswered();
        Assert.True(NetworkManager.instance.SendGoodsReceipt(GoodsReceiptType.Normal, false));
        world.RunUntilAnswered();

        // The requests are indexed in the order of the sends, so index 0 is the collection, 1 the
        // cutting and 2 the receipt.
        string[] sent = world.server.Requests.Select(r => r.Replace('"', '\'')).ToArray();
        Assert.Contains("'tool_type':" + (int)GachaSourceType.Collect + ",'use_cash':true", sent[0]);
        Assert.Contains("'tool_type':" + (int)GachaSourceType.Cutting, sent[1]);
        Assert.Contains("'tool_type':" + (int)GachaSourceType.Prescription, sent[2]);
        Assert.Equal(90, Lord.cash);
        // Item code '30001' is held as 0x30001, with the count of 4 from the last reply.
        Assert.Equal(4, InventoryItemManager.instance.GetItemCount(0x30001));
        Assert.Empty(EngineLoop.Exceptions);
    }

    [Fact]
    public void CulturingAGeneCountsTheGeneMade()
    {
        using GameWorld world = Lobby();
        Reply(world, "REQ_TRANSFORM_GENE", "{'ERROR':0,'lord_info':{'gold':400},'genes':[{'gene_code':'700001'}]}");

        // The three arguments become machine_no 2, increase_count 3, and the creature code
        // 0x100101 written as the hex string '100101'.
        NetworkManager.instance.SendGeneCulture(2, 3, 0x100101);
        world.RunUntilAnswered();

        string request = Sent(world, "REQ_TRANSFORM_GENE");
        Assert.Contains("'machine_no':2", request);
        Assert.Contains("'increase_count':3", request);
        Assert.Contains("'creature_id':'100101'", request);
        // The gene in the reply has no count, and the client counts one gene made.
        Assert.Equal(1, GeneDataManager.instance.GetGeneData(0x700001).haveCount);
        Assert.Equal(400, Lord.gold);
        Assert.Empty(EngineLoop.Exceptions);
    }

    [Fact]
    public void ChargingTheGeneCultureSpendsTheJewels()
    {
        using GameWorld world = Lobby();
        LordUserManager.instance.UpdateServerData(new LordInfo { jewelry = 100 }, false);
        Reply(world, "REQ_TRANSFORM_GENE", "{'ERROR':0,'lord_info':{'jewelry':70}}");

        // The charge request sends machine_no 1 and the creature_id '-1' rather than a creature
        // code, and the jewels fall from 100 to 70.
        Assert.True(NetworkManager.instance.SendGeneCultureCharge(GeneCultureType.Instant, true));
        world.RunUntilAnswered();

        string request = Sent(world, "REQ_TRANSFORM_GENE");
        Assert.Contains("'use_cash':true", request);
        Assert.Contains("'machine_no':1", request);
        Assert.Contains("'creature_id':'-1'", request);
        Assert.Equal(70, Lord.cash);
        Assert.Empty(EngineLoop.Exceptions);
    }

    [Fact]
    public void TheDimensionStatInfoKeepsThePotionsAndTheirResetTime()
    {
        using GameWorld world = Lobby();
        // This reply carries the potion count and the seconds left until reset.
        Reply(world, "GET_MY_HEROES", "{'ERROR':0,'potion_count':4,'left_seconds':120}");

        Assert.True(NetworkManager.instance.SendGetDimensionStatInfo());
        world.RunUntilAnswered();

        Assert.Equal(4, DimensionBreakManager.instance.potionCount);
        // The reset countdown starts at 120 seconds and keeps running while the engine is pumped,
        // hence the range of 115 to 120.
        Assert.InRange(DimensionBreakManager.instance.leftResetSeconds, 115, 120);
        Assert.Empty(EngineLoop.Exceptions);
    }

    [Fact]
    public void TheDimensionBreakMatchingPowerIsKeptOnlyWhenTheServerTookIt()
    {
        using GameWorld world = Lobby();

        // The first SET_SAVE_FORCE has no scripted reply and is expected to succeed, so 5400 is
        // kept.
        Assert.True(NetworkManager.instance.SendDimensionBreakMatchingPP(5400));
        world.RunUntilAnswered();
        Assert.Equal(5400, PVPManager.instance.dimensionBreakMatchingCP);
        Reply(world, "SET_SAVE_FORCE", Refused);
        NetworkManager.instance.SendDimensionBreakMatchingPP(6000);
        world.RunUntilAnswered();

        Assert.Contains("'combat_force':6000", Sent(world, "SET_SAVE_FORCE"));
        // The refused 6000 was sent, but the kept value stays 5400.
        Assert.Equal(5400, PVPManager.instance.dimensionBreakMatchingCP);
        Assert.NotNull(AlarmManager.instance.current);
        Assert.Empty(EngineLoop.Exceptions);
    }

    [Fact]
    public void BuyingAStageRematchSpendsTheJewelsAndRaisesShopBuyComplete()
    {
        using GameWorld world = Lobby();
        LordUserManager.instance.UpdateServerData(new LordInfo { jewelry = 100 }, false);
        int bought = 0;
        EventGenerator.instance.OnShopBuyComplete += (shopId, result) => bought = shopId;
        Reply(world, "SHOP_BUY", "{'ERROR':0,'lord_info':{'jewelry':60},'items':[{'item_idx':6,'item_code':'250001','item_count':1}]}");

        // The shop code 0x380001 is sent as the hex string '380001', with a buy count of 1.
        Assert.True(NetworkManager.instance.SendBuyStageRematchingItem(0x380001));
        world.RunUntilAnswered();

        Assert.Contains("'shop_code':'380001'", Sent(world, "SHOP_BUY"));
        Assert.Contains("'buy_count':1", Sent(world, "SHOP_BUY"));
        // OnShopBuyComplete receives the numeric shop code, which is the same 0x380001 that was
        // passed in.
        Assert.Equal(0x380001, bought);
        Assert.Equal(60, Lord.cash);
        Assert.Equal(1, InventoryItemManager.instance.GetItemCount(0x250001));
        Assert.Empty(EngineLoop.Exceptions);
    }

    [Fact]
    public void TheEquipmentDictionaryCheckAddsTheEntriesMissing()
    {
        using GameWorld world = Lobby();
        // Entries 3 and 8 are held locally. The check request sends the last index 8, the first
        // index 3 and the count 2 so that the server can return what is missing.
        EquipmentDictionaryManager.instance.AddEquipmentDataID("510101", 3);
        EquipmentDictionaryManager.instance.AddEquipmentDataID("510101", 8);
        bool updated = false;
        EventGenerator.instance.OnUpdateEquipmentDictionary += () => updated = true;
        Reply(world, "GET_EQUIP_BOOK", "{'ERROR':0,'equip_books':[{'book_idx':5,'equip_code':'520101'}]}");

        Assert.True(EquipmentDictionaryManager.instance.SendVerification());
        world.RunUntilAnswered();

        Assert.Contains("'last_book_idx':8,'first_book_idx':3,'equip_book_length':2", Sent(world, "GET_EQUIP_BOOK"));
        // Index 5 from the reply falls between the two held entries, and the keys are expected in
        // ascending order.
        Assert.Equal(new long[] { 3, 5, 8 }, EquipmentDictionaryManager.instance.equipBooks.Keys);
        Assert.True(updated);
        Assert.Empty(EngineLoop.Exceptions);
    }

    [Fact]
    public void TheLevelUpPackageRewardMarksTheLevelsTaken()
    {
        using GameWorld world = Lobby();
        int bought = 0;
        EventGenerator.instance.OnShopBuyComplete += (shopId, result) => bought = shopId;
        // The reply lists both levels 10 and 20 as taken. Only level 20 was requested, yet both
        // are marked as received.
        Reply(world, "REQ_LEVELUP_BONUS", "{'ERROR':0,'shop_code':'360001','levelup_bonus':[10,20],'lord_info':{'gold':5000}}");

        Assert.True(NetworkManager.instance.SendLevelupPackageRewardRequest(20));
        world.RunUntilAnswered();

        Assert.Contains("'lord_level':20", Sent(world, "REQ_LEVELUP_BONUS"));
        Assert.True(Lord.IsLevelupPackageRewardReceived(10));
        Assert.True(Lord.IsLevelupPackageRewardReceived(20));
        Assert.Equal(5000, Lord.gold);
        // The shop code '360001' from the reply is raised as the number 0x360001.
        Assert.Equal(0x360001, bought);
        Assert.Empty(EngineLoop.Exceptions);
    }

    #endregion

    #region Birthdays, terms and replies only checked

    [Fact]
    public void AnAdultsBirthdayIsLoggedAndTheAgeCheckCompletes()
    {
        using GameWorld world = Lobby();
        GUIManager.instance.OpenWindow(WindowType.CheckAgeLimit);

        // The birthday is sent as the year and the month without zero padding, so July 1990
        // becomes '1990-7'.
        Assert.True(NetworkManager.instance.SendAdultLogShopBirthDay(1990, 7));
        world.RunUntilAnswered();

        Assert.Contains("'birthday':'1990-7'", Sent(world, "LOG_SHOP_BIRTHDAY"));
        Assert.False(GUIManager.instance.IsOpen(WindowType.CheckAgeLimit));
        // ResendPacket returning false shows that the answered request was not kept for resending.
        Assert.False(NetworkManager.instance.ResendPacket("LOG_SHOP_BIRTHDAY"));
        Assert.Empty(EngineLoop.Exceptions);
    }

    [Fact]
    public void AKidsBirthdayThatNeverArrivedIsSentAgainWhenThePlayerConfirms()
    {
        using GameWorld world = Lobby();
        // ERROR_NOT_CONNECTED_NETWORK means the request never arrived. The client raises an alarm
        // tied to the command, and confirming that alarm sends the same request again.
        Reply(world, "LOG_SHOP_BIRTHDAY", "{'ERROR':" + ErrorCodes.ERROR_NOT_CONNECTED_NETWORK + "}");
        Assert.True(NetworkManager.instance.SendKidLogShopBirthDay(2012, 11));
        world.RunUntilAnswered();
        Assert.Equal("LOG_SHOP_BIRTHDAY", AlarmManager.instance.current.cmd);

        Reply(world, "LOG_SHOP_BIRTHDAY", "{'ERROR':0}");
        AlarmManager.instance.Confirm();
        world.RunUntilAnswered();

        // Two identical requests are logged: the one that failed and the one resent after
        // confirming.
        Assert.Equal(2, world.server.Requests.Count(r => r.Contains("\"birthday\":\"2012-11\"")));
        Assert.False(NetworkManager.instance.ResendPacket("LOG_SHOP_BIRTHDAY"));
        Assert.Null(AlarmManager.instance.current);
        Assert.Empty(EngineLoop.Exceptions);
    }

    [Fact]
    public void AcceptedTermsAreRememberedOnTheDevice()
    {
        using GameWorld world = Lobby();

        Assert.True(NetworkManager.instance.SendTermsConditions());
        world.RunUntilAnswered();

        // The request sends tnc_num 1, and the same number is stored on the device in PlayerPrefs.
        Assert.Contains("'tnc_num':1", Sent(world, "TERMS_CONDITIONS"));
        Assert.Equal(1, PlayerPrefs.GetInt(NetworkManager.TermsConditionsPrefsKey));
        Assert.Empty(EngineLoop.Exceptions);
    }

    [Fact]
    public void RefusedBoardRequestsAndCouponMenuAreEachTold()
    {
        using GameWorld world = Lobby();
        // Every board command and the coupon menu command are refused, so each send below should
        // add one alarm.
        foreach (string cmd in new[] { "READ_DUNGEON_BOARD", "LIKEIT_DUNGEON_BOARD", "REGISTER_DUNGEON_BOARD", "DEL_DUNGEON_BOARD", "GET_COUPON_OPEN_INFO" })
            Reply(world, cmd, Refused);
        NetworkManager net = NetworkManager.instance;
        // The hero board sends are checked through the dungeon board commands: the last
        // REGISTER_DUNGEON_BOARD carries the hero text 'Strong', and the last DEL_DUNGEON_BOARD
        // carries the hero code '100101'.
        Func<bool>[] sends =
        {
            () => net.SendReadDungeonBoardContents("101001", 0), () => net.SendLikeDungeonBoardContent("101001", 5),
            () => net.SendReportDungeonBoardContent("101001", 5, BoardLike.Like), () => net.SendRegisterDungeonBoardContent("101001", "Go left"),
            () => net.SendDeleteDungeonBoardContent("101001", 5), () => net.SendReadHeroBoardContents("100101", 0),
            () => net.SendLikeHeroBoardContent("100101", 6), () => net.SendReportHeroBoardContent("100101", 6, BoardLike.Like),
            () => net.SendRegisterHeroBoardContent("100101", "Strong"), () => net.SendDeleteHeroBoardContent("100101", 6),
            () => net.SendCheckCouponMenu(),
        };

        foreach (Func<bool> send in sends)
        {
            Assert.True(send());
            world.RunUntilAnswered();
        }

        // Eleven sends should give eleven alarms. Alarms queue up in AlarmManager.alarms rather
        // than replacing one another, and the last one belongs to the coupon menu.
        Assert.Equal(sends.Length, AlarmManager.instance.alarms.Count);
        Assert.Equal("GET_COUPON_OPEN_INFO", AlarmManager.instance.alarms.Last().cmd);
        Assert.Contains("'content':'Strong'", Sent(world, "REGISTER_DUNGEON_BOARD"));
        Assert.Contains("'dg_code':'100101'", Sent(world, "DEL_DUNGEON_BOARD"));
        Assert.Empty(EngineLoop.Exceptions);
    }

    [Fact]
    public void LatencyAndTestRequestsAreOnlyLoggedEvenWhenRefused()
    {
        using GameWorld world = Lobby();
        Reply(world, "LOG_LATENCY", Refused);
        Reply(world, "TEST", Refused);

        Assert.True(NetworkManager.instance.SendLatency("Login", 350));
        // Both requests are refused, yet no alarm is expected. These replies are only logged.
        NetworkManager.instance.SendTest();
        world.RunUntilAnswered();

        string request = Sent(world, "LOG_LATENCY");
        Assert.Contains("'log_cmd':'Login'", request);
        Assert.Contains("'latency':350", request);
        Assert.Contains("'time_zone':'+08:00'", request); // the game's time zone, China Standard Time
        Assert.NotNull(world.LastRequest("TEST"));
        Assert.Null(AlarmManager.instance.current);
        Assert.Empty(EngineLoop.Exceptions);
    }

    #endregion

    #region Keep-alive, logs and the title

    [Fact]
    public void KeepAlivesGoOutInASessionAndStopWhenRefused()
    {
        using GameWorld world = new GameWorld();
        NetworkManager.instance.SendLive();
        world.SignIn();
        NetworkManager.instance.SendLive();
        world.RunUntilAnswered();
        Assert.Null(AlarmManager.instance.current);

        Reply(world, "LIVE", Refused);
        // The refused keep-alive clears isEnableLivePacket, so the next SendLive sends nothing.
        NetworkManager.instance.SendLive();
        world.RunUntilAnswered();
        NetworkManager.instance.SendLive();
        world.RunUntilAnswered();

        Assert.Equal(2, world.server.Requests.Count);
        Assert.False(NetworkManager.instance.isEnableLivePacket);
        Assert.Equal("LIVE", AlarmManager.instance.current.cmd);
        Assert.Empty(EngineLoop.Exceptions);
    }

    [Fact]
    public void AKeepAliveThatDidNotGetThroughKeepsTheKeepAlives()
    {
        using GameWorld world = Lobby();
        // A network failure, unlike a refusal, keeps keep-alives enabled and shows no alarm.
        Reply(world, "LIVE", "{'ERROR':" + ErrorCodes.ERROR_NOT_CONNECTED_NETWORK + "}");

        NetworkManager.instance.SendLive();
        world.RunUntilAnswered();

        Assert.True(NetworkManager.instance.isEnableLivePacket);
        Assert.Null(AlarmManager.instance.current);
        Assert.Empty(EngineLoop.Exceptions);
    }

    [Fact]
    public void AnErrorLogSentWithTheDefaultKeysIsReadDuringASessionAndTheSessionGoesOn()
    {
        using GameWorld world = new GameWorld();
        // GET_MY_INFO is refused so that the login leaves an alarm. Clearing the alarms afterwards
        // lets the checks below see only what the later requests cause.
        Reply(world, "GET_MY_INFO", Refused);
        Reply(world, "LOGIN_ANDROID", "{'ERROR':0,'lord_idx':1001,'access_code':'ac-1001','server_code':'srv-code','nick_name':'Hero','delivery_list':[],'zone_offset':" + UtilFunc.GetUtcOffset() + "}");
        NetworkManager.instance.SendLogin("device_id", "site-user", string.Empty);
        world.RunUntilAnswered();
        AlarmManager.instance.alarms.Clear();

        // A 5000 character log is cut to 4096 characters in error_comment.
        Assert.True(NetworkManager.instance.SendLogExceptionErrors(new string('x', 5000)));
        world.RunUntilAnswered();
        NetworkManager.instance.SendSetLine("Still here");
        world.RunUntilAnswered();

        Assert.Contains("'error_comment':'" + new string('x', 4096) + "'", Sent(world, "LOG_EXCEPTION_ERRORS"));
        // The session's access code from the login reply is still sent with the next request, so
        // the error log did not end the session.
        Assert.Contains("'access_code':'ac-1001'", Sent(world, "SET_LINE"));
        Assert.Equal("Still here", Lord.myWord);
        // Encrypting with the second argument set to true gives a different result from the
        // default call, which the test uses to show the log goes out under other keys than the
        // session's.
        Assert.NotEqual(NetworkCrypt.instance.EncryptString("x", true), NetworkCrypt.instance.EncryptString("x"));
        Assert.Null(AlarmManager.instance.current);
        Assert.Empty(EngineLoop.Exceptions);
    }

    [Fact]
    public void ACertifiedUserReportsTheInstallForTrackingWhateverItsReply()
    {
        using GameWorld world = new GameWorld();
        // The certification reply's site user id is what the install report sends. The login that
        // follows is refused as an unknown account, so the session does not start.
        Reply(world, "CHECK_CERTIFICATION", "{'ERROR':0,'site_user_id':'cn_abc123'}");
        Reply(world, "GET_TKIO_INSTALL", Refused);
        Reply(world, "LOGIN_ANDROID", "{'ERROR':" + ErrorCodes.ERROR_NOT_FOUND_ACCOUNT + "}");

        NetworkManager.instance.SendCheckCertification("signed");
        world.RunUntilAnswered();

        Assert.Contains("'site_user_id':'cn_abc123'", Sent(world, "GET_TKIO_INSTALL"));
        Assert.Contains("'appid':'" + NetworkManager.TELDEVIA_TRACKING_ID + "'", Sent(world, "GET_TKIO_INSTALL"));
        // The tracking install reply is refused, but no alarm for that command is expected,
        // whatever the reply.
        Assert.DoesNotContain(AlarmManager.instance.alarms, alarm => alarm.cmd == "GET_TKIO_INSTALL");
        Assert.Empty(EngineLoop.Exceptions);
    }

    [Fact]
    public void BindingTheAccountPlaysTheRestOfTheIntroAndClosesAccountCreation()
    {
        using GameWorld world = new GameWorld();
        GUIManager.instance.OpenWindow(WindowType.CreateAccount);

        // The nickname and uid are sent under the bind command. A success starts the second intro
        // movie and closes account creation.
        Assert.True(NetworkManager.instance.SendBangding("Hero", "abc123"));
        world.RunUntilAnswered();

        string request = Sent(world, NetworkDefine.CHECK_Teldevia_Bind);
        Assert.Contains("'nick_name':'Hero'", request);
        Assert.Contains("'uid':'abc123'", request);
        Assert.Equal(MovieType.IntroSecondPhase, GUIMovieManager.instance.currentMovie);
        Assert.False(GUIManager.instance.IsOpen(WindowType.CreateAccount));
        Assert.Empty(EngineLoop.Exceptions);
    }

    [Fact]
    public void ARefusedBindingKeepsAccountCreationOpen()
    {
        using GameWorld world = new GameWorld();
        GUIManager.instance.OpenWindow(WindowType.CreateAccount);
        Reply(world, NetworkDefine.CHECK_Teldevia_Bind, Refused);

        NetworkManager.instance.SendBangding("Hero", "abc123");
        world.RunUntilAnswered();

        Assert.True(GUIManager.instance.IsOpen(WindowType.CreateAccount));
        // After the refusal no movie is playing, account creation stays open and an alarm is
        // shown.
        Assert.Null(GUIMovieManager.instance.currentMovie);
        Assert.NotNull(AlarmManager.instance.current);
        Assert.Empty(EngineLoop.Exceptions);
    }

    [Fact]
    public void ThePreServerInfoSetsTheClockAndTheReviewFlagAndIsAskedAgainAfterAFailure()
    {
        using GameWorld world = new GameWorld();
        // The update status is saved first to show that this server info request does not change
        // it.
        GameUpdateStatus status = NetworkManager.instance.gameUpdateStatus;
        Reply(world, "GET_SERVER_INFO", "{'ERROR':" + ErrorCodes.ERROR_NOT_CONNECTED_NETWORK + "}");
        NetworkManager.instance.SendGetPreServerInfo();
        world.RunUntilAnswered();
        Assert.Equal("GET_SERVER_INFO", AlarmManager.instance.current.cmd);

        // time_z becomes the unsigned lastServerTime, and RenradorManse sets the config flag of
        // the same name.
        Reply(world, "GET_SERVER_INFO", "{'ERROR':0,'time_z':1700000000,'RenradorManse':1}");
        AlarmManager.instance.Confirm();
        world.RunUntilAnswered();

        // The failed request and the one resent after confirming make up the two requests.
        Assert.Equal(2, world.server.Requests.Count);
        Assert.Equal(1700000000u, UtilFunc.lastServerTime);
        Assert.Equal(1, GameConfig.instance.isRenradorManse);
        Assert.Equal(status, NetworkManager.instance.gameUpdateStatus);
        Assert.Empty(EngineLoop.Exceptions);
    }

    [Fact]
    public void ResurrectingWithJewelsIsBoughtFromTheStagesBox()
    {
        using GameWorld world = Lobby();
        LordUserManager.instance.UpdateServerData(new LordInfo { jewelry = 100 }, false);
        int bought = 0;
        EventGenerator.instance.OnShopBuyComplete += (shopId, result) => bought = shopId;
        Reply(world, "SHOP_BUY", "{'ERROR':0,'lord_info':{'jewelry':70}}");
        // A GameStage object is created so that GameStage.instance exists for the resurrection
        // call.
        new GameObject("GameStage").AddComponent<GameStage>();

        GameStage.instance.ResurrectionShowMessageBoxWithCash();
        // The message box asking for confirmation shows the price of 30 jewels. The reply's drop
        // from 100 to 70 matches that price.
        Assert.Contains("30", MessageBoxManager.instance.current.messageText);
        // Answering OK is what sends the purchase, with shop code '380010', so nothing is
        // requested before this line.
        MessageBoxManager.instance.Answer(ResultType.OK);
        world.RunUntilAnswered();

        Assert.Contains("'shop_code':'380010'", Sent(world, "SHOP_BUY"));
        Assert.Equal(0x380010, bought);
        Assert.Equal(70, Lord.cash);
        // A completed purchase is not kept for resending.
        Assert.False(NetworkManager.instance.ResendPacket("SHOP_BUY"));
        Assert.Empty(EngineLoop.Exceptions);
    }

    [Fact]
    public void AResurrectionPurchaseThatFailedIsKeptToBeSentAgain()
    {
        using GameWorld world = Lobby();
        bool completed = false;
        EventGenerator.instance.OnShopBuyComplete += (shopId, result) => completed = true;
        Reply(world, "SHOP_BUY", Refused);

        // The refused resurrection purchase raises no shop-complete event. It is kept, and
        // ResendPacket can send it again.
        NetworkManager.instance.SendShopBuyDungeonResurrectionWithCash("380010", 1);
        world.RunUntilAnswered();

        Assert.False(completed);
        Assert.Equal("SHOP_BUY", AlarmManager.instance.current.cmd);
        Assert.True(NetworkManager.instance.ResendPacket("SHOP_BUY"));
        Assert.Empty(EngineLoop.Exceptions);
    }

    #endregion
}
