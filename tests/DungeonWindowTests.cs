/*
 * Drives the dungeon windows of a simulated game world through the same taps a player would make,
 * starting from the main or world lobby, and checks the windows, labels, server requests and
 * manager state that follow. Each test builds its own GameWorld, which the using declaration
 * disposes at the end of the test. Some tests set canned server replies with SetReply before the
 * tap that sends the matching request. Tap finds an object by its hierarchy path, taps it, then
 * runs the world until its requests are answered, so every assertion reads state after the
 * replies. Every test ends by requiring that EngineLoop recorded no exceptions during the run.
 */
using System;
using UnityEngine;
using Xunit;

/// <summary>
/// The dungeon windows as the player reaches them from the lobby, against the reply files' data
/// (the example run's): the world lobby's entries, the world choice and a region's dungeon list,
/// a dungeon's details and its start, the event tower, the nightmare dungeons, the ticket
/// dungeons and the expedition.
/// </summary>
public class DungeonWindowTests
{
    /// <summary>
    /// Window root paths that the tests join to child names to find objects with GameObject.Find; a
    /// wrong prefix surfaces as a failed Tap or Label assertion naming the full path.
    /// </summary>
    const string Lobby = "GUI/WorldLobbyGUI/";
    const string List = "GUI/DungeonListMenuGUI/uiNormalDungeonList/";
    const string Detail = "GUI/DungeonDetailInfoGUI/";
    const string Tower = "GUI/DungeonEventTowerListGUI/";
    const string Nightmare = "GUI/NightmareDungeonListMenuGUI/";
    const string TicketLobby = "GUI/TicketDungeonListMenuGUI/";
    const string Expedition = "GUI/ExpeditionGUI/";
    /// <summary>
    /// Built from Detail, so the mission labels are looked up inside the ticket dungeon's detail
    /// panel, under the details window.
    /// </summary>
    const string Mission = Detail + "TicketDungeonDetailInfoGUI/uiMissionInfo/";

    /// <summary>The lord of the reply files in the world lobby (the lobby's dungeon button).</summary>
    static GameWorld InWorldLobby()
    {
        // Goes through the main lobby's dungeon button with the shared Tap, so the world lobby's
        // own requests are already answered when a test starts.
        GameWorld world = new GameWorld(true);
        world.EnterLobby();
        Tap(world, "GUI/MainLobbyGUI/uiDungeonButton");
        return world;
    }

    /// <summary>
    /// Fails with the path when EngineLoop.Tap reports that nothing was tapped. RunUntilAnswered
    /// then applies the replies to any request the tap sent, so later assertions see the result of
    /// the whole exchange.
    /// </summary>
    static void Tap(GameWorld world, string path)
    {
        Assert.True(EngineLoop.Tap(GameObject.Find(path)), "nothing to tap at " + path);
        world.RunUntilAnswered();
    }

    /// <summary>
    /// Asserts that the object exists before reading its UILabel, so a wrong path fails with the
    /// path instead of a null reference. An object found without a UILabel would still throw.
    /// </summary>
    static string Label(string path)
    {
        GameObject go = GameObject.Find(path);
        Assert.True(go != null, "no label at " + path);
        return go.GetComponent<UILabel>().text;
    }

    /// <summary>
    /// Reads the open state from the GUIManager singleton, which the test world's windows share.
    /// </summary>
    static bool IsOpen(WindowType windowType)
    {
        return GUIManager.instance.IsOpen(windowType);
    }

    /// <summary>
    /// Returns false both for a path that finds nothing and for an object that is inactive itself
    /// or under an inactive parent, so it never throws.
    /// </summary>
    static bool IsShown(string path)
    {
        GameObject go = GameObject.Find(path);
        return go != null && go.activeInHierarchy;
    }

    /// <summary>
    /// The message of the most recently added alarm, or null when there are none. Tests use it to
    /// read the text that a locked or refused action raised.
    /// </summary>
    static string Alarm
    {
        get { return AlarmManager.instance.alarms.Count > 0 ? AlarmManager.instance.alarms[AlarmManager.instance.alarms.Count - 1].messageText : null; }
    }

    [Fact]
    public void TheWorldLobbysEntriesOpenTheirDungeons()
    {
        using GameWorld world = InWorldLobby();
        Assert.Equal("Infinity Dungeon", Label(Lobby + "uiInfinityButton/uiOnLabel"));
        Assert.Equal("Tower of God", Label(Lobby + "uiEventTowerButton/uiOnLabel"));
        Assert.NotEqual(string.Empty, Label(Lobby + "uiTOGEventTimeLabel"));

        // Each row names a lobby button, the window it must open, the region id expected
        // afterwards (-1 skips that check) and the request it must have sent (null skips that
        // check).
        var entries = new (string button, WindowType window, int region, string cmd)[]
        {
            ("uiInfinityButton", WindowType.DungeonList, 1536, "GET_INFINITY_LIST"),
            ("uiDefenseButton", WindowType.DungeonList, (int)DungeonID.PvP, null),
            ("uiEventTowerButton", WindowType.TOGEventDungeonListMenuGUI, 1176, null),
            ("uiNightmareDgButton", WindowType.NightmareLobby, -1, null),
            ("uiWorldBossDgButton", WindowType.WorldBossLobby, -1, "WORLDBOSS_GET_MY_INFO"),
        };
        foreach (var entry in entries)
        {
            // Returns to the world lobby before each tap, so every button is tried from the same
            // window and not from the one the previous entry opened.
            GUIManager.instance.dungeonGUIManager.ReturnWorldLobby();
            Tap(world, Lobby + entry.button);

            Assert.True(IsOpen(entry.window), entry.button);
            // Opening a dungeon window must also close the world lobby.
            Assert.False(IsOpen(WindowType.WorldLobby), entry.button);
            if (entry.region != -1)
                Assert.Equal(entry.region, DungeonManager.instance.curRegionId);
            if (entry.cmd != null)
                Assert.NotNull(world.LastRequest(entry.cmd));
        }
        // The first defense region group from GetRegionAsRegionGroup, with the bool argument true,
        // must carry this name.
        Assert.Equal("Last Stand", DungeonManager.instance.GetRegionAsRegionGroup(RegionType.Defense, true)[0].regionName);
        Assert.Empty(EngineLoop.Exceptions);
    }

