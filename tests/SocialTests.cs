/*
 * Runs the lobby's mail, friend, achievement, attendance mission, guide quest and tutorial
 * requests through NetworkManager against replies set on world.server, then checks the managers'
 * state, alarms and raised events. Each test builds a signed-in world with Lobby() and seeds
 * manager state directly through AddMail, AddFriend or Hold. It attaches event recorders, sends
 * one request and pumps RunUntilAnswered before asserting. Requests are checked as JSON text
 * fragments through world.LastRequest, so the field order of the sent JSON matters to these
 * asserts. Each test ends by requiring EngineLoop.Exceptions to be empty, so a handler that threw
 * inside the loop fails the test.
 */
using System.Collections.Generic;
using UnityEngine;
using Shared;
using Xunit;

/// <summary>
/// Mail, friends, achievements, event achievements (attendance missions), the guide quest and the
/// tutorial steps, as the lobby sends them.
/// </summary>
public class SocialTests
{
    /// <summary>A world signed in and in the lobby, where these jobs are sent from.</summary>
    static GameWorld Lobby()
    {
        // Signs in and then sets the scene type directly, instead of entering the lobby through
        // its window as the shop tests do.
        GameWorld world = new GameWorld();
        world.SignIn();
        GameApp.instance.SetGameSceneType(GameSceneType.Lobby);
        return world;
    }

    static string Lord(long id, string nick)
    {
        // Builds one lord entry for a friend reply. list_idx is id + 100, so Lord(2004, ...) gives
        // list_idx 2104, the first argument the accept tests send, and every entry has lord level
        // 12.
        return "{\"list_idx\":" + (id + 100) + ",\"friend_idx\":" + id + ",\"friend_nick\":\"" + nick + "\",\"lord_level\":12}";
    }

    static FriendInfo AddFriend(FriendType type, long id, string nick)
    {
        // Uses the same numbers as Lord (list_idx id + 100, level 12), so a seeded friend matches
        // what a reply would bring. The created FriendInfo is also returned.
        FriendInfo friend = new FriendInfo(new LordFriend { list_idx = id + 100, friend_idx = id, friend_nick = nick, lord_level = 12 }, type);
        FriendManager.instance.AddFriend(type, friend);
        return friend;
    }

    /// <summary>A mail of the box shown (Mail) whose first reward value is value.</summary>
    static void AddMail(long id, ServerResourceType type, string value = "")
    {
        // The current kind is set first because GetCurrentMailBox reads it. totalMailCount is
        // raised beside each add: two AddMail calls give 2, and the read test then expects 1.
        MailManager.instance.currentMailKind = MailKind.Mail;
        MailManager.instance.GetCurrentMailBox().AddMail(new MailInfo(new Mail { mail_idx = id, m_kind = MailKind.Mail, item_type = (int)type, item_value_01 = value }));
        MailManager.instance.GetCurrentMailBox().totalMailCount++;
    }

    static string Error(int code)
    {
        // A reply that carries only the error code, for handlers whose failure path needs no other
        // field.
        return "{\"ERROR\":" + code + "}";
    }

    static void AssertAlarm(int code)
    {
        // If no alarm is shown, reading current fails with a NullReferenceException before the
        // comparison.
        Assert.Equal(code, (int)AlarmManager.instance.current.errorCode);
    }

    static List<FriendEventType> RecordFriendEvents()
    {
        List<FriendEventType> events = new List<FriendEventType>();
        // The recorder keeps only the event type and drops the id. It sees only events raised
        // after it is attached, so events raised while seeding stay out of the list.
        EventGenerator.instance.OnUpdateFriend += (type, id) => events.Add(type);
        return events;
    }

    static List<MailEventType> RecordMailEvents()
    {
        List<MailEventType> events = new List<MailEventType>();
        // Like the friend recorder, it keeps the mail event type and drops the mail index.
        EventGenerator.instance.OnUpdateMail += (type, idx) => events.Add(type);
        return events;
    }

    static List<MenuNotifyType> RecordNotices()
    {
        List<MenuNotifyType> notices = new List<MenuNotifyType>();
        // Records only the notice type, not whether it is shown or hidden.
        EventGenerator.instance.OnUpdateMenuNotify += (type, isShow) => notices.Add(type);
        return notices;
    }

    #region Mail

    [Fact]
    public void GettingTheMailListAddsTheMailsNotHeldAndRaisesUpdateList()
    {
        using (GameWorld world = Lobby())
        {
            // Mail 11 is already held and the reply lists it again beside 12.
            AddMail(11, ServerResourceType.Gold, "100");
            List<MailEventType> events = RecordMailEvents();
            world.server.SetReply("GET_MAIL_LIST", "{\"ERROR\":0,\"mails\":[{\"mail_idx\":11,\"m_kind\":1,\"item_type\":2},"
                + "{\"mail_idx\":12,\"m_kind\":1,\"item_type\":1,\"from_nick\":\"GM\",\"expire_date\":\"2030-01-02T00:00:00\"}]}");

            NetworkManager.instance.SendGetMailList(MailKind.Mail);
            world.RunUntilAnswered();

            // A full list request starts from mail_idx -1 with a page of 20.
            Assert.Contains("\"m_kind\":1,\"mail_idx\":-1,\"count_of_list\":20", world.LastRequest("GET_MAIL_LIST"));
            List<MailInfo> mails = MailManager.instance.GetMailBox(MailKind.Mail).mailContainer;
            // The held mail stays first and appears once; the new mail 12 is appended after it.
            Assert.Equal(new long[] { 11, 12 }, mails.ConvertAll(mail => mail.mailID));
            Assert.Equal("GM", mails[1].fromNickName);
            // The fetch raises exactly one mail event, UpdateList.
            Assert.Equal(new[] { MailEventType.UpdateList }, events);
            Assert.Empty(EngineLoop.Exceptions);
        }
    }

    [Fact]
    public void TheMailInfoCountsTheBoxesAndFetchesOnlyTheMailsMissing()
    {
        using (GameWorld world = Lobby())
        {
            AddMail(11, ServerResourceType.Gold, "100");
            List<MenuNotifyType> notices = RecordNotices();
            // Kind 1 reports 3 mails with a far-off expiry. Kind 0 reports none with a past
            // expiry; the asserts read kind 0 as the Friendpoint box.
            world.server.SetReply("GET_MAIL_INFO", "{\"ERROR\":0,\"mail_count_list\":[{\"m_kind\":1,\"mail_count\":3,\"expire_date\":\"2099-01-01T00:00:00\"},"
                + "{\"m_kind\":0,\"mail_count\":0,\"expire_date\":\"2000-01-01T00:00:00\"}]}");
            world.server.SetReply("GET_MAIL_LIST", "{\"ERROR\":0,\"mails\":[{\"mail_idx\":10,\"m_kind\":1},{\"mail_idx\":9,\"m_kind\":1}]}");

            NetworkManager.instance.SendGetMailInfo();
            world.RunUntilAnswered();

            // One mail of three is held: the two older ones are asked for, after the last held.
            Assert.Contains("\"m_kind\":1,\"mail_idx\":11,\"count_of_list\":2", world.LastRequest("GET_MAIL_LIST"));
            // Three mails are held after the fetch: 11 plus 10 and 9 from the list reply.
            // totalMailCount takes the server's count of 3.
            Assert.Equal(3, MailManager.instance.GetMailBox(MailKind.Mail).mailContainer.Count);
            Assert.Equal(3, MailManager.instance.GetMailBox(MailKind.Mail).totalMailCount);
            // isShowExpiredMail follows each box's expiry: false for the future one, true for the
            // past one.
            Assert.False(MailManager.instance.GetMailBox(MailKind.Mail).isShowExpiredMail);
            Assert.True(MailManager.instance.GetMailBox(MailKind.Friendpoint).isShowExpiredMail);
            // Only one notice is raised, for the box that has mails.
            Assert.Equal(new[] { MenuNotifyType.MailNewNormalGet }, notices);
            Assert.Empty(EngineLoop.Exceptions);
        }
    }

