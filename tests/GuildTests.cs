/*
 * Tests for the client's guild and guild raid traffic. Each test builds its own GameWorld, signed
 * in as lord 1001 and sometimes already in guild 7, and scripts one JSON reply per command with
 * world.server.SetReply. It then calls one NetworkManager send method and runs frames through
 * RunUntilHandled. The checks cover the request JSON (LastRequest), state on the singleton
 * managers, handlers subscribed on EventGenerator, and the alarm left showing. Several tests
 * script no reply for the command they send and still expect the success path, so they depend on
 * the test server's default answer.
 */
using System;
using System.Collections.Generic;
using Shared;
using UnityEngine;
using Xunit;

public class GuildTests
{
    /// <summary>
    /// A JSON member fragment with no outer braces, spliced into reply bodies next to Members(...).
    /// It describes guild 7 with emblem panel 2 and logo 3, so a later emblem change to 9 is
    /// visibly different.
    /// </summary>
    const string Wolves = "\"guild_info\":{\"guild_idx\":7,\"guild_name\":\"Wolves\",\"guild_emblem_panel\":2,\"guild_emblem_logo\":3}";

    /// <summary>The members of the guild reply: the player (lord 1001) with myType, and lord 2002.</summary>
    static string Members(GuildUserType myType)
    {
        // The user type goes into the JSON as its integer value, because the reply carries
        // userType as a number; lord 2002 is always userType 1.
        return "\"guild_member\":[{\"lordIdx\":1001,\"nickName\":\"Me\",\"userType\":" + (int)myType + "},"
            + "{\"lordIdx\":2002,\"nickName\":\"Ally\",\"userType\":1}]";
    }

    /// <summary>
    /// These shorthand properties read the singleton on every access, so they follow whichever
    /// instance the current world holds.
    /// </summary>
    static GuildSystemManager Guild { get { return GuildSystemManager.instance; } }
    static NetworkManager Net { get { return NetworkManager.instance; } }
    static EventGenerator Events { get { return EventGenerator.instance; } }
    /// <summary>
    /// Null when no alarm is showing; several tests assert exactly that to prove a failure was
    /// handled without a popup.
    /// </summary>
    static AlarmData Alarm { get { return AlarmManager.instance.current; } }
    static LordUser Lord { get { return LordUserManager.instance.lordUser; } }
    static GuildRaidManager Raid { get { return GuildRaidManager.instance; } }
    static RaidScoreManager RaidScore { get { return BattleManager.instance.raidScoreManager; } }

    /// <summary>Runs frames until every request sent is answered and handled; nothing may throw.</summary>
    static void RunUntilHandled(GameWorld world)
    {
        // Asserting on EngineLoop.Exceptions after the run makes any exception thrown inside a
        // handler fail the test, even one that would otherwise be swallowed by the frame loop.
        world.RunUntilAnswered();
        Assert.Empty(EngineLoop.Exceptions);
    }

    /// <summary>A game with a session of lord 1001, as the login leaves it.</summary>
    static GameWorld SignedIn()
    {
        GameWorld world = new GameWorld();
        world.SignIn(1001);
        // Gold starts at 5000 so the founding tests can check a 1000 charge: 5000 - 1000 = 4000 on
        // success, and 5000 left on failure.
        LordUserManager.instance.UpdateServerData(new LordInfo { lord_idx = 1001, gold = 5000 }, false);
        return world;
    }

    /// <summary>SignedIn, the player in guild 7 "Wolves" as myType, as a guild info reply leaves it.</summary>
    static GameWorld InWolves(GuildUserType myType)
    {
        GameWorld world = SignedIn();
        // Guild state is set directly rather than through a reply, so no guild request is
        // recorded. The attendance test's Assert.Single on the request list relies on this.
        Guild.SetMyGuildInfo(new GuildInfo { guild_idx = 7, guild_name = "Wolves" }, new List<GuildCustomMember> {
            new GuildCustomMember { lordIdx = 1001, userType = myType }, new GuildCustomMember { lordIdx = 2002, userType = GuildUserType.Member } });
        return world;
    }

    #region Guild info
    /// <summary>
    /// The first send of GET_MY_GUILD_INFO asks with is_check true. is_attand_reward true and
    /// attend_count 4 in the reply set both attendance flags, and the Master member entry for lord
    /// 1001 becomes the player's own type.
    /// </summary>
    [Fact]
    public void MyGuildInfoKeepsTheGuildAndOpensTheLobbyAsTheMaster()
    {
        using GameWorld world = SignedIn();
        GuildUserType? lobby = null;
        Events.OnUpdateGuildOpenLobby += type => lobby = type;
        // The reply concatenates Wolves and Members(...) as sibling members of one JSON object,
        // which is why neither fragment has braces.
        world.server.SetReply("GET_MY_GUILD_INFO", "{\"ERROR\":0," + Wolves + "," + Members(GuildUserType.Master) + ",\"is_attand_reward\":true,\"attend_count\":4}");

        Net.SendGetMyGuildInfomation();
        RunUntilHandled(world);

        Assert.Contains("\"is_check\":true", world.LastRequest("GET_MY_GUILD_INFO"));
        Assert.Equal(GuildUserType.Master, Guild.guildUserType);
        Assert.Equal("Wolves", Guild.guilduserinfo.guildInfo.guild_name);
        Assert.True(Guild.isGetTodayAttendance);
        Assert.True(Guild.isAttendanceOnLobby);
        Assert.Equal(GuildUserType.Master, lobby);
    }

    /// <summary>
    /// A reply with no guild_info and attend_count -1 leaves the player as NoMember. The handler
    /// then sends REQ_SEARCH_GUILD on its own, so that command needs a reply too, and the lobby
    /// opens as NoMember with the found guild listed.
    /// </summary>
    [Fact]
    public void WithoutAGuildMyGuildInfoOpensTheRecommendedGuilds()
    {
        using GameWorld world = SignedIn();
        GuildUserType? lobby = null;
        Events.OnUpdateGuildOpenLobby += type => lobby = type;
        world.server.SetReply("GET_MY_GUILD_INFO", "{\"ERROR\":0,\"attend_count\":-1}");
        world.server.SetReply("REQ_SEARCH_GUILD", "{\"ERROR\":0,\"guild_lists\":[{\"guild_idx\":8,\"guild_name\":\"Bears\"}]}");

        Net.SendGetMyGuildInfomation();
        RunUntilHandled(world);

        Assert.Equal(GuildUserType.NoMember, Guild.guildUserType);
        Assert.Equal("Bears", Guild.recommendGuildList[0].guild_name);
        Assert.Equal(GuildUserType.NoMember, lobby);
    }

    /// <summary>
    /// The login variant needs a reply for GET_MAIL_INFO as well, because its flow requests mail.
    /// Since the player is Master, it also requests the join list (GET_REQ_LIST).
    /// </summary>
    [Fact]
    public void TheLoginGuildInfoLetsTheMasterSeeJoinRequests()
    {
        using GameWorld world = SignedIn();
        InventoryCreatureManager.instance.AddOwnedCreature(new InventoryCreatureData(new CreatureInfo { crs_idx = 1, crs_code = "100201" }, LordType.Player));
        // The attendance flag is set beforehand so the test can show that a login reply without
        // is_attand_reward clears it back to false.
        Guild.SetGetTodayAttendance(true);
        world.server.SetReply("GET_MY_GUILD_INFO", "{\"ERROR\":0," + Wolves + "," + Members(GuildUserType.Master) + "}");
        world.server.SetReply("GET_MAIL_INFO", "{\"ERROR\":0,\"mail_count_list\":[]}");

        Net.SendGetGuildLoginInfo();
        RunUntilHandled(world);

        Assert.Equal(GuildUserType.Master, Guild.guildUserType);
        Assert.False(Guild.isGetTodayAttendance);
        Assert.Equal(GameSceneType.Lobby, GameApp.instance.gameSceneType);
        Assert.NotNull(world.LastRequest("GET_REQ_LIST"));
    }