    [Fact]
    public void TheWorldMapGoesThroughTheChoiceOfWorldUntilAWorldDungeonWasPlayedHere()
    {
        using GameWorld world = InWorldLobby();
        // With no world dungeon played yet, the world map button opens the choice of worlds
        // instead of a region list.
        Tap(world, Lobby + "uiWorldMapButton");
        Assert.True(IsOpen(WindowType.WorldChoiceLobby));
        Assert.Equal("World 1", Label("GUI/WorldChoiceLobbyGUI/uiWorldMapButton/uiOnLabel"));
        Assert.Equal("World 2", Label("GUI/WorldChoiceLobbyGUI/uiWorldMap2Button/uiOffLabel"));

        // The bridge button is expected to leave the choice window open. Only the world 1 button
        // then opens the list at region 264.
        Tap(world, "GUI/WorldChoiceLobbyGUI/uiBridgeButton");
        Assert.True(IsOpen(WindowType.WorldChoiceLobby));
        Tap(world, "GUI/WorldChoiceLobbyGUI/uiWorldMapButton");
        Assert.True(IsOpen(WindowType.DungeonList));
        Assert.Equal(264, DungeonManager.instance.curRegionId);

        GUIManager.instance.dungeonGUIManager.ReturnWorldLobby();
        // After a world dungeon is recorded as the last one played, the same button skips the
        // choice and opens that dungeon's region list directly.
        GameConfig.instance.lastPlayedDungeonID = (int)DungeonID.WorldMap_S001_1E;
        Tap(world, Lobby + "uiWorldMapButton");
        Assert.False(IsOpen(WindowType.WorldChoiceLobby));
        Assert.Equal("Verdant Plains", Label(List + "uiRegionName"));
        Assert.Empty(EngineLoop.Exceptions);
    }

    [Fact]
    public void ALockedEntryOnlyTellsWhatOpensIt()
    {
        using GameWorld world = new GameWorld(true);
        // Set before EnterLobby so the lobby's clear-stage request gets this reply, with only one
        // clear. Because of that, the entries checked below stay locked.
        world.server.SetReply("GET_CLEAR_STAGE", "{\"ERROR\":0,\"clear_stage_info\":[{\"dg_code\":\"101001\",\"score_type\":1,\"score\":3,\"clear_cnt\":1}]}");
        world.EnterLobby();
        Tap(world, "GUI/MainLobbyGUI/uiDungeonButton");
        // The off label being shown is how a locked entry looks in the world lobby.
        Assert.True(IsShown(Lobby + "uiInfinityButton/uiOffLabel"));

        Tap(world, Lobby + "uiInfinityButton");
        // A locked entry raises the lock text for its MenuLockType and sends no list request.
        Assert.Equal(StringTableManager.GetString(MenuLockType.InfinityDungeon), Alarm);
        Assert.Null(world.LastRequest("GET_INFINITY_LIST"));
        Tap(world, Lobby + "uiDefenseButton");
        Assert.Equal(StringTableManager.GetString(MenuLockType.Defense), Alarm);
        // The locked world boss entry sends no info request and leaves the world lobby open.
        Tap(world, Lobby + "uiWorldBossDgButton");
        Assert.Null(world.LastRequest("WORLDBOSS_GET_MY_INFO"));
        Assert.True(IsOpen(WindowType.WorldLobby));

        Assert.True(IsShown(Lobby + "uiLostIslandButton/uiOffLabel"));
        Tap(world, Lobby + "uiLostIslandButton");
        Assert.Equal(StringTableManager.GetString(MenuLockType.LostIsland), Alarm);
        Assert.Empty(EngineLoop.Exceptions);
    }

    [Fact]
    public void AnInfinityListTheServerRefusesKeepsThePlayerInTheWorldLobby()
    {
        using GameWorld world = InWorldLobby();
        // The reply carries an error code only. The tap must still send the request, but nothing
        // may open from it.
        world.server.SetReply("GET_INFINITY_LIST", "{\"ERROR\":" + Shared.ErrorCodes.ERROR_NOT_FOUND_ACCOUNT + "}");

        Tap(world, Lobby + "uiInfinityButton");

        Assert.NotNull(world.LastRequest("GET_INFINITY_LIST"));
        // The refusal raises an alarm tied to the command, leaves canEnter false and keeps the
        // world lobby as the open window.
        Assert.Equal("GET_INFINITY_LIST", AlarmManager.instance.current.cmd);
        Assert.False(DungeonInfinityManager.instance.canEnter);
        Assert.True(IsOpen(WindowType.WorldLobby));
        Assert.False(IsOpen(WindowType.DungeonList));
        Assert.Empty(EngineLoop.Exceptions);
    }