    [Fact]
    public void ReadingAGoldMailCreditsTheLordAndRemovesTheMail()
    {
        using (GameWorld world = Lobby())
        {
            // Two mails are seeded so the test can show that only the mail read is removed.
            AddMail(21, ServerResourceType.Gold, "400");
            AddMail(22, ServerResourceType.Gold, "50");
            List<MailEventType> events = RecordMailEvents();
            world.server.SetReply("READ_MAIL", "{\"ERROR\":0,\"recv_mail\":{\"mail_idx\":21,\"m_kind\":1,\"item_type\":2},\"lord_info\":{\"gold\":400}}");

            NetworkManager.instance.SendReadMail(21);
            world.RunUntilAnswered();

            Assert.Contains("\"read_idx\":21", world.LastRequest("READ_MAIL"));
            // The gold comes from the reply's lord_info.
            Assert.Equal(400, LordUserManager.instance.lordUser.gold);
            Assert.Null(MailManager.instance.GetCurrentMailBox().GetMail(21));
            Assert.NotNull(MailManager.instance.GetCurrentMailBox().GetMail(22));
            // Two mails were counted and one was read, so 1 remains.
            Assert.Equal(1, MailManager.instance.GetCurrentMailBox().totalMailCount);
            Assert.Equal(new[] { MailEventType.GetMail }, events);
            Assert.Null(AlarmManager.instance.current);
            Assert.Empty(EngineLoop.Exceptions);
        }
    }

    [Fact]
    public void ACapsuleMailWithoutNewBookEntriesIsRemovedAndItsDirectionPlays()
    {
        using (GameWorld world = Lobby())
        {
            // A capsule mail whose reply carries one equipment, 8001, and empty rune and item
            // lists.
            AddMail(21, ServerResourceType.Gacha, "1");
            world.server.SetReply("READ_MAIL", "{\"ERROR\":0,\"recv_mail\":{\"mail_idx\":21,\"m_kind\":1,\"item_type\":" + (int)ServerResourceType.Gacha + "}," +
                "\"equipments\":[{\"equip_idx\":8001,\"equip_code\":\"510001\"}],\"runes\":[],\"items\":[]}");

            NetworkManager.instance.SendReadMail(21);
            world.RunUntilAnswered();

            // The equipment reaches the inventory, the mail is removed and the capsule direction
            // is left playing.
            Assert.NotNull(InventoryEquipmentManager.instance.GetItem(8001L));
            Assert.Null(MailManager.instance.GetCurrentMailBox().GetMail(21));
            Assert.True(GachaManager.instance.isPlaying);
            Assert.Empty(EngineLoop.Exceptions);
        }
    }

    [Fact]
    public void AnExpiredMailIsDroppedWithTheAlarmAndGivesNothing()
    {
        using (GameWorld world = Lobby())
        {
            AddMail(21, ServerResourceType.Gold, "400");
            List<MailEventType> events = RecordMailEvents();
            // The expired error still carries lord_info gold 400.
            world.server.SetReply("READ_MAIL", "{\"ERROR\":" + ErrorCodes.ERROR_MAIL_EXPIRED + ",\"lord_info\":{\"gold\":400}}");

            NetworkManager.instance.SendReadMail(21);
            world.RunUntilAnswered();

            AssertAlarm(ErrorCodes.ERROR_MAIL_EXPIRED);
            Assert.Null(MailManager.instance.GetCurrentMailBox().GetMail(21));
            // On the error path lord_info is not applied, yet the mail is dropped and the GetMail
            // event is still raised.
            Assert.NotEqual(400, LordUserManager.instance.lordUser.gold);
            Assert.Equal(new[] { MailEventType.GetMail }, events);
            Assert.Empty(EngineLoop.Exceptions);
        }
    }

    [Fact]
    public void ReadingAllMailsSkipsThoseInErrorAndGrantsTheRest()
    {
        using (GameWorld world = Lobby())
        {
            AddMail(31, ServerResourceType.Gold, "100");
            AddMail(32, ServerResourceType.Gold, "50");
            List<MailEventType> events = RecordMailEvents();
            // The error list names mail 32 as expired; mail 31 has no error.
            world.server.SetReply("READ_MAIL_ALL", "{\"ERROR\":0,\"error_list\":[{\"mail_idx\":32,\"error_code\":" + ErrorCodes.ERROR_MAIL_EXPIRED + "}],"
                + "\"lord_info\":{\"gold\":600}}");

            NetworkManager.instance.SendReadMailAll(new List<long> { 31, 32 });
            world.RunUntilAnswered();

            // The ids are sent in the order given.
            Assert.Contains("\"read_list\":[31,32]", world.LastRequest("READ_MAIL_ALL"));
            Assert.Null(MailManager.instance.GetCurrentMailBox().GetMail(31));
            Assert.NotNull(MailManager.instance.GetCurrentMailBox().GetMail(32));
            // 600 is the reply's lord_info gold, not the sum of the mails' 100 and 50.
            Assert.Equal(600, LordUserManager.instance.lordUser.gold);
            // The count shown is 1: two mails were read and one was in error. The expired mail 32
            // stays in the box.
            Assert.Equal(string.Format(StringTableManager.GetString(UIText.MailResultGetAllMail), 1), AlarmManager.instance.current.messageText);
            Assert.Equal(new[] { MailEventType.GetAllMail }, events);
            Assert.Empty(EngineLoop.Exceptions);
        }
    }

    [Fact]
    public void SendingFriendshipPointsMarksTheFriendAndClearsTheGuideStepAskingForIt()
    {
        using (GameWorld world = Lobby())
        {
            AddFriend(FriendType.Game, 2001, "Ann");
            // The guide step 103 is set to READY so the send can be seen completing it.
            GuideQuestManager.instance.SetQuestSub(1, 103, GuideQuestSubState.READY);
            long sentTo = 0;
            // Keeps the id that comes with the SendFriendshipPoint event.
            EventGenerator.instance.OnUpdateFriend += (type, id) => { if (type == FriendEventType.SendFriendshipPoint) sentTo = id; };
            world.server.SetReply("SEND_MAIL", "{\"ERROR\":0}");

            NetworkManager.instance.SendPointToFriend(new List<long> { 2001 });
            world.RunUntilAnswered();

            // Friendship points go out as a SEND_MAIL request with item_type 3 and the list of
            // recipients.
            Assert.Contains("\"item_type\":3,\"recv_friend_list\":[2001]", world.LastRequest("SEND_MAIL"));
            Assert.True(FriendManager.instance.GetFriend(FriendType.Game, 2001).isSendFriendshipPoint);
            Assert.Equal(2001, sentTo);
            // Within the same answered run the step moves to CLEAR_AND_NEED_REWARD, and a
            // CLEAR_LOBBY_QUEST with quest_state 1 is sent for it.
            Assert.Equal(GuideQuestSubState.CLEAR_AND_NEED_REWARD, GuideQuestManager.instance.CurrentQuestSub.state);
            Assert.Contains("\"quest_code\":1,\"quest_code_sub\":103,\"quest_state\":1", world.LastRequest("CLEAR_LOBBY_QUEST"));
            Assert.Empty(EngineLoop.Exceptions);
        }
    }

