/*
 * Exercises the world boss raid's request and reply handlers end to end against a scripted server
 * inside a GameWorld. Each test builds a fresh world, usually through InCycle. It queues a canned
 * JSON reply with Reply, starts recording raised events with Listen, and sends one request through
 * NetworkManager. It then pumps the world with RunUntilAnswered and checks state on
 * WorldBossRaidManager, the lord user, inventory, windows, alarms and toasts. The Battle and Ship
 * fragments are spliced into many replies, so their numbers come back in the asserts.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// The world boss raid's network jobs: the lobby, the raid team and its presets, the raid, the
/// voyage (rowing, repairs, rescue), the ship, rankings, trophies, rewards and lobby events.
/// </summary>
public class WorldBossTests
{
    /// <summary>
    /// Battle fragment: the tests expect my_state 2 to read as WorldBossMyState.Distress,
    /// voyage_count 3 to become voyageCount and rescue_count 7 to become rescuerCount.
    /// </summary>
    const string Battle = "'battle_info':{'my_state':2,'voyage_count':3,'rescue_count':7}";
    /// <summary>
    /// Ship fragment: current hp 1500 of 4000, a repair running, three part levels and two skill
    /// levels. The asserts compare currentShipHp, maxHpOfShip, isRepairing, partLevels and
    /// skillLevels against these values.
    /// </summary>
    const string Ship = "'ship_info':{'current_hp':1500,'max_hp':4000,'is_repairing':true,'part_levels':[2,1,1],'skill_levels':[1,3]}";
    /// <summary>
    /// A reply whose ERROR is nonzero; the tests use it for every refused or failed request.
    /// </summary>
    const string Failed = "{'ERROR':20}";
    /// <summary>
    /// Dungeon id for the raid. The result, key check and other request assertions expect it
    /// written as lowercase hex, "b001", in dg_code.
    /// </summary>
    const int BossDungeon = 0xB001;

    /// <summary>The server's reply to cmd, written with ' for ".</summary>
    static void Reply(GameWorld world, string cmd, string json)
    {
        // Every apostrophe becomes a double quote, so reply literals need no escaping but can't
        // hold an apostrophe of their own. The reply is stored under the command name and answers
        // the next request with that CMD.
        world.server.SetReply(cmd, json.Replace('\'', '"'));
    }

    /// <summary>The world boss events raised from now on, in order.</summary>
    static List<WorldBossEvent> Listen()
    {
        // Only events raised after this call are recorded, so anything raised by setup done
        // earlier in a test stays out of the list.
        List<WorldBossEvent> events = new List<WorldBossEvent>();
        // The handler is added to the EventGenerator singleton and is not removed within the test.
        EventGenerator.instance.OnUpdateWorldBoss += e => events.Add(e);
        return events;
    }

    static WorldBossRaidManager Raid
    {
        // Shorthand for the singleton whose state nearly every assertion reads.
        get { return WorldBossRaidManager.instance; }
    }

    /// <summary>The player is in the lobby of cycle 7 of the world boss, its dungeon chosen.</summary>
    static void InCycle(GameWorld world)
    {
        // Shared setup for most tests: a signed-in user in the lobby scene with cycle info and a
        // current dungeon set.
        world.SignIn();
        GameApp.instance.SetGameSceneType(GameSceneType.Lobby);
        // Cycle 7 is the cycle_no later request assertions expect, and the value lobby tests
        // compare against after a refresh or a refusal.
        Raid.SetWorldBossInfo(new Result_WORLDBOSS_GET_MY_INFO { cycle_info = new WorldBossPacketStructure.CycleInfo { cycle_no = 7, region_code = "b" } });
        DungeonManager.instance.SetCurrentDungeon(BossDungeon);
    }

    #region Lobby
    /// <summary>
    /// A full login reply is parsed into manager state. cycle_state 1 gives Battle, and boss_code
    /// '20001' is read as hex into bossId 0x20001. event_code '91002' gives the Island lobby event
    /// type, and the trophy array is stored as given.
    /// </summary>
    [Fact]
    public void TheLoginsWorldBossInfoIsKeptAndAnnounced()
    {
        using (GameWorld world = new GameWorld())
        {
            world.SignIn();
            List<WorldBossEvent> events = Listen();
            Reply(world, "WORLDBOSS_GET_MY_INFO", "{'ERROR':0,'cycle_info':{'cycle_no':7,'cycle_state':1,'region_code':'b'}," + Battle + "," + Ship + "," +
                "'boss_info':{'boss_code':'20001','current_hp':900},'event_info':[{'event_no':1,'cycle_no':7,'event_code':'91002'}],'my_rank_info':{'rank':12},'trophy_update_arr':[2,1]}");

            NetworkManager.instance.SendGetWorldBossInfo();
            // RunUntilAnswered pumps the world until the reply queued above has been handled, so
            // the assertions see its effects.
            world.RunUntilAnswered();

            Assert.True(Raid.isOpenWorldBoss());
            Assert.Equal(WorldBossCycleState.Battle, Raid.worldBossRaidInfo.cycleState);
            Assert.Equal(7, Raid.worldBossRaidInfo.rescuerCount);
            Assert.Equal(0x20001, Raid.worldBossRaidInfo.bossId);
            Assert.Equal(1500, Raid.currentShipHp);
            Assert.Equal((int)WorldBossLobbyEventType.Island, Raid.worldBossEventInfo[0].data.eventType);
            Assert.Equal(12, Raid.myRankInfo.rank);
            Assert.Equal(new[] { 2, 1 }, Raid.trophyCounts);
            // Contains rather than Equal, since the login reply may raise further events besides
            // this one.
            Assert.Contains(WorldBossEvent.WorldBossGetWorldBossInfo, events);
            Assert.Empty(EngineLoop.Exceptions);
        }
    }

    /// <summary>
    /// A nonzero error on the login info request leaves the info unmarked as received, raises no
    /// event and posts no alarm for the command. The lobby entry test below shows the opposite for
    /// the same error.
    /// </summary>
    [Fact]
    public void AFailedLoginWorldBossInfoIsSkippedSilently()
    {
        using (GameWorld world = new GameWorld())
        {
            world.SignIn();
            List<WorldBossEvent> events = Listen();
            Reply(world, "WORLDBOSS_GET_MY_INFO", Failed);

            NetworkManager.instance.SendGetWorldBossInfo();
            world.RunUntilAnswered();

            Assert.False(Raid.isReceivedWorldBossInfo);
            Assert.Empty(events);
            Assert.DoesNotContain(AlarmManager.instance.alarms, a => a.cmd == "WORLDBOSS_GET_MY_INFO");
        }
    }

    /// <summary>
    /// A ranking of one entry and trophy counts registered as [1,1] exist before a cycle 9 reply
    /// arrives. Afterwards the ranking is empty and the counts are [3,1]. No toast appears although
    /// the first count rose, while the same kind of rise on lobby entry does give one (next test).
    /// </summary>
    [Fact]
    public void TheLoginsInfoForgetsAnEarlierSessionWithoutTrophyNotices()
    {
        using (GameWorld world = new GameWorld())
        {
            world.SignIn();
            Raid.SetCurrentWorldBossRankInfo(new[] { new WorldBossPacketStructure.RankInfo { lord_idx = 5, rank = 1 } });
            Raid.RegisterTrophyNotification(new[] { 1, 1 }, false);
            Reply(world, "WORLDBOSS_GET_MY_INFO", "{'ERROR':0,'cycle_info':{'cycle_no':9,'region_code':'b'},'trophy_update_arr':[3,1]}");

            NetworkManager.instance.SendGetWorldBossInfo();
            world.RunUntilAnswered();

            Assert.Empty(Raid.currentRankInfoList);
            Assert.Equal(new[] { 3, 1 }, Raid.trophyCounts);
            Assert.Empty(MessageBoxManager.instance.toastMessageBox.messages);
        }
    }

    /// <summary>
    /// Counts start at [1,1] and the reply carries [2,1]. Only the first count rose, from 1 to 2,
    /// and entering the lobby yields exactly one toast: the trophy notice string formatted with 1
    /// and 2.
    /// </summary>
    [Fact]
    public void ARisenTrophyCountIsToldOnEnteringTheLobby()
    {
        using (GameWorld world = new GameWorld())
        {
            InCycle(world);
            Raid.RegisterTrophyNotification(new[] { 1, 1 }, false);
            Reply(world, "WORLDBOSS_GET_MY_INFO", "{'ERROR':0,'cycle_info':{'cycle_no':7,'cycle_state':1,'region_code':'b'}," + Battle + "," + Ship + ",'trophy_update_arr':[2,1]}");

            // EnterWorldBossLobby sends the info request itself; no explicit send is needed here.
            Raid.EnterWorldBossLobby();
            world.RunUntilAnswered();

            // The expected text comes from the string table, so the test follows whatever that
            // entry holds.
            string notice = string.Format(StringTableManager.GetStringAtValue(WorldBossRaidManager.TrophyNotificationStringId), 1, 2);
            Assert.Equal(new[] { notice }, MessageBoxManager.instance.toastMessageBox.messages);
            Assert.Empty(EngineLoop.Exceptions);
        }
    }

    /// <summary>
    /// A successful entry reply moves the cycle from 7 to 8 and replaces the open world lobby
    /// window with the world boss lobby.
    /// </summary>
    [Fact]
    public void EnteringTheLobbyOpensItInPlaceOfTheWorldLobby()
    {
        using (GameWorld world = new GameWorld())
        {
            InCycle(world);
            GUIManager.instance.OpenWindow(WindowType.WorldLobby);
            Reply(world, "WORLDBOSS_GET_MY_INFO", "{'ERROR':0,'cycle_info':{'cycle_no':8,'cycle_state':1,'region_code':'b'}," + Battle + "," + Ship + "}");

            Raid.EnterWorldBossLobby();
            world.RunUntilAnswered();

            Assert.Equal(8, Raid.worldBossRaidInfo.cycleNo);
            Assert.True(GUIManager.instance.IsOpen(WindowType.WorldBossLobby));
            Assert.False(GUIManager.instance.IsOpen(WindowType.WorldLobby));
            Assert.Empty(EngineLoop.Exceptions);
        }
    }

    /// <summary>
    /// After a refused entry, an alarm for the command is current and
    /// WorldBossInfoNotAvailableEvent is the only event. The cycle stays at 7, the world boss lobby
    /// is not opened and the world lobby stays open.
    /// </summary>
    [Fact]
    public void AFailedLobbyEntryIsToldAndLeavesTheWorldLobby()
    {
        using (GameWorld world = new GameWorld())
        {
            InCycle(world);
            GUIManager.instance.OpenWindow(WindowType.WorldLobby);
            List<WorldBossEvent> events = Listen();
            Reply(world, "WORLDBOSS_GET_MY_INFO", Failed);

            Raid.EnterWorldBossLobby();
            world.RunUntilAnswered();

            Assert.Equal("WORLDBOSS_GET_MY_INFO", AlarmManager.instance.current.cmd);
            Assert.Equal(new[] { WorldBossEvent.WorldBossInfoNotAvailableEvent }, events);
            Assert.Equal(7, Raid.worldBossRaidInfo.cycleNo);
            Assert.False(GUIManager.instance.IsOpen(WindowType.WorldBossLobby));
            Assert.True(GUIManager.instance.IsOpen(WindowType.WorldLobby));
        }
    }
    #endregion

    #region Team and presets
    /// <summary>
    /// The five team slots are taken from the reply in order, -1 included, and exactly one
    /// WorldBossGetTeamEvent is raised.
    /// </summary>
    [Fact]
    public void TheLoginsRaidTeamBecomesTheTeam()
    {
        using (GameWorld world = new GameWorld())
        {
            world.SignIn();
            List<WorldBossEvent> events = Listen();
            Reply(world, "WORLDBOSS_GET_ATTACK_TEAM", "{'ERROR':0,'worldboss_attack_team':[11,12,-1,14,15]}");

            NetworkManager.instance.SendGetWorldBossRaidTeam();
            world.RunUntilAnswered();

            Assert.Equal(new long[] { 11, 12, -1, 14, 15 }, Raid.myTeam.members);
            Assert.Equal(new[] { WorldBossEvent.WorldBossGetTeamEvent }, events);
            Assert.Empty(EngineLoop.Exceptions);
        }
    }

    /// <summary>
    /// A successful reply without worldboss_attack_team keeps the members set beforehand, yet
    /// WorldBossGetTeamEvent is still raised.
    /// </summary>
    [Fact]
    public void ARaidTeamReplyWithoutATeamKeepsTheTeam()
    {
        using (GameWorld world = new GameWorld())
        {
            InCycle(world);
            Raid.myTeam.SetMembers(new long[] { 1, 2, 3, 4, 5 });
            List<WorldBossEvent> events = Listen();
            Reply(world, "WORLDBOSS_GET_ATTACK_TEAM", "{'ERROR':0}");

            NetworkManager.instance.SendGetWorldBossRaidTeam();
            world.RunUntilAnswered();

            Assert.Equal(new long[] { 1, 2, 3, 4, 5 }, Raid.myTeam.members);
            Assert.Equal(new[] { WorldBossEvent.WorldBossGetTeamEvent }, events);
        }
    }

    /// <summary>
    /// The team is written into the request in slot order. Because the reply carries no team, the
    /// members in myTeam on success can only come from what was sent.
    /// </summary>
    [Fact]
    public void SettingTheRaidTeamKeepsTheTeamSent()
    {
        using (GameWorld world = new GameWorld())
        {
            InCycle(world);
            List<WorldBossEvent> events = Listen();
            Reply(world, "WORLDBOSS_SET_ATTACK_TEAM", "{'ERROR':0}");

            NetworkManager.instance.SendSetWorldBossRaidTeam(new long[] { 21, 22, 23, -1, -1 });
            world.RunUntilAnswered();

            Assert.Contains("\"worldboss_attack_team\":[21,22,23,-1,-1]", world.LastRequest("WORLDBOSS_SET_ATTACK_TEAM"));
            Assert.Equal(new long[] { 21, 22, 23, -1, -1 }, Raid.myTeam.members);
            Assert.Equal(new[] { WorldBossEvent.WorldBossSetTeamSucceededEvent }, events);
            Assert.Empty(EngineLoop.Exceptions);
        }
    }

    /// <summary>
    /// On refusal the earlier members remain, the failure event is raised and the current alarm
    /// names the command.
    /// </summary>
    [Fact]
    public void ARefusedRaidTeamIsToldAndTheTeamStays()
    {
        using (GameWorld world = new GameWorld())
        {
            InCycle(world);
            Raid.myTeam.SetMembers(new long[] { 1, 2, 3, 4, 5 });
            List<WorldBossEvent> events = Listen();
            Reply(world, "WORLDBOSS_SET_ATTACK_TEAM", Failed);

            NetworkManager.instance.SendSetWorldBossRaidTeam(new long[] { 21, 22, 23, -1, -1 });
            world.RunUntilAnswered();

            Assert.Equal(new long[] { 1, 2, 3, 4, 5 }, Raid.myTeam.members);
            Assert.Equal(new[] { WorldBossEvent.WorldBossSetTeamFailedEvent }, events);
            Assert.Equal("WORLDBOSS_SET_ATTACK_TEAM", AlarmManager.instance.current.cmd);
        }
    }

    /// <summary>
    /// SendGetWorldBossPresetInfo returns true when it sends. After the reply, the packet lock
    /// reports its waiting time done and no alarm is current. The preset name and empty list in the
    /// reply are not inspected here.
    /// </summary>
    [Fact]
    public void TheLoginsRaidPresetsAreRead()
    {
        using (GameWorld world = new GameWorld())
        {
            world.SignIn();
            GameApp.instance.SetGameSceneType(GameSceneType.Lobby);
            Reply(world, "WORLDBOSS_PRESET_INFO_GET", "{'ERROR':0,'preset_names':{'0':'Boss A'},'preset_info':[]}");

            Assert.True(NetworkManager.instance.SendGetWorldBossPresetInfo());
            world.RunUntilAnswered();

            Assert.NotNull(world.LastRequest("WORLDBOSS_PRESET_INFO_GET"));
            Assert.Equal(PacketLockManager.WaitingServerTimeDone, PacketLockManager.instance.waitingServerTime);
            Assert.Null(AlarmManager.instance.current);
            Assert.Empty(EngineLoop.Exceptions);
        }
    }

    /// <summary>
    /// Saving preset 2 writes preset_no followed by preset_team, with the five members in order,
    /// and a success reply posts no alarm.
    /// </summary>
    [Fact]
    public void SavingARaidPresetSendsItsMembers()
    {
        using (GameWorld world = new GameWorld())
        {
            InCycle(world);
            Reply(world, "WORLDBOSS_PRESET_INFO_SET", "{'ERROR':0,'preset_no':2}");

            NetworkManager.instance.SendSetWorldBossPresetInfo(2, new long[] { 31, 32, -1, -1, -1 });
            world.RunUntilAnswered();

            Assert.Contains("\"preset_no\":2,\"preset_team\":[31,32,-1,-1,-1]", world.LastRequest("WORLDBOSS_PRESET_INFO_SET"));
            Assert.Null(AlarmManager.instance.current);
            Assert.Empty(EngineLoop.Exceptions);
        }
    }

    /// <summary>
    /// The name is written beside preset_no 1 in the request.
    /// </summary>
    [Fact]
    public void NamingARaidPresetSendsTheName()
    {
        using (GameWorld world = new GameWorld())
        {
            InCycle(world);
            Reply(world, "WORLDBOSS_PRESET_NAME_SET", "{'ERROR':0}");

            NetworkManager.instance.SendSetWorldBossPresetName(1, "Night crew");
            world.RunUntilAnswered();

            Assert.Contains("\"preset_no\":1,\"preset_name\":\"Night crew\"", world.LastRequest("WORLDBOSS_PRESET_NAME_SET"));
            Assert.Null(AlarmManager.instance.current);
            Assert.Empty(EngineLoop.Exceptions);
        }
    }

    /// <summary>
    /// Applying preset 3 takes the team from the reply's attack_team and reports it with the same
    /// success event as setting the team. The second argument, 0, is not checked in the request.
    /// </summary>
    [Fact]
    public void ApplyingARaidPresetTakesTheServersTeam()
    {
        using (GameWorld world = new GameWorld())
        {
            InCycle(world);
            List<WorldBossEvent> events = Listen();
            Reply(world, "WORLDBOSS_PRESET_INFO_APPLY", "{'ERROR':0,'attack_team':[41,42,43,44,45]}");

            NetworkManager.instance.SendApplyWorldBossPresetInfo(3, 0);
            world.RunUntilAnswered();

            Assert.Contains("\"preset_no\":3", world.LastRequest("WORLDBOSS_PRESET_INFO_APPLY"));
            Assert.Equal(new long[] { 41, 42, 43, 44, 45 }, Raid.myTeam.members);
            Assert.Equal(new[] { WorldBossEvent.WorldBossSetTeamSucceededEvent }, events);
            Assert.Empty(EngineLoop.Exceptions);
        }
    }
    #endregion

    #region Raid
    /// <summary>
    /// The 300 points added before the start are cleared, so the score is 0 afterwards. The bonus
    /// limit of 90000 is set, and key 4711 and the replay flag land on the lord user. The code
    /// passed in goes into dg_code unchanged as "B001", unlike the lowercase "b001" the result
    /// request derives from the id.
    /// </summary>
    [Fact]
    public void StartingTheRaidKeepsTheKeyAndTheBonusLimit()
    {
        using (GameWorld world = new GameWorld())
        {
            InCycle(world);
            Raid.raidScoreManager.AddPoint(300);
            Reply(world, "WORLDBOSS_START_GAME", "{'ERROR':0,'dungeon_key':4711,'replay':true,'bonus_limit':90000}");

            NetworkManager.instance.SendStartWorldBossRaid("B001");
            world.RunUntilAnswered();

            Assert.Contains("\"cycle_no\":7,\"dg_code\":\"B001\"", world.LastRequest("WORLDBOSS_START_GAME"));
            Assert.Equal(4711, LordUserManager.instance.lordUser.dungeonKey);
            Assert.True(LordUserManager.instance.lordUser.replay);
            Assert.True(Raid.raidScoreManager.scoreLimitSet);
            Assert.Equal(90000, Raid.raidScoreManager.scoreLimit);
            Assert.Equal(0, Raid.raidScoreManager.currentPoint);
            Assert.Empty(EngineLoop.Exceptions);
        }
    }

    /// <summary>
    /// A refused start raises only the failure event, sets no bonus limit and leaves an alarm for
    /// the command.
    /// </summary>
    [Fact]
    public void ARefusedRaidStartIsToldAndNothingStarts()
    {
        using (GameWorld world = new GameWorld())
        {
            InCycle(world);
            List<WorldBossEvent> events = Listen();
            Reply(world, "WORLDBOSS_START_GAME", Failed);

            NetworkManager.instance.SendStartWorldBossRaid("B001");
            world.RunUntilAnswered();

            Assert.Equal(new[] { WorldBossEvent.WorldBossStartGameFailedEvent }, events);
            Assert.False(Raid.raidScoreManager.scoreLimitSet);
            Assert.Equal("WORLDBOSS_START_GAME", AlarmManager.instance.current.cmd);
        }
    }

    /// <summary>
    /// The result request carries cycle 7, the win flag, key 4711, "b001", the 2500 points added
    /// and the ship hp of 1200 set before the reply. The reply then sets ship hp to 1500, boss hp
    /// to 400 and rank to 5. With no result screen waiting, only WorldBossGameResultEvent is raised
    /// and nothing is left saved under Global.tagSave.
    /// </summary>
    [Fact]
    public void TheRaidResultUpdatesTheVoyageAndWaitsForTheResultScreen()
    {
        using (GameWorld world = new GameWorld())
        {
            InCycle(world);
            Raid.raidScoreManager.AddPoint(2500);
            Raid.SetWorldBossShipInfo(new WorldBossPacketStructure.ShipInfo { current_hp = 1200, max_hp = 4000 });
            List<WorldBossEvent> events = Listen();
            Reply(world, "WORLDBOSS_RESULT_GAME", "{'ERROR':0," + Battle + "," + Ship + ",'boss_info':{'current_hp':400},'my_rank_info':{'rank':5}}");

            NetworkManager.instance.SendGameResultWorldBossRaid(BossDungeon, 4711, true);
            world.RunUntilAnswered();

            Assert.Contains("\"cycle_no\":7,\"is_win\":true,\"dungeon_key\":4711,\"dg_code\":\"b001\",\"score\":2500,\"ship_hp\":1200",
                world.LastRequest("WORLDBOSS_RESULT_GAME"));
            Assert.Equal(400, Raid.worldBossRaidInfo.bossHp);
            Assert.Equal(5, Raid.myRankInfo.rank);
            Assert.Equal(1500, Raid.currentShipHp);
            Assert.Equal(new[] { WorldBossEvent.WorldBossGameResultEvent }, events);
            Assert.False(ES2.Exists(Global.tagSave));
            Assert.Empty(EngineLoop.Exceptions);
        }
    }

    /// <summary>
    /// The start sets a limit of 2000, then 2500 points are scored, above that limit. The result
    /// request then carries replay_data equal to the compressed trace log, and the limit is cleared
    /// once the result is handled.
    /// </summary>
    [Fact]
    public void AScoreAtTheBonusLimitSendsTheBattlesReplay()
    {
        using (GameWorld world = new GameWorld())
        {
            InCycle(world);
            Reply(world, "WORLDBOSS_START_GAME", "{'ERROR':0,'dungeon_key':4711,'replay':false,'bonus_limit':2000}");
            NetworkManager.instance.SendStartWorldBossRaid("B001");
            world.RunUntilAnswered();
            // Gives the trace log known content so the expected replay_data can be computed with
            // the same CompressedTraceLog call.
            StatChangeTraceLogManager.instance.RestoreTraceLog("wave 1");
            Raid.raidScoreManager.AddPoint(2500);

            NetworkManager.instance.SendGameResultWorldBossRaid(BossDungeon, 4711, true);
            world.RunUntilAnswered();

            Assert.Contains("\"replay_data\":\"" + StatChangeTraceLogManager.instance.CompressedTraceLog() + "\"", world.LastRequest("WORLDBOSS_RESULT_GAME"));
            Assert.False(Raid.raidScoreManager.scoreLimitSet);
        }
    }

    /// <summary>
    /// RequestResult puts the game over window into waiting before the reply arrives. The reply
    /// then raises ReadyDungeonResultData and applies gold 9000. The trophy count rising from 1 to
    /// 2 yields one toast.
    /// </summary>
    [Fact]
    public void TheRaidResultIsRewardedAtOnceWhenTheResultScreenWaitsForIt()
    {
        using (GameWorld world = new GameWorld())
        {
            InCycle(world);
            Raid.RegisterTrophyNotification(new[] { 1 }, false);
            GUIManager.instance.GetWindow<GameOverGUI>(WindowType.GameOver).RequestResult();
            List<DungeonEvent> dungeonEvents = new List<DungeonEvent>();
            EventGenerator.instance.OnDungeonEvent += e => dungeonEvents.Add(e);
            Reply(world, "WORLDBOSS_RESULT_GAME", "{'ERROR':0," + Battle + ",'lord_info':{'gold':9000},'trophy_update_arr':[2]}");

            NetworkManager.instance.SendGameResultWorldBossRaid(BossDungeon, 4711, true);
            world.RunUntilAnswered();

            Assert.Equal(new[] { DungeonEvent.ReadyDungeonResultData }, dungeonEvents);
            Assert.Equal(9000, LordUserManager.instance.lordUser.gold);
            Assert.Single(MessageBoxManager.instance.toastMessageBox.messages);
            Assert.Empty(EngineLoop.Exceptions);
        }
    }

    /// <summary>
    /// With the result screen waiting, a refused result raises FailDungeonResultData, posts an
    /// alarm for the command and leaves nothing saved under Global.tagSave.
    /// </summary>
    [Fact]
    public void AFailedRaidResultIsToldWhenTheResultScreenWaitsForIt()
    {
        using (GameWorld world = new GameWorld())
        {
            InCycle(world);
            GUIManager.instance.GetWindow<GameOverGUI>(WindowType.GameOver).RequestResult();
            List<DungeonEvent> dungeonEvents = new List<DungeonEvent>();
            EventGenerator.instance.OnDungeonEvent += e => dungeonEvents.Add(e);
            Reply(world, "WORLDBOSS_RESULT_GAME", Failed);

            NetworkManager.instance.SendGameResultWorldBossRaid(BossDungeon, 4711, false);
            world.RunUntilAnswered();

            Assert.Equal(new[] { DungeonEvent.FailDungeonResultData }, dungeonEvents);
            Assert.Equal("WORLDBOSS_RESULT_GAME", AlarmManager.instance.current.cmd);
            Assert.False(ES2.Exists(Global.tagSave));
            Assert.Empty(EngineLoop.Exceptions);
        }
    }

    /// <summary>
    /// A not-connected error saves the result under Global.tagSave and makes the current alarm a
    /// resend offer. A plain refusal (previous test) saves nothing.
    /// </summary>
    [Fact]
    public void ARaidResultThatNeverArrivedIsKeptAndSentAgain()
    {
        using (GameWorld world = new GameWorld())
        {
            InCycle(world);
            Raid.raidScoreManager.AddPoint(2500);
            GUIManager.instance.GetWindow<GameOverGUI>(WindowType.GameOver).RequestResult();
            Reply(world, "WORLDBOSS_RESULT_GAME", "{'ERROR':" + Shared.ErrorCodes.ERROR_NOT_CONNECTED_NETWORK + "}");

            NetworkManager.instance.SendGameResultWorldBossRaid(BossDungeon, 4711, true);
            world.RunUntilAnswered();

            Assert.True(ES2.Exists(Global.tagSave));
            Assert.True(AlarmManager.instance.current.isResendOffer);

            // The reply for the resend is queued before Confirm, because confirming the alarm is
            // what sends the request again.
            Reply(world, "WORLDBOSS_RESULT_GAME", "{'ERROR':0," + Battle + "}");
            AlarmManager.instance.Confirm();
            world.RunUntilAnswered();

            // Two result requests in total: the lost one and the resend, which carries the same
            // score of 2500. Its reply's voyage count of 3 is applied and the save is removed.
            Assert.Equal(2, world.server.Requests.Count(r => r.Contains("\"CMD\":\"WORLDBOSS_RESULT_GAME\"")));
            Assert.Contains("\"score\":2500", world.LastRequest("WORLDBOSS_RESULT_GAME"));
            Assert.Equal(3, Raid.worldBossRaidInfo.voyageCount);
            Assert.False(ES2.Exists(Global.tagSave));
            Assert.Empty(EngineLoop.Exceptions);
        }
    }

    /// <summary>
    /// The start supplies key 4711. The snapshot made after the start and the 1800 points scored
    /// are what the cancellation reports, with is_win false. Gold 9000 is applied, the reward
    /// window opens with its reward ready, and the snapshot is removed.
    /// </summary>
    [Fact]
    public void AnAbandonedRaidReportsTheSnapshotsScoreAsALoss()
    {
        using (GameWorld world = new GameWorld())
        {
            InCycle(world);
            Reply(world, "WORLDBOSS_START_GAME", "{'ERROR':0,'dungeon_key':4711,'bonus_limit':90000}");
            NetworkManager.instance.SendStartWorldBossRaid("B001");
            world.RunUntilAnswered();
            GameSnapShotSystem.instance.CreateBasisSnapInfo();
            Raid.raidScoreManager.AddPoint(1800);
            Reply(world, "WORLDBOSS_RESULT_GAME", "{'ERROR':0,'lord_info':{'gold':9000}}");

            NetworkManager.instance.SendWorldBossRaidGameResultForCancellation();
            world.RunUntilAnswered();

            Assert.Contains("\"cycle_no\":7,\"is_win\":false,\"dungeon_key\":4711,\"dg_code\":\"b001\",\"score\":1800", world.LastRequest("WORLDBOSS_RESULT_GAME"));
            Assert.Equal(9000, LordUserManager.instance.lordUser.gold);
            DungeonResultWorldBossGUI result = GUIManager.instance.GetWindow<DungeonResultWorldBossGUI>(WindowType.WorldBossRaidRewardGUI);
            Assert.True(result.isOpened);
            Assert.True(result.isRewardReady);
            Assert.False(GameSnapShotSystem.IsExistSnapShot());
            Assert.Empty(EngineLoop.Exceptions);
        }
    }

    /// <summary>
    /// No start runs here. A not-connected error keeps the snapshot and offers a resend. Confirming
    /// sends the score of 1800 again, removes the snapshot and opens the reward window.
    /// </summary>
    [Fact]
    public void AnAbandonedRaidThatNeverArrivedIsKeptAndSentAgain()
    {
        using (GameWorld world = new GameWorld())
        {
            InCycle(world);
            GameSnapShotSystem.instance.CreateBasisSnapInfo();
            Raid.raidScoreManager.AddPoint(1800);
            Reply(world, "WORLDBOSS_RESULT_GAME", "{'ERROR':" + Shared.ErrorCodes.ERROR_NOT_CONNECTED_NETWORK + "}");

            NetworkManager.instance.SendWorldBossRaidGameResultForCancellation();
            world.RunUntilAnswered();

            Assert.True(GameSnapShotSystem.IsExistSnapShot());
            Assert.True(AlarmManager.instance.current.isResendOffer);

            Reply(world, "WORLDBOSS_RESULT_GAME", "{'ERROR':0}");
            AlarmManager.instance.Confirm();
            world.RunUntilAnswered();

            Assert.Contains("\"score\":1800", world.LastRequest("WORLDBOSS_RESULT_GAME"));
            Assert.False(GameSnapShotSystem.IsExistSnapShot());
            Assert.True(GUIManager.instance.IsOpen(WindowType.WorldBossRaidRewardGUI));
            Assert.Empty(EngineLoop.Exceptions);
        }
    }

    /// <summary>
    /// A valid key sends cycle 7, "b001" and key 4711, then switches to the dungeon scene with the
    /// world boss stage. The snapshot is kept.
    /// </summary>
    [Fact]
    public void AValidRaidKeyResumesTheSavedRaid()
    {
        using (GameWorld world = new GameWorld())
        {
            InCycle(world);
            GameSnapShotSystem.instance.CreateBasisSnapInfo();
            // Gives the snapshot in-game info as well as its basis before the key check.
            GameSnapShotSystem.instance.inGameSnapInfo = new GameSnapShotSystem.InGameSnapInfo();
            Reply(world, "WORLDBOSS_CHECK_DUNGEON_KEY", "{'ERROR':0}");

            NetworkManager.instance.SendCheckWorldBossRaidKey(BossDungeon, 4711, 7);
            world.RunUntilAnswered();

            Assert.Contains("\"cycle_no\":7,\"dg_code\":\"b001\",\"dungeon_key\":4711", world.LastRequest("WORLDBOSS_CHECK_DUNGEON_KEY"));
            Assert.Equal(GameSceneType.Dungeon, GameApp.instance.gameSceneType);
            Assert.Equal(GameStageType.WorldBoss, GameStage.instance.stageType);
            Assert.True(GameSnapShotSystem.IsExistSnapShot());
            Assert.Empty(EngineLoop.Exceptions);
        }
    }

    /// <summary>
    /// A refused key drops the snapshot, stays in the lobby scene and posts an alarm for the
    /// command.
    /// </summary>
    [Fact]
    public void AnInvalidRaidKeyDropsTheSavedRaid()
    {
        using (GameWorld world = new GameWorld())
        {
            InCycle(world);
            GameSnapShotSystem.instance.CreateBasisSnapInfo();
            Reply(world, "WORLDBOSS_CHECK_DUNGEON_KEY", Failed);

            NetworkManager.instance.SendCheckWorldBossRaidKey(BossDungeon, 4711, 7);
            world.RunUntilAnswered();

            Assert.False(GameSnapShotSystem.IsExistSnapShot());
            Assert.Equal(GameSceneType.Lobby, GameApp.instance.gameSceneType);
            Assert.Equal("WORLDBOSS_CHECK_DUNGEON_KEY", AlarmManager.instance.current.cmd);
        }
    }
    #endregion

    #region Voyage
    /// <summary>
    /// The request carries the cycle, success flag and distance as passed. The reply's voyage count
    /// of 3 is applied and the cycle stays at 7. Only WorldBossResultRowing is raised, despite the
    /// trophy array in the reply.
    /// </summary>
    [Fact]
    public void RowingUpdatesTheVoyage()
    {
        using (GameWorld world = new GameWorld())
        {
            InCycle(world);
            List<WorldBossEvent> events = Listen();
            Reply(world, "WORLDBOSS_RESULT_ROWING", "{'ERROR':0," + Battle + ",'trophy_update_arr':[1]}");

            NetworkManager.instance.SendWorldBossResultRowing(7, true, 350);
            world.RunUntilAnswered();

            Assert.Contains("\"cycle_no\":7,\"is_success\":true,\"rowing_distance\":350", world.LastRequest("WORLDBOSS_RESULT_ROWING"));
            Assert.Equal(3, Raid.worldBossRaidInfo.voyageCount);
            Assert.Equal(7, Raid.worldBossRaidInfo.cycleNo);
            Assert.Equal(new[] { WorldBossEvent.WorldBossResultRowing }, events);
            Assert.Empty(EngineLoop.Exceptions);
        }
    }

    /// <summary>
    /// A refused rowing raises no event, keeps the voyage count at 0 and posts an alarm. A refused
    /// skill level up, by contrast, does raise a failure event.
    /// </summary>
    [Fact]
    public void ARefusedRowingIsToldAndTheVoyageStays()
    {
        using (GameWorld world = new GameWorld())
        {
            InCycle(world);
            List<WorldBossEvent> events = Listen();
            Reply(world, "WORLDBOSS_RESULT_ROWING", Failed);

            NetworkManager.instance.SendWorldBossResultRowing(7, true, 350);
            world.RunUntilAnswered();

            Assert.Equal(0, Raid.worldBossRaidInfo.voyageCount);
            Assert.Empty(events);
            Assert.Equal("WORLDBOSS_RESULT_ROWING", AlarmManager.instance.current.cmd);
        }
    }

    /// <summary>
    /// The Ship fragment is stored: repairing true and max hp 4000, with SHIP_REPAIR_USE_TIME as
    /// the only event.
    /// </summary>
    [Fact]
    public void StartingARepairKeepsTheRepairingShip()
    {
        using (GameWorld world = new GameWorld())
        {
            InCycle(world);
            List<WorldBossEvent> events = Listen();
            Reply(world, "WORLDBOSS_START_REPAIR", "{'ERROR':0," + Ship + "}");

            NetworkManager.instance.SendRepairBegin_UseTime(7);
            world.RunUntilAnswered();

            Assert.Contains("\"cycle_no\":7", world.LastRequest("WORLDBOSS_START_REPAIR"));
            Assert.True(Raid.worldBossShipInfo.isRepairing);
            Assert.Equal(4000, Raid.maxHpOfShip);
            Assert.Equal(new[] { WorldBossEvent.SHIP_REPAIR_USE_TIME }, events);
            Assert.Empty(EngineLoop.Exceptions);
        }
    }

    /// <summary>
    /// jewelry 70 with cash_jewelry 0 leaves cash at 70. The ship is back at 4000 and not
    /// repairing. The stored lobby events now start with event 2 from the reply.
    /// </summary>
    [Fact]
    public void RepairingAtOncePaysJewelsAndRefreshesTheVoyage()
    {
        using (GameWorld world = new GameWorld())
        {
            InCycle(world);
            List<WorldBossEvent> events = Listen();
            Reply(world, "WORLDBOSS_REPAIR_IMMEDIATELY", "{'ERROR':0,'lord_info':{'jewelry':70,'cash_jewelry':0}," + Battle + "," +
                "'ship_info':{'current_hp':4000,'max_hp':4000,'is_repairing':false},'event_info':[{'event_no':2,'cycle_no':7,'event_code':'91003'}]}");

            NetworkManager.instance.SendRepairImmediatly(7);
            world.RunUntilAnswered();

            Assert.Equal(70, LordUserManager.instance.lordUser.cash);
            Assert.Equal(4000, Raid.currentShipHp);
            Assert.False(Raid.worldBossShipInfo.isRepairing);
            Assert.Equal(2, Raid.worldBossEventInfo[0].eventNo);
            Assert.Equal(new[] { WorldBossEvent.SHIP_REPAIR_USE_CASH }, events);
            Assert.Empty(EngineLoop.Exceptions);
        }
    }

    /// <summary>
    /// A finished repair applies both parts of the reply: ship hp 4000, and my_state 2 read as
    /// Distress. SHIP_INFO is the only event.
    /// </summary>
    [Fact]
    public void AFinishedRepairRefreshesTheShip()
    {
        using (GameWorld world = new GameWorld())
        {
            InCycle(world);
            List<WorldBossEvent> events = Listen();
            Reply(world, "WORLDBOSS_RESULT_REPAIR", "{'ERROR':0," + Battle + ",'ship_info':{'current_hp':4000,'max_hp':4000,'is_repairing':false}}");

            NetworkManager.instance.SendRepairResult(7);
            world.RunUntilAnswered();

            Assert.Equal(4000, Raid.currentShipHp);
            Assert.Equal(WorldBossMyState.Distress, Raid.worldBossRaidInfo.myState);
            Assert.Equal(new[] { WorldBossEvent.SHIP_INFO }, events);
            Assert.Empty(EngineLoop.Exceptions);
        }
    }

    /// <summary>
    /// jewelry 40 with cash_jewelry 0 leaves cash at 40, and the Ship fragment's 1500 hp is
    /// applied.
    /// </summary>
    [Fact]
    public void AReviveRepairPaysAndRefreshesShipAndVoyage()
    {
        using (GameWorld world = new GameWorld())
        {
            InCycle(world);
            List<WorldBossEvent> events = Listen();
            Reply(world, "WORLDBOSS_REVIVE_REPAIR", "{'ERROR':0,'lord_info':{'jewelry':40,'cash_jewelry':0}," + Battle + "," + Ship + "}");

            NetworkManager.instance.SendWorldBossReviveRepair(7);
            world.RunUntilAnswered();

            Assert.Equal(40, LordUserManager.instance.lordUser.cash);
            Assert.Equal(1500, Raid.currentShipHp);
            Assert.Equal(new[] { WorldBossEvent.WorldBossReviveRepair }, events);
            Assert.Empty(EngineLoop.Exceptions);
        }
    }

    /// <summary>
    /// my_state 2 from the Battle fragment becomes Distress, with WorldBossRequestRescue as the
    /// only event.
    /// </summary>
    [Fact]
    public void AskingForRescueUpdatesTheVoyage()
    {
        using (GameWorld world = new GameWorld())
        {
            InCycle(world);
            List<WorldBossEvent> events = Listen();
            Reply(world, "WORLDBOSS_REQUEST_RESCUE", "{'ERROR':0," + Battle + "}");

            NetworkManager.instance.SendWorldBossRequestRescue(7);
            world.RunUntilAnswered();

            Assert.Equal(WorldBossMyState.Distress, Raid.worldBossRaidInfo.myState);
            Assert.Equal(new[] { WorldBossEvent.WorldBossRequestRescue }, events);
            Assert.Empty(EngineLoop.Exceptions);
        }
    }

    /// <summary>
    /// The reply's my_state 1 is stored. The test compares by number because no named state is used
    /// for it.
    /// </summary>
    [Fact]
    public void CancellingARescueUpdatesTheVoyage()
    {
        using (GameWorld world = new GameWorld())
        {
            InCycle(world);
            List<WorldBossEvent> events = Listen();
            Reply(world, "WORLDBOSS_CANCEL_RESCUE", "{'ERROR':0,'battle_info':{'my_state':1,'voyage_count':3,'rescue_count':0}}");

            NetworkManager.instance.SendWorldBossCancelRescue(7);
            world.RunUntilAnswered();

            Assert.Equal((WorldBossMyState)1, Raid.worldBossRaidInfo.myState);
            Assert.Equal(new[] { WorldBossEvent.WorldBossCancelRequestRescue }, events);
            Assert.Empty(EngineLoop.Exceptions);
        }
    }

    /// <summary>
    /// Rescues go from 5, set before the call, to the reply's 7. The popup message is formatted
    /// with the difference, 7 - 5 = 2, and the reply's rank of 9 is also applied.
    /// </summary>
    [Fact]
    public void RescuingShowsTheRescuesGainedAndItsReward()
    {
        using (GameWorld world = new GameWorld())
        {
            InCycle(world);
            Raid.SetWorldBossRaidInfoByBattleInfo(new WorldBossPacketStructure.BattleInfo { rescue_count = 5 });
            List<WorldBossEvent> events = Listen();
            Reply(world, "WORLDBOSS_ACT_RESCUE", "{'ERROR':0," + Battle + ",'my_rank_info':{'rank':9},'reward_id':90001,'reward_pos':0,'reward_count':1}");

            NetworkManager.instance.SendGetRescueActivityRestult(7);
            world.RunUntilAnswered();

            RescueActivityResultPopup popup = GUIManager.instance.GetWindow<RescueActivityResultPopup>(WindowType.RescueActivityResultPopup);
            Assert.True(popup.isOpened);
            // The label is found by child name on the popup; renaming that child breaks this
            // lookup.
            Assert.Equal(string.Format(StringTableManager.GetString(UIText.RescueActivityResultPopupResult), 2), popup.transform.Find("uiMessageLabel").GetComponent<UILabel>().text);
            Assert.Equal(7, Raid.worldBossRaidInfo.rescuerCount);
            Assert.Equal(9, Raid.myRankInfo.rank);
            Assert.Equal(new[] { WorldBossEvent.WorldBossGetWorldBossRescueResult }, events);
            Assert.Empty(EngineLoop.Exceptions);
        }
    }

    /// <summary>
    /// The reply's voyage count of 3 is applied and WorldBossRequestVoyageFull is the only event.
    /// </summary>
    [Fact]
    public void AFullVoyageUpdatesTheVoyage()
    {
        using (GameWorld world = new GameWorld())
        {
            InCycle(world);
            List<WorldBossEvent> events = Listen();
            Reply(world, "WORLDBOSS_REQUEST_VOYAGE_FULL", "{'ERROR':0," + Battle + "}");

            NetworkManager.instance.SendWorldBossRequestVoyageFull(7);
            world.RunUntilAnswered();

            Assert.Equal(3, Raid.worldBossRaidInfo.voyageCount);
            Assert.Equal(new[] { WorldBossEvent.WorldBossRequestVoyageFull }, events);
            Assert.Empty(EngineLoop.Exceptions);
        }
    }
    #endregion

    #region Ship
    /// <summary>
    /// The 10 items held become the reply's 4, the skill levels become the Ship fragment's [1,3],
    /// and skill position 1 is sent.
    /// </summary>
    [Fact]
    public void ASkillLevelUpUsesItsMaterialsAndRaisesTheSkill()
    {
        using (GameWorld world = new GameWorld())
        {
            InCycle(world);
            InventoryItemManager.instance.UpdateItem(new ItemInfo { item_idx = 501, item_code = "250001", item_count = 10 });
            List<WorldBossEvent> events = Listen();
            Reply(world, "WORLDBOSS_SHIP_SKILL_LEVELUP", "{'ERROR':0,'items':[{'item_idx':501,'item_code':'250001','item_count':4}]," + Ship + "}");

            NetworkManager.instance.SendShipSkillLv(7, 1);
            world.RunUntilAnswered();

            Assert.Contains("\"skill_pos\":1", world.LastRequest("WORLDBOSS_SHIP_SKILL_LEVELUP"));
            Assert.Equal(4, InventoryItemManager.instance.GetItem(501L).count);
            Assert.Equal(new[] { 1, 3 }, Raid.worldBossShipInfo.skillLevels);
            Assert.Equal(new[] { WorldBossEvent.CrystalSkill_UP_COMPLETE }, events);
            Assert.Empty(EngineLoop.Exceptions);
        }
    }

    /// <summary>
    /// A refused skill level up raises CrystalSkill_UP_FAIL, leaves skill levels empty and posts an
    /// alarm for the command.
    /// </summary>
    [Fact]
    public void AFailedSkillLevelUpIsAnnounced()
    {
        using (GameWorld world = new GameWorld())
        {
            InCycle(world);
            List<WorldBossEvent> events = Listen();
            Reply(world, "WORLDBOSS_SHIP_SKILL_LEVELUP", Failed);

            NetworkManager.instance.SendShipSkillLv(7, 1);
            world.RunUntilAnswered();

            Assert.Equal(new[] { WorldBossEvent.CrystalSkill_UP_FAIL }, events);
            Assert.Empty(Raid.worldBossShipInfo.skillLevels);
            Assert.Equal("WORLDBOSS_SHIP_SKILL_LEVELUP", AlarmManager.instance.current.cmd);
        }
    }

    /// <summary>
    /// Part 0 is sent with cycle 7. Gold becomes 8000 and the part levels become the Ship
    /// fragment's [2,1,1].
    /// </summary>
    [Fact]
    public void APartLevelUpPaysGoldAndRaisesThePart()
    {
        using (GameWorld world = new GameWorld())
        {
            InCycle(world);
            List<WorldBossEvent> events = Listen();
            Reply(world, "WORLDBOSS_SHIP_PART_LEVELUP", "{'ERROR':0,'lord_info':{'gold':8000}," + Ship + "}");

            NetworkManager.instance.SendFlyingShipPartLevelUp(0);
            world.RunUntilAnswered();

            Assert.Contains("\"cycle_no\":7,\"part_pos\":0", world.LastRequest("WORLDBOSS_SHIP_PART_LEVELUP"));
            Assert.Equal(8000, LordUserManager.instance.lordUser.gold);
            Assert.Equal(new[] { 2, 1, 1 }, Raid.worldBossShipInfo.partLevels);
            Assert.Equal(new[] { WorldBossEvent.FlyingShipPartLevelUp }, events);
            Assert.Empty(EngineLoop.Exceptions);
        }
    }
    #endregion

    #region Rank, trophies, rewards, events
    /// <summary>
    /// Ranks 2, none and 1 for lords 5, 6 and 7 are stored as 7, 5, 6. Ranked entries ascend and
    /// the entry without a rank goes after them.
    /// </summary>
    [Fact]
    public void TheRankingIsKeptInRankOrder()
    {
        using (GameWorld world = new GameWorld())
        {
            InCycle(world);
            List<WorldBossEvent> events = Listen();
            Reply(world, "WORLDBOSS_GET_RANK", "{'ERROR':0,'my_rank_info':{'rank':2},'ranking_list':[{'lord_idx':5,'rank':2},{'lord_idx':6},{'lord_idx':7,'rank':1}]}");

            NetworkManager.instance.SendGetWorldBossRank(7);
            world.RunUntilAnswered();

            Assert.Equal(2, Raid.myRankInfo.rank);
            Assert.Equal(new long[] { 7, 5, 6 }, Raid.currentRankInfoList.ConvertAll(r => r.lord_idx));
            Assert.Equal(new[] { WorldBossEvent.WorldBossGetWorldBossRankInfo }, events);
            Assert.Empty(EngineLoop.Exceptions);
        }
    }

    /// <summary>
    /// Trophy info is sorted by ascending boss level, so 3 and 1 become 1 and 3. Statistics are
    /// sorted by rank, so lords 5 and 6 with ranks 2 and 1 become 6, 5.
    /// </summary>
    [Fact]
    public void TheTrophiesAreKeptByBossLevel()
    {
        using (GameWorld world = new GameWorld())
        {
            InCycle(world);
            List<WorldBossEvent> events = Listen();
            Reply(world, "WORLDBOSS_GET_TROPHY", "{'ERROR':0,'trophy_info':[{'boss_level':3},{'boss_level':1}]," +
                "'trophy_statistic':[{'rank':2,'lord_idx':5},{'rank':1,'lord_idx':6}]}");

            NetworkManager.instance.SendGetWorldBossTrophy(7);
            world.RunUntilAnswered();

            Assert.Equal(new[] { 1, 3 }, Raid.trophyInfoList.ConvertAll(t => t.boss_level));
            Assert.Equal(new long[] { 6, 5 }, Raid.trophyStatisticList.ConvertAll(t => t.lord_idx));
            Assert.Equal(new[] { WorldBossEvent.WorldBossGetWorldBossTrophyInfo }, events);
            Assert.Empty(EngineLoop.Exceptions);
        }
    }

    /// <summary>
    /// The outstanding previous-cycle reward flag is set first. Taking the reward clears it,
    /// applies gold 6000, adds item 601 with count 2 and monster 701, and opens the reward result
    /// popup.
    /// </summary>
    [Fact]
    public void TheCycleRewardIsTakenAndShown()
    {
        using (GameWorld world = new GameWorld())
        {
            InCycle(world);
            Raid.SetWorldBossCycleInfo(new WorldBossPacketStructure.CycleInfo { cycle_no = 7, region_code = "b", will_get_previous_cycle_reward = true });
            Reply(world, "WORLDBOSS_GET_REWARD", "{'ERROR':0,'score':9000,'lord_info':{'gold':6000}," +
                "'reward_items':[{'item_idx':601,'item_code':'250001','item_count':2}],'reward_monsters':[{'mon_idx':701,'mon_code':'3e9','mon_level':1}]}");

            NetworkManager.instance.SendGetWorldBossCycleReward(7);
            world.RunUntilAnswered();

            Assert.False(Raid.worldBossRaidInfo.willGetPreviousCycleReward);
            Assert.Equal(6000, LordUserManager.instance.lordUser.gold);
            Assert.Equal(2, InventoryItemManager.instance.GetItem(601L).count);
            Assert.NotNull(InventoryMonsterManager.instance.GetItem(701L));
            Assert.True(GUIManager.instance.IsOpen(WindowType.WorldBossRewardResultPopup));
            Assert.Empty(EngineLoop.Exceptions);
        }
    }

    /// <summary>
    /// Neither the request nor the popup shows the argument 9 as passed. The test expects
    /// contribution_code "5" and activityIndex 4, with the popup open and the success event raised.
    /// </summary>
    [Fact]
    public void AContributionShowsItsActivityAndReward()
    {
        using (GameWorld world = new GameWorld())
        {
            InCycle(world);
            List<WorldBossEvent> events = Listen();
            Reply(world, "WORLDBOSS_RESULT_CONTRIBUTION", "{'ERROR':0," + Battle + ",'reward_id':90001,'reward_pos':0,'reward_count':1}");

            NetworkManager.instance.SendGetContributeActivityResult(7, 9);
            world.RunUntilAnswered();

            Assert.Contains("\"contribution_code\":\"5\"", world.LastRequest("WORLDBOSS_RESULT_CONTRIBUTION"));
            ContributeActivityResultPopup popup = GUIManager.instance.GetWindow<ContributeActivityResultPopup>(WindowType.ContributeActivityResultPopup);
            Assert.True(popup.isOpened);
            Assert.Equal(4, popup.activityIndex);
            Assert.Equal(new[] { WorldBossEvent.WorldBossContributeSuccessedEvent }, events);
            Assert.Empty(EngineLoop.Exceptions);
        }
    }

    /// <summary>
    /// An event with code '91001' opens the repair window. The request carries cycle 7 and event_no
    /// 1.
    /// </summary>
    [Fact]
    public void ARepairShopEventOpensTheRepairWindow()
    {
        using (GameWorld world = new GameWorld())
        {
            InCycle(world);
            List<WorldBossEvent> events = Listen();
            Reply(world, "WORLDBOSS_RESULT_EVENT", "{'ERROR':0,'event_info':[{'event_no':1,'cycle_no':7,'event_code':'91001'}]}");

            NetworkManager.instance.SendGetResultWorldBossEventInfo(7, 1);
            world.RunUntilAnswered();

            Assert.Contains("\"cycle_no\":7,\"event_no\":1", world.LastRequest("WORLDBOSS_RESULT_EVENT"));
            Assert.True(GUIManager.instance.IsOpen(WindowType.WorldBossLobbyRepairGUI));
            Assert.Equal(new[] { WorldBossEvent.WorldBossGetWorldBossEventInfo }, events);
            Assert.Empty(EngineLoop.Exceptions);
        }
    }

    /// <summary>
    /// Gold goes from 1000 to the reply's 1500 as soon as the reply is handled. The NPC dialog
    /// opens, and the gold message waits for it.
    /// </summary>
    [Fact]
    public void AnIslandEventGivesItsGoldAfterTheNPCsLine()
    {
        using (GameWorld world = new GameWorld())
        {
            InCycle(world);
            LordUserManager.instance.UpdateServerData(new LordInfo { gold = 1000 });
            Reply(world, "WORLDBOSS_RESULT_EVENT", "{'ERROR':0,'event_info':[{'event_no':2,'cycle_no':7,'event_code':'91002'}],'lord_info':{'gold':1500}}");

            NetworkManager.instance.SendGetResultWorldBossEventInfo(7, 2);
            world.RunUntilAnswered();

            Assert.Equal(1500, LordUserManager.instance.lordUser.gold);
            NPCDialogGUI dialog = GUIManager.instance.GetWindow<NPCDialogGUI>(WindowType.NPCDialogGUI);
            Assert.True(dialog.isOpened);

            // Ending the dialog's script is what brings up the reward message, which reports the
            // gain: 1500 - 1000 = 500.
            dialog.EndScript();

            Assert.Equal(MessageBoxIconType.Gold, MessageBoxManager.instance.current.messageBoxIconType);
            Assert.Equal(string.Format(StringTableManager.GetString(UIText.WorldBossEventRewardMessage), StringTableManager.GetString(RewardType.GOLD), 500),
                MessageBoxManager.instance.current.messageText);
            Assert.Empty(EngineLoop.Exceptions);
        }
    }

    /// <summary>
    /// Item 501 goes from 2 to the reply's 5. After the dialog ends, the message shows the item
    /// icon, the item's name and the gain: 5 - 2 = 3. The gold in the reply is not what this
    /// message reports.
    /// </summary>
    [Fact]
    public void ABoxEventShowsTheItemGainedAfterTheNPCsLine()
    {
        using (GameWorld world = new GameWorld())
        {
            InCycle(world);
            InventoryItemManager.instance.UpdateItem(new ItemInfo { item_idx = 501, item_code = "250001", item_count = 2 });
            Reply(world, "WORLDBOSS_RESULT_EVENT", "{'ERROR':0,'event_info':[{'event_no':3,'cycle_no':7,'event_code':'91003'}]," +
                "'lord_info':{'gold':1500},'items':[{'item_idx':501,'item_code':'250001','item_count':5}]}");

            NetworkManager.instance.SendGetResultWorldBossEventInfo(7, 3);
            world.RunUntilAnswered();
            GUIManager.instance.GetWindow<NPCDialogGUI>(WindowType.NPCDialogGUI).EndScript();

            Assert.Equal(5, InventoryItemManager.instance.GetItem(501L).count);
            Assert.Equal(MessageBoxIconType.Item, MessageBoxManager.instance.current.messageBoxIconType);
            Assert.Equal(string.Format(StringTableManager.GetString(UIText.WorldBossEventRewardMessage), "Capsule Key", 3), MessageBoxManager.instance.current.messageText);
            Assert.Empty(EngineLoop.Exceptions);
        }
    }
    #endregion
}