    [Fact]
    public void ALostIslandDungeonOpenedAndNotSeenIsToldOnceAndMarksTheButtonNew()
    {
        using GameWorld world = InWorldLobby();
        // Marks one dungeon as newly opened and not yet seen before the button is tapped.
        DungeonManager.instance.newOpenDungeons.Add(5308417);

        Tap(world, Lobby + "uiLostIslandButton");
        // The first tap shows the message for string 9255 and the button's new mark instead of
        // opening the daily dungeon window.
        Assert.Equal(StringTableManager.GetStringAtValue(9255), Alarm);
        Assert.True(IsShown(Lobby + "uiLostIslandButton/uiNewObject"));
        Assert.False(IsOpen(WindowType.DungeonDaily));

        // After the alarm is confirmed, a second tap raises no alarm, so the notice is given only
        // once.
        AlarmManager.instance.Confirm();
        Tap(world, Lobby + "uiLostIslandButton");
        Assert.Null(AlarmManager.instance.current);
        Assert.Empty(EngineLoop.Exceptions);
    }

    [Fact]
    public void ARegionsListShowsItsGradesAndClearsAndMovesToTheRegionsBesideIt()
    {
        using GameWorld world = InWorldLobby();
        // Opens region 264's list directly, without taps. Rows are named by their position and the
        // dungeon's name.
        GUIManager.instance.dungeonGUIManager.OnEnterDungeonList(264);
        Assert.Equal("Ruined Citadel", Label(List + "uiRegionName"));
        // Region 264 shows 50% cleared. The uncleared first row hides its grade, the second row
        // carries the current mark, and a story row shows "Story" in place of a number.
        Assert.Equal("50%", Label(List + "uiPercentLabel"));
        Assert.Equal("8-1", Label(List + "uiDungeonParent/1 : Broken Gate/uiNumber"));
        Assert.False(IsShown(List + "uiDungeonParent/1 : Broken Gate/uiGrade"));
        Assert.True(IsShown(List + "uiDungeonParent/2 : Hall of the High Human/uiCurrentMark"));
        Assert.Equal("Story", Label(List + "uiDungeonParent/3 : Whispers in the Ruins/uiNumber"));

        // The left arrow moves to the previous region, where every row is cleared (100%) and the
        // first row shows the SS grade sprite.
        Tap(world, "GUI/DungeonListMenuGUI/uiLeftArrowButton");
        Assert.Equal("Verdant Plains", Label(List + "uiRegionName"));
        Assert.Equal("100%", Label(List + "uiPercentLabel"));
        Assert.Equal("Grade_SS", GameObject.Find(List + "uiDungeonParent/1 : Grassland Path/uiGrade").GetComponent<UISprite>().spriteName);
        // The row named after the third entry of the previous region must not be shown in this
        // region's list.
        Assert.False(IsShown(List + "uiDungeonParent/3 : Whispers in the Ruins"));

        // A second left tap lands on 257, and one right tap from there returns to 264. A further
        // right tap keeps 264, so the list does not move past that end.
        Tap(world, "GUI/DungeonListMenuGUI/uiLeftArrowButton");
        Assert.Equal(257, DungeonManager.instance.curRegionId);
        Tap(world, "GUI/DungeonListMenuGUI/uiRightArrowButton");
        Assert.Equal(264, DungeonManager.instance.curRegionId);
        Tap(world, "GUI/DungeonListMenuGUI/uiRightArrowButton");
        Assert.Equal(264, DungeonManager.instance.curRegionId);
        Assert.Empty(EngineLoop.Exceptions);
    }

    [Fact]
    public void ADungeonsDetailsStartItInTwoSteps()
    {
        using GameWorld world = InWorldLobby();
        // The first-step reply gives dungeon key 77 and one recommended friend with a hired hero.
        // It is set before the tap that sends START_GAME.
        world.server.SetReply("START_GAME", "{\"ERROR\":0,\"dungeon_key\":77,\"recommend_list\":[{\"friend_idx\":501," +
            "\"friend_nick\":\"Ally\",\"lord_level\":9,\"hired_soldier\":{\"crs_idx\":9001,\"crs_code\":\"100301\",\"crs_level\":20}}]}");
        GUIManager.instance.dungeonGUIManager.OnEnterDungeonList(257);
        // Tapping a row's enter button opens the normal details panel, which shows the dungeon's
        // name, number and clear count, and sets the menu title to "Dungeon".
        Tap(world, List + "uiDungeonParent/2 : Warden's Grove/uiDungeonEnter");
        Assert.True(IsOpen(WindowType.DungeonInfoNormal));
        Assert.Equal("Warden's Grove", Label(Detail + "DungeonDetailNormalInfoGUI/uiDungeonName"));
        Assert.Equal("1-2", Label(Detail + "DungeonDetailNormalInfoGUI/uiDungeonNumber"));
        Assert.Equal("5", Label(Detail + "DungeonDetailNormalInfoGUI/uiClearCount"));
        Assert.Equal("Dungeon", Label("GUI/LordInfoGUI/uiMenuTitle"));

        // The enter button is the first step: it sends START_GAME with the dungeon's code and
        // opens the small creature inventory for the party, closing the details.
        Tap(world, Detail + "DungeonDetailNormalInfoGUI/uiEnterButton");
        Assert.Contains("\"dg_code\":\"101002\"", world.LastRequest("START_GAME"));
        Assert.True(IsOpen(WindowType.InventoryCreatureSmall));
        Assert.False(IsOpen(WindowType.DungeonInfo));

        // The friends' heroes come first, then the recommended lord's.
        const string Row = "GUI/InventoryCreatureSmallGUI/uiScrollView/uiItemPrefab_3/";
        Assert.Equal("Ally (Lv 9)", Label(Row + "uiOwnerLabel"));
        Assert.Equal("Cael", Label(Row + "uiHeroNameLabel"));
        Tap(world, Row + "uiSelectButton");
        // The second step's reply is set just before the start tap. Its left_stamina becomes the
        // lord's stamina.
        world.server.SetReply("START_GAME_2ND", "{\"ERROR\":0,\"left_stamina\":76}");
        Tap(world, "GUI/InventoryCreatureSmallGUI/uiStartButton");
        // The second step carries the key from the first reply and the friend chosen in the row
        // tapped above.
        Assert.Contains("\"dg_key\":77", world.LastRequest("START_GAME_2ND"));
        Assert.Contains("\"friend_idx\":501", world.LastRequest("START_GAME_2ND"));
        Assert.False(IsOpen(WindowType.InventoryCreatureSmall));
        // Expected stamina is the reply's 76, written as 82 - 6.
        Assert.Equal(82 - 6, LordUserManager.instance.lordUser.stamina);
        // A completed start also records the dungeon as the last one played, which the world map
        // button reads.
        Assert.Equal(1052674, GameConfig.instance.lastPlayedDungeonID);
        Assert.Empty(EngineLoop.Exceptions);
    }

