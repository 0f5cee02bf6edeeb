/*
 * Tests the dungeon network commands end to end against a scripted server. Each test signs into
 * its own GameWorld and sets up only the singletons it needs: the current dungeon, lord values,
 * snapshots and event handlers. It registers the JSON the server will answer for a command, calls
 * one NetworkManager send method and runs the world until the reply is handled. It then checks the
 * request the server received, the state the reply left in the managers, the events raised, and
 * that the engine loop recorded no exception. The helpers write JSON with single quotes and swap
 * them for double quotes both ways, so the expected text stays readable inside C# strings.
 */
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using UnityEngine;
using Xunit;

/// <summary>
/// The dungeon jobs: starts (first and second step), results, sweeps, key checks, recharges, and
/// the dungeons of their own (infinity, ticket, event tower, defense, dimension break, arcade).
/// </summary>
public class DungeonTests
{
    /// <summary>
    /// Each id is the integer the managers key dungeons by. The requests carry it as the code text
    /// in the trailing comment, as the assertions on Sent show.
    /// </summary>
    const int NormalDungeon = 1052673;      // Verdant Plains (region 257), "101001"
    const int TowerDungeon = 4817040;       // Tower of Trials, a TOG event region, "498090"
    const int InfinityDungeon = 6291457;    // Endless Dungeon, "600001"
    const int TicketDungeon = 9764865;      // Ticket Dungeons, "950001"
    const int DefenseDungeon = 32769;       // Last Stand, a defense region, "8001"
    const int DimensionDungeon = 5242881;   // the PVP arena region the dimension break plays in, "500001"

    /// <summary>
    /// Signs in before returning, so every test starts from a logged-in world. The caller owns the
    /// world and disposes it with using.
    /// </summary>
    static GameWorld SignedIn()
    {
        GameWorld world = new GameWorld();
        world.SignIn();
        return world;
    }

    /// <summary>The stand-in's reply to cmd, its JSON written with ' for ".</summary>
    static void Reply(GameWorld world, string cmd, string json)
    {
        // Every ' becomes ", so a reply can't hold an apostrophe inside a value. A later Reply for
        // the same cmd answers the next request of it: the resend tests register the second answer
        // this way before confirming.
        world.server.SetReply(cmd, json.Replace('\'', '"'));
    }

    static LordUser Lord
    {
        // Read through the manager on each use, so it shows values the replies applied after the
        // test began.
        get { return LordUserManager.instance.lordUser; }
    }

    /// <summary>A lord as the login leaves him.</summary>
    static void GiveLord()
    {
        // Sets the baseline the assertions count from: gold 1000, jewelry 50 with no cash jewelry,
        // and stamina 30 of 60. A refused reply leaves gold at 1000, and the sweep tests read the
        // gained gold as the reply's gold minus 1000.
        LordUserManager.instance.UpdateServerData(new LordInfo { lord_level = 5, gold = 1000, cash_gold = 0, jewelry = 50, cash_jewelry = 0, experience = 100, stamina = 30, max_stamina = 60 });
    }

    /// <summary>The last request of cmd the stand-in got, written with ' for ".</summary>
    static string Sent(GameWorld world, string cmd)
    {
        // Turns the recorded request's " into ' so the expected text can use single quotes.
        // LastRequest gives the newest request of cmd, and the tests that check a command was
        // never sent expect it to be null.
        return world.LastRequest(cmd).Replace('"', '\'');
    }

    /// <summary>The game over window waits for the result (its direction is over).</summary>
    static void WaitForResult()
    {
        // Each result test calls this before sending, so the game-over window is already asking
        // for the result when the reply is handled.
        GUIManager.instance.GetWindow<GameOverGUI>(WindowType.GameOver).RequestResult();
    }

    [Fact]
    public void StartingADungeonKeepsItsKeyAndOpensTheMercenaryPicker()
    {
        using GameWorld world = SignedIn();
        DungeonManager.instance.SetCurrentDungeon(NormalDungeon);
        bool started = false;
        // Subscribed before sending, so the completion raised while the reply is handled is
        // caught.
        EventGenerator.instance.OnNormalStartGameCompletedEvent += () => started = true;
        // Each field is checked below: dungeon_key goes to Lord.dungeonKey, replay to Lord.replay,
        // and the recommend_list entry becomes friend 501 of the DungeonRecommendMercenary kind.
        Reply(world, "START_GAME", "{'ERROR':0,'dungeon_key':77,'replay':true," +
            "'recommend_list':[{'friend_idx':501,'friend_nick':'Ally','lord_level':9}]}");

        Assert.True(NetworkManager.instance.SendStartGame(NormalDungeon, true));
        world.RunUntilAnswered();

        Assert.Contains("'dg_code':'101001'", Sent(world, "START_GAME"));
        Assert.Equal(77, Lord.dungeonKey);
        Assert.True(Lord.replay);
        Assert.NotNull(FriendManager.instance.GetFriend(FriendType.DungeonRecommendMercenary, 501));
        Assert.True(GUIManager.instance.IsOpen(WindowType.InventoryCreatureSmall));
        Assert.True(started);
        // Every test ends with this check that the engine loop recorded no exception while it ran
        // the requests and replies.
        Assert.Empty(EngineLoop.Exceptions);
    }

    [Fact]
    public void AStartTheServerNeverAnswersEndsWithTheTimeOutError()
    {
        // The timeout is a static setting, so its value is saved here and put back in finally,
        // even when an assertion fails.
        float timeOut = NetworkDefine.PacketTimeOutSecond;
        // Port 0 lets the system choose a free loopback port. The test never accepts or answers on
        // it, so the start request can only end by timing out.
        TcpListener silent = new TcpListener(IPAddress.Loopback, 0);
        silent.Start();
        try
        {
            using (GameWorld world = SignedIn())
            {
                // Set after sign-in, so the 0.05-second timeout covers only the start request.
                NetworkDefine.PacketTimeOutSecond = 0.05f;
                // Points the game server url at the silent listener, using the port the system
                // assigned.
                NetworkDefine.urlGameServer = "http://127.0.0.1:" + ((IPEndPoint)silent.LocalEndpoint).Port;
                DungeonManager.instance.SetCurrentDungeon(NormalDungeon);
                // Starts at 5, so the 0 checked below shows that the timed-out start cleared the
                // key. The alarm is expected to carry code 20003 and the command name.
                Lord.dungeonKey = 5;

                NetworkManager.instance.SendStartGame(NormalDungeon, true);
                world.RunUntilAnswered();

                Assert.Equal(20003, AlarmManager.instance.current.errorCode);
                Assert.Equal("START_GAME", AlarmManager.instance.current.cmd);
                Assert.Equal(0, Lord.dungeonKey);
                Assert.Empty(EngineLoop.Exceptions);
            }
        }
        finally
        {
            NetworkDefine.PacketTimeOutSecond = timeOut;
            silent.Stop();
        }
    }

    [Fact]
    public void TheSecondStartSpendsTheStaminaAndKeepsTheStartReward()
    {
        using GameWorld world = SignedIn();
        GiveLord();
        DungeonManager.instance.SetCurrentDungeon(NormalDungeon);
        // left_stamina replaces the stamina outright: GiveLord set 30, and the test expects 24,
        // the value in the reply. The game_reward is kept as the client reward of the run.
        Reply(world, "START_GAME_2ND", "{'ERROR':0,'left_stamina':24,'game_reward':{'dg_code':'101001'}}");

        // The key 77 goes out as dg_key and 1200 as combat_force, as the checks on the request
        // show.
        Assert.True(NetworkManager.instance.SendStartGame2nd("101001", 77, -1, 1200));
        world.RunUntilAnswered();

        string request = Sent(world, "START_GAME_2ND");
        Assert.Contains("'dg_key':77", request);
        Assert.Contains("'combat_force':1200", request);
        Assert.Equal(24, Lord.stamina);
        Assert.Equal(15, LordUserManager.instance.lordData.lordGauge);
        Assert.Equal("101001", LordUserManager.instance.dungeonClientReward.gameReward.dg_code);
        Assert.Empty(EngineLoop.Exceptions);
    }