    [Fact]
    public void PointsAlreadySentTodayStillMarkTheFriendWithTheAlarm()
    {
        using (GameWorld world = Lobby())
        {
            AddFriend(FriendType.Game, 2001, "Ann");
            // The already-sent error still marks the friend as sent and shows its alarm.
            world.server.SetReply("SEND_MAIL", Error(ErrorCodes.ERROR_MAIL_ALREADY_SEND));

            NetworkManager.instance.SendPointToFriend(new List<long> { 2001 });
            world.RunUntilAnswered();

            Assert.True(FriendManager.instance.GetFriend(FriendType.Game, 2001).isSendFriendshipPoint);
            AssertAlarm(ErrorCodes.ERROR_MAIL_ALREADY_SEND);
            Assert.Empty(EngineLoop.Exceptions);
        }
    }

    [Fact]
    public void SendingPointsToAllMarksEveryFriendAndTellsHowMany()
    {
        using (GameWorld world = Lobby())
        {
            AddFriend(FriendType.Game, 2001, "Ann");
            AddFriend(FriendType.Game, 2002, "Ben");
            List<FriendEventType> events = RecordFriendEvents();
            world.server.SetReply("SEND_MAIL", "{\"ERROR\":0}");

            NetworkManager.instance.SendPointToAllFriend(new List<long> { 2001, 2002 });
            world.RunUntilAnswered();

            Assert.True(FriendManager.instance.GetFriendList(FriendType.Game).TrueForAll(friend => friend.isSendFriendshipPoint));
            // The count in the message is 2, the number of ids sent.
            Assert.Equal(string.Format(StringTableManager.GetString(ClientMessage.FriendSentFriendPointAll), 2), AlarmManager.instance.current.messageText);
            // Sending to all raises a single SendFriendshipPointAll event rather than one event
            // per friend.
            Assert.Equal(new[] { FriendEventType.SendFriendshipPointAll }, events);
            Assert.Empty(EngineLoop.Exceptions);
        }
    }

    #endregion

    #region Friends

    [Fact]
    public void TheFriendListIsRebuiltAndOnlyFriendsNotSeenBeforeAreMarkedNew()
    {
        using (GameWorld world = Lobby())
        {
            // Deletes the friend cache file through ES2 so the first fetch has no record of
            // friends seen before.
            ES2.Delete(FriendManager.instance.GetFriendCacheFileName());
            // Friend 9999 is seeded only to show that the list is rebuilt from the reply rather
            // than merged.
            AddFriend(FriendType.Game, 9999, "Gone");
            List<MenuNotifyType> notices = RecordNotices();
            List<FriendEventType> events = RecordFriendEvents();
            // The reply lists lord 2001 twice; the rebuilt list holds it once.
            world.server.SetReply("GET_FRIEND_LIST", "{\"ERROR\":0,\"friend_lists\":[" + Lord(2001, "Ann") + "," + Lord(2001, "Ann") + "]}");

            NetworkManager.instance.SendGetFriendList();
            world.RunUntilAnswered();

            // Without the cache file no friend is new; the reply made it.
            Assert.Equal(new long[] { 2001 }, FriendManager.instance.GetFriendList(FriendType.Game).ConvertAll(friend => friend.userId));
            Assert.Empty(FriendManager.instance.newFriends);
            // The fetch clears the Game list's needUpdateLists flag.
            Assert.False(FriendManager.instance.needUpdateLists[FriendType.Game]);
            Assert.Equal(new[] { FriendEventType.UpdateGameList }, events);

            // The first fetch recorded 2001 as seen, so only 2002 counts as new now. The single
            // FriendNewGet notice comes from this second fetch.
            world.server.SetReply("GET_FRIEND_LIST", "{\"ERROR\":0,\"friend_lists\":[" + Lord(2001, "Ann") + "," + Lord(2002, "Ben") + "]}");
            NetworkManager.instance.SendGetFriendList();
            world.RunUntilAnswered();

            Assert.Equal(new long[] { 2002 }, FriendManager.instance.newFriends);
            Assert.Equal(new[] { MenuNotifyType.FriendNewGet }, notices);
            Assert.Empty(EngineLoop.Exceptions);
        }
    }

    [Fact]
    public void OnlyTheLastThirtyFriendRequestsAreKept()
    {
        using (GameWorld world = Lobby())
        {
            List<string> requests = new List<string>();
            // Ids 3001 to 3031 inclusive make 31 requests, one more than the 30 kept.
            for (long id = 3001; id <= 3031; id++)
                requests.Add(Lord(id, "R" + id));
            world.server.SetReply("GET_FRIEND_REQ_LIST", "{\"ERROR\":0,\"friend_req_lists\":[" + string.Join(",", requests) + "]}");

            NetworkManager.instance.SendGetFriendReqList();
            world.RunUntilAnswered();

            Assert.Equal(30, FriendManager.instance.GetCount(FriendType.MakeFriend));
            // The first entry, 3001, is the one dropped, and the last, 3031, is kept.
            Assert.Null(FriendManager.instance.GetFriend(FriendType.MakeFriend, 3001));
            Assert.NotNull(FriendManager.instance.GetFriend(FriendType.MakeFriend, 3031));
            Assert.False(FriendManager.instance.needUpdateLists[FriendType.MakeFriend]);
            Assert.Empty(EngineLoop.Exceptions);
        }
    }

    [Fact]
    public void SearchingALordListsTheResultsInsteadOfTheLastOnes()
    {
        using (GameWorld world = Lobby())
        {
            // An earlier search result, 9999, is seeded to show that the results replace it.
            AddFriend(FriendType.Search, 9999, "Old");
            List<FriendEventType> events = RecordFriendEvents();
            world.server.SetReply("REQ_SEARCH_FRIEND", "{\"ERROR\":0,\"friend_lists\":[" + Lord(2003, "Carl") + "]}");

            NetworkManager.instance.SendSearchFriend("Carl");
            world.RunUntilAnswered();

            Assert.Contains("\"look_for_nick\":\"Carl\"", world.LastRequest("REQ_SEARCH_FRIEND"));
            Assert.Equal(new[] { "Carl" }, FriendManager.instance.GetFriendList(FriendType.Search).ConvertAll(friend => friend.nickName));
            Assert.Equal(new[] { FriendEventType.UpdateSearchList }, events);
            Assert.Empty(EngineLoop.Exceptions);
        }
    }

    [Fact]
    public void ANamedSearchWithoutResultsSaysTheLordWasNotFound()
    {
        using (GameWorld world = Lobby())
        {
            AddFriend(FriendType.Search, 9999, "Old");
            // The reply succeeds with an empty list.
            world.server.SetReply("REQ_SEARCH_FRIEND", "{\"ERROR\":0,\"friend_lists\":[]}");

            NetworkManager.instance.SendSearchFriend("Nobody");
            world.RunUntilAnswered();

            // The search list is emptied, and the client raises the not-found alarm itself, since
            // the reply's ERROR is 0.
            Assert.Equal(0, FriendManager.instance.GetCount(FriendType.Search));
            AssertAlarm(ErrorCodes.ERROR_FRIEND_NOT_FOUND);
            Assert.Empty(EngineLoop.Exceptions);
        }
    }