    /// <summary>
    /// The handler checks myGuildInfo when it runs, so ran ends up true only if the waiting action
    /// fires after the guild info is stored, not before.
    /// </summary>
    [Fact]
    public void ReaskedGuildInfoRunsTheActionWaitingForIt()
    {
        using GameWorld world = SignedIn();
        bool ran = false;
        Events.OnUpdatePostAfterReqGuildInfo += () => ran = Guild.myGuildInfo != null;
        world.server.SetReply("GET_MY_GUILD_INFO", "{\"ERROR\":0," + Wolves + "," + Members(GuildUserType.Member) + ",\"attend_count\":2}");

        Net.SendGetMyGuildReRequestInfomation(true);
        RunUntilHandled(world);

        Assert.Contains("\"is_check\":true", world.LastRequest("GET_MY_GUILD_INFO"));
        Assert.True(ran);
        Assert.True(Guild.isAttendanceOnLobby);
    }

    /// <summary>
    /// On error 21 a reask sends GET_MY_GUILD_INFO again instead of raising an alarm.
    /// </summary>
    [Fact]
    public void AFailedReaskIsSentAgainInsteadOfShown()
    {
        using GameWorld world = SignedIn();
        world.server.SetReply("GET_MY_GUILD_INFO", "{\"ERROR\":21}");

        Net.SendGetMyGuildReRequestInfomation();
        // Waits until the resend is recorded (at least two requests, with 300 as the RunUntil
        // limit). It then swaps in a success reply so the next answer ends the loop; the final
        // Assert.Null(Alarm) shows that no error was displayed on the way.
        Assert.True(EngineLoop.RunUntil(() => world.server.Requests.Count >= 2, 300));
        world.server.SetReply("GET_MY_GUILD_INFO", "{\"ERROR\":0," + Wolves + "," + Members(GuildUserType.Member) + "}");
        RunUntilHandled(world);

        Assert.Null(Alarm);
        Assert.Equal("Wolves", Guild.myGuildInfo.guild_name);
    }

    /// <summary>
    /// A player without a guild visiting guild 7 is given VisitMember. Both members from the reply
    /// go to visitGuildMembers, and IsReceommendGuildLock is set.
    /// </summary>
    [Fact]
    public void VisitingAGuildShowsItsMembersToAVisitor()
    {
        using GameWorld world = SignedIn();
        GuildUserType? lobby = null;
        Events.OnUpdateGuildOpenLobby += type => lobby = type;
        world.server.SetReply("GET_VISIT_GUILD", "{\"ERROR\":0," + Wolves + "," + Members(GuildUserType.Member) + "}");

        Net.SendNoMemberGuildVisit(7);
        RunUntilHandled(world);

        Assert.Contains("\"guild_idx\":7", world.LastRequest("GET_VISIT_GUILD"));
        Assert.Equal(GuildUserType.VisitMember, Guild.guilduserinfo.userType);
        Assert.Equal("Wolves", Guild.guilduserinfo.guildInfo.guild_name);
        Assert.Equal(2, Guild.visitGuildMembers.Count);
        Assert.True(Guild.IsReceommendGuildLock);
        Assert.Equal(GuildUserType.VisitMember, lobby);
    }

    /// <summary>
    /// The unknown-user visit path raises the main-lobby close event and records guild 7 as
    /// currentGuildIdx. Unlike the NoMember visit above, it leaves IsReceommendGuildLock false.
    /// </summary>
    [Fact]
    public void VisitingTheInvitingGuildClosesTheMainLobbyForIt()
    {
        using GameWorld world = SignedIn();
        bool closed = false;
        Events.OnUpdateCloseMainLobbyEnterGuildEvent += () => closed = true;
        world.server.SetReply("GET_VISIT_GUILD", "{\"ERROR\":0," + Wolves + "," + Members(GuildUserType.Member) + "}");

        Net.SendUnknownUserGuildVisit(7);
        RunUntilHandled(world);

        Assert.True(closed);
        Assert.Equal(7, Guild.guilduserinfo.currentGuildIdx);
        Assert.False(Guild.IsReceommendGuildLock);
    }

    [Fact]
    public void SearchingGuildsByNameListsTheFound()
    {
        using GameWorld world = SignedIn();
        bool listed = false;
        Events.OnUpdateGuildRecommendGuild += () => listed = true;
        world.server.SetReply("REQ_SEARCH_GUILD", "{\"ERROR\":0,\"guild_lists\":[{\"guild_idx\":8,\"guild_name\":\"Bears\"}]}");

        // The search text goes out as look_for_guild; on success the recommended list is replaced
        // and its update event is raised.
        Net.SendNoMemberGetRecommnedGuildList("Bea");
        RunUntilHandled(world);

        Assert.Contains("\"look_for_guild\":\"Bea\"", world.LastRequest("REQ_SEARCH_GUILD"));
        Assert.Equal(8, Guild.recommendGuildList[0].guild_idx);
        Assert.True(listed);
    }

    [Fact]
    public void ASearchFindingNoGuildSaysSoAndKeepsTheList()
    {
        using GameWorld world = SignedIn();
        // The list is seeded with one guild so the test can show that an empty search result keeps
        // it, shows "No guilds found." and raises no list event.
        Guild.UpdateRecommendGuildList(new List<GuildInfo> { new GuildInfo { guild_idx = 8 } });
        bool listed = false;
        Events.OnUpdateGuildRecommendGuild += () => listed = true;
        world.server.SetReply("REQ_SEARCH_GUILD", "{\"ERROR\":0,\"guild_lists\":[]}");

        Net.SendNoMemberGetRecommnedGuildList("Zzz");
        RunUntilHandled(world);

        Assert.Equal("No guilds found.", Alarm.messageText);
        Assert.Single(Guild.recommendGuildList);
        Assert.False(listed);
    }

    #endregion

    #region Join, leave, found, disband
    /// <summary>
    /// Error 10 on a join reaches the guild windows through OnUpdateGuildRequstErrorProcess and is
    /// also shown as an alarm. The tests expect this code to map to
    /// ErrorCodes.ERROR_GUILD_ALREADY_JOINED.
    /// </summary>
    [Fact]
    public void AFailedJoinRequestTellsTheGuildWindowsItsError()
    {
        using GameWorld world = SignedIn();
        int error = 0;
        Events.OnUpdateGuildRequstErrorProcess += code => error = code;
        world.server.SetReply("REQ_JOIN_GUILD", "{\"ERROR\":10}");

        Net.SendNoMemberGuildJoin(8);
        RunUntilHandled(world);

        Assert.Equal(ErrorCodes.ERROR_GUILD_ALREADY_JOINED, error);
        Assert.Equal(ErrorCodes.ERROR_GUILD_ALREADY_JOINED, Alarm.errorCode);
    }

    /// <summary>
    /// do_flag 1 with sub_do_flag 1 accepts an invite. The handler follows up with
    /// GET_MY_GUILD_INFO using is_check false, and that reply opens the lobby as Member.
    /// </summary>
    [Fact]
    public void AcceptingAnInviteAsksForTheGuildAndOpensItsLobby()
    {
        using GameWorld world = SignedIn();
        GuildUserType? lobby = null;
        Events.OnUpdateGuildOpenLobby += type => lobby = type;
        world.server.SetReply("GET_MY_GUILD_INFO", "{\"ERROR\":0," + Wolves + "," + Members(GuildUserType.Member) + "}");

        Net.SendGuildDoAction(1, 1, 7);
        RunUntilHandled(world);

        Assert.Contains("\"do_flag\":1,\"sub_do_flag\":1,\"guild_idx\":7", world.LastRequest("REQ_DO_GUILD"));
        Assert.Contains("\"is_check\":false", world.LastRequest("GET_MY_GUILD_INFO"));
        Assert.Equal(GuildUserType.Member, Guild.guildUserType);
        Assert.Equal(GuildUserType.Member, lobby);
    }