    [Fact]
    public void AWonResultPutsTheRewardsIntoTheInventoriesAndTheLord()
    {
        using GameWorld world = SignedIn();
        GiveLord();
        DungeonManager.instance.SetCurrentDungeon(NormalDungeon);
        // The run's key. A handled result, won or refused, is expected to leave it at 0.
        Lord.dungeonKey = 77;
        WaitForResult();
        int clearedId = -1;
        bool firstClear = false, ready = false;
        // Both handlers are subscribed before sending. The clear event carries the dungeon id and
        // whether the reply marked a first clear.
        EventGenerator.instance.OnUpdateDungeonClear += (id, first) => { clearedId = id; firstClear = first; };
        EventGenerator.instance.OnDungeonEvent += e => ready |= e == DungeonEvent.ReadyDungeonResultData;
        // The reply feeds every store checked below. Gold goes to the lord and the item and
        // equipment rewards to their inventories under their idx. The daily_count entries go to
        // the clear count of region 257, sent as code '101', and to this dungeon's daily clear
        // count.
        Reply(world, "GAME_RESULT", "{'ERROR':0,'lord_info':{'gold':1500}," +
            "'first_clear_reward':{'is_first_clear':true}," +
            "'daily_count':[{'daily_type':" + (int)LimitCountType.RegionClear + ",'daily_code':'101'}," +
            "{'daily_type':" + (int)LimitCountType.DungeonClear + ",'daily_code':'101001'}]," +
            "'item_reward_result':[{'item_idx':9001,'item_code':'250001','item_count':3}]," +
            "'equip_reward_result':[{'equip_idx':8001,'equip_code':'510001'}]}");

        // Key 77, won, score 900. Of the arguments, only the key, the win flag and the score are
        // checked, the score through the stored clear.
        Assert.True(NetworkManager.instance.SendGameResult(77, true, 40, NormalDungeon, 1, 900, 12, 0, null));
        world.RunUntilAnswered();

        Assert.Equal(1500, Lord.gold);
        Assert.Equal(3, InventoryItemManager.instance.GetItem(9001L).count);
        Assert.NotNull(InventoryEquipmentManager.instance.GetItem(8001L));
        Assert.Equal(900, DungeonManager.instance.GetDungeonClear(NormalDungeon).dungeonScore);
        // Both counts start from none, so a single handled result adds one to each.
        Assert.Equal(1, DungeonManager.instance.GetRegionClear(257).clearCount);
        Assert.Equal(1, DungeonManager.instance.dailyDungeonClearCounts[NormalDungeon]);
        Assert.Equal(0, Lord.dungeonKey);
        Assert.Equal(NormalDungeon, clearedId);
        Assert.True(firstClear);
        Assert.True(ready);
        Assert.Empty(EngineLoop.Exceptions);
    }

    [Fact]
    public void AResultRefusedEndsTheRunWithoutRewards()
    {
        using GameWorld world = SignedIn();
        GiveLord();
        DungeonManager.instance.SetCurrentDungeon(NormalDungeon);
        Lord.dungeonKey = 77;
        WaitForResult();
        bool ready = false;
        EventGenerator.instance.OnDungeonEvent += e => ready |= e == DungeonEvent.ReadyDungeonResultData;
        // A non-zero ERROR makes the rest of the reply ignored. The 9999 gold is not applied and
        // gold stays at GiveLord's 1000, while the alarm shows code 7.
        Reply(world, "GAME_RESULT", "{'ERROR':7,'lord_info':{'gold':9999}}");

        NetworkManager.instance.SendGameResult(77, true, 40, NormalDungeon, 1, 900, 12, 0, null);
        world.RunUntilAnswered();

        Assert.Equal(7, AlarmManager.instance.current.errorCode);
        Assert.Equal(1000, Lord.gold);
        Assert.Null(DungeonManager.instance.GetDungeonClear(NormalDungeon));
        // Even a refused result clears the key and raises ReadyDungeonResultData.
        Assert.Equal(0, Lord.dungeonKey);
        Assert.True(ready);
        Assert.Empty(EngineLoop.Exceptions);
    }

    [Fact]
    public void AResultThatNeverReachedTheServerKeepsTheRunAndOffersToSendItAgain()
    {
        using GameWorld world = SignedIn();
        GiveLord();
        DungeonManager.instance.SetCurrentDungeon(NormalDungeon);
        Lord.dungeonKey = 77;
        WaitForResult();
        // With ERROR 20002 the run is kept: the key stays 77 and a save exists under
        // Global.tagSave.
        Reply(world, "GAME_RESULT", "{'ERROR':20002}");

        NetworkManager.instance.SendGameResult(77, true, 40, NormalDungeon, 1, 900, 12, 0, null);
        world.RunUntilAnswered();

        Assert.Equal(77, Lord.dungeonKey);
        Assert.True(ES2.Exists(Global.tagSave));
        // The second answer is registered before Confirm, which sends the kept result again. Two
        // requests in all and gold 1500 show that the resend went out and its reply was handled.
        Reply(world, "GAME_RESULT", "{'ERROR':0,'lord_info':{'gold':1500}}");
        AlarmManager.instance.Confirm();
        world.RunUntilAnswered();

        Assert.Equal(2, world.server.Requests.Count);
        Assert.Equal(1500, Lord.gold);
        Assert.Equal(0, Lord.dungeonKey);
        Assert.Empty(EngineLoop.Exceptions);
    }

    [Fact]
    public void ASweepGivesTheRewardsOfTheRunsSweptAndEndsTheSweep()
    {
        using GameWorld world = SignedIn();
        GiveLord();
        // A stored clear with score 800. The sweep request carries this score, as checked below.
        DungeonManager.instance.UpdateDungeonClear(new ClearStageInfo(NormalDungeon) { score = 800, score_type = 1, clear_cnt = 2 });
        Reply(world, "DUNGEON_SWEEP", "{'ERROR':0,'lord_info':{'gold':1300}," +
            "'item_reward_result':[{'item_idx':9001,'item_code':'250001','item_count':2}]}");

        // The ids 11 and 12 go with the sweep, and 3 is sent as sweep_count.
        Assert.True(NetworkManager.instance.SendSweep(DungeonDataManager.GetData(NormalDungeon), 0, new long[] { 11, 12 }, 3));
        world.RunUntilAnswered();

        string request = Sent(world, "DUNGEON_SWEEP");
        Assert.Contains("'sweep_count':3", request);
        Assert.Contains("'score':800", request);
        Assert.Equal(1300, Lord.gold);
        Assert.Equal(2, InventoryItemManager.instance.GetItem(9001L).count);
        Assert.Equal(1, SweepPlayManager.instance.completeCount);
        // This matches the gold gained: 1300 from the reply minus GiveLord's 1000 gives 300. One
        // completed sweep ends the sweep.
        Assert.Equal(300, SweepPlayManager.instance.rewardGold);
        Assert.False(SweepPlayManager.instance.isSweeping);
        Assert.Empty(EngineLoop.Exceptions);
    }

    [Fact]
    public void TheKeyCheckOfASavedRunRestoresItsStage()
    {
        using GameWorld world = SignedIn();
        DungeonManager.instance.SetCurrentDungeon(NormalDungeon);
        Lord.dungeonKey = 77;
        // A basis snapshot and an empty in-game snapshot make a saved run to restore. With them,
        // the key check is expected to switch the game to the dungeon scene.
        GameSnapShotSystem.instance.CreateBasisSnapInfo();
        GameSnapShotSystem.instance.inGameSnapInfo = new GameSnapShotSystem.InGameSnapInfo();
        Reply(world, "CHECK_DUNGEON_KEY", "{'ERROR':0,'use_reborn':true}");

        Assert.True(NetworkManager.instance.SendCheckDungeonKey(NormalDungeon, 77));
        world.RunUntilAnswered();

        Assert.Contains("'dungeon_key':77", Sent(world, "CHECK_DUNGEON_KEY"));
        Assert.Equal(GameSceneType.Dungeon, GameApp.instance.gameSceneType);
        // use_reborn from the reply becomes the stage's isUsedReborn.
        Assert.True(GameStage.instance.isUsedReborn);
        Assert.Empty(EngineLoop.Exceptions);
    }