    [Fact]
    public void AskingALordToBeAFriendRecordsTheRequest()
    {
        using (GameWorld world = Lobby())
        {
            // The name asked for is set beforehand, and success clears it back to null.
            FriendManager.instance.askBeFriendName = "Carl";
            long askedTo = 0;
            EventGenerator.instance.OnUpdateFriend += (type, id) => { if (type == FriendEventType.RequestBeFriend) askedTo = id; };
            world.server.SetReply("REQ_ADD_FRIEND", "{\"ERROR\":0}");

            NetworkManager.instance.SendReqAddFriend(2003);
            world.RunUntilAnswered();

            Assert.Contains("\"req_lord_idx\":2003", world.LastRequest("REQ_ADD_FRIEND"));
            // The lord asked is added to askBeFriendshipUsers, and the RequestBeFriend event
            // carries id 2003.
            Assert.Contains(2003L, FriendManager.instance.askBeFriendshipUsers);
            Assert.Equal(2003, askedTo);
            Assert.Null(FriendManager.instance.askBeFriendName);
            Assert.Empty(EngineLoop.Exceptions);
        }
    }

    [Fact]
    public void AskingAFriendAlreadyHadAlarmsAndFetchesTheFriendListAgain()
    {
        using (GameWorld world = Lobby())
        {
            FriendManager.instance.askBeFriendName = "Carl";
            // The already-friends error is paired with a GET_FRIEND_LIST reply, because the
            // handler fetches the list again in the same run.
            world.server.SetReply("REQ_ADD_FRIEND", Error(ErrorCodes.ERROR_FRIEND_ALREADY_HAS));
            world.server.SetReply("GET_FRIEND_LIST", "{\"ERROR\":0,\"friend_lists\":[" + Lord(2003, "Carl") + "]}");

            NetworkManager.instance.SendReqAddFriend(2003);
            world.RunUntilAnswered();

            AssertAlarm(ErrorCodes.ERROR_FRIEND_ALREADY_HAS);
            // The lord is not recorded as asked; it becomes a Game friend through the refetched
            // list.
            Assert.Empty(FriendManager.instance.askBeFriendshipUsers);
            Assert.NotNull(world.LastRequest("GET_FRIEND_LIST"));
            Assert.NotNull(FriendManager.instance.GetFriend(FriendType.Game, 2003));
            Assert.Empty(EngineLoop.Exceptions);
        }
    }

    [Fact]
    public void AcceptingARequestMakesTheLordANewFriend()
    {
        using (GameWorld world = Lobby())
        {
            // Lord 2004 sits in both the request list and the mercenary recommendation list, and
            // accepting clears both.
            AddFriend(FriendType.MakeFriend, 2004, "Dora");
            AddFriend(FriendType.DungeonRecommendMercenary, 2004, "Dora");
            List<FriendEventType> events = RecordFriendEvents();
            world.server.SetReply("ACCEPT_FRIEND", "{\"ERROR\":0,\"friend_data\":" + Lord(2004, "Dora") + "}");

            // 2104 is the list_idx Lord gives for 2004 (2004 + 100).
            NetworkManager.instance.SendAcceptFriend(2104, 2004, true);
            world.RunUntilAnswered();

            Assert.Contains("\"list_idx\":2104,\"friend_idx\":2004,\"accept\":true", world.LastRequest("ACCEPT_FRIEND"));
            Assert.Equal("Dora", FriendManager.instance.GetFriend(FriendType.Game, 2004).nickName);
            // The accepted lord is added to newFriends and to the Game list under the reply's
            // nickname.
            Assert.Contains(2004L, FriendManager.instance.newFriends);
            Assert.Equal(0, FriendManager.instance.GetCount(FriendType.MakeFriend));
            Assert.Equal(0, FriendManager.instance.GetCount(FriendType.DungeonRecommendMercenary));
            Assert.Equal(new[] { FriendEventType.AcceptFriend }, events);
            Assert.Empty(EngineLoop.Exceptions);
        }
    }

    [Fact]
    public void ARequestThatCanNeverBeAcceptedIsDroppedWithTheAlarm()
    {
        using (GameWorld world = Lobby())
        {
            AddFriend(FriendType.MakeFriend, 2004, "Dora");
            // The over-count error drops the request and adds no Game friend.
            world.server.SetReply("ACCEPT_FRIEND", Error(ErrorCodes.ERROR_FRIEND_OVER_COUNT_FRIEND));

            NetworkManager.instance.SendAcceptFriend(2104, 2004, true);
            world.RunUntilAnswered();

            AssertAlarm(ErrorCodes.ERROR_FRIEND_OVER_COUNT_FRIEND);
            Assert.Equal(0, FriendManager.instance.GetCount(FriendType.MakeFriend));
            Assert.Equal(0, FriendManager.instance.GetCount(FriendType.Game));
            Assert.Empty(EngineLoop.Exceptions);
        }
    }

    [Fact]
    public void RemovingAFriendDropsItAndItsCacheEntry()
    {
        using (GameWorld world = Lobby())
        {
            AddFriend(FriendType.Game, 2005, "Eve");
            // A cache entry is saved under the friend's tag so its removal can be checked with
            // ES2.Exists.
            string tag = FriendManager.instance.GetFriendListCacheTag(2005);
            ES2.Save("Eve", tag);
            List<FriendEventType> events = RecordFriendEvents();
            world.server.SetReply("REQ_REMOVE_FRIEND", "{\"ERROR\":0}");

            NetworkManager.instance.SendRemoveFriend(2105, 2005);
            world.RunUntilAnswered();

            Assert.Contains("\"req_list_idx\":2105,\"req_lord_idx\":2005", world.LastRequest("REQ_REMOVE_FRIEND"));
            Assert.Null(FriendManager.instance.GetFriend(FriendType.Game, 2005));
            Assert.False(ES2.Exists(tag));
            Assert.Equal(new[] { FriendEventType.RemoveFriend }, events);
            Assert.Empty(EngineLoop.Exceptions);
        }
    }

    [Fact]
    public void AFriendAlreadyRemovedOnTheServerIsRemovedWithoutAnAlarm()
    {
        using (GameWorld world = Lobby())
        {
            AddFriend(FriendType.Game, 2005, "Eve");
            // The already-removed error is handled like success: the friend is removed and no
            // alarm is shown.
            world.server.SetReply("REQ_REMOVE_FRIEND", Error(ErrorCodes.ERROR_FRIEND_ALREADY_REMOVED));

            NetworkManager.instance.SendRemoveFriend(2105, 2005);
            world.RunUntilAnswered();

            Assert.Null(FriendManager.instance.GetFriend(FriendType.Game, 2005));
            Assert.Null(AlarmManager.instance.current);
            Assert.Empty(EngineLoop.Exceptions);
        }
    }