    /// <summary>
    /// sub_do_flag 2 refuses. Only the GuildJoinRefuse event is raised, and no guild info is
    /// requested afterwards.
    /// </summary>
    [Fact]
    public void RefusingAnInviteRaisesJoinRefuse()
    {
        using GameWorld world = SignedIn();
        GuildEventType? raised = null;
        Events.OnUpdateGuildEvent += type => raised = type;

        Net.SendGuildDoAction(1, 2, 7);
        RunUntilHandled(world);

        Assert.Equal(GuildEventType.GuildJoinRefuse, raised);
        Assert.Null(world.LastRequest("GET_MY_GUILD_INFO"));
    }

    /// <summary>
    /// A pending GuildBuild directing is seeded so the failure can be seen clearing it back to
    /// None.
    /// </summary>
    [Fact]
    public void AFailedGuildActionDropsTheWaitingActionAndDirecting()
    {
        using GameWorld world = SignedIn();
        bool ran = false;
        Events.OnUpdatePostAfterReqGuildInfo += () => ran = true;
        Guild.SetGuildDirectingEvent(GuildDirectingEvent.GuildBuild, new GuildReserveEventData());
        world.server.SetReply("REQ_DO_GUILD", "{\"ERROR\":21}");

        Net.SendGuildDoAction(1, 1, 7);
        RunUntilHandled(world);
        // Raising the post-info event by hand after the failure shows that the failed action
        // unsubscribed the waiting handler, not merely that nothing fired it yet.
        Events.UpdatePostAfterReqGuildInfo();

        Assert.False(ran);
        Assert.Equal(GuildDirectingEvent.None, Guild.guildDirectingEvent);
        Assert.Equal(21, Alarm.errorCode);
    }

    /// <summary>
    /// Leaving sends do_flag 0 and sub_do_flag 0. The GuildOut notice still carries the name
    /// "Wolves", so the name is read before the guild is forgotten; the lobby then reopens as
    /// NoMember.
    /// </summary>
    [Fact]
    public void LeavingTheGuildForgetsItAndListsGuildsToJoin()
    {
        using GameWorld world = InWolves(GuildUserType.Member);
        GuildEvent? notice = null;
        string noticeGuild = null;
        Events.OnUpdateGuildNoticeEvent += (guildEvent, data) => { notice = guildEvent; noticeGuild = data.guildname; };
        GuildUserType? lobby = null;
        Events.OnUpdateGuildOpenLobby += type => lobby = type;

        Net.SendMemberLeave(7);
        RunUntilHandled(world);

        Assert.Contains("\"do_flag\":0,\"sub_do_flag\":0,\"guild_idx\":7", world.LastRequest("REQ_DO_GUILD"));
        Assert.Equal(GuildEvent.GuildOut, notice);
        Assert.Equal("Wolves", noticeGuild);
        Assert.Equal(GuildUserType.NoMember, Guild.guildUserType);
        Assert.Equal(GuildUserType.NoMember, lobby);
    }

    /// <summary>
    /// The price comes from guildBuildData.requireGold (1000), so gold drops from 5000 to 4000. The
    /// GuildBuild directing is reserved with the new guild's name.
    /// </summary>
    [Fact]
    public void FoundingAGuildPaysForItAndOpensItsLobbyWithTheChosenEmblem()
    {
        using GameWorld world = SignedIn();
        Guild.guildBuildData = new GuildBuildData { guildName = "Wolves", emblemPanel = 4, emblemLogo = 5, requireGold = 1000 };
        GuildUserType? lobby = null;
        Events.OnUpdateGuildOpenLobby += type => lobby = type;
        // This reply's guild_info has no emblem fields, yet myGuildInfo ends with panel 4. The
        // chosen emblem therefore comes from the founding data, not from the reply.
        world.server.SetReply("GET_MY_GUILD_INFO", "{\"ERROR\":0,\"guild_info\":{\"guild_idx\":7,\"guild_name\":\"Wolves\"}," + Members(GuildUserType.Master) + "}");

        Net.SendNoMemberBuildGuild("Wolves", 4, 5);
        RunUntilHandled(world);

        Assert.Contains("\"guild_name\":\"Wolves\",\"guild_emblem_panel\":4,\"guild_emblem_logo\":5", world.LastRequest("REQ_ESTABLISH_GUILD"));
        Assert.Equal(4000, Lord.gold);
        Assert.Equal(GuildDirectingEvent.GuildBuild, Guild.guildDirectingEvent);
        Assert.Equal("Wolves", Guild.guildDirectingReserveData.guildname);
        Assert.Equal(GuildUserType.Master, Guild.guildUserType);
        Assert.Equal(4, Guild.myGuildInfo.guild_emblem_panel);
        Assert.Equal(GuildUserType.Master, lobby);
    }

    /// <summary>
    /// A failed REQ_ESTABLISH_GUILD charges nothing, shows error 21 and sends no follow-up
    /// GET_MY_GUILD_INFO. As in the earlier failure test, raising the post-info event by hand shows
    /// the waiting handler was dropped.
    /// </summary>
    [Fact]
    public void AFailedFoundingCostsNothingAndDropsTheWaitingAction()
    {
        using GameWorld world = SignedIn();
        Guild.guildBuildData.requireGold = 1000;
        bool ran = false;
        Events.OnUpdatePostAfterReqGuildInfo += () => ran = true;
        world.server.SetReply("REQ_ESTABLISH_GUILD", "{\"ERROR\":21}");

        Net.SendNoMemberBuildGuild("Wolves", 4, 5);
        RunUntilHandled(world);
        Events.UpdatePostAfterReqGuildInfo();

        Assert.False(ran);
        Assert.Equal(5000, Lord.gold);
        Assert.Equal(21, Alarm.errorCode);
        Assert.Null(world.LastRequest("GET_MY_GUILD_INFO"));
    }

    /// <summary>
    /// No reply is scripted, so the default answer must be enough for REQ_DESTROY_GUILD to raise
    /// the directing event.
    /// </summary>
    [Fact]
    public void DisbandingTheGuildPlaysItsDirecting()
    {
        using GameWorld world = InWolves(GuildUserType.Master);
        bool directed = false;
        Events.OnUpdateGuildDirectingEvent += () => directed = true;

        Net.SendDisbandGuild();
        RunUntilHandled(world);

        Assert.NotNull(world.LastRequest("REQ_DESTROY_GUILD"));
        Assert.True(directed);
    }
    #endregion

    #region Management
    /// <summary>
    /// The tests expect GuildManageType.Eliminate to go out as manage_idx 2. A success raises both
    /// the list refresh (OnUpdateGuildMasterRequestMember) and the GuildMemberEliminating notice.
    /// </summary>
    [Fact]
    public void EliminatingAMemberTellsTheListAndTheNotice()
    {
        using GameWorld world = InWolves(GuildUserType.Master);
        GuildManageType? managed = null;
        Events.OnUpdateGuildMasterRequestMember += type => managed = type;
        GuildEvent? notice = null;
        Events.OnUpdateGuildNoticeEvent += (guildEvent, data) => notice = guildEvent;

        Net.SendGuildMasterRequestManage((int)GuildManageType.Eliminate, 2002);
        RunUntilHandled(world);

        Assert.Contains("\"manage_idx\":2,\"selected_lord_idx\":2002", world.LastRequest("REQ_MANAGE_GUILD"));
        Assert.Equal(GuildManageType.Eliminate, managed);
        Assert.Equal(GuildEvent.GuildMemberEliminating, notice);
    }