    [Fact]
    public void BuyingBackARegionsClearsLetsItBeClearedAgain()
    {
        using GameWorld world = SignedIn();
        GiveLord();
        // GetRegionClear gives an object whose clearCount can be set directly. Region 257 goes to
        // the shop as region_code '101'.
        DungeonManager.instance.GetRegionClear(257).clearCount = 3;
        int boughtShop = 0;
        EventGenerator.instance.OnShopBuyComplete += (shop, result) => boughtShop = shop;
        Reply(world, "SHOP_BUY", "{'ERROR':0,'lord_info':{'jewelry':40}}");

        // The first argument is the shop code as text. The buy event reports it as the number
        // 0x3001, so the text is read as hex.
        NetworkManager.instance.SendShopBuyRechageRegionClearCount("3001", 257);
        world.RunUntilAnswered();

        Assert.Contains("'region_code':'101'", Sent(world, "SHOP_BUY"));
        Assert.Equal(0, DungeonManager.instance.GetRegionClear(257).clearCount);
        // Lord.cash follows the jewelry in lord_info: 40 after the purchase, down from GiveLord's
        // 50.
        Assert.Equal(40, Lord.cash);
        Assert.Equal(0x3001, boughtShop);
        Assert.Empty(EngineLoop.Exceptions);
    }

    [Fact]
    public void BuyingBackADungeonsClearsLetsItBeClearedAgain()
    {
        using GameWorld world = SignedIn();
        GiveLord();
        DungeonManager.instance.dailyDungeonClearCounts[NormalDungeon] = 3;
        Reply(world, "SHOP_BUY", "{'ERROR':0,'lord_info':{'jewelry':40}}");

        NetworkManager.instance.SendShopBuyRechageDungeonClearCount("3002", NormalDungeon);
        world.RunUntilAnswered();

        Assert.Contains("'dungeon_code':'101001'", Sent(world, "SHOP_BUY"));
        // The purchase removes the dungeon's entry from the daily counts instead of setting it to
        // zero.
        Assert.False(DungeonManager.instance.dailyDungeonClearCounts.ContainsKey(NormalDungeon));
        Assert.Equal(40, Lord.cash);
        Assert.Empty(EngineLoop.Exceptions);
    }

    [Fact]
    public void RefillingTheStaminaAppliesTheServersStaminaAndRubies()
    {
        using GameWorld world = SignedIn();
        GiveLord();
        // Flags from every OnLordInfo call are OR-ed together, so the check passes if any call
        // during the refill carried Stamina.
        LordFlag flags = LordFlag.Undefined;
        EventGenerator.instance.OnLordInfo += (flag, parameter) => flags |= flag;
        Reply(world, "SHOP_BUY", "{'ERROR':0,'lord_info':{'stamina':90,'jewelry':20}}");

        Assert.True(NetworkManager.instance.SendShopRechargeStamina());
        world.RunUntilAnswered();

        // Stamina 90 is kept although GiveLord's max_stamina is 60: the server's value is applied
        // as it is.
        Assert.Equal(90, Lord.stamina);
        Assert.Equal(20, Lord.cash);
        Assert.True((flags & LordFlag.Stamina) != 0);
        Assert.Empty(EngineLoop.Exceptions);
    }

    [Fact]
    public void TheInfinityListReplacesTheStagesAndLetsTheDungeonBeEntered()
    {
        using GameWorld world = SignedIn();
        // Uses the manager's own month, so the reply's yymm matches what the client holds.
        int yymm = DungeonInfinityManager.instance.yymm;
        List<InfinityDungeonEvent> events = new List<InfinityDungeonEvent>();
        EventGenerator.instance.OnInfinityDungeonEvent += (e, alarm) => events.Add(e);
        // Three stages given as stage_id text. The test expects that text read as hex (A00012
        // gives 0xA00012) and the stages kept in reply order.
        Reply(world, "GET_INFINITY_LIST", "{'ERROR':0,'yymm':" + yymm + ",'is_update':true,'system_infinity_update_idx':7," +
            "'system_infinity_data':[{'stage_id':'A00011','map_prefeb':'map_a','mi_no':0}," +
            "{'stage_id':'A00012','map_prefeb':'map_b','mi_no':0},{'stage_id':'A00013','map_prefeb':'map_c','mi_no':1}]}");

        Assert.True(NetworkManager.instance.SendInfinityDungeonList(yymm, 0));
        world.RunUntilAnswered();

        Assert.Contains("'yymm':" + yymm, Sent(world, "GET_INFINITY_LIST"));
        Assert.Equal(7, DungeonInfinityManager.instance.infinityDungeonSystemListVersion);
        Assert.Equal(0xA00012, InfinityDungeonDataManager.instance.data[1].stageId);
        Assert.Equal("map_c", InfinityDungeonDataManager.instance.data[2].mapPrefeb);
        Assert.True(DungeonInfinityManager.instance.canEnter);
        // An accepted list raises exactly one event, UpdateInifnityData.
        Assert.Equal(new[] { InfinityDungeonEvent.UpdateInifnityData }, events);
        Assert.Empty(EngineLoop.Exceptions);
    }

    [Fact]
    public void AnInfinityListOfAnotherLengthBlocksTheDungeon()
    {
        using GameWorld world = SignedIn();
        int yymm = DungeonInfinityManager.instance.yymm;
        List<InfinityDungeonEvent> events = new List<InfinityDungeonEvent>();
        EventGenerator.instance.OnInfinityDungeonEvent += (e, alarm) => events.Add(e);
        // The same reply with a single stage. The client turns it away: the list version stays 0,
        // entering is blocked, and only EnterPreventByNotUpdate is raised.
        Reply(world, "GET_INFINITY_LIST", "{'ERROR':0,'yymm':" + yymm + ",'is_update':true,'system_infinity_update_idx':7," +
            "'system_infinity_data':[{'stage_id':'A00011','map_prefeb':'map_a','mi_no':0}]}");

        NetworkManager.instance.SendInfinityDungeonList(yymm, 0);
        world.RunUntilAnswered();

        Assert.Equal(0, DungeonInfinityManager.instance.infinityDungeonSystemListVersion);
        Assert.False(DungeonInfinityManager.instance.canEnter);
        Assert.Equal(new[] { InfinityDungeonEvent.EnterPreventByNotUpdate }, events);
        Assert.Empty(EngineLoop.Exceptions);
    }

    [Fact]
    public void TheInfinityKeyCheckRestoresTheStageWithoutReborn()
    {
        using GameWorld world = SignedIn();
        DungeonManager.instance.SetCurrentDungeon(InfinityDungeon);
        GameSnapShotSystem.instance.CreateBasisSnapInfo();
        GameSnapShotSystem.instance.inGameSnapInfo = new GameSnapShotSystem.InGameSnapInfo();

        // No reply is registered for INFINITY_CHECK_DUNGEON_KEY, yet the check still leads to the
        // dungeon scene, with isUsedReborn false. The key goes out as dg_key, where
        // CHECK_DUNGEON_KEY uses dungeon_key.
        Assert.True(NetworkManager.instance.SendCheckInfinityDungeonKey(InfinityDungeon, 78));
        world.RunUntilAnswered();

        Assert.Contains("'dg_key':78", Sent(world, "INFINITY_CHECK_DUNGEON_KEY"));
        Assert.Equal(GameSceneType.Dungeon, GameApp.instance.gameSceneType);
        Assert.False(GameStage.instance.isUsedReborn);
        Assert.Empty(EngineLoop.Exceptions);
    }

    [Fact]
    public void StartingAnInfinityFloorKeepsItsKeyAndOpensTheMercenaryPicker()
    {
        using GameWorld world = SignedIn();
        DungeonManager.instance.SetCurrentDungeon(InfinityDungeon);
        Reply(world, "INFINITY_START_GAME", "{'ERROR':0,'dungeon_key':78}");

        Assert.True(NetworkManager.instance.SendInfinityDungeonStartGame(InfinityDungeon, true));
        world.RunUntilAnswered();

        Assert.Contains("'dg_code':'600001'", Sent(world, "INFINITY_START_GAME"));
        Assert.Equal(78, Lord.dungeonKey);
        Assert.True(GUIManager.instance.IsOpen(WindowType.InventoryCreatureSmall));
        Assert.Empty(EngineLoop.Exceptions);
    }