    [Fact]
    public void EachKindOfDungeonHasItsOwnDetailsAndStartRequest()
    {
        using GameWorld world = InWorldLobby();
        // Each row pairs a dungeon id with the details panel it opens, the menu title, the name
        // label and the request its enter button must send.
        var kinds = new (int dungeon, WindowType panel, string title, string name, string cmd)[]
        {
            (1081712, WindowType.DungeonInfoScenario, "Story Dungeon", "Prologue of the Citadel", "START_GAME_2ND"),
            (28673, WindowType.DungeonInfoGuildRaid, "Guild Raid", "Dragon's Lair", "REQ_START_GAME_GUILD"),
            (45057, WindowType.WorldBossDungeonDetailInfo, "World Boss", "Leviathan's Nest", "WORLDBOSS_START_GAME"),
            (32769, WindowType.DefenseDetailInfoGUI, "Library in the Sky", "Broken Wall", "REQ_START_GAME_DEFENCE"),
            (5242882, WindowType.DungeonInfoDimension, "Dimension Dungeon", "Arena of Dusk", "REQ_STAGE_MATCHING"),
        };
        foreach (var kind in kinds)
        {
            // Opens the details without taps. The panel's own object name completes the paths for
            // the name label and the enter button.
            GUIManager.instance.dungeonGUIManager.OnEnterDungeonDetail(kind.dungeon);
            WindowGUI panel = GUIManager.instance.GetWindow(kind.panel);
            Assert.True(panel.isOpened, kind.title);
            Assert.Equal(kind.title, Label("GUI/LordInfoGUI/uiMenuTitle"));
            Assert.Equal(kind.name, Label(Detail + panel.name + "/uiDungeonName"));

            Tap(world, Detail + panel.name + "/uiEnterButton");
            // The request must contain the dungeon id in uppercase hexadecimal in quotes, e.g.
            // 32769 gives "8001". The ?. turns a missing request into null, which fails
            // Assert.True, and the message lists every request the server received.
            Assert.True(world.LastRequest(kind.cmd)?.Contains(string.Format("\"{0:X}\"", kind.dungeon)), kind.title + " " + string.Join("\n", world.server.Requests));
        }
        // The dimension dungeon's matching request is expected to name stage 2.
        Assert.Contains("\"stage\":2", world.LastRequest("REQ_STAGE_MATCHING"));
        Assert.Empty(EngineLoop.Exceptions);
    }

    [Fact]
    public void TheEventTowerShowsItsFloorsByLevelAndOpensItsShop()
    {
        using GameWorld world = InWorldLobby();
        // The tower opens on its normal level at 0% cleared. Floor 2 shows its off sprite, and
        // tapping it opens no details.
        Tap(world, Lobby + "uiEventTowerButton");
        Assert.Equal("Tower of God - Normal", Label(Tower + "uiTitle"));
        Assert.Equal("0%", Label(Tower + "uiPercentLabel"));
        Assert.Equal("1F", Label(Tower + "uiScrollView/1 : Tower Floor 1/uiNumber"));
        Assert.True(IsShown(Tower + "uiScrollView/2 : Tower Floor 2/uiDungeonEnter/uiOffSprite"));

        Tap(world, Tower + "uiScrollView/2 : Tower Floor 2/uiDungeonEnter");
        Assert.False(IsOpen(WindowType.DungeonInfo));
        // The level popup's hard button raises the hard-level lock text while nothing on the tower
        // is cleared.
        Tap(world, Tower + "uiLevelType");
        Tap(world, Tower + "uiEventTowerLevelPopup/uiLevelButtons[1]");
        Assert.Equal(StringTableManager.GetString(UIText.TowerHardLevelLocked), Alarm);

        // Records a clear of dungeon 4817040, the id that the last test opens as "Tower Floor 1".
        // After this, the same hard button switches the title and the floor rows to hard.
        DungeonManager.instance.UpdateDungeonClear(new ClearStageInfo(4817040));
        Tap(world, Tower + "uiEventTowerLevelPopup/uiLevelButtons[1]");
        Assert.Equal("Tower of God - Hard", Label(Tower + "uiTitle"));
        Assert.True(IsShown(Tower + "uiScrollView/1 : Tower Floor 1 (Hard)"));

        // The tower's shop button sends the shop list request.
        Tap(world, Tower + "uiEventShopBtn");
        Assert.NotNull(world.LastRequest("GET_SHOP_LIST"));
        Tap(world, Tower + "uiScrollView/1 : Tower Floor 1 (Hard)/uiDungeonEnter");
        // Entering a hard floor stores it as the last event tower dungeon seen.
        Assert.Equal(4817280, DungeonManager.instance.lastSeenEventTowerDungeon);
        Assert.Empty(EngineLoop.Exceptions);
    }