    /// <summary>
    /// After a takeover the old master's member list is emptied, along with the GuildMasterTakeover
    /// notice.
    /// </summary>
    [Fact]
    public void HandingTheGuildOverForgetsItsMembers()
    {
        using GameWorld world = InWolves(GuildUserType.Master);
        GuildEvent? notice = null;
        Events.OnUpdateGuildNoticeEvent += (guildEvent, data) => notice = guildEvent;

        Net.SendGuildMasterRequestManage((int)GuildManageType.Takeover, 2002);
        RunUntilHandled(world);

        Assert.Equal(GuildEvent.GuildMasterTakeover, notice);
        Assert.Empty(Guild.myGuildMembers);
    }

    /// <summary>
    /// Error 10 on accepting lord 3003 still raises the Accept manage event, so the request list
    /// can refresh. No notice is raised, and the error is shown as an alarm.
    /// </summary>
    [Fact]
    public void AcceptingAJoinedLordRefreshesTheRequestsAndShowsTheError()
    {
        using GameWorld world = InWolves(GuildUserType.Master);
        GuildManageType? managed = null;
        Events.OnUpdateGuildMasterRequestMember += type => managed = type;
        bool noticed = false;
        Events.OnUpdateGuildNoticeEvent += (guildEvent, data) => noticed = true;
        world.server.SetReply("REQ_MANAGE_GUILD", "{\"ERROR\":10}");

        Net.SendGuildMasterRequestManage((int)GuildManageType.Accept, 3003);
        RunUntilHandled(world);

        Assert.Equal(GuildManageType.Accept, managed);
        Assert.False(noticed);
        Assert.Equal(ErrorCodes.ERROR_GUILD_ALREADY_JOINED, Alarm.errorCode);
    }

    /// <summary>
    /// A pending intro in tempIntroMessage is sent right after the notice change succeeds, as a
    /// REQ_MANAGE_GUILD with manage_idx 6. Both texts reach OnUpdateGuildNotice in order (index 0,
    /// then index 1), and the pending intro is cleared.
    /// </summary>
    [Fact]
    public void ANewNoticeIsShownAndAWaitingIntroFollowsIt()
    {
        using GameWorld world = InWolves(GuildUserType.Master);
        List<string> notices = new List<string>();
        Events.OnUpdateGuildNotice += (index, message) => notices.Add(index + ":" + message);
        Guild.tempIntroMessage = "Welcome";

        Net.SendModifyMessageGuild(1001, 5, "Raid at nine");
        RunUntilHandled(world);

        Assert.Equal(new[] { "0:Raid at nine", "1:Welcome" }, notices);
        Assert.Contains("\"manage_idx\":6,\"selected_lord_idx\":1001,\"guild_message\":\"Welcome\"", world.LastRequest("REQ_MANAGE_GUILD"));
        Assert.Null(Guild.tempIntroMessage);
    }
    #endregion

    #region Join requests and invitations
    /// <summary>
    /// With list type 0, the join requests are stored in requestMemberList and
    /// OnUpdateRequestMember is raised.
    /// </summary>
    [Fact]
    public void TheJoinRequestsAreListedForTheMaster()
    {
        using GameWorld world = InWolves(GuildUserType.Master);
        bool listed = false;
        Events.OnUpdateRequestMember += () => listed = true;
        world.server.SetReply("GET_REQ_LIST", "{\"ERROR\":0,\"req_list\":[{\"friend_idx\":3003,\"friend_nick\":\"Kai\"}]}");

        Net.SendGetRequestJoinGuildList(0);
        RunUntilHandled(world);

        Assert.Equal("Kai", Guild.requestMemberList[0].friend_nick);
        Assert.True(listed);
    }

    /// <summary>
    /// With list type 1, the same reply only feeds the new-mark event and requestMemberList stays
    /// empty.
    /// </summary>
    [Fact]
    public void TheShortJoinRequestListOnlyRaisesTheNewMark()
    {
        using GameWorld world = InWolves(GuildUserType.Master);
        List<LordFriend> marked = null;
        Events.OnUpdateGuildNewMark += list => marked = list;
        world.server.SetReply("GET_REQ_LIST", "{\"ERROR\":0,\"req_list\":[{\"friend_idx\":3003,\"friend_nick\":\"Kai\"}]}");

        Net.SendGetRequestJoinGuildList(1);
        RunUntilHandled(world);

        Assert.Equal(3003, marked[0].friend_idx);
        Assert.Empty(Guild.requestMemberList);
    }

    /// <summary>
    /// For a master, the new-info call sends both GET_REQ_LIST and GET_REWARD_GUILD. One reply
    /// fills the request list and the new mark, and the other's reward_count of 3 becomes the
    /// attendance mark.
    /// </summary>
    [Fact]
    public void TheMastersNewInfoMarksRequestsAndAsksForAttendance()
    {
        using GameWorld world = InWolves(GuildUserType.Master);
        List<LordFriend> marked = null;
        Events.OnUpdateGuildNewMark += list => marked = list;
        int attendanceMark = -1;
        Events.OnUpdateGuildAttendanceNewMark += count => attendanceMark = count;
        world.server.SetReply("GET_REQ_LIST", "{\"ERROR\":0,\"req_list\":[{\"friend_idx\":3003}]}");
        world.server.SetReply("GET_REWARD_GUILD", "{\"ERROR\":0,\"reward_count\":3}");

        Net.SendGuildNewInfoJoinGuildList();
        RunUntilHandled(world);

        Assert.Single(Guild.requestMemberList);
        Assert.Single(marked);
        Assert.Equal(3, attendanceMark);
    }

    /// <summary>
    /// The invited guilds are stored in invitedGuildList and the no-member window switches to its
    /// InviteList tab.
    /// </summary>
    [Fact]
    public void TheInvitingGuildsOpenTheirTab()
    {
        using GameWorld world = SignedIn();
        GuildNoMemberTabType? tab = null;
        Events.OnUpdateGuildOpenTab += type => tab = type;
        world.server.SetReply("GET_INVITED_LIST", "{\"ERROR\":0,\"guild_list\":[{\"guild_idx\":7}]}");

        Net.SendInviteGuildList();
        RunUntilHandled(world);

        Assert.Equal(7, Guild.invitedGuildList[0].guild_idx);
        Assert.Equal(GuildNoMemberTabType.InviteList, tab);
    }

    /// <summary>
    /// A non-empty invited list for a player with no guild raises the invite new mark with true.
    /// </summary>
    [Fact]
    public void AnInviteMarksTheGuildButtonOfAPlayerWithoutAGuild()
    {
        using GameWorld world = SignedIn();
        bool? mark = null;
        Events.OnUpdateRequstInviteNewMark += isNew => mark = isNew;
        world.server.SetReply("GET_INVITED_LIST", "{\"ERROR\":0,\"guild_list\":[{\"guild_idx\":7}]}");

        Net.SendGuildNewInfoInviteList();
        RunUntilHandled(world);

        Assert.Single(Guild.invitedGuildList);
        Assert.Equal(true, mark);
    }

    /// <summary>
    /// With argument 1, a failed invited-list request raises the mark with false, clearing it, as
    /// well as showing error 21.
    /// </summary>
    [Fact]
    public void TheOpenMenusInviteMarkIsClearedWhenTheListFails()
    {
        using GameWorld world = SignedIn();
        bool? mark = null;
        Events.OnUpdateRequstInviteNewMark += isNew => mark = isNew;
        world.server.SetReply("GET_INVITED_LIST", "{\"ERROR\":21}");

        Net.SendGuildNewInfoInviteList(1);
        RunUntilHandled(world);

        Assert.Equal(false, mark);
        Assert.Equal(21, Alarm.errorCode);
    }