    [Fact]
    public void AnInfinityStartOfAnotherMonthBlocksTheDungeonWithoutAlarm()
    {
        using GameWorld world = SignedIn();
        DungeonManager.instance.SetCurrentDungeon(InfinityDungeon);
        DungeonInfinityManager.instance.SaveInfinityDungeonData();
        bool prevented = false;
        EventGenerator.instance.OnInfinityDungeonEvent += (e, alarm) => prevented |= e == InfinityDungeonEvent.EnterPreventByNotUpdate;
        // The shared month-mismatch code is handled without an alarm. Current stays null, entering
        // is blocked, EnterPreventByNotUpdate is raised and the mercenary picker stays closed.
        Reply(world, "INFINITY_START_GAME", "{'ERROR':" + Shared.ErrorCodes.ERROR_INFINITY_NOT_MATCH_MONTH + "}");

        NetworkManager.instance.SendInfinityDungeonStartGame(InfinityDungeon, true);
        world.RunUntilAnswered();

        Assert.True(prevented);
        Assert.False(DungeonInfinityManager.instance.canEnter);
        Assert.Null(AlarmManager.instance.current);
        Assert.False(GUIManager.instance.IsOpen(WindowType.InventoryCreatureSmall));
        Assert.Empty(EngineLoop.Exceptions);
    }

    [Fact]
    public void TheSecondInfinityStartSendsTheMonthAndSkipsTheResultPopup()
    {
        using GameWorld world = SignedIn();
        GiveLord();
        DungeonManager.instance.SetCurrentDungeon(InfinityDungeon);
        // Set false first, so the true checked below shows the second start turned it on.
        DungeonInfinityManager.instance.canEtnerNextDungeon = false;
        Reply(world, "INFINITY_START_GAME_2ND", "{'ERROR':0,'left_stamina':30," +
            "'game_reward':{'dg_code':'600001'}}");

        Assert.True(NetworkManager.instance.SendInfinityDungeonStartGame2nd("600001", 78, -1));
        world.RunUntilAnswered();

        Assert.Contains("'yymm':" + DungeonInfinityManager.instance.yymm, Sent(world, "INFINITY_START_GAME_2ND"));
        Assert.True(DungeonInfinityManager.instance.canEtnerNextDungeon);
        // An infinity start keeps no start reward: gameReward stays null even though the reply
        // carried one. The request also carries the manager's yymm.
        Assert.Null(LordUserManager.instance.dungeonClientReward.gameReward);
        Assert.Equal(15, LordUserManager.instance.lordData.lordGauge);
        Assert.Empty(EngineLoop.Exceptions);
    }

    [Fact]
    public void AWonInfinityFloorIsClearedAndGivesTheLordHisRewards()
    {
        using GameWorld world = SignedIn();
        GiveLord();
        DungeonManager.instance.SetCurrentDungeon(InfinityDungeon);
        Lord.dungeonKey = 78;
        WaitForResult();
        // dungeon_yymm and server_yymm differ in this reply, and the floor is still recorded as
        // cleared.
        Reply(world, "INFINITY_RESULT_GAME", "{'ERROR':0,'lord_info':{'gold':1200}," +
            "'dungeon_yymm':2401,'server_yymm':2402}");

        Assert.True(NetworkManager.instance.SendInfinityDungeonGameResult(InfinityDungeon, 78, 30, 20, true, 0, null));
        world.RunUntilAnswered();

        Assert.Contains("'kill_count':20", Sent(world, "INFINITY_RESULT_GAME"));
        Assert.NotNull(DungeonInfinityManager.instance.GetDungeonClear(InfinityDungeon));
        Assert.Equal(1200, Lord.gold);
        // A handled infinity result turns canEtnerNextDungeon off again and clears the key. The
        // kill count goes out as kill_count.
        Assert.False(DungeonInfinityManager.instance.canEtnerNextDungeon);
        Assert.Equal(0, Lord.dungeonKey);
        Assert.Empty(EngineLoop.Exceptions);
    }

    [Fact]
    public void TheInfinityClearListCountsEveryFloorAndRecordsThisMonths()
    {
        using GameWorld world = SignedIn();
        int yymm = DungeonInfinityManager.instance.yymm;
        bool updated = false;
        EventGenerator.instance.OnInfinityDungeonEvent += (e, alarm) => updated |= e == InfinityDungeonEvent.UpdateClearList;
        // Two entries: this month's floor, and TowerDungeon's code with the previous month. The
        // floor count counts both, but only the entry of the current month is recorded as a clear.
        Reply(world, "INFINITY_CLEAR_LIST", "{'ERROR':0,'clear_list':[{'dg_code':'600001','yymm':" + yymm + "}," +
            "{'dg_code':'498090','yymm':" + (yymm - 1) + "}]}");

        Assert.True(NetworkManager.instance.SendGetClearInfinityDungeon());
        world.RunUntilAnswered();

        Assert.Equal(2, Lord.infinityFloorCount);
        Assert.NotNull(DungeonInfinityManager.instance.GetDungeonClear(InfinityDungeon));
        Assert.Null(DungeonInfinityManager.instance.GetDungeonClear(TowerDungeon));
        Assert.True(updated);
        Assert.Empty(EngineLoop.Exceptions);
    }

    [Fact]
    public void TheInfinityRankingKeepsTheRanksOneBased()
    {
        using GameWorld world = SignedIn();
        bool told = false;
        EventGenerator.instance.OnInfinityDungeonEvent += (e, alarm) => told |= e == InfinityDungeonEvent.RankingRequest;
        // The ranks in the reply are zero-based and out of order. Each is stored plus one, so
        // friend 32 with rank 0 comes first and friend 31 with rank 1 second.
        Reply(world, "INFINITY_RANK_LIST", "{'ERROR':0,'req_type':0,'rank_user_list':[" +
            "{'friend_idx':31,'rank':1,'nick_name':'Second','score':80},{'friend_idx':32,'rank':0,'nick_name':'First','score':90}]}");

        Assert.True(NetworkManager.instance.SendInfinityDungeonRankingRequest());
        world.RunUntilAnswered();

        // The ranking request asks for ten entries.
        Assert.Contains("'rank_count':10", Sent(world, "INFINITY_RANK_LIST"));
        Assert.Equal(1, DungeonInfinityRankingManager.instance.GetUserRankInfo(DungeonInfinityLevelType.Normal, 32).rank);
        Assert.Equal(2, DungeonInfinityRankingManager.instance.GetUserRankInfo(DungeonInfinityLevelType.Normal, 31).rank);
        Assert.Equal(2, DungeonInfinityRankingManager.instance.GetCount(DungeonInfinityLevelType.Normal));
        Assert.True(told);
        Assert.Empty(EngineLoop.Exceptions);
    }

    [Fact]
    public void AnInfinityRankingWithoutAListStillTellsTheRequestFinished()
    {
        using GameWorld world = SignedIn();
        bool told = false;
        EventGenerator.instance.OnInfinityDungeonEvent += (e, alarm) => told |= e == InfinityDungeonEvent.RankingRequest;
        // With no rank_user_list the count is 0, and RankingRequest is still raised.
        Reply(world, "INFINITY_RANK_LIST", "{'ERROR':0,'req_type':0}");

        NetworkManager.instance.SendInfinityDungeonRankingRequest();
        world.RunUntilAnswered();

        Assert.Equal(0, DungeonInfinityRankingManager.instance.GetCount(DungeonInfinityLevelType.Normal));
        Assert.True(told);
        Assert.Empty(EngineLoop.Exceptions);
    }