    [Fact]
    public void VisitingAGuildMemberShowsHisLordAndHeroesFromTheVisitStores()
    {
        using (GameWorld world = Lobby())
        {
            // The player's own nickname and own hero with crs_idx 1 are set so the restore after
            // the visit can be checked.
            LordUserManager.instance.lordUser.nickName = "Me";
            InventoryCreatureManager.instance.AddOwnedCreature(new InventoryCreatureData(new CreatureInfo { crs_idx = 1, crs_code = "100201" }, LordType.Mine));
            // The visit mode is reserved before sending. The reply moves it to visitMode with the
            // visited id and resets the reserve to None.
            GUIManager.instance.visitReserveMode = VisitMode.VisitGuildMember;
            List<FriendEventType> events = RecordFriendEvents();
            world.server.SetReply("VISIT_FRIEND", "{\"ERROR\":0,\"f_lord_info\":{\"nick_name\":\"Guildmate\",\"lord_level\":30},"
                + "\"creatures\":[{\"crs_idx\":77,\"crs_code\":\"100101\",\"grade\":2}],\"attack_teams\":[\"100101\"]}");

            NetworkManager.instance.SendVisitFriend(2006);
            world.RunUntilAnswered();

            Assert.Contains("\"req_lord_idx\":2006", world.LastRequest("VISIT_FRIEND"));
            // A guild member visit sends no GET_FRIEND_GUILD_INFO.
            Assert.Null(world.LastRequest("GET_FRIEND_GUILD_INFO"));
            Assert.Equal(VisitMode.VisitGuildMember, GUIManager.instance.visitMode);
            Assert.Equal(2006, GUIManager.instance.visitUserId);
            Assert.Equal(VisitMode.None, GUIManager.instance.visitReserveMode);
            Assert.Equal("Guildmate", LordUserManager.instance.lordUser.nickName);
            Assert.Equal(30, LordUserManager.instance.lordData.lordLevel);
            // The visited heroes get ids of their own (-2 and down) and fill the visited team.
            Assert.Equal(new long[] { -2 }, InventoryCreatureManager.instance.items.ConvertAll(hero => hero.instanceId));
            Assert.Equal(-2, AttackTeamManager.instance.GetMember(0, 0));
            Assert.Equal(new[] { FriendEventType.VisitFriend }, events);

            // Leaving visit mode with id -1 restores the player's nickname, the hero's id 1 and
            // the team's first slot.
            GUIManager.instance.SetVisitMode(VisitMode.None, -1);
            Assert.Equal("Me", LordUserManager.instance.lordUser.nickName);
            Assert.Equal(1, InventoryCreatureManager.instance.items[0].instanceId);
            Assert.NotEqual(-2, AttackTeamManager.instance.GetMember(0, 0));
            Assert.Empty(EngineLoop.Exceptions);
        }
    }

    [Fact]
    public void AFailedVisitForgetsTheVisitReserved()
    {
        using (GameWorld world = Lobby())
        {
            // A reserved visit mode is set so the failure path can be seen clearing it.
            GUIManager.instance.visitReserveMode = VisitMode.VisitGuildMember;
            world.server.SetReply("VISIT_FRIEND", Error(ErrorCodes.ERROR_FRIEND_NOT_FOUND));

            NetworkManager.instance.SendVisitFriend(2006);
            world.RunUntilAnswered();

            // After the error both the reserve and visitMode are None, and the not-found alarm is
            // shown.
            Assert.Equal(VisitMode.None, GUIManager.instance.visitReserveMode);
            Assert.Equal(VisitMode.None, GUIManager.instance.visitMode);
            AssertAlarm(ErrorCodes.ERROR_FRIEND_NOT_FOUND);
            Assert.Empty(EngineLoop.Exceptions);
        }
    }

    [Fact]
    public void UpdatingTheFriendMercenarySendsNoHeroAndKeepsTheHiredSoldier()
    {
        using (GameWorld world = Lobby())
        {
            // The hired mercenary id 11 is set before the update.
            ExpeditionManager.instance.mercenaryID = 11;
            world.server.SetReply("SET_HIRED_SOLDIER", "{\"ERROR\":0,\"hired_soldier_idx\":0}");

            NetworkManager.instance.SendUpdateFriendMercenary();
            world.RunUntilAnswered();

            // The update sends crs_idx 0, and the reply's hired_soldier_idx of 0 leaves
            // mercenaryID at 11.
            Assert.Contains("\"crs_idx\":0", world.LastRequest("SET_HIRED_SOLDIER"));
            Assert.Equal(11, ExpeditionManager.instance.mercenaryID);
            Assert.Null(AlarmManager.instance.current);
            Assert.Empty(EngineLoop.Exceptions);
        }
    }

    #endregion

    #region Achievements

    /// <summary>Achievements the player holds, as the replies that complete them leave them.</summary>
    static void Hold(params int[] codes)
    {
        // Seeds each code through SetAchievementToSubjected so later asserts can show which tabs a
        // reply replaced.
        foreach (int code in codes)
            AchievementManager.instance.SetAchievementToSubjected(code);
    }

    static Achievement Achievement(int code)
    {
        // The type is derived from the code. These tests use hex literals whose digits match the
        // six-character codes of the replies: 0x100001 is sent as "100001", and here 0x0xxxxx
        // codes count as daily and 0x1xxxxx codes as Dungeon.
        return AchievementManager.instance.GetAchievement(AchievementManager.GetAchievementType(code), code);
    }

    static List<AchievementNetworkEventType> RecordAchievementEvents()
    {
        List<AchievementNetworkEventType> events = new List<AchievementNetworkEventType>();
        // The error argument of the event is dropped.
        EventGenerator.instance.OnAchievementNetworkEvent += (type, error) => events.Add(type);
        return events;
    }

    [Fact]
    public void GettingAllAchievementsReplacesTheDailyAndPermanentTabs()
    {
        using (GameWorld world = Lobby())
        {
            // 0x000009 is held on the daily tab before the fetch.
            Hold(0x000009);
            List<AchievementNetworkEventType> events = RecordAchievementEvents();
            world.server.SetReply("GET_ACHIEVE_DAILY_LIST", "{\"ERROR\":0,\"achieve_point\":40,"
                + "\"daily_list\":[{\"acv_code\":\"000001\",\"acv_count\":2},{\"acv_code\":\"000002\",\"is_complete\":true,\"is_reward\":true}],"
                + "\"permanent_list\":[{\"acv_code\":\"100001\",\"acv_count\":5,\"is_complete\":true}]}");

            NetworkManager.instance.SendGetAllAchievements();
            world.RunUntilAnswered();

            // One daily is left, 000001. The held 000009 is gone, and 000002, complete and already
            // rewarded, is not kept.
            Assert.Equal(1, AchievementManager.instance.GetCount(AchievementType.daily));
            Assert.Equal(2, Achievement(0x000001).subjectedConditionCount);
            // A count of 2 without completion is not rewardable, while the complete, unrewarded
            // 100001 is.
            Assert.False(Achievement(0x000001).isRewardable);
            Assert.True(Achievement(0x100001).isRewardable);
            Assert.Equal(40, AchievementManager.instance.achievementPoint);
            Assert.Equal(new[] { AchievementNetworkEventType.GetAchievementsSucceed }, events);
            Assert.Empty(EngineLoop.Exceptions);
        }
    }

    [Fact]
    public void AllAchievementsWithoutThePermanentListKeepThePermanentTabsAndStillSucceed()
    {
        using (GameWorld world = Lobby())
        {
            Hold(0x100001);
            List<AchievementNetworkEventType> events = RecordAchievementEvents();
            // The reply has no permanent_list, so the held permanent 0x100001 stays rewardable and
            // the call still reports success.
            world.server.SetReply("GET_ACHIEVE_DAILY_LIST", "{\"ERROR\":0,\"daily_list\":[{\"acv_code\":\"000001\"}]}");

            NetworkManager.instance.SendGetAllAchievements();
            world.RunUntilAnswered();

            Assert.True(Achievement(0x100001).isRewardable);
            Assert.Equal(1, AchievementManager.instance.GetCount(AchievementType.daily));
            Assert.Equal(new[] { AchievementNetworkEventType.GetAchievementsSucceed }, events);
            Assert.Empty(EngineLoop.Exceptions);
        }
    }