    [Fact]
    public void TheLordsToInviteLeaveOutThoseInvitedAlready()
    {
        using GameWorld world = InWolves(GuildUserType.Master);
        // Lord 3003 is marked as already invited, so of the two lords in the reply only 4004 goes
        // into recommendMemberList.
        Guild.invitedMemberIdxList.Add(3003);
        bool listed = false;
        Events.OnUpdateInviteMemberList += () => listed = true;
        world.server.SetReply("GET_REQ_LIST", "{\"ERROR\":0,\"req_list\":[{\"friend_idx\":3003},{\"friend_idx\":4004}]}");

        Net.SendRecommedInvitedMemberList();
        RunUntilHandled(world);

        Assert.Equal(4004, Assert.Single(Guild.recommendMemberList).friend_idx);
        Assert.True(listed);
    }

    [Fact]
    public void SearchingALordToInviteListsTheFound()
    {
        using GameWorld world = InWolves(GuildUserType.Master);
        world.server.SetReply("REQ_SEARCH_FRIEND", "{\"ERROR\":0,\"friend_lists\":[{\"friend_idx\":4004,\"friend_nick\":\"Kai\"}]}");

        // The search text goes out as look_for_nick and the found lords replace
        // recommendMemberList.
        Net.SendSearchInviteMember("Ka");
        RunUntilHandled(world);

        Assert.Contains("\"look_for_nick\":\"Ka\"", world.LastRequest("REQ_SEARCH_FRIEND"));
        Assert.Equal("Kai", Guild.recommendMemberList[0].friend_nick);
    }

    [Fact]
    public void AnInvitedLordLeavesTheLordsToInvite()
    {
        using GameWorld world = InWolves(GuildUserType.Master);
        // The list is seeded with lord 4004 so the test can show that a successful invite removes
        // it from the list and records the id in invitedMemberIdxList.
        Guild.UpdateRecommendMember(new List<LordFriend> { new LordFriend { friend_idx = 4004 } });

        Net.SendInviteMember(4004);
        RunUntilHandled(world);

        Assert.Contains("\"invited_lord_idx\":4004", world.LastRequest("REQ_INVITE_GUILD"));
        // The literal is 4004L because invitedMemberIdxList holds long ids; an int would not match
        // in Assert.Contains.
        Assert.Contains(4004L, Guild.invitedMemberIdxList);
        Assert.Empty(Guild.recommendMemberList);
    }

    /// <summary>
    /// The tests expect error 13 on an invite to show this fixed text instead of an error code, and
    /// the lord is not recorded as invited.
    /// </summary>
    [Fact]
    public void InvitingBeforeClearingEnoughStagesSaysSo()
    {
        using GameWorld world = InWolves(GuildUserType.Master);
        world.server.SetReply("REQ_INVITE_GUILD", "{\"ERROR\":13}");

        Net.SendInviteMember(4004);
        RunUntilHandled(world);

        Assert.Equal("Clear more stages to found a guild.", Alarm.messageText);
        Assert.Empty(Guild.invitedMemberIdxList);
    }
    #endregion

    #region Emblem, name, attendance
    /// <summary>
    /// The GUILD_MARK reply updates three places at once: the lord's gold (to 4500), the guild info
    /// (panel 9), and the GuildMarkData passed to OnUpdateGuildMarkComplete.
    /// </summary>
    [Fact]
    public void ChangingTheEmblemKeepsTheNewMarkAndCharges()
    {
        using GameWorld world = InWolves(GuildUserType.Master);
        GuildMarkData mark = null;
        // The event argument is cast to GuildMarkData, so this test fails if the handler passes
        // any other type.
        Events.OnUpdateGuildMarkComplete += data => mark = (GuildMarkData)data;
        world.server.SetReply("GUILD_MARK", "{\"ERROR\":0,\"lord_info\":{\"gold\":4500},\"guild_info\":{\"guild_idx\":7,\"guild_name\":\"Wolves\",\"guild_emblem_panel\":9,\"guild_emblem_logo\":1}}");

        Net.SendGetGuildMarkChange(7, 9, 1);
        RunUntilHandled(world);

        Assert.Contains("\"panel\":9,\"logo\":1,\"guild_idx\":7", world.LastRequest("GUILD_MARK"));
        Assert.Equal(9, Guild.guilduserinfo.guildInfo.guild_emblem_panel);
        Assert.Equal(9, mark.panel);
        Assert.Equal(4500, Lord.gold);
    }

    /// <summary>
    /// A successful rename stores the name from the reply in myGuildInfo, raises
    /// OnUpdateGuildNameComplete with it, and shows a message that embeds the name.
    /// </summary>
    [Fact]
    public void RenamingTheGuildKeepsAndAnnouncesTheNewName()
    {
        using GameWorld world = InWolves(GuildUserType.Master);
        string named = null;
        Events.OnUpdateGuildNameComplete += name => named = name;
        world.server.SetReply("GUILD_NAME", "{\"ERROR\":0,\"lord_info\":{\"jewelry\":90},\"guild_name\":\"Lions\"}");

        Net.SendGetGuildNameChange("Lions");
        RunUntilHandled(world);

        Assert.Contains("\"guild_name\":\"Lions\",\"guild_idx\":7", world.LastRequest("GUILD_NAME"));
        Assert.Equal("Lions", Guild.myGuildInfo.guild_name);
        Assert.Equal("Lions", named);
        Assert.Equal("The guild is now called Lions.", Alarm.messageText);
    }

    /// <summary>
    /// The tests expect error 1 on GUILD_NAME to become a Client alarm carrying
    /// ERROR_ALREADY_HAS_NICK, and the old name "Wolves" stays.
    /// </summary>
    [Fact]
    public void ATakenGuildNameIsToldByTheClientAndKeepsTheOldName()
    {
        using GameWorld world = InWolves(GuildUserType.Master);
        world.server.SetReply("GUILD_NAME", "{\"ERROR\":1}");

        Net.SendGetGuildNameChange("Lions");
        RunUntilHandled(world);

        Assert.Equal(AlarmType.Client, Alarm.alarmType);
        Assert.Equal(ErrorCodes.ERROR_ALREADY_HAS_NICK, Alarm.errorCode);
        Assert.Equal("Wolves", Guild.myGuildInfo.guild_name);
    }

    /// <summary>
    /// Called with 0, the method returns false and sends nothing. Only the call with 1 reaches the
    /// server, so exactly one request is recorded, and reward_count 3 is stored and raised as the
    /// mark.
    /// </summary>
    [Fact]
    public void YesterdaysAttendanceIsKeptAndMarked()
    {
        using GameWorld world = InWolves(GuildUserType.Member);
        int mark = -1;
        Events.OnUpdateGuildAttendanceNewMark += count => mark = count;
        world.server.SetReply("GET_REWARD_GUILD", "{\"ERROR\":0,\"reward_count\":3}");

        Assert.False(Net.SendGetPreviousDayAttendanceCount(0));
        Net.SendGetPreviousDayAttendanceCount(1);
        RunUntilHandled(world);

        Assert.Single(world.server.Requests);
        Assert.Equal(3, Guild.guildAttendanceRewardCount);
        Assert.Equal(3, mark);
    }