    [Fact]
    public void TheTowersMissionsOpenOnlyWithTheEventMissionAndACoinEvent()
    {
        using GameWorld world = InWorldLobby();
        Tap(world, Lobby + "uiEventTowerButton");
        // The missions button opens nothing until achievement 0x500062 is marked as subjected,
        // after which the same tap opens the event daily achievement popup.
        Tap(world, Tower + "uiEventMissionBtn");
        Assert.False(IsOpen(WindowType.EventDailyAchievePopupGUI));

        AchievementManager.instance.SetAchievementToSubjected(0x500062);
        Tap(world, Tower + "uiEventMissionBtn");
        Assert.True(IsOpen(WindowType.EventDailyAchievePopupGUI));
        Assert.Empty(EngineLoop.Exceptions);
    }

    [Fact]
    public void TheNightmareLobbyListsTheRingOwnersAndTheirDungeonsByTab()
    {
        using GameWorld world = InWorldLobby();
        // The nightmare lobby shows the lamp count as 5/10 and one icon per hero. Tapping the
        // first icon opens that hero's dungeon list on its first tab.
        Tap(world, Lobby + "uiNightmareDgButton");
        Assert.Equal("5/10", Label("GUI/NightmareLobbyGUI/uiNightmareLamp"));
        Assert.Equal("Bram", Label("GUI/NightmareLobbyGUI/uiHeroList/playerIconPrefab_1/uiNameLabel"));

        Tap(world, "GUI/NightmareLobbyGUI/uiHeroList/playerIconPrefab_0");
        Assert.True(IsOpen(WindowType.NightmareDungeonList));
        Assert.Equal("Aria's Nightmare", Label(Nightmare + "uiRegionName"));
        Assert.Equal("Blade of Dawn", Label(Nightmare + "uiTitle"));
        Assert.Equal("Dawn Unbroken", Label(Nightmare + "uiScrollView/worldDungeonListItemPrefab_0/uiStoryTitle"));
        Assert.Equal("Blade in the Dark", Label(Nightmare + "uiScrollView/worldDungeonListItemPrefab_1/uiStoryTitle"));

        // Tab 1 swaps the rows for the hard versions, hides the second row and stores 1 as the
        // selected route tab.
        Tap(world, Nightmare + "uiTabButton[1]");
        Assert.Equal("Dawn Unbroken (Hard)", Label(Nightmare + "uiScrollView/worldDungeonListItemPrefab_0/uiStoryTitle"));
        Assert.False(IsShown(Nightmare + "uiScrollView/worldDungeonListItemPrefab_1"));
        Assert.Equal(1, DungeonNightmareManager.instance.SelectedRouteTab);

        // Changing hero resets the selected tab to 0, and the new hero's first row opens normal
        // details under the "Nightmare Dungeon" title.
        Tap(world, Nightmare + "uiHeroChangeBtn[1]");
        Assert.Equal("Bram's Nightmare", Label(Nightmare + "uiRegionName"));
        Assert.Equal(0, DungeonNightmareManager.instance.SelectedRouteTab);
        Tap(world, Nightmare + "uiScrollView/worldDungeonListItemPrefab_0/uiDungeonEnter");
        Assert.Equal("Nightmare Dungeon", Label("GUI/LordInfoGUI/uiMenuTitle"));
        Assert.Equal("The Iron Dream", Label(Detail + "DungeonDetailNormalInfoGUI/uiDungeonName"));
        Assert.Empty(EngineLoop.Exceptions);
    }

    [Fact]
    public void TheDreamMerchantOffersOnlyItsFirstTabAndBackComesToTheSameHero()
    {
        using GameWorld world = InWorldLobby();
        Tap(world, Lobby + "uiNightmareDgButton");
        Tap(world, "GUI/NightmareLobbyGUI/uiHeroList/playerIconPrefab_0");
        // The first hero change button leads to the merchant's list, which hides the second tab
        // and shows the NPC instead.
        Tap(world, Nightmare + "uiHeroChangeBtn[0]");
        Assert.Equal("Dream Market", Label(Nightmare + "uiRegionName"));
        Assert.False(IsShown(Nightmare + "uiTabButton[1]"));
        Assert.True(IsShown(Nightmare + "uiNightmareNPCparent"));

        Tap(world, Nightmare + "uiScrollView/worldDungeonListItemPrefab_0/uiDungeonEnter");
        // Closing the details returns to the same list, still on the merchant. A second close goes
        // back to the nightmare lobby.
        Tap(world, "GUI/LordInfoGUI/uiCloseButton");
        Assert.True(IsOpen(WindowType.NightmareDungeonList));
        Assert.Equal("Dream Market", Label(Nightmare + "uiRegionName"));
        Tap(world, "GUI/LordInfoGUI/uiCloseButton");
        Assert.True(IsOpen(WindowType.NightmareLobby));
        Assert.Empty(EngineLoop.Exceptions);
    }

