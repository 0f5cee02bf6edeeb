/*
 * Drives the PVP, preset, attack-team, arena and expedition network calls through a whole request
 * and answer. Each fact opens a GameWorld in a using block and signs in. Most facts then script
 * the server's reply for one request name with SetReply, send through NetworkManager and pump the
 * exchange with RunUntilAnswered. Only then is state read back from the singleton managers, and
 * request bodies are matched as raw JSON substrings through LastRequest. Managers are shared
 * singletons, so seeding (AddHero, SetMyPVPTeam, ES2 saves) and event listeners are set up after
 * SignIn and before the send; that way only the answered request's effects and events are seen.
 * Most facts end by asserting EngineLoop.Exceptions is empty, so a handler that throws fails the
 * test even when the checked state looks right.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Shared;
using Xunit;

public class PvpTests
{
    /// <summary>
    /// Hero codes as digit strings, passed to AddHero and also expected back in reply-driven rows
    /// such as the friend ranking's honour creature.
    /// </summary>
    const string Aria = "100101";    // 1048833
    const string Bram = "100201";    // 1049089
    /// <summary>
    /// The inventory is queried under this id after replies that carry item_code "30001", so that
    /// string is expected to land here.
    /// </summary>
    const int DnaSample = 196609;    // item 0x30001
    /// <summary>
    /// The generic non-zero ERROR of the refusal replies; tests compare AlarmManager's current
    /// errorCode against it.
    /// </summary>
    const int RefusedError = ErrorCodes.ERROR_PVP_CHECK_TIME;
    /// <summary>
    /// A refusal body holding nothing but ERROR, so the tests that use it also show that a reply
    /// missing every other field leaves state unchanged or only reported.
    /// </summary>
    static readonly string Refused = "{\"ERROR\":" + RefusedError + "}";

    /// <summary>A hero the player holds, as the login's creature list leaves it.</summary>
    static void AddHero(long instanceId, string code)
    {
        // Level 10 and grade 1 are fixed for every hero added; the registration tests rely on such
        // a hero giving a team combat power above zero.
        InventoryCreatureManager.instance.AddOwnedCreature(new InventoryCreatureData(
            new CreatureInfo { crs_idx = instanceId, crs_code = code, crs_level = 10, grade = 1 }, LordType.Mine));
    }

    /// <summary>The PVP network events raised from now on.</summary>
    static List<PVPNetworkEventType> ListenPVP()
    {
        // The list fills as events arrive, so a test can compare the exact order and count of PVP
        // events raised after this call.
        List<PVPNetworkEventType> events = new List<PVPNetworkEventType>();
        // The handler is not removed and the error argument is dropped; subscribing after SignIn
        // keeps login-time events out of the list.
        EventGenerator.instance.OnPVPNetworkEvent += (type, error) => events.Add(type);
        return events;
    }

    [Fact]
    public void TheLoginKeepsThePVPAttackTeam()
    {
        using (GameWorld world = new GameWorld())
        {
            world.SignIn();
            // Four slots with -1 marking an empty one; the assertion expects the order and the
            // empties kept as sent.
            world.server.SetReply("GET_ATTACK_TEAM_PVP", "{\"ERROR\":0,\"pvp_attack_teams\":[11,12,13,-1]}");

            // The send's return value is checked on its own; the team is read only after
            // RunUntilAnswered has processed the answer.
            Assert.True(NetworkManager.instance.SendGetPVPTeam());
            world.RunUntilAnswered();

            Assert.Equal(new long[] { 11, 12, 13, -1 }, PVPManager.instance.myPVPTeam.members);
            Assert.Empty(EngineLoop.Exceptions);
        }
    }

    [Fact]
    public void TheLoginKeepsThePVPDefenseTeamAndItsDecks()
    {
        using (GameWorld world = new GameWorld())
        {
            world.SignIn();
            List<PVPNetworkEventType> events = ListenPVP();
            // Decks are nested per team member, each a list of equipment; here only the first
            // member has one piece.
            world.server.SetReply("GET_DEFENSE_TEAM_PVP", "{\"ERROR\":0,\"pvp_defense_teams\":[21,22,-1,-1]," +
                "\"pvp_defense_team_decks\":[[{\"crs_idx\":21,\"equip_idx\":301,\"equip_code\":\"A01\"}]]}");

            Assert.True(NetworkManager.instance.SendGetPVPDefenseTeam());
            world.RunUntilAnswered();

            Assert.Equal(new long[] { 21, 22, -1, -1 }, PVPManager.instance.myPVPDefenseTeam.members);
            Assert.Equal(301, PVPManager.instance.myPVPDefenseTeamDecks[0][0].equip_idx);
            // Fetching the defense team raises the same success event type as registering it;
            // Contains is used because other events may come too.
            Assert.Contains(PVPNetworkEventType.RegisterPVPDefenseTeamSucceeded, events);
            Assert.Empty(EngineLoop.Exceptions);
        }
    }

    [Fact]
    public void RegisteringTheDefenseTeamKeepsItWithNoEquipmentLost()
    {
        using (GameWorld world = new GameWorld())
        {
            world.SignIn();
            // The lost-equipment flag is set first, so the check at the end shows that a
            // successful registration clears it.
            ES2.Save(true, Global.tagPVPDefenseTeamLostEquipment);
            List<PVPNetworkEventType> events = ListenPVP();
            world.server.SetReply("SET_DEFENSE_TEAM_PVP", "{\"ERROR\":0,\"pvp_defense_teams\":[31,32,33,34]}");

            Assert.True(NetworkManager.instance.SendReqRegisterPVPDefense(new long[] { 31, 32, 33, 34 }));
            world.RunUntilAnswered();

            // The team must be in the request exactly as passed, compact JSON with no spaces.
            Assert.Contains("\"pvp_defense_teams\":[31,32,33,34]", world.LastRequest("SET_DEFENSE_TEAM_PVP"));
            Assert.Equal(new long[] { 31, 32, 33, 34 }, PVPManager.instance.myPVPDefenseTeam.members);
            Assert.False(ES2.Load<bool>(Global.tagPVPDefenseTeamLostEquipment));
            // Equal rather than Contains: exactly one event, so success raises nothing else.
            Assert.Equal(new[] { PVPNetworkEventType.RegisterPVPDefenseTeamSucceeded }, events);
            Assert.Empty(EngineLoop.Exceptions);
        }
    }

    [Fact]
    public void AFailedDefenseRegistrationIsOnlyTold()
    {
        using (GameWorld world = new GameWorld())
        {
            world.SignIn();
            // A known team with null decks is stored first, so a refused reply can be shown to
            // leave it untouched.
            PVPManager.instance.SetMyPVPDefenseTeam(new long[] { 21, -1, -1, -1 }, null);
            List<PVPNetworkEventType> events = ListenPVP();
            world.server.SetReply("SET_DEFENSE_TEAM_PVP", Refused);

            NetworkManager.instance.SendReqRegisterPVPDefense(new long[] { 31, 32, 33, 34 });
            world.RunUntilAnswered();

            Assert.Equal(new long[] { 21, -1, -1, -1 }, PVPManager.instance.myPVPDefenseTeam.members);
            Assert.Equal(new[] { PVPNetworkEventType.RegisterPVPDefenseTeamFailed }, events);
            // The failure is reported only through the Failed event; no alarm is raised, unlike
            // the refused PVP start further down.
            Assert.Null(AlarmManager.instance.current);
        }
    }

    [Fact]
    public void RegisteringTheAttackTeamKeepsTheTeamSentAndItsCombatPower()
    {
        using (GameWorld world = new GameWorld())
        {
            world.SignIn();
            AddHero(11, Aria);
            AddHero(12, Bram);
            List<PVPNetworkEventType> events = ListenPVP();

            Assert.True(NetworkManager.instance.SendReqRegisterPVP(new long[] { 11, 12, -1, -1 }, 1234.9f));
            world.RunUntilAnswered();

            Assert.Contains("\"combat_force\":1234", world.LastRequest("REQ_REGISTER_PVP"));
            Assert.Equal(new long[] { 11, 12, -1, -1 }, PVPManager.instance.myPVPTeam.members);
            // dimensionBreakMatchingCP is not the 1234.9 passed in. Together with the next line it
            // must be positive and equal to GetTeamCP of the stored team.
            Assert.True(PVPManager.instance.dimensionBreakMatchingCP > 0);
            Assert.Equal(PVPManager.instance.myPVPTeam.GetTeamCP(), PVPManager.instance.dimensionBreakMatchingCP);
            Assert.Equal(new[] { PVPNetworkEventType.RegisterPVPTeamSucceeded }, events);
            Assert.Empty(EngineLoop.Exceptions);
        }
    }

    [Fact]
    public void MatchingOffersTheOpponentsAndMayRefreshAtOnce()
    {
        using (GameWorld world = new GameWorld())
        {
            world.SignIn();
            AddHero(11, Aria);
            PVPManager.instance.SetMyPVPTeam(new long[] { 11, -1, -1, -1 });
            List<PVPNetworkEventType> events = ListenPVP();
            // The rematch time lies far in the past, which is the case where refreshing is allowed
            // at once (condition 1 below).
            world.server.SetReply("REQ_MATCHING_PVP", "{\"ERROR\":0,\"rematch_time\":\"1970-01-01T00:00:00\",\"sort_type\":2," +
                "\"pvp_matching_list\":[{\"opp_lord_idx\":7001,\"level\":20,\"honour_point\":1500}]}");

            // false asks for the list without rematching; it shows up in the body as is_matching
            // false.
            Assert.True(NetworkManager.instance.SendReqPVPMatching(false));
            world.RunUntilAnswered();

            string request = world.LastRequest("REQ_MATCHING_PVP");
            Assert.Contains("\"is_matching\":false", request);
            // The combat force sent is computed on the client from the stored team's GetTeamCP; it
            // is not an argument of the send.
            Assert.Contains("\"combat_force\":" + PVPManager.instance.myPVPTeam.GetTeamCP(), request);
            Assert.Equal(7001, Assert.Single(PVPManager.instance.matchingPVPTeams).lordInfo.opp_lord_idx);
            Assert.Equal(2, PVPManager.instance.matchingSortType);
            // 1 is the condition when the rematch time has passed; the next test gets 0 for a
            // rematch time still ahead.
            Assert.Equal(1, PVPManager.instance.matchingRefreshCondition);
            Assert.Equal(new[] { PVPNetworkEventType.GetMatchingSucceeded }, events);
            Assert.Empty(EngineLoop.Exceptions);
        }
    }

    [Fact]
    public void RematchingWaitsAMinutePastTheRematchTime()
    {
        using (GameWorld world = new GameWorld())
        {
            world.SignIn();
            // Pins the game clock's start to now, so nextMatchingRefreshSecond can be compared
            // with GameRule.totalSecond in the range check below.
            GameRule.startSecond = new TimeSpan(DateTime.UtcNow.Ticks).TotalSeconds;
            // The server's times are in the game's time zone; this one is 30 s ahead.
            DateTime rematch = DateTime.UtcNow.AddMinutes(-UtilFunc.GetGameTimeZoneOffset()).AddSeconds(30);
            // Formatted to whole seconds with no zone suffix, shifted into the game's time zone on
            // the line above.
            world.server.SetReply("REQ_MATCHING_PVP", "{\"ERROR\":0,\"rematch_time\":\"" + rematch.ToString("yyyy-MM-ddTHH:mm:ss") + "\"}");

            // true requests a rematch; the reply carries no opponent list.
            NetworkManager.instance.SendReqPVPMatching(true);
            world.RunUntilAnswered();

            Assert.Contains("\"is_matching\":true", world.LastRequest("REQ_MATCHING_PVP"));
            // 0 because the rematch time is still in the future.
            Assert.Equal(0, PVPManager.instance.matchingRefreshCondition);
            // The rematch time is 30 s away and the client waits one more minute, so the next
            // refresh is about 30 + 60 = 90 s ahead. Formatting drops the fractional second, which
            // can pull it just under 90; the 85 to 91 window allows for that and for the test's
            // own run time.
            Assert.InRange(PVPManager.instance.nextMatchingRefreshSecond - GameRule.totalSecond, 85d, 91d);
            // A reply with no pvp_matching_list leaves the opponents empty, not null.
            Assert.Empty(PVPManager.instance.matchingPVPTeams);
        }
    }

    [Fact]
    public void StartingAPVPMatchSetsTheArenaTheKeyTheStaminaAndTheOpponent()
    {
        using (GameWorld world = new GameWorld())
        {
            world.SignIn();
            AddHero(11, Aria);
            PVPManager.instance.SetMyPVPTeam(new long[] { 11, -1, -1, -1 });
            // The key oppenent_lordinfo is spelled as in the reply; the opponent checked below is
            // read from it.
            world.server.SetReply("REQ_START_PVP", "{\"ERROR\":0,\"dg_code\":\"500001\",\"dungeon_key\":88,\"replay\":true," +
                "\"left_stamina\":4,\"max_stamina\":5,\"oppenent_lordinfo\":{\"opp_lord_idx\":7001}}");

            // 7001 is the opponent's lord index and true marks a revenge match; both are checked
            // in the request body below.
            Assert.True(NetworkManager.instance.SendReqPVPStart(7001, true));
            world.RunUntilAnswered();

            string request = world.LastRequest("REQ_START_PVP");
            Assert.Contains("\"opp_lord_idx\":7001", request);
            Assert.Contains("\"is_revenge\":true", request);
            // The attack team sent is the one stored with SetMyPVPTeam above, not an argument of
            // the send.
            Assert.Contains("\"attack_team\":[11,-1,-1,-1]", request);
            // dg_code "500001" becomes dungeon id 0x500001, so the code is read as hexadecimal
            // digits.
            Assert.Equal(0x500001, DungeonManager.instance.curDungeonId);
            // The reply's dungeon key is stored on the lord; the result tests seed the same key 88
            // before reporting.
            Assert.Equal(88, LordUserManager.instance.lordUser.dungeonKey);
            // left_stamina becomes curValue; max_stamina is in the reply too but is not checked.
            Assert.Equal(4, PVPManager.instance.myPVPStaminaInfo.curValue);
            Assert.Equal(7001, PVPManager.instance.oppPVPTeam.lordInfo.opp_lord_idx);
            // A successful start switches the scene to Dungeon during the same pump.
            Assert.Equal(GameSceneType.Dungeon, GameApp.instance.gameSceneType);
            Assert.Empty(EngineLoop.Exceptions);
        }
    }

    [Fact]
    public void AFailedPVPStartDropsTheKeyAndIsTold()
    {
        using (GameWorld world = new GameWorld())
        {
            world.SignIn();
            // A stale key is seeded so the failure can be seen resetting it to 0.
            LordUserManager.instance.lordUser.dungeonKey = 5;
            world.server.SetReply("REQ_START_PVP", Refused);

            NetworkManager.instance.SendReqPVPStart(7001, false);
            world.RunUntilAnswered();

            Assert.Equal(0, LordUserManager.instance.lordUser.dungeonKey);
            // The refusal reaches the player as an alarm carrying the server's own code, and the
            // scene does not change.
            Assert.Equal(RefusedError, AlarmManager.instance.current.errorCode);
            Assert.NotEqual(GameSceneType.Dungeon, GameApp.instance.gameSceneType);
        }
    }

    [Fact]
    public void APVPResultGivesTheWinAndTheStandingOneBased()
    {
        using (GameWorld world = new GameWorld())
        {
            world.SignIn();
            // Key 88 marks a run in progress; a successful result clears it to 0.
            LordUserManager.instance.lordUser.dungeonKey = 88;
            // my_rank is zero-based on the server: 0 here is expected as rank 1.
            world.server.SetReply("REQ_RESULT_PVP", "{\"ERROR\":0,\"pvp_point\":1520,\"my_rank\":0,\"grade_code\":\"A\"," +
                "\"items\":[{\"item_idx\":901,\"item_code\":\"30001\",\"item_count\":3}]}");

            // The dungeon id 0x500001 is written back as the string "500001", the reverse of the
            // parsing in the start test.
            Assert.True(NetworkManager.instance.SendReqPVPResult(0x500001, 88, true, 0, "trace"));
            world.RunUntilAnswered();
            // The result is applied in a separate step after the answer. It returns true here, and
            // false in the next test, where no answer was applied.
            Assert.True(NetworkManager.instance.ExcutePVPGameResult());

            string request = world.LastRequest("REQ_RESULT_PVP");
            Assert.Contains("\"dg_code\":\"500001\"", request);
            Assert.Contains("\"is_win\":true", request);
            Assert.Equal(1, PVPManager.instance.myRankInfo.rank);
            Assert.Equal(1520, PVPManager.instance.myRankInfo.honourPoint);
            // grade_code "A" is expected as 10, the same hexadecimal reading as the dungeon codes.
            Assert.Equal(10, PVPManager.instance.myRankInfo.grade);
            // The reply's item_code "30001" with count 3 ends up as three DnaSample items.
            Assert.Equal(3, InventoryItemManager.instance.GetItemCount(DnaSample));
            Assert.Equal(0, LordUserManager.instance.lordUser.dungeonKey);
            // tagSave must be gone after success; the next test shows it kept while a result is
            // still pending.
            Assert.False(ES2.Exists(Global.tagSave));
            Assert.Empty(EngineLoop.Exceptions);
        }
    }

    [Fact]
    public void APVPResultThatNeverArrivedIsKeptAndOfferedAgain()
    {
        using (GameWorld world = new GameWorld())
        {
            world.SignIn();
            LordUserManager.instance.lordUser.dungeonKey = 88;
            // A not-connected error stands for a report the server never took in.
            world.server.SetReply("REQ_RESULT_PVP", "{\"ERROR\":" + ErrorCodes.ERROR_NOT_CONNECTED_NETWORK + "}");

            // A loss report with a null trace string.
            NetworkManager.instance.SendReqPVPResult(0x500001, 88, false, 0, null);
            world.RunUntilAnswered();
            // Returns false because no answer was applied.
            Assert.False(NetworkManager.instance.ExcutePVPGameResult());

            // The pending report is kept under tagSave, and the dungeon key stays 88 so the same
            // run can be reported again.
            Assert.True(ES2.Exists(Global.tagSave));
            Assert.Equal(88, LordUserManager.instance.lordUser.dungeonKey);
            Assert.NotNull(AlarmManager.instance.current);
            // The retry's reply is scripted before Confirm, since confirming the alarm is what
            // leads to the resend.
            world.server.SetReply("REQ_RESULT_PVP", "{\"ERROR\":0}");
            AlarmManager.instance.Confirm();
            world.RunUntilAnswered();
            // The server holds two recorded requests: the first report and the one sent after
            // Confirm.
            Assert.Equal(2, world.server.Requests.Count);
            // Once the resend succeeds, the saved report is deleted.
            Assert.False(ES2.Exists(Global.tagSave));
        }
    }

    [Fact]
    public void AStartWithoutAKnownArenaPlaysOneOfTheRegion()
    {
        using (GameWorld world = new GameWorld())
        {
            world.SignIn();
            // No dg_code, so the client has to pick the dungeon itself.
            world.server.SetReply("REQ_START_PVP", "{\"ERROR\":0,\"dungeon_key\":88,\"oppenent_lordinfo\":{\"opp_lord_idx\":7001}}");

            NetworkManager.instance.SendReqPVPStart(7001, false);
            world.RunUntilAnswered();

            // The fallback dungeon belongs to region 1280, and the key from the reply is still
            // kept.
            Assert.Equal(1280, DungeonManager.instance.curDungeon.regionId);
            Assert.Equal(88, LordUserManager.instance.lordUser.dungeonKey);
            Assert.Empty(EngineLoop.Exceptions);
        }
    }

    [Fact]
    public void AResultAfterAGivenUpRestoreCountsAsLost()
    {
        using (GameWorld world = new GameWorld())
        {
            world.SignIn();
            LordUserManager.instance.lordUser.dungeonKey = 88;
            // Zero-based my_rank 9 is expected as rank 10 below.
            world.server.SetReply("REQ_RESULT_PVP", "{\"ERROR\":0,\"pvp_point\":1400,\"my_rank\":9}");

            // Takes no win flag; the request below shows it reports a loss for an abandoned
            // restore.
            Assert.True(NetworkManager.instance.SendReqPVPResultForCancelledRestoration(0x500001, 88));
            world.RunUntilAnswered();

            Assert.Contains("\"is_win\":false", world.LastRequest("REQ_RESULT_PVP"));
            // 9 + 1: the same one-based shift as a normal result.
            Assert.Equal(10, PVPManager.instance.myRankInfo.rank);
            Assert.Equal(1400, PVPManager.instance.myRankInfo.honourPoint);
            Assert.Equal(0, LordUserManager.instance.lordUser.dungeonKey);
            Assert.False(ES2.Exists(Global.tagSave));
            Assert.Empty(EngineLoop.Exceptions);
        }
    }

    [Fact]
    public void AFriendlyMatchStartsInAnotherArenaOfTheRegion()
    {
        using (GameWorld world = new GameWorld())
        {
            world.SignIn();
            AddHero(11, Aria);
            PVPManager.instance.SetMyPVPTeam(new long[] { 11, -1, -1, -1 });
            // A stale key is seeded; friendly matches end with no dungeon key at all.
            LordUserManager.instance.lordUser.dungeonKey = 5;
            // The reply names dungeon 500001, yet the client is expected to play some other
            // dungeon.
            world.server.SetReply("REQ_START_FRIENDLYPVP", "{\"ERROR\":0,\"dg_code\":\"500001\"," +
                "\"oppenent_lordinfo\":{\"opp_lord_idx\":7002}}");

            Assert.True(NetworkManager.instance.SendReqFriendlyPVPStart(7002));
            world.RunUntilAnswered();

            Assert.Contains("\"attack_team\":[11,-1,-1,-1]", world.LastRequest("REQ_START_FRIENDLYPVP"));
            // The dungeon actually chosen differs from the one in the reply but, per the next
            // line, its data lists the PVPDimensionBreak region.
            Assert.NotEqual(0x500001, DungeonManager.instance.curDungeonId);
            Assert.Equal(DungeonRegion.PVPDimensionBreak, (DungeonRegion)DungeonDataManager.GetData(DungeonManager.instance.curDungeonId).regionId);
            // The stale 5 is reset to 0 even on success, unlike the ranked start, which stores the
            // key.
            Assert.Equal(0, LordUserManager.instance.lordUser.dungeonKey);
            Assert.Equal(7002, PVPManager.instance.oppPVPTeam.lordInfo.opp_lord_idx);
            Assert.Equal(GameSceneType.Dungeon, GameApp.instance.gameSceneType);
            Assert.Empty(EngineLoop.Exceptions);
        }
    }

    [Fact]
    public void AFailedFriendlyMatchGivesTheVisitBack()
    {
        using (GameWorld world = new GameWorld())
        {
            world.SignIn();
            // A pending PVP visit is reserved so the failure path can be seen cancelling it.
            GUIManager.instance.visitReserveMode = VisitMode.PVP;
            world.server.SetReply("REQ_START_FRIENDLYPVP", Refused);

            NetworkManager.instance.SendReqFriendlyPVPStart(7002);
            world.RunUntilAnswered();

            // After the refusal the reservation is back to None, an alarm carries the code and no
            // dungeon is entered.
            Assert.Equal(VisitMode.None, GUIManager.instance.visitReserveMode);
            Assert.Equal(RefusedError, AlarmManager.instance.current.errorCode);
            Assert.NotEqual(GameSceneType.Dungeon, GameApp.instance.gameSceneType);
        }
    }

    [Fact]
    public void AFriendlyResultEndsTheRunWithoutReward()
    {
        using (GameWorld world = new GameWorld())
        {
            world.SignIn();
            // A key of 5 stands for a friendly run in progress.
            LordUserManager.instance.lordUser.dungeonKey = 5;
            List<DungeonEvent> events = new List<DungeonEvent>();
            // Records dungeon events only, to show that a friendly result raises exactly one.
            EventGenerator.instance.OnDungeonEvent += e => events.Add(e);

            // The id 0x500002 is sent back as dg_code "500002"; no reply is scripted, and the
            // default answer succeeds.
            Assert.True(NetworkManager.instance.SendReqFriendlyPVPResult(0x500002, 5, true, 0, null));
            world.RunUntilAnswered();
            // Applying it raises only ReadyDungeonResultData; no alarm appears and only the key is
            // reset.
            Assert.True(NetworkManager.instance.ExcuteFriendlyPVPResult());

            string request = world.LastRequest("REQ_RESULT_FRIENDLYPVP");
            Assert.Contains("\"dg_code\":\"500002\"", request);
            Assert.Contains("\"is_win\":true", request);
            Assert.Equal(0, LordUserManager.instance.lordUser.dungeonKey);
            Assert.Equal(new[] { DungeonEvent.ReadyDungeonResultData }, events);
            Assert.Null(AlarmManager.instance.current);
            Assert.Empty(EngineLoop.Exceptions);
        }
    }

    [Fact]
    public void MyRankingIsShiftedToOneBasedWithTheStamina()
    {
        using (GameWorld world = new GameWorld())
        {
            world.SignIn();
            List<PVPNetworkEventType> events = ListenPVP();
            // Stamina sits in a nested pvp_stamina_update_info object, not in top-level fields as
            // in REQ_START_PVP.
            world.server.SetReply("GET_MY_RANKING_INFO_PVP", "{\"ERROR\":0,\"my_rank\":0,\"pvp_point\":1500," +
                "\"grade_code\":\"A\",\"season\":12,\"is_season_reward\":true,\"pvp_stamina_update_info\":{\"left_stamina\":3,\"max_stamina\":5}}");

            Assert.True(NetworkManager.instance.SendGetMyPVPRankingInfo());
            world.RunUntilAnswered();

            PVPRankInfo rank = PVPManager.instance.myRankInfo;
            // Zero-based 0 becomes 1; the grade below is "A" read as 10.
            Assert.Equal(1, rank.rank);
            Assert.Equal(1500, rank.honourPoint);
            Assert.Equal(12, rank.season);
            Assert.Equal(10, rank.grade);
            // is_season_reward sets hasSeasonReward; the reward tests later clear it.
            Assert.True(rank.hasSeasonReward);
            Assert.Equal(3, PVPManager.instance.myPVPStaminaInfo.curValue);
            Assert.Equal(new[] { PVPNetworkEventType.GetMyRankingInfoSucceeded }, events);
            Assert.Empty(EngineLoop.Exceptions);
        }
    }

    [Fact]
    public void TheWholeRankingKeepsTheServersRanksOneBasedMergedByLord()
    {
        using (GameWorld world = new GameWorld())
        {
            world.SignIn();
            List<PVPNetworkEventType> events = ListenPVP();
            // Page 2: places 51 and 52 as the server counts them from 0.
            world.server.SetReply("GET_WHOLE_RANKING_PVP", "{\"ERROR\":0,\"ranking_list\":[" +
                "{\"ranking_num\":51,\"lord_idx\":3,\"pvp_point\":800}," +
                "{\"ranking_num\":50,\"lord_idx\":1,\"pvp_point\":900}," +
                "{\"ranking_num\":51,\"lord_idx\":2,\"pvp_point\":800}]}");

            // The page number goes out as rank_page.
            Assert.True(NetworkManager.instance.SendGetPVPWholeRanking(2));
            world.RunUntilAnswered();
            // The same page is fetched again to show that rows are merged by lord, not appended
            // twice.
            NetworkManager.instance.SendGetPVPWholeRanking(2);
            world.RunUntilAnswered();

            Assert.Contains("\"rank_page\":2", world.LastRequest("GET_WHOLE_RANKING_PVP"));
            List<PVPUserRankInfo> ranking = PVPUserRankManager.instance.GetUserRankInfos(PVPRankType.WholeRanking);
            // Three rows, not six. Lord 1 comes first, and the tie between lords 2 and 3 comes out
            // in lord order even though the reply lists lord 3 first.
            Assert.Equal(new long[] { 1, 2, 3 }, ranking.ConvertAll(r => r.lordID));
            // Each server rank gains one: 50 becomes 51 and both 51s become 52. Ties stay ties and
            // are not renumbered.
            Assert.Equal(new[] { 51, 52, 52 }, ranking.ConvertAll(r => r.rank));
            // One success event for each answered request, even though the second answer adds no
            // new row.
            Assert.Equal(new[] { PVPNetworkEventType.GetRankingSucceeded, PVPNetworkEventType.GetRankingSucceeded }, events);
            Assert.Empty(EngineLoop.Exceptions);
        }
    }

    [Fact]
    public void TheFriendRankingTakesInMyOwnRowWhenMyTeamIsValid()
    {
        using (GameWorld world = new GameWorld())
        {
            world.SignIn();
            AddHero(11, Aria);
            // A valid stored team is what lets the player's own row be added to the friend
            // ranking.
            PVPManager.instance.SetMyPVPTeam(new long[] { 11, -1, -1, -1 });
            // The player's own rank is already one-based and is taken over unchanged, while the
            // friend's server rank 9 becomes 10.
            PVPManager.instance.myRankInfo.rank = 40;
            PVPManager.instance.myRankInfo.honourPoint = 700;
            world.server.SetReply("GET_FRIEND_RANKING_INFO_PVP", "{\"ERROR\":0,\"friend_ranking_lists\":[" +
                "{\"ranking_num\":9,\"lord_idx\":2,\"pvp_point\":800}]}");

            Assert.True(NetworkManager.instance.SendGetPVPFriendRanking());
            world.RunUntilAnswered();

            List<PVPUserRankInfo> ranking = PVPUserRankManager.instance.GetUserRankInfos(PVPRankType.FriendRanking);
            // One friend row plus the player's own; the friend at 10 comes before the player's 40.
            Assert.Equal(2, ranking.Count);
            Assert.Equal(10, ranking[0].rank);
            PVPUserRankInfo mine = ranking[1];
            Assert.Equal(LordUserManager.instance.lordData.lordID, mine.lordID);
            Assert.Equal(40, mine.rank);
            // The own row's honour creature is the first member of the stored team: instance 11
            // with code Aria.
            Assert.Equal(11, mine.honourInfo.crs_idx);
            Assert.Equal(Aria, mine.honourInfo.crs_code);
            Assert.Empty(EngineLoop.Exceptions);
        }
    }

    [Fact]
    public void ThePreviousRankingKeepsLastSeasonsStanding()
    {
        using (GameWorld world = new GameWorld())
        {
            world.SignIn();
            // A zero-based first place with a grade code, in the past-season list.
            world.server.SetReply("GET_PREVIOUS_RANKING_PVP", "{\"ERROR\":0,\"ranking_list\":[" +
                "{\"ranking_num\":0,\"lord_idx\":5,\"pvp_point\":2000,\"nick_name\":\"Champion\",\"grade_code\":\"B\"}]}");

            Assert.True(NetworkManager.instance.SendGetPVPPastRanking(2));
            world.RunUntilAnswered();

            Assert.Contains("\"rank_page\":2", world.LastRequest("GET_PREVIOUS_RANKING_PVP"));
            PVPUserRankInfo champion = Assert.Single(PVPUserRankManager.instance.GetUserRankInfos(PVPRankType.PastRanking));
            // 0 becomes 1, and grade "B" becomes 11.
            Assert.Equal(1, champion.rank);
            Assert.Equal("Champion", champion.nickName);
            Assert.Equal(11, champion.grade);
            // Past rows go to their own list; the whole ranking stays empty.
            Assert.Empty(PVPUserRankManager.instance.GetUserRankInfos(PVPRankType.WholeRanking));
            Assert.Empty(EngineLoop.Exceptions);
        }
    }

    /// <summary>
    /// Two entries with week_count 12 and one with 11. The second entry is the most recent and the
    /// third the oldest, which the sorting test depends on.
    /// </summary>
    const string History =
        "{\"ERROR\":0,\"history_list\":[" +
        "{\"is_attack\":true,\"is_win\":true,\"opp_lord_idx\":7001,\"matching_date\":\"2024-03-01T10:00:00\",\"week_count\":12}," +
        "{\"is_attack\":false,\"is_win\":false,\"opp_lord_idx\":7002,\"matching_date\":\"2024-03-02T10:00:00\",\"week_count\":12}," +
        "{\"is_attack\":true,\"is_win\":false,\"opp_lord_idx\":7003,\"matching_date\":\"2024-02-01T10:00:00\",\"week_count\":11}]}";

    [Fact]
    public void TheBattleHistoryIsSortedAndSplitForTheSeason()
    {
        using (GameWorld world = new GameWorld())
        {
            world.SignIn();
            // Season 12 makes the entries with week_count 12 count as the current season.
            PVPManager.instance.myRankInfo.season = 12;
            List<PVPNetworkEventType> events = ListenPVP();
            world.server.SetReply("GET_MATCHING_HISTORY_PVP", History);

            Assert.True(NetworkManager.instance.SendGetPVPBattleHistory());
            world.RunUntilAnswered();

            PVPBattleHistoryManager history = PVPBattleHistoryManager.instance;
            // All three are kept, newest first: 7002, then 7001, then 7003.
            Assert.Equal(new long[] { 7002, 7001, 7003 }, history.histories.ConvertAll(h => h.oppLordID));
            // Only current-season attacks: 7003 is an attack too, but its week_count of 11 leaves
            // it out.
            Assert.Equal(7001, Assert.Single(history.attackHistories).oppLordID);
            // The single non-attack entry of the current season.
            Assert.Equal(7002, Assert.Single(history.defenseHistories).oppLordID);
            Assert.Equal(new[] { PVPNetworkEventType.GetBattleHistorySucceeded }, events);
            Assert.Empty(EngineLoop.Exceptions);
        }
    }

    [Fact]
    public void TheBattleHistoryStartsAfreshOnlyInTheMainLobby()
    {
        using (GameWorld world = new GameWorld())
        {
            world.SignIn();
            world.server.SetReply("GET_MATCHING_HISTORY_PVP", History);

            // Outside the main lobby a second fetch appends: 3 + 3 = 6 entries, duplicates
            // included.
            NetworkManager.instance.SendGetPVPBattleHistory();
            world.RunUntilAnswered();
            NetworkManager.instance.SendGetPVPBattleHistory();
            world.RunUntilAnswered();
            Assert.Equal(6, PVPBattleHistoryManager.instance.histories.Count);

            // In MainLobby the list is cleared before the answer is added, so it drops back to the
            // 3 entries of one reply.
            GameApp.instance.SetGameSceneType(GameSceneType.MainLobby);
            NetworkManager.instance.SendGetPVPBattleHistory();
            world.RunUntilAnswered();
            Assert.Equal(3, PVPBattleHistoryManager.instance.histories.Count);
        }
    }

    [Fact]
    public void TheSeasonRewardIsTakenWithItsStandingOneBased()
    {
        using (GameWorld world = new GameWorld())
        {
            world.SignIn();
            // Sets the flag that the ranking fetch would otherwise set.
            PVPManager.instance.myRankInfo.UpdateHasSeasonReward(true);
            List<PVPNetworkEventType> events = ListenPVP();
            // ranking_num 4 is zero-based; lord_info carries the gold expected afterwards, and
            // rank_rate is not checked.
            world.server.SetReply("REQ_MY_REWARD_PVP", "{\"ERROR\":0,\"season\":11,\"ranking_num\":4,\"rank_rate\":3,\"grade_code\":\"B\"," +
                "\"lord_info\":{\"gold\":5000},\"items\":[{\"item_idx\":901,\"item_code\":\"30001\",\"item_count\":10}]}");

            Assert.True(NetworkManager.instance.SendReqMyPVPReward());
            world.RunUntilAnswered();

            PVPRankInfo rewarded = PVPManager.instance.seasonRewardInfo;
            Assert.Equal(11, rewarded.season);
            // 4 + 1 = 5; grade "B" is 11 as in the past ranking.
            Assert.Equal(5, rewarded.rank);
            Assert.Equal(11, rewarded.grade);
            // Claiming clears the flag, so the reward is not offered twice.
            Assert.False(PVPManager.instance.myRankInfo.hasSeasonReward);
            Assert.Equal(5000, LordUserManager.instance.lordUser.gold);
            Assert.Equal(10, InventoryItemManager.instance.GetItemCount(DnaSample));
            Assert.Equal(new[] { PVPNetworkEventType.GetMyRewardSucceeded }, events);
            Assert.Empty(EngineLoop.Exceptions);
        }
    }

    [Fact]
    public void AFailedSeasonRewardIsNotOfferedAgain()
    {
        using (GameWorld world = new GameWorld())
        {
            world.SignIn();
            PVPManager.instance.myRankInfo.UpdateHasSeasonReward(true);
            List<PVPNetworkEventType> events = ListenPVP();
            // An error reply that still names a season.
            world.server.SetReply("REQ_MY_REWARD_PVP", "{\"ERROR\":" + RefusedError + ",\"season\":11}");

            NetworkManager.instance.SendReqMyPVPReward();
            world.RunUntilAnswered();

            // The flag is cleared even on failure, so the reward is not offered again.
            Assert.False(PVPManager.instance.myRankInfo.hasSeasonReward);
            // seasonRewardInfo keeps its default season 0; the season in the failed reply is
            // ignored.
            Assert.Equal(0, PVPManager.instance.seasonRewardInfo.season);
            Assert.Equal(new[] { PVPNetworkEventType.GetMyRewardFailed }, events);
        }
    }

    [Fact]
    public void TheLoginReadsThePresets()
    {
        using (GameWorld world = new GameWorld())
        {
            world.SignIn();
            // Preset names are a map keyed by the preset number as a string.
            world.server.SetReply("GET_PRESET_INFO", "{\"ERROR\":0,\"preset_names\":{\"0\":\"Main\"}}");

            Assert.True(NetworkManager.instance.SendGetPresetInfo());
            world.RunUntilAnswered();

            Assert.NotNull(world.LastRequest("GET_PRESET_INFO"));
            // After the reply, the packet lock's waitingServerTime reads WaitingServerTimeDone.
            Assert.Equal(PacketLockManager.WaitingServerTimeDone, PacketLockManager.instance.waitingServerTime);
            Assert.Empty(EngineLoop.Exceptions);
        }
    }

    [Fact]
    public void SavingAPresetSendsItsMembers()
    {
        using (GameWorld world = new GameWorld())
        {
            world.SignIn();

            // Preset 2 with five member slots, -1 for empty; the array must appear in the body
            // unchanged.
            Assert.True(NetworkManager.instance.SendSetPresetInfo(2, new long[] { 11, 12, -1, -1, -1 }));
            world.RunUntilAnswered();

            string request = world.LastRequest("SET_PRESET_INFO");
            Assert.Contains("\"preset_no\":2", request);
            Assert.Contains("\"preset_team\":[11,12,-1,-1,-1]", request);
            // The default answer succeeds, so no alarm is expected.
            Assert.Null(AlarmManager.instance.current);
            Assert.Empty(EngineLoop.Exceptions);
        }
    }

    [Fact]
    public void RenamingAPresetThatFailsIsTold()
    {
        using (GameWorld world = new GameWorld())
        {
            world.SignIn();
            // A name-taken error from the server; the alarm must carry this exact code.
            world.server.SetReply("SET_PRESET_NAME", "{\"ERROR\":" + ErrorCodes.ERROR_ALREADY_HAS_NICK + "}");

            Assert.True(NetworkManager.instance.SendSetPresetName(1, "Raid"));
            world.RunUntilAnswered();

            Assert.Contains("\"preset_name\":\"Raid\"", world.LastRequest("SET_PRESET_NAME"));
            Assert.Equal(ErrorCodes.ERROR_ALREADY_HAS_NICK, AlarmManager.instance.current.errorCode);
        }
    }

    [Fact]
    public void ApplyingAPresetFillsTheAttackTeam()
    {
        using (GameWorld world = new GameWorld())
        {
            world.SignIn();
            // Team 1, slot 4 holds 99 beforehand, so the test shows applying a preset also clears
            // slots the reply does not fill.
            AttackTeamManager.instance.SetMember(1, 4, 99);
            int updates = 0;
            EventGenerator.instance.OnUpdateAttackTeam += () => updates++;
            // Only three members in the reply, for a team of five slots.
            world.server.SetReply("APPLY_PRESET_INFO", "{\"ERROR\":0,\"attack_team\":[11,12,13]}");

            // Preset 3 applied to attack-team slot 1, as the request fields below confirm.
            Assert.True(NetworkManager.instance.SendApplyPresetInfo(3, 1));
            world.RunUntilAnswered();

            string request = world.LastRequest("APPLY_PRESET_INFO");
            Assert.Contains("\"attack_team_slot_no\":1", request);
            Assert.Contains("\"preset_no\":3", request);
            // Positions 3 and 4 read -1; the 99 set earlier is gone.
            Assert.Equal(new long[] { 11, 12, 13, -1, -1 },
                new[] { 0, 1, 2, 3, 4 }.Select(pos => AttackTeamManager.instance.GetMember(1, pos)));
            // One OnUpdateAttackTeam per apply.
            Assert.Equal(1, updates);
            Assert.Empty(EngineLoop.Exceptions);
        }
    }

    [Fact]
    public void ApplyingAPresetToThePVPTeamRegistersItsCombatPower()
    {
        using (GameWorld world = new GameWorld())
        {
            world.SignIn();
            AddHero(11, Aria);
            AddHero(12, Bram);
            List<PVPNetworkEventType> events = ListenPVP();
            world.server.SetReply("APPLY_PRESET_INFO_PVP", "{\"ERROR\":0,\"pvp_attack_teams\":[12,11,-1,-1]}");

            // Combat force 4321 goes out verbatim, yet the stored matching CP is recomputed by
            // GetTeamCP for the new order 12, 11.
            Assert.True(NetworkManager.instance.SendApplyPresetInfoPVP(1, 4321));
            world.RunUntilAnswered();

            Assert.Contains("\"combat_force\":4321", world.LastRequest("APPLY_PRESET_INFO_PVP"));
            Assert.Equal(new long[] { 12, 11, -1, -1 }, PVPManager.instance.myPVPTeam.members);
            // Same rule as direct registration: the matching CP follows the stored team, not the
            // number sent.
            Assert.Equal(PVPManager.instance.myPVPTeam.GetTeamCP(), PVPManager.instance.dimensionBreakMatchingCP);
            Assert.Equal(new[] { PVPNetworkEventType.RegisterPVPTeamSucceeded }, events);
            Assert.Empty(EngineLoop.Exceptions);
        }
    }

    [Fact]
    public void AFailedPVPPresetKeepsTheTeamAndIsTold()
    {
        using (GameWorld world = new GameWorld())
        {
            world.SignIn();
            PVPManager.instance.SetMyPVPTeam(new long[] { 11, -1, -1, -1 });
            List<PVPNetworkEventType> events = ListenPVP();
            // The refusal carries a team anyway; the client must not take it over.
            world.server.SetReply("APPLY_PRESET_INFO_PVP", "{\"ERROR\":" + RefusedError + ",\"pvp_attack_teams\":[12,-1,-1,-1]}");

            NetworkManager.instance.SendApplyPresetInfoPVP(1, 4321);
            world.RunUntilAnswered();

            // The old team stays, the Failed event is raised and an alarm carries the code.
            Assert.Equal(new long[] { 11, -1, -1, -1 }, PVPManager.instance.myPVPTeam.members);
            Assert.Equal(new[] { PVPNetworkEventType.RegisterPVPTeamFailed }, events);
            Assert.Equal(RefusedError, AlarmManager.instance.current.errorCode);
        }
    }

    [Fact]
    public void ApplyingAPresetToTheDefenseTeamKeepsItWhole()
    {
        using (GameWorld world = new GameWorld())
        {
            world.SignIn();
            // The lost-equipment flag is set first so applying a defense preset can be shown to
            // clear it, as registering does.
            ES2.Save(true, Global.tagPVPDefenseTeamLostEquipment);
            List<PVPNetworkEventType> events = ListenPVP();
            world.server.SetReply("APPLY_PRESET_INFO_PVP_DEFENSE", "{\"ERROR\":0,\"pvp_defense_teams\":[41,42,-1,-1]," +
                "\"pvp_defense_team_decks\":[[{\"crs_idx\":41,\"equip_idx\":401,\"equip_code\":\"A01\"}]]}");

            Assert.True(NetworkManager.instance.SendApplyPresetInfoPVPDefense(4));
            world.RunUntilAnswered();

            Assert.Contains("\"preset_no\":4", world.LastRequest("APPLY_PRESET_INFO_PVP_DEFENSE"));
            Assert.Equal(new long[] { 41, 42, -1, -1 }, PVPManager.instance.myPVPDefenseTeam.members);
            Assert.Equal(401, PVPManager.instance.myPVPDefenseTeamDecks[0][0].equip_idx);
            Assert.False(ES2.Load<bool>(Global.tagPVPDefenseTeamLostEquipment));
            Assert.Equal(new[] { PVPNetworkEventType.RegisterPVPDefenseTeamSucceeded }, events);
            Assert.Empty(EngineLoop.Exceptions);
        }
    }

    [Fact]
    public void TheLoginKeepsTheAttackTeamsAndTheirNames()
    {
        using (GameWorld world = new GameWorld())
        {
            world.SignIn();
            // Five slots per team: the 15 values fill teams 0 to 2, and the name map skips teams
            // 1, 3 and 4.
            world.server.SetReply("GET_ATTACK_TEAM", "{\"ERROR\":0,\"active_slot\":2," +
                "\"attack_teams\":[1,2,3,4,5,6,7,8,9,10,11,12,13,14,15],\"attack_team_name\":{\"0\":\"Story\",\"2\":\"Boss\"}}");

            Assert.True(NetworkManager.instance.SendGetAttackTeam());
            world.RunUntilAnswered();

            AttackTeamManager teams = AttackTeamManager.instance;
            // active_slot becomes playedTeamIndex.
            Assert.Equal(2, teams.playedTeamIndex);
            // Team 2, position 3 is flat index 2 × 5 + 3 = 13, the fourteenth value, which is 14.
            Assert.Equal(14, teams.GetMember(2, 3));
            // Team 3 begins at index 15, past the 15 values sent, so it is padded with -1.
            Assert.Equal(-1, teams.GetMember(3, 0));
            // Teams missing from the name map get the string "-1", not null or an empty string.
            Assert.Equal(new[] { "Story", "-1", "Boss", "-1", "-1" }, teams.teamNames);
            Assert.Empty(EngineLoop.Exceptions);
        }
    }

    [Fact]
    public void SavingTheAttackTeamsKeepsTheTeamsSent()
    {
        using (GameWorld world = new GameWorld())
        {
            world.SignIn();
            int updates = 0;
            EventGenerator.instance.OnUpdateAttackTeam += () => updates++;
            // 25 = five teams of five; only the first three slots of team 0 are filled, with ids
            // 11 to 13.
            long[] teams = new long[25];
            for (int i = 0; i < teams.Length; i++)
                teams[i] = i < 3 ? 11 + i : -1;

            // Active slot 3; no reply is scripted, so the default answer is taken.
            Assert.True(NetworkManager.instance.SendSaveAttackTeam(3, teams));
            world.RunUntilAnswered();

            Assert.Contains("\"active_slot\":3", world.LastRequest("SET_ATTACK_TEAM"));
            Assert.Equal(3, AttackTeamManager.instance.playedTeamIndex);
            // members keeps the flat 25-entry array exactly as sent.
            Assert.Equal(teams, AttackTeamManager.instance.members);
            Assert.Equal(1, updates);
            Assert.Empty(EngineLoop.Exceptions);
        }
    }

    [Fact]
    public void RenamingAnAttackTeamKeepsTheNameSent()
    {
        using (GameWorld world = new GameWorld())
        {
            world.SignIn();
            List<AttackTeamSaveKind> saves = new List<AttackTeamSaveKind>();
            EventGenerator.instance.OnUpdateAttackTeamSave += kind => saves.Add(kind);

            // Team 4 is renamed; no reply is scripted.
            Assert.True(NetworkManager.instance.SendSetAttackTeamName(4, "Farm"));
            world.RunUntilAnswered();

            Assert.Contains("\"team_name\":\"Farm\"", world.LastRequest("SET_ATTACK_TEAM_NAME"));
            Assert.Equal("Farm", AttackTeamManager.instance.teamNames[4]);
            // The rename raises OnUpdateAttackTeamSave once with ChangeTeamName.
            Assert.Equal(new[] { AttackTeamSaveKind.ChangeTeamName }, saves);
            Assert.Empty(EngineLoop.Exceptions);
        }
    }

    [Fact]
    public void TheLoginKeepsTheArenaTeamAndStandings()
    {
        using (GameWorld world = new GameWorld())
        {
            world.SignIn();
            // Both the current and last arena info arrive in the same reply, each with only some
            // fields.
            world.server.SetReply("GET_ATTACK_TEAM_ARCADE", "{\"ERROR\":0,\"arcade_attack_teams\":[11,12]," +
                "\"arena_info\":{\"league\":3,\"win_count\":7},\"last_arena_info\":{\"league\":2,\"win_count\":9}}");

            Assert.True(NetworkManager.instance.SendGetArcadeAttackTeam());
            world.RunUntilAnswered();

            ArcadeDungeonManager arena = ArcadeDungeonManager.instance;
            // Members fill from slot 0 in the order sent.
            Assert.Equal(11, arena.myArcadeTeam.members[0]);
            Assert.Equal(12, arena.myArcadeTeam.members[1]);
            Assert.Equal(7, arena.MyArenaInfo.win_count);
            Assert.Equal(2, arena.LastArenaInfo.league);
            Assert.Empty(EngineLoop.Exceptions);
        }
    }

    /// <summary>
    /// Shared by the expedition tests; region_code "101" is expected to become region id 257.
    /// </summary>
    const string Expedition = "{\"ex_idx\":600,\"ex_slot\":1,\"region_code\":\"101\",\"ex_time\":3600,\"left_seconds\":3600," +
        "\"my_crs_idx\":11,\"my_crs_code\":\"100101\",\"friend_idx_1\":0,\"friend_idx_2\":0}";

    [Fact]
    public void TheLoginKeepsTheExpeditionsUnderWay()
    {
        using (GameWorld world = new GameWorld())
        {
            world.SignIn();
            world.server.SetReply("GET_MY_EXPEDITION_INFO", "{\"ERROR\":0,\"expeditions\":[" + Expedition + "]}");

            Assert.True(NetworkManager.instance.Send_GetMyExpeditionInfo());
            world.RunUntilAnswered();

            ExpeditionInfo expedition = Assert.Single(ExpeditionManager.instance.expeditions);
            Assert.Equal(600, expedition.instanceId);
            // 257 = 0x101, the same hexadecimal reading as the dungeon codes.
            Assert.Equal(257, expedition.regionId);
            Assert.Equal(11, expedition.myCreatureInstanceId);
            Assert.Empty(EngineLoop.Exceptions);
        }
    }

    [Fact]
    public void StartingAnExpeditionKeepsItAndSpendsFriendship()
    {
        using (GameWorld world = new GameWorld())
        {
            world.SignIn();
            AddHero(11, Aria);
            // Friendship starts at 100; the reply's left_fp of 80 is what remains afterwards.
            LordUserManager.instance.lordUser.friendShipPoint = 100;
            List<ExpeditionEvent> events = new List<ExpeditionEvent>();
            EventGenerator.instance.OnUpdateExpedition += (e, param) => events.Add(e);
            world.server.SetReply("START_EXPEDITION", "{\"ERROR\":0,\"left_fp\":80,\"expedition\":" + Expedition + "}");

            // Slot 1, region 257, hero 11 and no friends; the region id goes back out as "101".
            Assert.True(NetworkManager.instance.SendStartExpedition(1, 257, 11, new long[0], new string[0]));
            world.RunUntilAnswered();

            string request = world.LastRequest("START_EXPEDITION");
            Assert.Contains("\"region_code\":\"101\"", request);
            Assert.Contains("\"my_crs_idx\":11", request);
            Assert.Equal(600, Assert.Single(ExpeditionManager.instance.expeditions).instanceId);
            Assert.Equal(80, LordUserManager.instance.lordUser.friendShipPoint);
            // No friend is lent, so no mercenary limit entry is made.
            Assert.Null(LimitCountManager.instance.GetLimitCountInfo(LimitCountType.ExpeditionMercenary));
            // GameStatistics logs one StartExpedition entry with amount 1.
            Assert.Equal(1, GameStatistics.instance.log.Find(entry => entry.kind == "StartExpedition").amount);
            Assert.Equal(new[] { ExpeditionEvent.Start }, events);
            Assert.Empty(EngineLoop.Exceptions);
        }
    }

    [Fact]
    public void AFriendLentToAnExpeditionIsCountedForTheDay()
    {
        using (GameWorld world = new GameWorld())
        {
            world.SignIn();
            world.server.SetReply("START_EXPEDITION", "{\"ERROR\":0,\"left_fp\":80,\"expedition\":" +
                Expedition.Replace("\"friend_idx_1\":0", "\"friend_idx_1\":501") + "}");

            // Friend lord 501 lends the hero with code Bram; friend ids go out as the friend_idx
            // array.
            NetworkManager.instance.SendStartExpedition(1, 257, 11, new long[] { 501 }, new string[] { Bram });
            world.RunUntilAnswered();

            Assert.Contains("\"friend_idx\":[501]", world.LastRequest("START_EXPEDITION"));
            // Counted per friend: 501 gets 1, and the 0 in the reply's friend_idx_2 gets no entry.
            Assert.Equal(1, LimitCountManager.instance.GetLimitCount(LimitCountType.ExpeditionMercenary, 501));
            Assert.Null(LimitCountManager.instance.GetLimitCountInfo(LimitCountType.ExpeditionMercenary, 0));
        }
    }

    [Fact]
    public void AnExpeditionAlreadyStartedElsewhereAsksForTheExpeditions()
    {
        using (GameWorld world = new GameWorld())
        {
            world.SignIn();
            // Both replies are scripted up front because the refusal makes the client alarm and
            // also fetch the expeditions again, within the same pump.
            world.server.SetReply("START_EXPEDITION", "{\"ERROR\":" + ErrorCodes.ERROR_EXPEDITION_ALREADY_START + "}");
            world.server.SetReply("GET_MY_EXPEDITION_INFO", "{\"ERROR\":0,\"expeditions\":[" + Expedition + "]}");

            NetworkManager.instance.SendStartExpedition(1, 257, 11, new long[0], new string[0]);
            world.RunUntilAnswered();

            Assert.Equal(ErrorCodes.ERROR_EXPEDITION_ALREADY_START, AlarmManager.instance.current.errorCode);
            Assert.NotNull(world.LastRequest("GET_MY_EXPEDITION_INFO"));
            // The follow-up fetch fills the list with the expedition already under way.
            Assert.Equal(600, Assert.Single(ExpeditionManager.instance.expeditions).instanceId);
        }
    }

    [Fact]
    public void TheExpeditionRewardIsAppliedAndTheSlotFreed()
    {
        using (GameWorld world = new GameWorld())
        {
            world.SignIn();
            AddHero(11, Aria);
            // The running expedition is seeded directly; its slot 1 matches the reply's ex_slot.
            ExpeditionManager.instance.UpdateExpedition(new ExpeditionGroupInfo { ex_idx = 600, ex_slot = 1, region_code = "101", my_crs_idx = 11 });
            List<ExpeditionEvent> events = new List<ExpeditionEvent>();
            EventGenerator.instance.OnUpdateExpedition += (e, param) => events.Add(e);
            // The reply carries the creature's new level 12 and two items with code "30001".
            world.server.SetReply("EXPEDITION_RESULT", "{\"ERROR\":0,\"ex_slot\":1,\"price_jewelry\":0," +
                "\"creature_info\":{\"crs_idx\":11,\"crs_code\":\"100101\",\"crs_level\":12,\"experience\":50}," +
                "\"item\":{\"item_idx\":901,\"item_code\":\"30001\",\"item_count\":2}}");

            // Claims expedition 600 with the flag false; the id goes out as ex_idx.
            Assert.True(NetworkManager.instance.SendRewardExpedition(600, false));
            world.RunUntilAnswered();

            Assert.Contains("\"ex_idx\":600", world.LastRequest("EXPEDITION_RESULT"));
            // The slot is freed: the expedition leaves the list, while expeditionServerReward
            // still refers to expedition 600.
            Assert.Empty(ExpeditionManager.instance.expeditions);
            ExpeditionServerReward reward = ExpeditionManager.instance.expeditionServerReward;
            Assert.Equal(600, reward.expedition.instanceId);
            Assert.Equal(12, reward.currentCreatureLevel);
            // The hero in the inventory takes the level from creature_info.
            Assert.Equal(12, InventoryCreatureManager.instance.GetItem(11L).level);
            Assert.Equal(2, InventoryItemManager.instance.GetItemCount(DnaSample));
            Assert.Equal(new[] { ExpeditionEvent.Finish }, events);
            Assert.Empty(EngineLoop.Exceptions);
        }
    }
}