    /// <summary>
    /// The count is seeded to 3 so the failure can be seen resetting both the stored count and the
    /// mark to 0.
    /// </summary>
    [Fact]
    public void AFailedAttendanceCountRemovesTheMark()
    {
        using GameWorld world = InWolves(GuildUserType.Member);
        Guild.SetGuildRewardAttendanceOnLobby(3, false);
        int mark = -1;
        Events.OnUpdateGuildAttendanceNewMark += count => mark = count;
        world.server.SetReply("GET_REWARD_GUILD", "{\"ERROR\":21}");

        Net.SendGetPreviousDayAttendanceCount(1);
        RunUntilHandled(world);

        Assert.Equal(0, Guild.guildAttendanceRewardCount);
        Assert.Equal(0, mark);
        Assert.Equal(21, Alarm.errorCode);
    }
    #endregion

    #region Guild raid
    /// <summary>
    /// Dungeon code used for the raid tests. The tests expect the requests to carry it as the
    /// string "7001", the constant's hex digits.
    /// </summary>
    const int RaidDungeon = 0x7001;

    /// <summary>
    /// week_count and my_score from the reply go to GuildRaidManager, and OpenGuildRaidList is
    /// raised.
    /// </summary>
    [Fact]
    public void TheRaidListKeepsTheWeekAndTodaysScore()
    {
        using GameWorld world = InWolves(GuildUserType.Member);
        GuildRaidEventType? raised = null;
        Events.OnUpdateGuildRaidEvent += type => raised = type;
        world.server.SetReply("GET_MAIN_RAID_GUILD", "{\"ERROR\":0,\"week_count\":12,\"my_score\":500}");

        Net.SendGuildRaidList();
        RunUntilHandled(world);

        Assert.Equal(12, Raid.weekCount);
        Assert.Equal(500, Raid.myScore);
        Assert.Equal(GuildRaidEventType.OpenGuildRaidList, raised);
    }

    /// <summary>
    /// The tests expect error 11 to raise only WhildCheckTime. No list is stored and no alarm is
    /// shown.
    /// </summary>
    [Fact]
    public void DuringTheCheckTimeTheRaidListOnlyRaisesItsEvent()
    {
        using GameWorld world = InWolves(GuildUserType.Member);
        GuildRaidEventType? raised = null;
        Events.OnUpdateGuildRaidEvent += type => raised = type;
        world.server.SetReply("GET_MAIN_RAID_GUILD", "{\"ERROR\":11,\"week_count\":12}");

        Net.SendGuildRaidList();
        RunUntilHandled(world);

        Assert.Equal(GuildRaidEventType.WhildCheckTime, raised);
        Assert.Null(Raid.guildRaidList);
        Assert.Null(Alarm);
    }

    /// <summary>
    /// Two replies are merged. The second reply's entry for 1001 replaces the first (score 950),
    /// server ranks are shown one higher (0 becomes 1), and 2002 from the first reply is kept, with
    /// 1001 listed first.
    /// </summary>
    [Fact]
    public void TheMemberRankingIsMergedOneBasedAndFindsThePlayer()
    {
        using GameWorld world = InWolves(GuildUserType.Member);
        GuildRaidRankEventType? raised = null;
        Events.OnUpdateGuildRaidRankEvent += type => raised = type;
        world.server.SetReply("GET_MY_RANK_LIST_GUILD", "{\"ERROR\":0,\"rank_list\":[{\"friend_idx\":1001,\"rank\":1,\"score\":500},{\"friend_idx\":2002,\"rank\":0,\"score\":900}]}");
        Net.SendGetGuildRaidMemberRanking();
        RunUntilHandled(world);
        world.server.SetReply("GET_MY_RANK_LIST_GUILD", "{\"ERROR\":0,\"rank_list\":[{\"friend_idx\":1001,\"rank\":0,\"score\":950}]}");

        Net.SendGetGuildRaidMemberRanking();
        RunUntilHandled(world);

        List<GuildRaidGuildMemberRankInfo> ranking = GuildRaidRankManager.instance.guildMemberRankList;
        Assert.Equal(new long[] { 1001, 2002 }, ranking.ConvertAll(info => info.friend_idx));
        Assert.Equal(1, GuildRaidRankManager.instance.myMemberRankInfo.rank);
        Assert.Equal(950, GuildRaidRankManager.instance.myMemberRankInfo.score);
        Assert.Equal(GuildRaidRankEventType.GuildMemberSucceeded, raised);
    }

    /// <summary>
    /// The reply carries a rank list together with error 21, and the list is not kept: a failure
    /// raises Fail and leaves guildRankLists empty.
    /// </summary>
    [Fact]
    public void AFailedRankingRaisesFailAndKeepsTheRanking()
    {
        using GameWorld world = InWolves(GuildUserType.Member);
        GuildRaidRankEventType? raised = null;
        Events.OnUpdateGuildRaidRankEvent += type => raised = type;
        world.server.SetReply("GET_RANK_LIST_GUILD", "{\"ERROR\":21,\"rank_list\":[{\"guild_idx\":7,\"rank\":0}]}");

        Net.SendGetGuidlRaidGuildRanking(0, GuildRaidGuildRankType.TodayGuildRank);
        RunUntilHandled(world);

        Assert.Equal(GuildRaidRankEventType.Fail, raised);
        Assert.Empty(GuildRaidRankManager.instance.guildRankLists);
        Assert.Equal(21, Alarm.errorCode);
    }

    /// <summary>
    /// The page goes out as rank_page 2 and WeekGuildRank as req_type 1. Guilds are ordered by rank
    /// (8 at rank 0 before 7 at rank 2). The player's guild becomes rank 3, and last week's rank 0
    /// becomes 1.
    /// </summary>
    [Fact]
    public void TheGuildRankingKeepsThisAndTheLastPeriodOfItsKind()
    {
        using GameWorld world = InWolves(GuildUserType.Member);
        GuildRaidRankEventType? raised = null;
        Events.OnUpdateGuildRaidRankEvent += type => raised = type;
        world.server.SetReply("GET_RANK_LIST_GUILD", "{\"ERROR\":0,\"req_type\":1,\"rank_list\":[{\"guild_idx\":7,\"rank\":2,\"score\":300},{\"guild_idx\":8,\"rank\":0,\"score\":800}],"
            + "\"last_rank_list\":[{\"guild_idx\":7,\"rank\":0,\"score\":700}]}");

        Net.SendGetGuidlRaidGuildRanking(2, GuildRaidGuildRankType.WeekGuildRank);
        RunUntilHandled(world);

        Assert.Contains("\"rank_page\":2,\"req_type\":1", world.LastRequest("GET_RANK_LIST_GUILD"));
        GuildRaidRankManager ranks = GuildRaidRankManager.instance;
        Assert.Equal(new long[] { 8, 7 }, ranks.guildRankLists[GuildRaidGuildRankType.WeekGuildRank].ConvertAll(info => info.guild_idx));
        Assert.Equal(3, ranks.myGuildRankInfos[GuildRaidGuildRankType.WeekGuildRank].rank);
        Assert.Equal(1, ranks.lastGuildRankLists[GuildRaidGuildRankType.WeekGuildRank][0].rank);
        Assert.Equal(GuildRaidRankEventType.GuildLastWeekSucceeded, raised);
    }