    /// <summary>The lord in the lobby of a ticket held in mail 901, opened as its window says (InitData,
    /// then OpenWindow): the mailbox that opens it in the game is not in this slice.</summary>
    static void InTicketLobby(GameWorld world, int ticketId)
    {
        world.EnterLobby();
        // The window is created through the event first so that GetWindow returns it. InitData
        // then stores the ticket and mail 901 before OpenWindow shows the lobby.
        EventGenerator.instance.UpdateGUI(GUIEventType.Create, WindowType.TicketDungeonListMenuGUI);
        TicketDungeonListMenuGUI lobby = GUIManager.instance.GetWindow(WindowType.TicketDungeonListMenuGUI) as TicketDungeonListMenuGUI;
        lobby.InitData(ticketId, 901);
        GUIManager.instance.OpenWindow(WindowType.TicketDungeonListMenuGUI);
        // Lets the requests sent on opening be answered before the caller reads the lobby.
        world.RunUntilAnswered();
    }

    [Fact]
    public void ATicketsLobbyOffersItsDungeonsLevelsAndEntersOneWithTheTicketsMail()
    {
        using GameWorld world = new GameWorld(true);
        // The ticket lobby shows the region name and the ticket menu title, labels its third level
        // button "Hell" and opens the NPC dialog with the ticket's script.
        InTicketLobby(world, 7340033);
        Assert.Equal("Golem Hunt", Label(TicketLobby + "uiRegionName"));
        Assert.Equal("Ticket Dungeons", Label("GUI/LordInfoGUI/uiMenuTitle"));
        Assert.Equal("Hell", GameObject.Find(TicketLobby + "uiEnterBtn[2]").GetComponent<UIButton>().titleText);
        Assert.StartsWith("Tickets take you", Label("GUI/NPCDialogGUI/uiScriptLabel"));

        // The second level button opens the ticket dungeon's details and sets the current dungeon
        // id.
        Tap(world, TicketLobby + "uiEnterBtn[1]");
        Assert.Equal(9764866, DungeonManager.instance.curDungeonId);
        Assert.Equal("Ticket Dungeon", Label("GUI/LordInfoGUI/uiMenuTitle"));
        Assert.Equal("Hunt the golems before the turns run out.", Label(Mission + "uiMissionDesc"));

        // The first-step reply gives key 78. The request carries the dungeon code and the mail
        // index stored by InitData.
        world.server.SetReply("RIDDLE_START", "{\"ERROR\":0,\"dungeon_key\":78}");
        Tap(world, Detail + "TicketDungeonDetailInfoGUI/uiEnterButton");
        Assert.Contains("\"dg_code\":\"950002\"", world.LastRequest("RIDDLE_START"));
        Assert.Contains("\"mail_idx\":901", world.LastRequest("RIDDLE_START"));
        Assert.True(IsOpen(WindowType.InventoryCreatureSmall));

        // The start button sends the ticket's own second step with the same key and mail, and
        // never the normal START_GAME_2ND.
        Tap(world, "GUI/InventoryCreatureSmallGUI/uiStartButton");
        Assert.Contains("\"dg_key\":78", world.LastRequest("RIDDLE_START_2ND"));
        Assert.Contains("\"mail_idx\":901", world.LastRequest("RIDDLE_START_2ND"));
        Assert.Null(world.LastRequest("START_GAME_2ND"));
        Assert.False(IsOpen(WindowType.InventoryCreatureSmall));
        Assert.Empty(EngineLoop.Exceptions);
    }

    [Fact]
    public void ATicketDungeonsMissionShowsItsTurnsPowerAndRewardsNamedOnATap()
    {
        using GameWorld world = new GameWorld(true);
        InTicketLobby(world, 7340033);
        Tap(world, TicketLobby + "uiEnterBtn[0]");
        // The bracketed hex values inside the expected texts are color tags that the labels carry.
        // Easy lights only the first level display.
        Assert.Equal("30", Label(Mission + "uiDungonLimitTurn"));
        Assert.Equal("W [58FFB2]2000", Label(Mission + "uiCombatPowerLabel"));
        Assert.Equal("W 2775", Label(Mission + "uiAttackTeamPowerLabel"));
        Assert.Equal("[58FFB2]Easy", Label(Mission + "uiDungeonLevelText"));
        Assert.True(IsShown(Mission + "uiDungeonLevelDisplays[0]"));
        Assert.False(IsShown(Mission + "uiDungeonLevelDisplays[1]"));
        Assert.Equal("Rewards", Label(Mission + "uiRewardTitle"));
        // Three reward elements are shown and the fourth is hidden. The reward name label stays
        // hidden until an icon is tapped.
        Assert.True(IsShown(Mission + "uiMultiRewardElement[2]"));
        Assert.False(IsShown(Mission + "uiMultiRewardElement[3]"));
        Assert.False(IsShown(Mission + "uiMultiRewardLabel"));

        // Each icon tap writes that reward's name and count into the shared label, replacing the
        // previous one.
        Tap(world, Mission + "uiMultiRewardElement[1]/rewardIconPrefab(Clone)");
        Assert.Equal("Alchemy Essence I 3 pcs", Label(Mission + "uiMultiRewardLabel"));
        Tap(world, Mission + "uiMultiRewardElement[2]/rewardIconPrefab(Clone)");
        Assert.Equal("Lv +5 All Stone Golem 1 pcs", Label(Mission + "uiMultiRewardLabel"));
        Assert.Empty(EngineLoop.Exceptions);
    }