    [Fact]
    public void MyInfinityRankIsKeptOneBased()
    {
        using GameWorld world = SignedIn();
        bool told = false;
        EventGenerator.instance.OnInfinityDungeonEvent += (e, alarm) => told |= e == InfinityDungeonEvent.ReceiveMyRank;
        // Rank 4 from the server is stored as 5.
        Reply(world, "INFINITY_GET_MY_RANK", "{'ERROR':0,'rank':4}");

        Assert.True(NetworkManager.instance.SendInfinityDungeonMyRankingRequest());
        world.RunUntilAnswered();

        Assert.Contains("'req_type':0", Sent(world, "INFINITY_GET_MY_RANK"));
        Assert.Equal(5, DungeonInfinityManager.instance.infinityMyRank);
        Assert.True(told);
        Assert.Empty(EngineLoop.Exceptions);
    }

    [Fact]
    public void StartingATicketDungeonSpendsTheTicketMail()
    {
        using GameWorld world = SignedIn();
        DungeonManager.instance.SetCurrentDungeon(TicketDungeon);
        // The ticket mail index is set on the manager and also passed to the send. The request
        // carries it as mail_idx, next to the ticket dungeon's code.
        DungeonTicketManager.instance.ticketMailIdx = 4401;
        Reply(world, "RIDDLE_START", "{'ERROR':0,'dungeon_key':79}");

        Assert.True(NetworkManager.instance.SendTicketDungeonStartGame(TicketDungeon, true, 4401));
        world.RunUntilAnswered();

        string request = Sent(world, "RIDDLE_START");
        Assert.Contains("'mail_idx':4401", request);
        Assert.Contains("'dg_code':'950001'", request);
        Assert.Equal(79, Lord.dungeonKey);
        Assert.True(GUIManager.instance.IsOpen(WindowType.InventoryCreatureSmall));
        Assert.Empty(EngineLoop.Exceptions);
    }

    [Fact]
    public void TheSecondTicketStartSendsTheTicketMail()
    {
        using GameWorld world = SignedIn();
        GiveLord();
        DungeonManager.instance.SetCurrentDungeon(TicketDungeon);
        // The second start takes mail_idx from the manager, since the call itself has no mail
        // argument.
        DungeonTicketManager.instance.ticketMailIdx = 4401;
        Reply(world, "RIDDLE_START_2ND", "{'ERROR':0,'left_stamina':30,'game_reward':{'dg_code':'950001'}}");

        Assert.True(NetworkManager.instance.SendTicketDungeonStartGame2ND("950001", 79, -1, 900));
        world.RunUntilAnswered();

        Assert.Contains("'mail_idx':4401", Sent(world, "RIDDLE_START_2ND"));
        Assert.Equal("950001", LordUserManager.instance.dungeonClientReward.gameReward.dg_code);
        Assert.Empty(EngineLoop.Exceptions);
    }

    [Fact]
    public void AWonTicketDungeonUsesUpItsMailAndGivesTheRewards()
    {
        using GameWorld world = SignedIn();
        GiveLord();
        DungeonManager.instance.SetCurrentDungeon(TicketDungeon);
        // A mail with the ticket's index sits in the box, so its removal can be checked.
        MailManager.instance.GetMailBox(MailKind.Mail).AddMail(new MailInfo(new Mail { mail_idx = 4401, m_kind = MailKind.Mail }));
        DungeonTicketManager.instance.ticketMailIdx = 4401;
        WaitForResult();
        Reply(world, "RIDDLE_RESULT", "{'ERROR':0,'lord_info':{'gold':1400},'game_reward':{'dg_code':'950001'}}");
        // The handled result leads to a mail list request, answered here with an empty list.
        Reply(world, "GET_MAIL_LIST", "{'ERROR':0,'mails':[]}");

        Assert.True(NetworkManager.instance.SendTicketDungeonGameResult(79, true, 30, TicketDungeon, 1, 500, 8, 0, null));
        world.RunUntilAnswered();

        Assert.Null(MailManager.instance.GetMailBox(MailKind.Mail).GetMail(4401));
        // After the result, the ticket index is reset to -1 and the reward's dg_code is kept on
        // the ticket manager.
        Assert.Equal(-1, DungeonTicketManager.instance.ticketMailIdx);
        Assert.NotNull(world.LastRequest("GET_MAIL_LIST"));
        Assert.Equal("950001", DungeonTicketManager.instance.rewardData.dg_code);
        Assert.Equal(1400, Lord.gold);
        Assert.NotNull(DungeonManager.instance.GetDungeonClear(TicketDungeon));
        Assert.Empty(EngineLoop.Exceptions);
    }

    [Fact]
    public void StartingTheEventTowerOpensTheMercenaryPicker()
    {
        using GameWorld world = SignedIn();
        DungeonManager.instance.SetCurrentDungeon(TowerDungeon);
        Reply(world, "TOG_START_GAME", "{'ERROR':0,'dungeon_key':80}");

        Assert.True(NetworkManager.instance.SendEventTowerDungeonStartGame(TowerDungeon, true));
        world.RunUntilAnswered();

        Assert.Contains("'dg_code':'498090'", Sent(world, "TOG_START_GAME"));
        Assert.Equal(80, Lord.dungeonKey);
        Assert.True(GUIManager.instance.IsOpen(WindowType.InventoryCreatureSmall));
        Assert.Empty(EngineLoop.Exceptions);
    }

    [Fact]
    public void TheSecondEventTowerStartSpendsTheStamina()
    {
        using GameWorld world = SignedIn();
        GiveLord();
        DungeonManager.instance.SetCurrentDungeon(TowerDungeon);
        Reply(world, "TOG_START_GAME_2ND", "{'ERROR':0,'left_stamina':27,'game_reward':{'dg_code':'498090'}}");

        Assert.True(NetworkManager.instance.SendEventTowerDungeonStartGame2nd("498090", 80, -1, 900));
        world.RunUntilAnswered();

        Assert.Contains("'dg_key':80", Sent(world, "TOG_START_GAME_2ND"));
        Assert.Equal(27, Lord.stamina);
        Assert.Equal("498090", LordUserManager.instance.dungeonClientReward.gameReward.dg_code);
        Assert.Empty(EngineLoop.Exceptions);
    }

    [Fact]
    public void AWonEventTowerFloorWithACostumeFirstRewardAsksToCheckTheMail()
    {
        using GameWorld world = SignedIn();
        GiveLord();
        DungeonManager.instance.SetCurrentDungeon(TowerDungeon);
        WaitForResult();
        bool mailNotified = false;
        // Counts only a MailNewRewardGet notice that turns the marker on.
        EventGenerator.instance.OnUpdateMenuNotify += (type, show) => mailNotified |= type == MenuNotifyType.MailNewRewardGet && show;
        // A first-clear reward of the Costume resource type. The test expects it to be kept in the
        // list, to set isNeedShowCheckMailMessageBox and to turn on the mail notice.
        Reply(world, "TOG_RESULT_GAME", "{'ERROR':0,'lord_info':{'gold':1100},'game_reward':{'dg_code':'498090'}," +
            "'first_clear_reward_list':[{'res_type':" + (int)ServerResourceType.Costume + ",'code':'1','count':1}]}");

        Assert.True(NetworkManager.instance.SendTogGameResult(80, true, 30, TowerDungeon, 1, 700, 10, 0, null));
        world.RunUntilAnswered();

        Assert.Equal(1100, Lord.gold);
        Assert.NotNull(DungeonManager.instance.GetDungeonClear(TowerDungeon));
        Assert.Single(LordUserManager.instance.dungeonServerReward.firstClearRewardList);
        Assert.True(LordUserManager.instance.dungeonServerReward.isNeedShowCheckMailMessageBox);
        Assert.True(mailNotified);
        Assert.Empty(EngineLoop.Exceptions);
    }