    /// <summary>
    /// Practice mode is set beforehand to show that a real start clears it. The reply's key, replay
    /// flag, stamina and score limit reach the lord and the raid score manager, the hired hero's
    /// owner 2002 becomes the mercenary, and one use of 2002 is counted.
    /// </summary>
    [Fact]
    public void StartingTheRaidWithAMembersHeroKeepsItsKeyAndCountsTheHire()
    {
        using GameWorld world = InWolves(GuildUserType.Member);
        DungeonManager.instance.SetCurrentDungeon(RaidDungeon);
        Raid.isPracticeMode = true;
        world.server.SetReply("REQ_START_GAME_GUILD", "{\"ERROR\":0,\"dungeon_key\":77,\"bonus_limit\":3000,\"replay\":true,\"left_stamina\":40,"
            + "\"rank_list\":[{\"friend_idx\":1001,\"rank\":0,\"score\":100}],\"hired_info\":{\"crs_idx\":55,\"crs_code\":\"100201\"}}");

        Net.SendStartGuildRaid("7001", 2002, 55, 12000);
        RunUntilHandled(world);

        Assert.Contains("\"dg_code\":\"7001\"", world.LastRequest("REQ_START_GAME_GUILD"));
        Assert.Contains("\"friend_crs_idx\":55", world.LastRequest("REQ_START_GAME_GUILD"));
        Assert.Equal(77, Lord.dungeonKey);
        Assert.True(Lord.replay);
        Assert.Equal(40, Lord.stamina);
        Assert.Equal(3000, RaidScore.scoreLimit);
        Assert.True(RaidScore.scoreLimitSet);
        Assert.False(Raid.isPracticeMode);
        Assert.Equal(1, GuildRaidRankManager.instance.myMemberRankInfo.rank);
        Assert.Equal(2002, BattleManager.instance.tagManager.mercenaryFriendInfo.userId);
        Assert.Equal(1, LimitCountManager.instance.GetLimitCountInfo(LimitCountType.GuildRaidMercenary, 2002).usedCount);
    }

    /// <summary>
    /// The tests expect error 12 to raise WrongDay, reset a preset dungeon key of 5 to 0 despite
    /// the key in the reply, and leave the score limit unset with no alarm.
    /// </summary>
    [Fact]
    public void StartingOnTheWrongDayRaisesWrongDayAndClearsTheKey()
    {
        using GameWorld world = InWolves(GuildUserType.Member);
        DungeonManager.instance.SetCurrentDungeon(RaidDungeon);
        Lord.dungeonKey = 5;
        GuildRaidEventType? raised = null;
        Events.OnUpdateGuildRaidEvent += type => raised = type;
        world.server.SetReply("REQ_START_GAME_GUILD", "{\"ERROR\":12,\"dungeon_key\":77}");

        Net.SendStartGuildRaid("7001", 0, 0, 12000);
        RunUntilHandled(world);

        Assert.Equal(GuildRaidEventType.WrongDay, raised);
        Assert.Equal(0, Lord.dungeonKey);
        Assert.False(RaidScore.scoreLimitSet);
        Assert.Null(Alarm);
    }

    /// <summary>
    /// The practice start ignores the reply's dungeon_key (the key stays 0) and keeps practice mode
    /// on. It still sets the score limit and the mercenary, but counts no hire, so no limit-count
    /// entry exists for 2002.
    /// </summary>
    [Fact]
    public void APracticeRaidStartsWithoutAKeyOrAHireCounted()
    {
        using GameWorld world = InWolves(GuildUserType.Member);
        DungeonManager.instance.SetCurrentDungeon(RaidDungeon);
        world.server.SetReply("REQ_PRACTICE_START_GUILD", "{\"ERROR\":0,\"dungeon_key\":77,\"bonus_limit\":3000,\"left_stamina\":40,\"hired_info\":{\"crs_idx\":55,\"crs_code\":\"100201\"}}");

        Net.SendStartGuildRaidPractice("7001", 2002, 55, 12000);
        RunUntilHandled(world);

        Assert.Equal(0, Lord.dungeonKey);
        Assert.True(Raid.isPracticeMode);
        Assert.True(RaidScore.scoreLimitSet);
        Assert.Equal(2002, BattleManager.instance.tagManager.mercenaryFriendInfo.userId);
        Assert.Null(LimitCountManager.instance.GetLimitCountInfo(LimitCountType.GuildRaidMercenary, 2002));
    }

    /// <summary>A raid run of RaidDungeon ended with points and the game over window waiting for its result.</summary>
    static void EndRaidRun(bool practice, int points, int storedScore)
    {
        // The score stored for today is the one the result handler compares against; the tests
        // pair points of 800 with a stored 500.
        DungeonManager.instance.SetCurrentDungeon(RaidDungeon);
        Raid.isPracticeMode = practice;
        Raid.SetTodayGuildRaidScore(storedScore);
        RaidScore.currentPoint = points;
        // The game over window must be expecting a refresh packet for the result handler to take
        // this run's reply.
        GUIManager.instance.GetWindow<GameOverGUI>(WindowType.GameOver).isExpectRefreshPacket = true;
    }

    /// <summary>
    /// 800 points against a limit of 5000 is within the limit, so replay_data goes out empty, and
    /// the better of 800 and the stored 500 becomes myScore.
    /// </summary>
    [Fact]
    public void TheRaidResultKeepsTheBetterScore()
    {
        using GameWorld world = InWolves(GuildUserType.Member);
        EndRaidRun(false, 800, 500);
        RaidScore.scoreLimit = 5000;
        RaidScore.scoreLimitSet = true;

        Net.SendGameResultGuildRaid(RaidDungeon, 77, 15, 800, 1);
        // Checked before any frame runs: the result is saved under tagSave as soon as it is sent,
        // and deleted only once a success is handled.
        Assert.True(ES2.Exists(Global.tagSave));
        RunUntilHandled(world);

        string request = world.LastRequest("REQ_RESULT_GAME_GUILD");
        Assert.Contains("\"dg_code\":\"7001\"", request);
        Assert.Contains("\"replay_data\":\"\"", request);
        Assert.False(RaidScore.scoreLimitSet);
        Assert.False(ES2.Exists(Global.tagSave));
        Assert.Equal(800, Raid.myScore);
    }

    /// <summary>
    /// 800 points is over the 600 limit, so the result carries a non-empty replay_data.
    /// </summary>
    [Fact]
    public void AScoreOverTheLimitSendsTheReplay()
    {
        using GameWorld world = InWolves(GuildUserType.Member);
        EndRaidRun(false, 800, 500);
        RaidScore.scoreLimit = 600;
        RaidScore.scoreLimitSet = true;
        StatChangeTraceLogManager.instance.ResumeGame();

        Net.SendGameResultGuildRaid(RaidDungeon, 77, 15, 800, 1);
        RunUntilHandled(world);

        string sent = world.LastRequest("REQ_RESULT_GAME_GUILD");
        Assert.NotNull(sent);
        Assert.DoesNotContain("\"replay_data\":\"\"", sent);
    }

    /// <summary>
    /// The tests expect error 20002 to keep the saved result and offer a resend. Answering with the
    /// confirm result resends it, which is the second recorded request (index 1); the success then
    /// deletes the save and stores 800.
    /// </summary>
    [Fact]
    public void ALostResultIsKeptAndOfferedForResending()
    {
        using GameWorld world = InWolves(GuildUserType.Member);
        EndRaidRun(false, 800, 500);
        world.server.SetReply("REQ_RESULT_GAME_GUILD", "{\"ERROR\":20002}");
        Net.SendGameResultGuildRaid(RaidDungeon, 77, 15, 800, 1);
        RunUntilHandled(world);
        Assert.True(ES2.Exists(Global.tagSave));
        Assert.True(Alarm.isResendOffer);
        world.server.SetReply("REQ_RESULT_GAME_GUILD", "{\"ERROR\":0}");

        AlarmManager.instance.Answer(Alarm.confirmResultType);
        RunUntilHandled(world);

        Assert.Contains("\"CMD\":\"REQ_RESULT_GAME_GUILD\"", world.server.Requests[1]);
        Assert.False(ES2.Exists(Global.tagSave));
        Assert.Equal(800, Raid.myScore);
    }

    /// <summary>
    /// A practice result goes out as REQ_PRACTICE_RESULT_GUILD and leaves the stored score at 500,
    /// although 800 is higher.
    /// </summary>
    [Fact]
    public void APracticeResultKeepsTheStoredScore()
    {
        using GameWorld world = InWolves(GuildUserType.Member);
        EndRaidRun(true, 800, 500);

        Net.SendGameResultGuildRaidPracticeMode(RaidDungeon, 0, 15, 800, 1);
        RunUntilHandled(world);

        Assert.NotNull(world.LastRequest("REQ_PRACTICE_RESULT_GUILD"));
        Assert.Equal(500, Raid.myScore);
    }