    [Fact]
    public void TheDailyTabIsReplacedAlone()
    {
        using (GameWorld world = Lobby())
        {
            // Only the daily tab is replaced: 0x000009 goes, while the permanent 0x100001 stays.
            Hold(0x000009, 0x100001);
            world.server.SetReply("GET_ACHIEVE_DAILY_LIST", "{\"ERROR\":0,\"daily_list\":[{\"acv_code\":\"000001\",\"acv_count\":1}]}");

            NetworkManager.instance.SendGetAchievements(AchievementType.daily);
            world.RunUntilAnswered();

            Assert.NotNull(Achievement(0x000001));
            Assert.Null(Achievement(0x000009));
            Assert.NotNull(Achievement(0x100001));
            Assert.Empty(EngineLoop.Exceptions);
        }
    }

    [Fact]
    public void APermanentTabIsAskedForByItsNumberAndReplacedAlone()
    {
        using (GameWorld world = Lobby())
        {
            // 0x100009 and 0x200001 are held on two different permanent tabs.
            Hold(0x100009, 0x200001);
            List<AchievementNetworkEventType> events = RecordAchievementEvents();
            world.server.SetReply("GET_ACHIEVE_PERMANENT_LIST", "{\"ERROR\":0,\"achieve_point\":7,\"permanent_list\":[{\"acv_code\":\"100002\",\"acv_count\":3}]}");

            NetworkManager.instance.SendGetAchievements(AchievementType.Dungeon);
            world.RunUntilAnswered();

            // The Dungeon tab is requested as acv_tap 1. Only that tab is replaced, so 0x100009
            // goes and 0x200001 stays.
            Assert.Contains("\"acv_tap\":1", world.LastRequest("GET_ACHIEVE_PERMANENT_LIST"));
            Assert.Equal(3, Achievement(0x100002).subjectedConditionCount);
            Assert.Null(Achievement(0x100009));
            Assert.NotNull(Achievement(0x200001));
            Assert.Equal(7, AchievementManager.instance.achievementPoint);
            Assert.Equal(new[] { AchievementNetworkEventType.GetAchievementsSucceed }, events);
            Assert.Empty(EngineLoop.Exceptions);
        }
    }

    [Fact]
    public void AFailedAchievementListKeepsTheTabsAndReportsTheFailure()
    {
        using (GameWorld world = Lobby())
        {
            Hold(0x100001);
            List<AchievementNetworkEventType> events = RecordAchievementEvents();
            // An error reply with an empty permanent list leaves the held tab untouched and raises
            // GetAchievementsFailed.
            world.server.SetReply("GET_ACHIEVE_PERMANENT_LIST", "{\"ERROR\":" + ErrorCodes.ERROR_RESERVE_ERROR + ",\"permanent_list\":[]}");

            NetworkManager.instance.SendGetAchievements(AchievementType.Dungeon);
            world.RunUntilAnswered();

            Assert.NotNull(Achievement(0x100001));
            AssertAlarm(ErrorCodes.ERROR_RESERVE_ERROR);
            Assert.Equal(new[] { AchievementNetworkEventType.GetAchievementsFailed }, events);
            Assert.Empty(EngineLoop.Exceptions);
        }
    }

    [Fact]
    public void TakingAnAchievementRewardAppliesItAndDropsTheAchievement()
    {
        using (GameWorld world = Lobby())
        {
            // Two achievements on the same tab, so only the rewarded one should go.
            Hold(0x100001, 0x100002);
            List<AchievementNetworkEventType> events = RecordAchievementEvents();
            int rewarded = 0;
            EventGenerator.instance.OnAchievementRewardEvent += id => rewarded = id;
            List<MenuNotifyType> notices = RecordNotices();
            world.server.SetReply("REQ_REWARD_ACHIEVE", "{\"ERROR\":0,\"achieve_point\":50,\"lord_info\":{\"gold\":900},"
                + "\"game_reward\":[{\"reward_type\":14,\"code\":\"30001\",\"count\":1}]}");

            NetworkManager.instance.SendReqAchievementReward(0x100001);
            world.RunUntilAnswered();

            // 0x100001 is sent as the string "100001".
            Assert.Contains("\"acv_code\":\"100001\"", world.LastRequest("REQ_REWARD_ACHIEVE"));
            Assert.Equal(900, LordUserManager.instance.lordUser.gold);
            Assert.Null(Achievement(0x100001));
            Assert.NotNull(Achievement(0x100002));
            Assert.Equal(50, AchievementManager.instance.achievementPoint);
            Assert.Equal(0x100001, rewarded);
            // Contains is used because the reward reply may raise other notices besides
            // MailNewRewardGet.
            Assert.Contains(MenuNotifyType.MailNewRewardGet, notices);
            Assert.Equal(new[] { AchievementNetworkEventType.GetAchievementRewardSucceeded }, events);
            Assert.Empty(EngineLoop.Exceptions);
        }
    }

    [Fact]
    public void TakingEveryAchievementRewardDropsThemAndShowsTheRewardWindow()
    {
        using (GameWorld world = Lobby())
        {
            Hold(0x000001, 0x100001, 0x100002);
            // Three are held, one daily and two Dungeon, and two of them are claimed.
            world.server.SetReply("REQ_REWARD_ACHIEVE_ALL", "{\"ERROR\":0,\"lord_info\":{\"gold\":300},"
                + "\"view_list\":[{\"reward_gold\":100},{\"reward_gold\":200}]}");

            NetworkManager.instance.SendReqAchievementReward(new List<string> { "000001", "100001" });
            world.RunUntilAnswered();

            Assert.Contains("\"acv_code_list\":[\"000001\",\"100001\"]", world.LastRequest("REQ_REWARD_ACHIEVE_ALL"));
            // No daily is left, and one Dungeon achievement remains (100002, which was not
            // claimed).
            Assert.Equal(0, AchievementManager.instance.GetCount(AchievementType.daily));
            Assert.Equal(1, AchievementManager.instance.GetCount(AchievementType.Dungeon));
            // 300 is the reply's lord_info gold.
            Assert.Equal(300, LordUserManager.instance.lordUser.gold);
            Assert.True(GUIManager.instance.IsOpen(WindowType.AchievementAllReward));
            Assert.Empty(EngineLoop.Exceptions);
        }
    }

    [Fact]
    public void TheDailyUpdateEndsTheResetAndReplacesTheDailyTab()
    {
        using (GameWorld world = Lobby())
        {
            Hold(0x000009);
            // The reset flag is set before the update, and the answer clears it.
            AchievementManager.instance.isDailyAchieveReset = true;
            world.server.SetReply("UPDATE_ACHIEVE_DAILY_LIST", "{\"ERROR\":0,\"daily_list\":[{\"acv_code\":\"000001\"}]}");

            NetworkManager.instance.SendUpdateDailyAchievements();
            world.RunUntilAnswered();

            Assert.False(AchievementManager.instance.isDailyAchieveReset);
            Assert.NotNull(Achievement(0x000001));
            Assert.Null(Achievement(0x000009));
            Assert.Empty(EngineLoop.Exceptions);
        }
    }