    [Fact]
    public void TheExpeditionsTabsSwapItsPartsAndTheMercenaryTabShowsTheHiredSoldier()
    {
        using GameWorld world = new GameWorld(true);
        world.EnterLobby();
        Tap(world, "GUI/MainLobbyGUI/uiExpeditionButton");
        // The expedition window opens on its second part, with the region names. The mercenary tab
        // is labelled, and the first tab button is hidden.
        Assert.Equal("Verdant Plains", Label(Expedition + "uiExpeditionGUI[1]/uiRegionNames[0]"));
        Assert.Equal("Mercenaries", Label(Expedition + "baseTabGroup/tab_3/uiOffLabel"));
        Assert.False(IsShown(Expedition + "uiTabButton[0]"));

        // Tab 0 shows part 0 and hides part 1 without requesting the hired soldier deck.
        Tap(world, Expedition + "baseTabGroup/tab_0");
        Assert.True(IsShown(Expedition + "uiExpeditionGUI[0]"));
        Assert.False(IsShown(Expedition + "uiExpeditionGUI[1]"));
        Assert.Null(world.LastRequest("GET_HIRED_SOLDIER_DECK"));

        // Only the mercenary tab requests the deck. The reply sets mercenary id 11 and fills the
        // name and equipment count labels.
        Tap(world, Expedition + "baseTabGroup/tab_3");
        Assert.NotNull(world.LastRequest("GET_HIRED_SOLDIER_DECK"));
        Assert.Equal(11, ExpeditionManager.instance.mercenaryID);
        Assert.Equal("Aria (Lv 40)", Label(Expedition + "uiExpeditionGUI[3]/uiMercenaryLabel"));
        Assert.Equal("0", Label(Expedition + "uiExpeditionGUI[3]/uiEquipmentCount"));
        Assert.False(IsShown(Expedition + "uiExpeditionGUI[0]"));

        // Closing the window returns to the main lobby and closes the expedition window.
        Tap(world, "GUI/LordInfoGUI/uiCloseButton");
        Assert.True(IsOpen(WindowType.MainLobby));
        Assert.False(IsOpen(WindowType.Expedetion));
        Assert.Empty(EngineLoop.Exceptions);
    }

    [Fact]
    public void FinishingAnExpeditionNowFreesItsSlotAndGivesTheHeroItsReward()
    {
        using GameWorld world = new GameWorld(true);
        world.EnterLobby();
        Tap(world, "GUI/MainLobbyGUI/uiExpeditionButton");
        // One of three slots is busy, and the first expedition sits in slot 1.
        Assert.Equal("1/3", Label(Expedition + "uiExpeditionGUI[1]/uiSlotCount"));
        Assert.Equal(1, ExpeditionManager.instance.expeditions[0].slot);

        // The instant clear button sends the result request for expedition 91, paid with cash. On
        // the reply the slot frees to 0/3, its state reads "Ready", creature 13 reaches level 19
        // and cash becomes 360.
        Tap(world, Expedition + "uiExpeditionGUI[1]/uiInstantlyClearButtons[0]");
        Assert.Contains("\"ex_idx\":91,\"use_cash\":true", world.LastRequest("EXPEDITION_RESULT"));
        Assert.Equal("0/3", Label(Expedition + "uiExpeditionGUI[1]/uiSlotCount"));
        Assert.Equal("Ready", Label(Expedition + "uiExpeditionGUI[1]/uiStateLabels[0]"));
        Assert.Equal(19, InventoryCreatureManager.instance.GetItem(13L).level);
        Assert.Equal(360, LordUserManager.instance.lordUser.cash);

        // Setting a party in the freed slot sends its start with slot_pos 1 and takes the count
        // back to 1/3.
        Tap(world, Expedition + "uiExpeditionGUI[1]/uiSetPartyButtons[0]");
        Assert.Contains("\"slot_pos\":1", world.LastRequest("START_EXPEDITION"));
        Assert.Equal("1/3", Label(Expedition + "uiExpeditionGUI[1]/uiSlotCount"));
        Assert.Empty(EngineLoop.Exceptions);
    }

    [Fact]
    public void ATicketsOwnArtTalksInTurnsAndTheGuideIsToldOnlyOnce()
    {
        using GameWorld world = new GameWorld(true);
        // Ticket 7340034 shows the second illustration and not the first. The skip button closes
        // its dialog.
        InTicketLobby(world, 7340034);
        Assert.True(IsShown(TicketLobby + "uiNPCIllust[1]"));
        Assert.False(IsShown(TicketLobby + "uiNPCIllust[0]"));
        Tap(world, "GUI/NPCDialogGUI/uiSkipButton");
        Assert.False(IsOpen(WindowType.NPCDialogGUI));

        // The comment is one of the two lines below. Tapping the illustration must change it to a
        // different line.
        string comment = Label(TicketLobby + "uiNPCComment");
        Assert.Contains(comment, new[] { "Tickets take you to special dungeons.", "Each dungeon has its own rewards." });
        Tap(world, TicketLobby + "uiNPCIllust[1]");
        Assert.NotEqual(comment, Label(TicketLobby + "uiNPCComment"));

        // The home button closes the ticket lobby. Opening it again does not bring the dialog
        // back, so the guide is shown once.
        Tap(world, "GUI/LordInfoGUI/uiHomeButton");
        Assert.True(IsOpen(WindowType.MainLobby));
        Assert.False(IsOpen(WindowType.TicketDungeonListMenuGUI));
        GUIManager.instance.OpenWindow(WindowType.TicketDungeonListMenuGUI);
        Assert.False(IsOpen(WindowType.NPCDialogGUI));
        Assert.Empty(EngineLoop.Exceptions);
    }