    [Fact]
    public void AnEventTowerFloorIsSweptWithItsOwnCommand()
    {
        using GameWorld world = SignedIn();
        GiveLord();
        // A tower clear with score 700. SendSweep is expected to send TOG_SWEEP_GAME for this
        // dungeon and never DUNGEON_SWEEP.
        DungeonManager.instance.UpdateDungeonClear(new ClearStageInfo(TowerDungeon) { score = 700, score_type = 1 });
        Reply(world, "TOG_SWEEP_GAME", "{'ERROR':0,'lord_info':{'gold':1050}}");

        Assert.True(NetworkManager.instance.SendSweep(DungeonDataManager.GetData(TowerDungeon), 1, new long[] { 11 }, 2));
        world.RunUntilAnswered();

        Assert.Contains("'dg_code':'498090'", Sent(world, "TOG_SWEEP_GAME"));
        Assert.Null(world.LastRequest("DUNGEON_SWEEP"));
        Assert.Equal(1050, Lord.gold);
        // 1050 from the reply minus GiveLord's 1000 gives 50.
        Assert.Equal(50, SweepPlayManager.instance.rewardGold);
        Assert.Empty(EngineLoop.Exceptions);
    }

    [Fact]
    public void TheDefenseKeyCheckRestoresTheSavedRun()
    {
        using GameWorld world = SignedIn();
        DungeonManager.instance.SetCurrentDungeon(DefenseDungeon);
        GameSnapShotSystem.instance.CreateBasisSnapInfo();
        GameSnapShotSystem.instance.inGameSnapInfo = new GameSnapShotSystem.InGameSnapInfo();
        Reply(world, "CHECK_DUNGEON_KEY_DEFENCE", "{'ERROR':0,'use_reborn':true}");

        // Key 81, and 4 sent as wave_count. A restored defense run is also expected to take
        // use_reborn.
        Assert.True(NetworkManager.instance.SendCheckDefenseDungeonKey(DefenseDungeon, 81, 4));
        world.RunUntilAnswered();

        Assert.Contains("'wave_count':4", Sent(world, "CHECK_DUNGEON_KEY_DEFENCE"));
        Assert.Equal(GameSceneType.Dungeon, GameApp.instance.gameSceneType);
        Assert.True(GameStage.instance.isUsedReborn);
        Assert.Empty(EngineLoop.Exceptions);
    }

    [Fact]
    public void StartingADefenseDungeonOpensTheMercenaryPicker()
    {
        using GameWorld world = SignedIn();
        DungeonManager.instance.SetCurrentDungeon(DefenseDungeon);
        Reply(world, "REQ_START_GAME_DEFENCE", "{'ERROR':0,'dungeon_key':81}");

        Assert.True(NetworkManager.instance.SendDefenseStartGame(DefenseDungeon, true));
        world.RunUntilAnswered();

        Assert.Contains("'dg_code':'8001'", Sent(world, "REQ_START_GAME_DEFENCE"));
        Assert.Equal(81, Lord.dungeonKey);
        Assert.True(GUIManager.instance.IsOpen(WindowType.InventoryCreatureSmall));
        Assert.Empty(EngineLoop.Exceptions);
    }

    [Fact]
    public void TheSecondDefenseStartSpendsTheStamina()
    {
        using GameWorld world = SignedIn();
        GiveLord();
        DungeonManager.instance.SetCurrentDungeon(DefenseDungeon);
        Reply(world, "REQ_START_GAME_DEFENCE_2ND", "{'ERROR':0,'left_stamina':25,'game_reward':{'dg_code':'8001'}}");

        Assert.True(NetworkManager.instance.SendDefenseStartGame2nd("8001", 81, -1, 1500));
        world.RunUntilAnswered();

        string request = Sent(world, "REQ_START_GAME_DEFENCE_2ND");
        // friend_force carries the -1 argument and combat_force the 1500.
        Assert.Contains("'friend_force':-1", request);
        Assert.Contains("'combat_force':1500", request);
        Assert.Equal(25, Lord.stamina);
        Assert.Equal("8001", LordUserManager.instance.dungeonClientReward.gameReward.dg_code);
        Assert.Empty(EngineLoop.Exceptions);
    }

    [Fact]
    public void AReportedDefenseWaveKeepsTheNextKeyAndTheLordsValues()
    {
        using GameWorld world = SignedIn();
        GiveLord();
        DungeonManager.instance.SetCurrentDungeon(DefenseDungeon);
        Lord.dungeonKey = 81;
        Reply(world, "REQ_WAVE_GAME_DEFENCE", "{'ERROR':0,'dungeon_key':82,'lord_info':{'gold':1250}}");

        Assert.True(NetworkManager.instance.SendDefenseWaveGame(DefenseDungeon, 5, true));
        world.RunUntilAnswered();

        string request = Sent(world, "REQ_WAVE_GAME_DEFENCE");
        Assert.Contains("'wave_count':5", request);
        // The true argument goes out as is_auto 2. The resend test shows false gives 1.
        Assert.Contains("'is_auto':2", request);
        // A wave reply carries the next key, which replaces the current one, and applies its
        // lord_info.
        Assert.Equal(82, Lord.dungeonKey);
        Assert.Equal(1250, Lord.gold);
        // An answered wave leaves no save under Global.tagSave, unlike a result with ERROR 20002.
        Assert.False(ES2.Exists(Global.tagSave));
        Assert.Empty(EngineLoop.Exceptions);
    }

    [Fact]
    public void AWaveThatNeverReachedTheServerIsSentAgainOnConfirm()
    {
        using GameWorld world = SignedIn();
        GiveLord();
        DungeonManager.instance.SetCurrentDungeon(DefenseDungeon);
        Lord.dungeonKey = 81;
        Reply(world, "REQ_WAVE_GAME_DEFENCE", "{'ERROR':20002}");

        NetworkManager.instance.SendDefenseWaveGame(DefenseDungeon, 5, false);
        world.RunUntilAnswered();

        Assert.Equal(81, Lord.dungeonKey);
        Reply(world, "REQ_WAVE_GAME_DEFENCE", "{'ERROR':0,'dungeon_key':82}");
        AlarmManager.instance.Confirm();
        world.RunUntilAnswered();

        Assert.Equal(2, world.server.Requests.Count);
        // Confirm sends the wave again with the same body, so is_auto is still 1 from the false
        // argument. The key then moves on to 82.
        Assert.Contains("'is_auto':1", world.server.Requests[1].Replace('"', '\''));
        Assert.Equal(82, Lord.dungeonKey);
        Assert.Empty(EngineLoop.Exceptions);
    }

    [Fact]
    public void ADefenseResultWithWavesClearedIsAWinWithItsRewards()
    {
        using GameWorld world = SignedIn();
        GiveLord();
        DungeonManager.instance.SetCurrentDungeon(DefenseDungeon);
        Lord.dungeonKey = 82;
        WaitForResult();
        bool ready = false;
        EventGenerator.instance.OnDungeonEvent += e => ready |= e == DungeonEvent.ReadyDungeonResultData;
        Reply(world, "REQ_RESULT_GAME_DEFENCE", "{'ERROR':0,'lord_info':{'gold':1600}," +
            "'item_reward_result':[{'item_idx':9002,'item_code':'250001','item_count':4}]}");

        // Key 82, and 12 sent as score, which also becomes the stored clear's score.
        Assert.True(NetworkManager.instance.SendDefenseGameResult(82, 30, DefenseDungeon, 1, 12, 0, null));
        world.RunUntilAnswered();

        Assert.Contains("'score':12", Sent(world, "REQ_RESULT_GAME_DEFENCE"));
        Assert.Equal(1600, Lord.gold);
        Assert.Equal(4, InventoryItemManager.instance.GetItem(9002L).count);
        Assert.Equal(12, DungeonManager.instance.GetDungeonClear(DefenseDungeon).dungeonScore);
        Assert.Equal(0, Lord.dungeonKey);
        Assert.True(ready);
        Assert.Empty(EngineLoop.Exceptions);
    }