    /// <summary>
    /// The key check sends the code, the key and the stored weekCount (12). The player's rank 4 is
    /// shown as 5, and the scene goes back to Dungeon.
    /// </summary>
    [Fact]
    public void ACheckedRaidKeyRestoresTheStage()
    {
        using GameWorld world = InWolves(GuildUserType.Member);
        Raid.weekCount = 12;
        world.server.SetReply("CHECK_DUNGEON_KEY_GUILD", "{\"ERROR\":0,\"rank_list\":[{\"friend_idx\":1001,\"rank\":4}]}");

        Net.SendCheckGuildRaidKey(RaidDungeon, 77);
        RunUntilHandled(world);

        Assert.Contains("\"dg_code\":\"7001\",\"dg_key\":77,\"week_count\":12", world.LastRequest("CHECK_DUNGEON_KEY_GUILD"));
        Assert.Equal(5, GuildRaidRankManager.instance.myMemberRankInfo.rank);
        Assert.Equal(GameSceneType.Dungeon, GameApp.instance.gameSceneType);
    }

    /// <summary>
    /// A snapshot is created with dungeon key 77 so the failure can be seen zeroing its key and
    /// deleting the saved snapshot file, as well as showing error 21.
    /// </summary>
    [Fact]
    public void AFailedRaidKeyCheckDropsTheSnapshot()
    {
        using GameWorld world = InWolves(GuildUserType.Member);
        Lord.dungeonKey = 77;
        GameSnapShotSystem.instance.CreateBasisSnapInfo();
        world.server.SetReply("CHECK_DUNGEON_KEY_GUILD", "{\"ERROR\":21}");

        Net.SendCheckGuildRaidKey(RaidDungeon, 77);
        RunUntilHandled(world);

        Assert.Equal(0, GameSnapShotSystem.instance.basisSnapInfo.lordUser_dungeonKey);
        Assert.False(ES2.Exists(GameSnapShotSystem.tagBasisSnapInfo));
        Assert.Equal(21, Alarm.errorCode);
    }
    #endregion

    #region Guild raid mercenaries
    /// <summary>
    /// Today's weekday after shifting UTC now back by the game time-zone offset in minutes. It
    /// matches the day todayMercenaryId is chosen for, so the expectation holds on any day the test
    /// runs.
    /// </summary>
    static DayOfWeek Today()
    {
        return UtilFunc.GetUtcNow().AddMinutes(-UtilFunc.GetGameTimeZoneOffset()).DayOfWeek;
    }

    /// <summary>
    /// Seven hero ids and seven decks, one per DayOfWeek index from Sunday (0) to Saturday (6).
    /// Only Monday's deck (index 1) holds an entry, hero 11 with equipment 5.
    /// </summary>
    const string Decks = "\"guild_hired_soldier_info\":{\"crs_idx_list\":[10,11,12,13,14,15,16]},"
        + "\"guild_hired_soldier_decks\":[[],[{\"crs_idx\":11,\"equip_idx\":5}],[],[],[],[],[]]";

    /// <summary>
    /// Setting the full list stores a hero per day, Monday's deck equipment and today's hero (10
    /// plus today's weekday index). It deletes the saved lost-equipment entry and raises the set
    /// event once, with 2.
    /// </summary>
    [Fact]
    public void SettingTheLentHeroesKeepsThemAndTodaysHero()
    {
        using GameWorld world = InWolves(GuildUserType.Member);
        // A lost-equipment entry is saved first so the test can show that a successful set deletes
        // it.
        ES2.Save("lost", Global.tagGuildRaidMercenaryLostEquipment);
        List<int> setEvents = new List<int>();
        Events.OnUpdateSetGuildRaidMercenaryEvent += type => setEvents.Add(type);
        world.server.SetReply("SET_HIRED_GUILD", "{\"ERROR\":0," + Decks + "}");

        Net.SendSetGuildRaidMercenary(new GuildRaidHiredSoldierInfo { crs_idx_list = new long[] { 10, 11, 12, 13, 14, 15, 16 } });
        RunUntilHandled(world);

        Assert.Contains("\"crs_idx_list\":[10,11,12,13,14,15,16]", world.LastRequest("SET_HIRED_GUILD"));
        Assert.Equal(11, Raid.guildRaidMercenaryInfo.GetGuildRaidMercenaryIDAtDay(DayOfWeek.Monday));
        Assert.Equal(5, Raid.savedEquipmentDatas[(int)DayOfWeek.Monday][0].equip_idx);
        Assert.Equal(10 + (int)Today(), Raid.todayMercenaryId);
        Assert.False(ES2.Exists(Global.tagGuildRaidMercenaryLostEquipment));
        Assert.Equal(new[] { 2 }, setEvents);
    }

    /// <summary>
    /// Changing one day sends crs_idx and day_of_week 2 (Tuesday). Only Tuesday's hero and deck
    /// change, Monday keeps 11, and the set event is raised with 1.
    /// </summary>
    [Fact]
    public void ADaysLentHeroChangesThatDayOnly()
    {
        using GameWorld world = InWolves(GuildUserType.Member);
        Raid.SetGuildRaidMercenaryInfo(new GuildRaidHiredSoldierInfo { crs_idx_list = new long[] { 10, 11, 12, 13, 14, 15, 16 } });
        List<int> setEvents = new List<int>();
        Events.OnUpdateSetGuildRaidMercenaryEvent += type => setEvents.Add(type);
        world.server.SetReply("SET_HIRED_GUILD_DECK", "{\"ERROR\":0,\"day_of_week\":2,\"crs_idx\":21,\"guild_hired_soldier_deck\":[{\"crs_idx\":21,\"equip_idx\":6}]}");

        Net.SendSetGuildRaidMercenaryAtDay(21, DayOfWeek.Tuesday);
        RunUntilHandled(world);

        Assert.Contains("\"crs_idx\":21,\"day_of_week\":2", world.LastRequest("SET_HIRED_GUILD_DECK"));
        Assert.Equal(21, Raid.guildRaidMercenaryInfo.GetGuildRaidMercenaryIDAtDay(DayOfWeek.Tuesday));
        Assert.Equal(11, Raid.guildRaidMercenaryInfo.GetGuildRaidMercenaryIDAtDay(DayOfWeek.Monday));
        Assert.Equal(6, Raid.savedEquipmentDatas[(int)DayOfWeek.Tuesday][0].equip_idx);
        Assert.Equal(new[] { 1 }, setEvents);
    }

    /// <summary>
    /// Fetching stores all seven days (Saturday is the last id, 16) and seven saved decks, and
    /// raises the set event with 0.
    /// </summary>
    [Fact]
    public void TheLentHeroesAreFetchedWithTheirDecks()
    {
        using GameWorld world = InWolves(GuildUserType.Member);
        List<int> setEvents = new List<int>();
        Events.OnUpdateSetGuildRaidMercenaryEvent += type => setEvents.Add(type);
        world.server.SetReply("GET_HIRED_GUILD_DECK", "{\"ERROR\":0," + Decks + "}");

        Net.SendGetGuildRaidMercenary();
        RunUntilHandled(world);

        Assert.Equal(16, Raid.guildRaidMercenaryInfo.GetGuildRaidMercenaryIDAtDay(DayOfWeek.Saturday));
        Assert.Equal(7, Raid.savedEquipmentDatas.Count);
        Assert.Equal(new[] { 0 }, setEvents);
    }

    #endregion
}