    [Fact]
    public void WithoutItsTicketsMailATicketDungeonCannotBeEnteredAndBackLeadsToTheTicketsLobby()
    {
        using GameWorld world = new GameWorld(true);
        InTicketLobby(world, 7340033);
        // Clears the stored mail index before entering, so the start below has no mail to send.
        DungeonTicketManager.instance.ticketMailIdx = -1;
        // The fourth level button opens the hard details, lighting the third level display.
        Tap(world, TicketLobby + "uiEnterBtn[3]");
        Assert.Equal("[F7636A]Hard", Label(Mission + "uiDungeonLevelText"));
        Assert.True(IsShown(Mission + "uiDungeonLevelDisplays[2]"));

        // Without the mail, no start request is sent. Closing the details returns to the same
        // ticket lobby.
        Tap(world, Detail + "TicketDungeonDetailInfoGUI/uiEnterButton");
        Assert.Null(world.LastRequest("RIDDLE_START"));
        Tap(world, "GUI/LordInfoGUI/uiCloseButton");
        Assert.True(IsOpen(WindowType.TicketDungeonListMenuGUI));
        Assert.Equal("Golem Hunt", Label(TicketLobby + "uiRegionName"));
        Assert.Empty(EngineLoop.Exceptions);
    }

    [Fact]
    public void ATicketStartTheServerRefusesForgetsTheDungeonKey()
    {
        using GameWorld world = new GameWorld(true);
        // Set before the lobby opens, so the first ticket start is refused with an error code
        // only.
        world.server.SetReply("RIDDLE_START", "{\"ERROR\":" + Shared.ErrorCodes.ERROR_NOT_FOUND_ACCOUNT + "}");
        InTicketLobby(world, 7340033);
        // A nonzero key set beforehand shows that the refusal clears it to 0. The party window
        // stays closed and the mail index stays 901.
        LordUserManager.instance.lordUser.dungeonKey = 5;
        Tap(world, TicketLobby + "uiEnterBtn[0]");
        Tap(world, Detail + "TicketDungeonDetailInfoGUI/uiEnterButton");

        Assert.Equal("RIDDLE_START", AlarmManager.instance.current.cmd);
        Assert.Equal(0, LordUserManager.instance.lordUser.dungeonKey);
        Assert.False(IsOpen(WindowType.InventoryCreatureSmall));
        Assert.Equal(901, DungeonTicketManager.instance.ticketMailIdx);
        Assert.Empty(EngineLoop.Exceptions);
    }

    [Fact]
    public void NoHiredSoldierOrARefusedDeckLeavesTheMercenaryTabEmptyAndTheWindowReopensOnItsExpeditions()
    {
        using GameWorld world = new GameWorld(true);
        // A reply with hired_soldier_idx 0 leaves the tab with the no-mercenary text and hides the
        // equipment count.
        world.server.SetReply("GET_HIRED_SOLDIER_DECK", "{\"ERROR\":0,\"hired_soldier_idx\":0}");
        world.EnterLobby();
        Tap(world, "GUI/MainLobbyGUI/uiExpeditionButton");
        Tap(world, Expedition + "baseTabGroup/tab_3");
        Assert.Equal("No mercenaries are available.", Label(Expedition + "uiExpeditionGUI[3]/uiMercenaryLabel"));
        Assert.False(IsShown(Expedition + "uiExpeditionGUI[3]/uiEquipmentCount"));

        world.server.SetReply("GET_HIRED_SOLDIER_DECK", "{\"ERROR\":" + Shared.ErrorCodes.ERROR_NOT_FOUND_ACCOUNT + "}");
        // Moves away and back, so the mercenary tab is entered again under the refusing reply. The
        // refusal raises the deck alarm and hides part 3.
        Tap(world, Expedition + "baseTabGroup/tab_1");
        Tap(world, Expedition + "baseTabGroup/tab_3");
        Assert.Equal("GET_HIRED_SOLDIER_DECK", AlarmManager.instance.current.cmd);
        Assert.False(IsShown(Expedition + "uiExpeditionGUI[3]"));

        // After leaving through home, reopening shows part 1 again instead of the mercenary tab.
        Tap(world, "GUI/LordInfoGUI/uiHomeButton");
        Tap(world, "GUI/MainLobbyGUI/uiExpeditionButton");
        Assert.True(IsShown(Expedition + "uiExpeditionGUI[1]"));
        Assert.Empty(EngineLoop.Exceptions);
    }

    [Fact]
    public void AnInfinityDefenseOrTowerFloorsSecondStepIsItsKindsRequest()
    {
        using GameWorld world = InWorldLobby();
        // Each row gives a dungeon, the details panel it opens, its name label and its own
        // second-step request.
        var kinds = new (int dungeon, string panel, string name, string cmd)[]
        {
            (6291457, "DungeonDetailNormalInfoGUI", "Endless Floor 1", "INFINITY_START_GAME_2ND"),
            (32769, "DefenseDungeonDetailInfoGUI", "Broken Wall", "REQ_START_GAME_DEFENCE_2ND"),
            (4817040, "DungeonDetailNormalInfoGUI", "Tower Floor 1", "TOG_START_GAME_2ND"),
        };
        foreach (var kind in kinds)
        {
            GUIManager.instance.dungeonGUIManager.OnEnterDungeonDetail(kind.dungeon);
            Assert.Equal(kind.name, Label(Detail + kind.panel + "/uiDungeonName"));
            Tap(world, Detail + kind.panel + "/uiEnterButton");
            // The start is tapped without choosing a friend. The hex-formatted id must appear in
            // the kind's own request.
            Tap(world, "GUI/InventoryCreatureSmallGUI/uiStartButton");
            Assert.Contains(string.Format("\"{0:X}\"", kind.dungeon), world.LastRequest(kind.cmd));
        }
        // None of these kinds may fall back to the normal second step.
        Assert.Null(world.LastRequest("START_GAME_2ND"));
        Assert.Empty(EngineLoop.Exceptions);
    }
}