    [Fact]
    public void ACancelledDefenseRunIsClosedFromItsSnapshotAsLost()
    {
        using GameWorld world = SignedIn();
        GiveLord();
        DungeonManager.instance.SetCurrentDungeon(DefenseDungeon);
        Lord.dungeonKey = 82;
        GameSnapShotSystem.instance.CreateBasisSnapInfo();
        // The snapshot records a defense run with 6 waves cleared. The cancellation sends that 6
        // as score, together with the lord's key 82.
        GameSnapShotSystem.instance.basisSnapInfo.defenseBasis = new GameSnapShotSystem.BasisSnapInfo.DefenseBasisSnapInfo
        { defenseData = new GameSnapShotSystem.BasisSnapInfo.DefenseDataSnapInfo { lastClearedWaveCount = 6 } };
        // Moves the current dungeon away, so that the Defense curDungeonId checked after the send
        // shows the cancellation takes the dungeon from the saved run.
        DungeonManager.instance.SetCurrentDungeon(NormalDungeon);
        Reply(world, "REQ_RESULT_GAME_DEFENCE", "{'ERROR':0,'lord_info':{'gold':1100}}");

        Assert.True(NetworkManager.instance.SendDefenseGameResultForCancellation());
        world.RunUntilAnswered();

        string request = Sent(world, "REQ_RESULT_GAME_DEFENCE");
        Assert.Contains("'dungeon_key':82", request);
        Assert.Contains("'score':6", request);
        Assert.Equal(DefenseDungeon, DungeonManager.instance.curDungeonId);
        Assert.Equal(1100, Lord.gold);
        // The cancelled run is recorded as a failed clear, and the basis snapshot file is removed.
        Assert.True(DungeonManager.instance.dungeonClearFails.ContainsKey(DefenseDungeon));
        Assert.Equal(0, Lord.dungeonKey);
        Assert.False(ES2.Exists(GameSnapShotSystem.tagBasisSnapInfo));
        Assert.Empty(EngineLoop.Exceptions);
    }

    [Fact]
    public void MatchingADimensionStageStartsItAgainstTheLordMet()
    {
        using GameWorld world = SignedIn();
        GiveLord();
        // Two answers: the match, then the start. After a match the client sends REQ_STAGE_START
        // itself, with the matched opp_lord_idx.
        Reply(world, "REQ_STAGE_MATCHING", "{'ERROR':0,'opp_combat_force':4200," +
            "'opp_lord_info':{'opp_lord_idx':7001,'nick_name':'Rival','level':12}}");
        Reply(world, "REQ_STAGE_START", "{'ERROR':0,'dungeon_key':83,'potion_count':4,'left_seconds':600}");

        // 3999.7 goes out as 3999: the fraction is cut off, not rounded.
        Assert.True(NetworkManager.instance.SendReqDimensionStageMatching(2, DimensionDungeon, 3999.7f, false));
        world.RunUntilAnswered();

        Assert.Contains("'combat_force':3999", Sent(world, "REQ_STAGE_MATCHING"));
        Assert.Contains("'opp_lord_idx':7001", Sent(world, "REQ_STAGE_START"));
        DimensionBreakManager.DimensionStageInfo stage = DimensionBreakManager.instance.currentDimensionStageInfo;
        Assert.Equal(DimensionDungeon, stage.dungeonId);
        Assert.Equal(DimensionDungeon, DungeonManager.instance.curDungeonId);
        Assert.Equal(83, Lord.dungeonKey);
        Assert.Equal(4, DimensionBreakManager.instance.potionCount);
        Assert.Equal(GameSceneType.Dungeon, GameApp.instance.gameSceneType);
        Assert.False(GUIManager.instance.IsOpen(WindowType.InputBreaker));
        Assert.Empty(EngineLoop.Exceptions);
    }

    [Fact]
    public void RematchingADimensionStageSpendsTheItemAndStartsAgainstTheNewLord()
    {
        using GameWorld world = SignedIn();
        GiveLord();
        // Holds 3 of item 9100. The count in use_items, 2, replaces it.
        InventoryItemManager.instance.UpdateItem(new ItemInfo { item_idx = 9100, item_code = "250001", item_count = 3 });
        Reply(world, "REQ_STAGE_REMATCHING", "{'ERROR':0,'opp_combat_force':3800," +
            "'opp_lord_info':{'opp_lord_idx':7002},'use_items':[{'item_idx':9100,'item_code':'250001','item_count':2}]}");
        Reply(world, "REQ_STAGE_START", "{'ERROR':0,'dungeon_key':84}");

        Assert.True(NetworkManager.instance.SendReqDimensionStageRematching(2, DimensionDungeon, 4000f));
        world.RunUntilAnswered();

        Assert.Equal(2, InventoryItemManager.instance.GetItem(9100L).count);
        Assert.Contains("'opp_lord_idx':7002", Sent(world, "REQ_STAGE_START"));
        Assert.Equal(7002, DimensionBreakManager.instance.currentDimensionStageInfo.oppLordIdx);
        Assert.Equal(84, Lord.dungeonKey);
        Assert.Empty(EngineLoop.Exceptions);
    }

    [Fact]
    public void ADimensionStageStartRefusedIsToldToTheDungeonList()
    {
        using GameWorld world = SignedIn();
        Lord.dungeonKey = 83;
        // Starts from the other value, so the check below shows the handler ran.
        DimensionBreakNetworkEventType told = DimensionBreakNetworkEventType.CompleteStartDimensionBreak;
        EventGenerator.instance.OnDimensionBreakNetworkEvent += (type, error) => told = type;
        Reply(world, "REQ_STAGE_START", "{'ERROR':6}");

        Assert.True(NetworkManager.instance.SendReqDimensionGameStart(7001, 2, DimensionDungeon));
        world.RunUntilAnswered();

        // A refused start is reported to the handler as StartDimensionBreakFailed. It also clears
        // the key and leaves the scene unchanged.
        Assert.Equal(DimensionBreakNetworkEventType.StartDimensionBreakFailed, told);
        Assert.Equal(0, Lord.dungeonKey);
        Assert.NotEqual(GameSceneType.Dungeon, GameApp.instance.gameSceneType);
        Assert.Empty(EngineLoop.Exceptions);
    }

    [Fact]
    public void AWonDimensionStageIsClearedAndItsOpponentForgotten()
    {
        using GameWorld world = SignedIn();
        GiveLord();
        DungeonManager.instance.SetCurrentDungeon(DimensionDungeon);
        DimensionBreakManager.instance.currentDimensionStageInfo.oppLordIdx = 7001;
        Lord.dungeonKey = 83;
        WaitForResult();
        bool routed = false;
        EventGenerator.instance.OnUpdateDimensionBreakRouteDirection += () => routed = true;
        Reply(world, "REQ_STAGE_RESULT", "{'ERROR':0,'lord_info':{'gold':1300}}");

        // 4200f goes out as opp_combat_force 4200.
        Assert.True(NetworkManager.instance.SendReqDimensionGameResult(DimensionDungeon, 83, 30, true, 2, 4200f, new List<HeroesInfo>(), 0, null));
        world.RunUntilAnswered();

        Assert.Contains("'opp_combat_force':4200", Sent(world, "REQ_STAGE_RESULT"));
        Assert.Equal(1300, Lord.gold);
        Assert.NotNull(DungeonManager.instance.GetDungeonClear(DimensionDungeon));
        // After a won stage the opponent index goes back to -1 and the route direction event is
        // raised.
        Assert.Equal(-1, DimensionBreakManager.instance.currentDimensionStageInfo.oppLordIdx);
        Assert.Equal(0, Lord.dungeonKey);
        Assert.True(routed);
        Assert.Empty(EngineLoop.Exceptions);
    }

    [Fact]
    public void RestartingTheDimensionBreakForgetsItsClearedStages()
    {
        using GameWorld world = SignedIn();
        GiveLord();
        // One clear in the dimension break region and one normal clear. The restart drops only the
        // first.
        DungeonManager.instance.UpdateDungeonClear(new ClearStageInfo(DimensionDungeon));
        DungeonManager.instance.UpdateDungeonClear(new ClearStageInfo(NormalDungeon));
        DimensionBreakManager.instance.currentDimensionStageInfo.oppLordIdx = 7001;
        DimensionBreakNetworkEventType told = DimensionBreakNetworkEventType.StartDimensionBreakFailed;
        EventGenerator.instance.OnDimensionBreakNetworkEvent += (type, error) => told = type;
        Reply(world, "REQ_RESET_PENETRATION", "{'ERROR':0,'potion_count':5,'left_seconds':3600}");

        Assert.True(NetworkManager.instance.SendReqDimensionBreakRestart());
        world.RunUntilAnswered();

        Assert.Null(DungeonManager.instance.GetDungeonClear(DimensionDungeon));
        Assert.NotNull(DungeonManager.instance.GetDungeonClear(NormalDungeon));
        Assert.Equal(-1, DimensionBreakManager.instance.currentDimensionStageInfo.oppLordIdx);
        Assert.Equal(5, DimensionBreakManager.instance.potionCount);
        Assert.Equal(DimensionBreakNetworkEventType.CompleteStartDimensionBreak, told);
        Assert.False(GUIManager.instance.IsOpen(WindowType.InputBreaker));
        Assert.Empty(EngineLoop.Exceptions);
    }