    #endregion

    #region Event achievements (attendance missions)

    [Fact]
    public void TheAttendanceMissionsAreKeptWithoutTheNewMark()
    {
        using (GameWorld world = Lobby())
        {
            List<MenuNotifyType> notices = RecordNotices();
            // The list entries are empty objects, which is enough to count them: 1 event
            // achievement and 2 process achievements.
            world.server.SetReply("REQ_ACHIEVE_EVENT_LIST", "{\"ERROR\":0,\"activate_event_achieve\":[{}],\"activate_process_achieve\":[{},{}],"
                + "\"reward_infos\":[{\"event_id\":7}]}");

            NetworkManager.instance.SendGetAttendanceMissionList();
            world.RunUntilAnswered();

            Assert.Single(AchievementEventManager.instance.eventAchievementList);
            Assert.Equal(2, AchievementEventManager.instance.processAchievementList.Count);
            // A reward info without reward_choice is kept with -1.
            Assert.Equal(-1, AchievementEventManager.instance.rewardInfoList[0].reward_choice);
            // Listing the missions raises no notice.
            Assert.Empty(notices);
            Assert.Empty(EngineLoop.Exceptions);
        }
    }

    [Fact]
    public void TheLastAttendanceMissionRewardRaisesTheMailAndAchievementMarks()
    {
        using (GameWorld world = Lobby())
        {
            List<MenuNotifyType> notices = RecordNotices();
            // is_complet_reward true marks the last reward.
            world.server.SetReply("REQ_ACHIEVE_EVENT_REWARD", "{\"ERROR\":0,\"activate_event_achieve\":[],\"reward_info\":[{\"event_id\":7}],\"is_complet_reward\":true}");

            NetworkManager.instance.SendGetAttendanceMissionReward(7, 12);
            world.RunUntilAnswered();

            // The mission code 12 is sent as the string "12".
            Assert.Contains("\"event_id\":7,\"eacv_code\":\"12\"", world.LastRequest("REQ_ACHIEVE_EVENT_REWARD"));
            Assert.Empty(AchievementEventManager.instance.eventAchievementList);
            Assert.Single(AchievementEventManager.instance.rewardInfoList);
            // The mail mark and then the achievement mark are raised, in that order.
            Assert.Equal(new[] { MenuNotifyType.MailNewRewardGet, MenuNotifyType.ShowNewAchieve }, notices);
            Assert.Empty(EngineLoop.Exceptions);
        }
    }

    [Fact]
    public void AFailedAttendanceRewardKeepsTheMissionsAndRaisesNoMark()
    {
        using (GameWorld world = Lobby())
        {
            // One mission is seeded so the failure can be shown keeping it.
            AchievementEventManager.instance.UpdateAchievementEventList(new List<AchievementEventInfo> { new AchievementEventInfo() }, true, false);
            List<MenuNotifyType> notices = RecordNotices();
            world.server.SetReply("REQ_ACHIEVE_EVENT_REWARD", "{\"ERROR\":" + ErrorCodes.ERROR_RESERVE_ERROR + ",\"activate_event_achieve\":[]}");

            NetworkManager.instance.SendGetAttendanceMissionReward(7, 12);
            world.RunUntilAnswered();

            Assert.Single(AchievementEventManager.instance.eventAchievementList);
            AssertAlarm(ErrorCodes.ERROR_RESERVE_ERROR);
            Assert.Empty(notices);
            Assert.Empty(EngineLoop.Exceptions);
        }
    }

    [Fact]
    public void TheFinalAttendanceRewardKeepsTheChoiceMadeAndRaisesTheMailMark()
    {
        using (GameWorld world = Lobby())
        {
            List<MenuNotifyType> notices = RecordNotices();
            world.server.SetReply("REQ_ACHIEVE_EVENT_REWARD_FINAL", "{\"ERROR\":0,\"activate_event_achieve\":[],\"reward_infos\":[{\"event_id\":7,\"reward_choice\":2}]}");

            NetworkManager.instance.SendGetAttendanceMissionRewardFinal(7, 2);
            world.RunUntilAnswered();

            Assert.Contains("\"event_id\":7,\"reward_choice\":2", world.LastRequest("REQ_ACHIEVE_EVENT_REWARD_FINAL"));
            Assert.Equal(2, AchievementEventManager.instance.rewardInfoList[0].reward_choice);
            // The final reward raises only the mail mark.
            Assert.Equal(new[] { MenuNotifyType.MailNewRewardGet }, notices);
            Assert.Empty(EngineLoop.Exceptions);
        }
    }

    [Fact]
    public void ChoosingAnAttendanceRewardKeepsTheChoice()
    {
        using (GameWorld world = Lobby())
        {
            // The reply's one mission entry is kept beside the stored choice.
            world.server.SetReply("REQ_ACHIEVE_EVENT_SET_CHOICE", "{\"ERROR\":0,\"activate_event_achieve\":[{}],\"reward_infos\":[{\"event_id\":7,\"reward_choice\":3}]}");

            NetworkManager.instance.SendAttendanceMissionSetChoice(7, 3);
            world.RunUntilAnswered();

            Assert.Contains("\"event_id\":7,\"reward_choice\":3", world.LastRequest("REQ_ACHIEVE_EVENT_SET_CHOICE"));
            Assert.Equal(3, AchievementEventManager.instance.rewardInfoList[0].reward_choice);
            Assert.Single(AchievementEventManager.instance.eventAchievementList);
            Assert.Empty(EngineLoop.Exceptions);
        }
    }

    [Fact]
    public void AskingForTheAttendanceChoiceKeepsWhatTheServerHas()
    {
        using (GameWorld world = Lobby())
        {
            world.server.SetReply("REQ_ACHIEVE_EVENT_GET_CHOICE", "{\"ERROR\":0,\"reward_infos\":[{\"event_id\":7,\"reward_choice\":1}]}");

            NetworkManager.instance.SendAttendanceMissionGetChoice(7);
            world.RunUntilAnswered();

            Assert.Contains("\"event_id\":7", world.LastRequest("REQ_ACHIEVE_EVENT_GET_CHOICE"));
            Assert.Equal(1, AchievementEventManager.instance.rewardInfoList[0].reward_choice);
            Assert.Empty(EngineLoop.Exceptions);
        }
    }

    #endregion

    #region Guide quest

    [Fact]
    public void TheGuideQuestOfTheServerPutsThePlayerOnItsStep()
    {
        using (GameWorld world = Lobby())
        {
            List<MenuNotifyType> notices = RecordNotices();
            // quest_state 1 from the server puts step 102 into CLEAR_AND_NEED_REWARD, the same
            // state the friendship test reaches.
            world.server.SetReply("GET_CLEAR_LOBBY_QUEST", "{\"ERROR\":0,\"quest_code\":1,\"quest_code_sub\":102,\"quest_state\":1}");

            NetworkManager.instance.SendGetClearGuideQuest();
            world.RunUntilAnswered();

            Assert.Equal(102, GuideQuestManager.instance.CurrentQuestSub.questSubId);
            Assert.Equal(GuideQuestSubState.CLEAR_AND_NEED_REWARD, GuideQuestManager.instance.CurrentQuestSub.state);
            Assert.Equal(new[] { MenuNotifyType.ShowNewGuideQuest }, notices);
            Assert.Empty(EngineLoop.Exceptions);
        }
    }