    [Fact]
    public void TheDimensionStaminaIsTakenFromTheServer()
    {
        using GameWorld world = SignedIn();
        Reply(world, "UPDATE_RESET_COUNT", "{'ERROR':0,'potion_count':3,'left_seconds':120}");

        Assert.True(NetworkManager.instance.SendUpdateDimensionStaminaInfo());
        world.RunUntilAnswered();

        Assert.NotNull(world.LastRequest("UPDATE_RESET_COUNT"));
        Assert.Equal(3, DimensionBreakManager.instance.potionCount);
        // The range lets the 120 from left_seconds have counted down by up to two while the world
        // ran.
        Assert.InRange(DimensionBreakManager.instance.leftResetSeconds, 118, 120);
        Assert.Empty(EngineLoop.Exceptions);
    }

    [Fact]
    public void TheArcadeTeamAndArenaStandingsAreKept()
    {
        using GameWorld world = SignedIn();
        Reply(world, "GET_ATTACK_TEAM_ARCADE", "{'ERROR':0,'arcade_attack_teams':[21,22,23,24,25,26]," +
            "'arena_info':{'league':2,'win_count':7},'last_arena_info':{'league':1,'win_count':3}}");

        Assert.True(NetworkManager.instance.SendGetArcadeAttackTeam());
        world.RunUntilAnswered();

        // Six member ids. GetMember(0, 1) reads 22, the second in the list.
        Assert.Equal(22, ArcadeDungeonManager.instance.myArcadeTeam.GetMember(0, 1));
        Assert.Equal(7, ArcadeDungeonManager.instance.MyArenaInfo.win_count);
        Assert.Equal(1, ArcadeDungeonManager.instance.LastArenaInfo.league);
        Assert.Empty(EngineLoop.Exceptions);
    }

    [Fact]
    public void ARepeatedStartRefusedStopsTheRepeatAndStaysKeptToResend()
    {
        using GameWorld world = SignedIn();
        DungeonManager.instance.SetCurrentDungeon(NormalDungeon);
        Lord.dungeonKey = 5;
        // Repeat play is running when the start is refused, so the refusal must stop it with the
        // ServerResponse reason.
        RepeatPlayManager.instance.StartRepeat();
        Reply(world, "START_GAME", "{'ERROR':3}");

        NetworkManager.instance.SendStartGame(NormalDungeon, false);
        world.RunUntilAnswered();

        Assert.Equal(0, Lord.dungeonKey);
        Assert.Equal(3, AlarmManager.instance.current.errorCode);
        Assert.False(RepeatPlayManager.instance.isRepeating);
        Assert.Equal(RepeatPlayStopReason.ServerResponse, RepeatPlayManager.instance.stopReason);
        Reply(world, "START_GAME", "{'ERROR':0,'dungeon_key':77}");
        // The refused START_GAME is kept and sent again here. After it succeeds nothing stays
        // kept, so a second call returns false.
        Assert.True(NetworkManager.instance.ResendPacket("START_GAME"));
        world.RunUntilAnswered();

        Assert.Equal(77, Lord.dungeonKey);
        Assert.False(NetworkManager.instance.ResendPacket("START_GAME"));
        Assert.Empty(EngineLoop.Exceptions);
    }

    [Fact]
    public void InTheTutorialListARefusedStartIsSentAgainWhenTheAlarmIsClosed()
    {
        using GameWorld world = SignedIn();
        DungeonManager.instance.SetCurrentDungeon(NormalDungeon);
        FriendManager.instance.isTutorialDungeonList = true;
        Reply(world, "START_GAME", "{'ERROR':3}");

        NetworkManager.instance.SendStartGame(NormalDungeon, true);
        world.RunUntilAnswered();
        AlarmManager.instance.Confirm();
        world.RunUntilAnswered();

        Assert.Equal(2, world.server.Requests.Count);
        // The start resent on Confirm carries req_recommend_friend false.
        Assert.Contains("'req_recommend_friend':false", world.server.Requests[1].Replace('"', '\''));
        Assert.Empty(EngineLoop.Exceptions);
    }

    [Fact]
    public void ALostRunOfADungeonNeverClearedRecordsTheAttempt()
    {
        using GameWorld world = SignedIn();
        GiveLord();
        DungeonManager.instance.SetCurrentDungeon(NormalDungeon);
        WaitForResult();
        Reply(world, "GAME_RESULT", "{'ERROR':0,'lord_info':{'gold':1000}," +
            "'item_reward_result':[{'item_idx':9001,'item_code':'250001','item_count':3}]}");

        // A lost run: score 900 stays out of the request, no clear is stored, a failure is
        // recorded, and the item reward in the reply is not added.
        NetworkManager.instance.SendGameResult(77, false, 40, NormalDungeon, 1, 900, 12, 0, null);
        world.RunUntilAnswered();

        Assert.DoesNotContain("'score':900", Sent(world, "GAME_RESULT"));
        Assert.Null(DungeonManager.instance.GetDungeonClear(NormalDungeon));
        Assert.True(DungeonManager.instance.dungeonClearFails.ContainsKey(NormalDungeon));
        Assert.Null(InventoryItemManager.instance.GetItem(9001L));
        Assert.Empty(EngineLoop.Exceptions);
    }

    [Fact]
    public void AReplayedDungeonKeepsItsBestScoreAndBestGrade()
    {
        using GameWorld world = SignedIn();
        GiveLord();
        DungeonManager.instance.SetCurrentDungeon(NormalDungeon);
        // The earlier clear has score 900 with score_type 2, and the replay scores 700. The stored
        // score stays 900, and the test expects both scoreGrade and the server reward's scoreType
        // to be 1.
        DungeonManager.instance.UpdateDungeonClear(new ClearStageInfo(NormalDungeon) { score = 900, score_type = 2 });
        WaitForResult();
        Reply(world, "GAME_RESULT", "{'ERROR':0,'lord_info':{'gold':1000}}");

        NetworkManager.instance.SendGameResult(77, true, 40, NormalDungeon, 1, 700, 12, 0, null);
        world.RunUntilAnswered();

        DungeonClear clear = DungeonManager.instance.GetDungeonClear(NormalDungeon);
        Assert.Equal(900, clear.dungeonScore);
        Assert.Equal(1, clear.scoreGrade);
        Assert.Equal((ScoreGradeType)1, LordUserManager.instance.dungeonServerReward.scoreType);
        Assert.Empty(EngineLoop.Exceptions);
    }

    [Fact]
    public void AnInfinityResultRefusedAlarmsAndResetsNothing()
    {
        using GameWorld world = SignedIn();
        GiveLord();
        DungeonManager.instance.SetCurrentDungeon(InfinityDungeon);
        Lord.dungeonKey = 78;
        WaitForResult();
        // Unlike a refused normal result, a refused infinity result keeps key 78, applies no gold
        // and records no clear. Only the alarm with code 8 appears.
        Reply(world, "INFINITY_RESULT_GAME", "{'ERROR':8,'lord_info':{'gold':1200}}");

        NetworkManager.instance.SendInfinityDungeonGameResult(InfinityDungeon, 78, 30, 20, true, 0, null);
        world.RunUntilAnswered();

        Assert.Equal(8, AlarmManager.instance.current.errorCode);
        Assert.Equal(78, Lord.dungeonKey);
        Assert.Equal(1000, Lord.gold);
        Assert.Null(DungeonInfinityManager.instance.GetDungeonClear(InfinityDungeon));
        Assert.Empty(EngineLoop.Exceptions);
    }
}