    [Fact]
    public void AGuideStepClearedWaitsForItsReward()
    {
        using (GameWorld world = Lobby())
        {
            // Step 101 is set to READY. Clearing it sends quest_state 1, and the step then waits
            // for its reward.
            GuideQuestManager.instance.SetQuestSub(1, 101, GuideQuestSubState.READY);
            world.server.SetReply("CLEAR_LOBBY_QUEST", "{\"ERROR\":0}");

            NetworkManager.instance.SendGuideQuestSubClear(1, 101, GuideQuestManager.QuestStateClear);
            world.RunUntilAnswered();

            Assert.Contains("\"quest_code\":1,\"quest_code_sub\":101,\"quest_state\":1", world.LastRequest("CLEAR_LOBBY_QUEST"));
            Assert.Equal(101, GuideQuestManager.instance.CurrentQuestSub.questSubId);
            Assert.Equal(GuideQuestSubState.CLEAR_AND_NEED_REWARD, GuideQuestManager.instance.CurrentQuestSub.state);
            Assert.Empty(EngineLoop.Exceptions);
        }
    }

    [Fact]
    public void AGuideStepRewardIsAppliedAndThePlayerGoesOnToTheNextStep()
    {
        using (GameWorld world = Lobby())
        {
            // Step 101 is waiting for its reward; the reply names step 102 with state 0 as the
            // next one.
            GuideQuestManager.instance.SetQuestSub(1, 101, GuideQuestSubState.CLEAR_AND_NEED_REWARD);
            int rewardShown = 0, clearChecked = 0;
            EventGenerator.instance.OnGuideQuestSubRewardEvent += id => rewardShown = id;
            EventGenerator.instance.OnGuideQuestSubClearEvent += id => clearChecked = id;
            world.server.SetReply("CLEAR_LOBBY_QUEST", "{\"ERROR\":0,\"lord_info\":{\"gold\":700},\"next_quest_code\":1,\"next_quest_code_sub\":102,\"next_quest_state\":0}");

            NetworkManager.instance.SendGuideQuestSubClear(1, 101, GuideQuestManager.QuestStateReward);
            world.RunUntilAnswered();

            Assert.Equal(700, LordUserManager.instance.lordUser.gold);
            // The reward event carries the finished step, 101, and the clear event the new step,
            // 102, which becomes READY.
            Assert.Equal(101, rewardShown);
            Assert.Equal(102, GuideQuestManager.instance.CurrentQuestSub.questSubId);
            Assert.Equal(GuideQuestSubState.READY, GuideQuestManager.instance.CurrentQuestSub.state);
            Assert.Equal(102, clearChecked);
            Assert.Empty(EngineLoop.Exceptions);
        }
    }

    [Fact]
    public void AFailedGuideRewardKeepsTheStep()
    {
        using (GameWorld world = Lobby())
        {
            GuideQuestManager.instance.SetQuestSub(1, 101, GuideQuestSubState.CLEAR_AND_NEED_REWARD);
            // The error reply also names a next step, which is not applied: the player stays on
            // 101, still waiting for the reward.
            world.server.SetReply("CLEAR_LOBBY_QUEST", "{\"ERROR\":" + ErrorCodes.ERROR_RESERVE_ERROR + ",\"next_quest_code_sub\":102}");

            NetworkManager.instance.SendGuideQuestSubClear(1, 101, GuideQuestManager.QuestStateReward);
            world.RunUntilAnswered();

            Assert.Equal(101, GuideQuestManager.instance.CurrentQuestSub.questSubId);
            Assert.Equal(GuideQuestSubState.CLEAR_AND_NEED_REWARD, GuideQuestManager.instance.CurrentQuestSub.state);
            AssertAlarm(ErrorCodes.ERROR_RESERVE_ERROR);
            Assert.Empty(EngineLoop.Exceptions);
        }
    }

    #endregion

    #region Tutorial

    [Fact]
    public void TheClearedTutorialsOfTheServerAreRecorded()
    {
        using (GameWorld world = Lobby())
        {
            // The codes arrive as strings, and exactly the two steps they name are recorded as
            // cleared.
            world.server.SetReply("GET_CLEAR_TUTORIAL", "{\"ERROR\":0,\"clear_tutorials\":[\"1\",\"9\"]}");

            NetworkManager.instance.SendTutorialGetClear();
            world.RunUntilAnswered();

            Assert.True(TutorialManager.instance.IsGetTutorialClear(TutorialNumbering.SetPartyAlfredo));
            Assert.True(TutorialManager.instance.IsGetTutorialClear(TutorialNumbering.EquipDivert));
            Assert.False(TutorialManager.instance.IsGetTutorialClear(TutorialNumbering.SetPartySraca));
            Assert.Empty(EngineLoop.Exceptions);
        }
    }

    [Fact]
    public void ATutorialStepClearedMovesTheBeginnerTutorialOn()
    {
        using (GameWorld world = Lobby())
        {
            world.server.SetReply("CLEAR_TUTORIAL", "{\"ERROR\":0}");

            // Setting the team member sends CLEAR_TUTORIAL itself and marks the manager as waiting
            // before the answer.
            TutorialManager.instance.SetAttackTeamMember(TutorialNumbering.SetPartyAlfredo);
            Assert.True(TutorialManager.instance.IsWaitServerRequest);
            world.RunUntilAnswered();

            Assert.Contains("\"tutorial_code\":\"1\"", world.LastRequest("CLEAR_TUTORIAL"));
            Assert.True(TutorialManager.instance.IsGetTutorialClear(TutorialNumbering.SetPartyAlfredo));
            // After the answer the beginner tutorial moves on to SetPartySraca and stops waiting.
            Assert.Equal(TutorialNumbering.SetPartySraca, TutorialManager.instance.curTutorialState);
            Assert.False(TutorialManager.instance.IsWaitServerRequest);
            Assert.Empty(EngineLoop.Exceptions);
        }
    }

    [Fact]
    public void AFailedTutorialStepIsSentAgainWhenThePlayerChoosesTo()
    {
        using (GameWorld world = Lobby())
        {
            world.server.SetReply("CLEAR_TUTORIAL", Error(ErrorCodes.ERROR_RESERVE_ERROR));
            TutorialManager.instance.SetAttackTeamMember(TutorialNumbering.SetPartyAlfredo);
            world.RunUntilAnswered();

            // On failure the push button stays disabled, the step is not recorded and an OK-only
            // alarm is shown.
            Assert.False(TutorialManager.instance.isEnablePushButton);
            Assert.False(TutorialManager.instance.IsGetTutorialClear(TutorialNumbering.SetPartyAlfredo));
            Assert.Equal(MessageBoxShowType.OK, AlarmManager.instance.current.messageBoxButtonType);

            // The success reply is set before Confirm, because confirming the alarm sends the
            // request again.
            world.server.SetReply("CLEAR_TUTORIAL", "{\"ERROR\":0}");
            AlarmManager.instance.Confirm();
            world.RunUntilAnswered();

            // Counts every recorded CLEAR_TUTORIAL command: 2, the failed one plus the resend.
            Assert.Equal(2, new List<string>(world.server.Requests).FindAll(request => request.Contains("\"CMD\":\"CLEAR_TUTORIAL\"")).Count);
            Assert.True(TutorialManager.instance.IsGetTutorialClear(TutorialNumbering.SetPartyAlfredo));
            Assert.True(TutorialManager.instance.isEnablePushButton);
            Assert.Empty(EngineLoop.Exceptions);
        }
    }

    #endregion
}
