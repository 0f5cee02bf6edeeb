/*
 * Drives the lord windows end to end inside a GameWorld. Each test builds a fresh world in a using
 * block, enters the lobby or opens a window directly, and taps GameObjects by their hierarchy path
 * through the statically imported Tap. Server replies are queued per command with Reply before the
 * action that sends the command, and RunUntilAnswered delivers them. Results are read back through
 * Label, Shown, GUIManager window state and the world's recorded requests. Most tests end by
 * asserting EngineLoop.Exceptions is empty, so an error caught inside the engine loop still fails
 * the test.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;
using static GameWorld;

/// <summary>
/// The lord's windows as the player reaches them (the lobby's lord bar, the lord menu), the guild
/// skill info, the PVP reward and grade windows, the world boss lobby and its rescue result, the
/// achievements and the guide quests, against the server stand-in's reply files.
/// </summary>
public class LordWindowTests
{
    /// <summary>
    /// Both prefixes end in a slash, so child names are appended to them directly, as in Bar +
    /// "uiLevelLabel".
    /// </summary>
    const string Bar = "GUI/MainLobbyGUI/uiLordInfo/";
    const string Boss = "GUI/WorldBossLobbyGUI/";

    /// <summary>
    /// Missing and inactive objects both count as hidden. A false result therefore does not say
    /// whether the object exists at all.
    /// </summary>
    static bool Shown(string path)
    {
        GameObject go = GameObject.Find(path);
        return go != null && go.activeInHierarchy;
    }

    /// <summary>The server's reply to cmd, written with ' for ".</summary>
    static void Reply(GameWorld world, string cmd, string json)
    {
        // Every single quote becomes a double quote, so {'ERROR':0} is sent as {"ERROR":0}. A
        // reply written this way can't carry a literal apostrophe in its text.
        world.server.SetReply(cmd, json.Replace('\'', '"'));
    }

    static bool IsOpen(WindowType windowType)
    {
        return GUIManager.instance.IsOpen(windowType);
    }

    /// <summary>The world boss lobby entered from the lobby as the player does, through the world lobby.</summary>
    static void EnterWorldBossLobby(GameWorld world)
    {
        // Follows the player's taps rather than opening the window directly, so any request the
        // world boss button sends is part of every world boss test.
        world.EnterLobby();
        Tap("GUI/MainLobbyGUI/uiDungeonButton");
        Tap("GUI/WorldLobbyGUI/uiWorldBossDgButton");
        // Entering the world boss lobby waits on the server, so the replies must be handled before
        // the window can be checked.
        world.RunUntilAnswered();
        // Failing here points at the entry path, not at whatever the calling test checks next.
        Assert.True(IsOpen(WindowType.WorldBossLobby));
    }

    #region Lord bar
    [Fact]
    public void TheLobbysLordBarShowsTheLordAndRefreshesWhenAStaminaRefillIsBought()
    {
        // The using block disposes the world when the test ends, including when an assertion
        // throws.
        using (GameWorld world = new GameWorld(true))
        {
            world.EnterLobby();
            Assert.Equal("Aldric", Label(Bar + "uiNickNameLabel"));
            Assert.Equal("Lv.28", Label(Bar + "uiLevelLabel"));
            // Cost element 0 shows stamina as current/max. Element 1 shows gold, and element 2 is
            // the ruby value that the reply below changes.
            Assert.Equal("82/100", Label(Bar + "uiCostElements[0]/uiValue"));
            Assert.Equal("125400", Label(Bar + "uiCostElements[1]/uiValue"));
            Assert.Equal("380", Label(Bar + "uiCostElements[2]/uiValue"));

            // Queued before the tap. The reply carries only lord_info fields, and the bar is
            // expected to refresh from them alone.
            Reply(world, "SHOP_BUY", "{'ERROR':0,'lord_info':{'lord_level':29,'jewelry':250,'cash_jewelry':50,'max_stamina':100,'stamina':100}}");
            // The stamina shop button asks for confirmation first. The SHOP_BUY request only
            // follows the OK in the message box.
            Tap(Bar + "uiCostElements[0]/uiShopButton");
            Tap("GUI/MessageBoxGUIResultAlram/uiOKButton");
            world.RunUntilAnswered();

            Assert.NotNull(world.LastRequest("SHOP_BUY"));
            // Both stamina and max_stamina in the reply are 100, giving 100/100.
            Assert.Equal("100/100", Label(Bar + "uiCostElements[0]/uiValue"));
            // The expected 300 is the reply's jewelry 250 plus its cash_jewelry 50, so the bar
            // shows both kinds of ruby as one number.
            Assert.Equal("300", Label(Bar + "uiCostElements[2]/uiValue"));
            Assert.Equal("Lv.29", Label(Bar + "uiLevelLabel"));
            Assert.Empty(EngineLoop.Exceptions);
        }
    }

    [Fact]
    public void TheBarsRubyAndGoldButtonsOpenTheirShopsAndItHasNoChatButton()
    {
        using (GameWorld world = new GameWorld(true))
        {
            world.EnterLobby();
            // The lobby's bar keeps its chat button hidden.
            Assert.False(Shown(Bar + "uiChattingButton"));

            Tap(Bar + "uiCostElements[2]/uiShopButton");
            world.RunUntilAnswered();

            // The ruby button fetches the shop list from the server before the shop window is
            // checked.
            Assert.NotNull(world.LastRequest("GET_SHOP_LIST"));
            Assert.Equal(1110, ShopManager.instance.ShopListTableID);
            Assert.True(IsOpen(WindowType.NormalShop));

            // The lobby is reopened by hand so the bar's gold button is back on screen for the
            // second tap.
            GUIManager.instance.CloseWindow(WindowType.NormalShop);
            GUIManager.instance.OpenWindow(WindowType.MainLobby);
            Tap(Bar + "uiCostElements[1]/uiShopButton");
            world.RunUntilAnswered();
            Assert.Equal("Gold", Label("GUI/NormalShopGUI/titleLabel"));
            Assert.Equal("10,000 Gold", Label("GUI/NormalShopGUI/shopListGUI/scrollView/shopListItem_0/titleLabel"));
            // Over the shop, the bar shows 380 in element 1, the value the lobby bar showed in
            // element 2. The two bars therefore order their cost elements differently.
            Assert.Equal("380", Label("GUI/LordInfoGUI/uiCostElements[1]/uiValue"));
            Assert.Empty(EngineLoop.Exceptions);
        }
    }

    [Fact]
    public void AMenusBarShowsTheGuideQuestButtonForAStepUnderWayAndOpensTheQuest()
    {
        using (GameWorld world = new GameWorld(true))
        {
            world.EnterLobby();
            // The lord button opens the lord menu, with LordInfoGUI as the bar over it. The
            // default quest step is under way, so its button and new mark are shown.
            Tap("GUI/MainLobbyGUI/uiLordButton");
            Assert.True(Shown("GUI/LordInfoGUI/uiShowGuideQuestButton"));
            Assert.True(Shown("GUI/LordInfoGUI/uiShowGuideQuestNew"));

            Tap("GUI/LordInfoGUI/uiShowGuideQuestButton");
            world.RunUntilAnswered();

            Assert.True(IsOpen(WindowType.GuideQuestPopupGUI));
            // Opening the quest clears the new mark and marks the current sub quest as checked.
            Assert.False(Shown("GUI/LordInfoGUI/uiShowGuideQuestNew"));
            Assert.True(GuideQuestManager.instance.CurrentQuestSub.IsChecked);

            // The quest found its step done: a step waiting for its reward gets no button.
            Tap("GUI/GuideQuestGUI/closeButton");
            // Home and the lord button again rebuild the bar, so it reads the quest state as it is
            // after the popup.
            Tap("GUI/LordInfoGUI/uiHomeButton");
            Tap("GUI/MainLobbyGUI/uiLordButton");
            Assert.False(Shown("GUI/LordInfoGUI/uiShowGuideQuestButton"));
            Assert.Empty(EngineLoop.Exceptions);
        }
    }

    [Fact]
    public void AGuildVisitorsBarHasNoShopButtonsNorGuideQuestButton()
    {
        using (GameWorld world = new GameWorld(true))
        {
            world.EnterLobby();
            Tap("GUI/MainLobbyGUI/uiLordButton");
            Assert.True(Shown("GUI/LordInfoGUI/uiCostElements[0]/uiShopButton"));
            Assert.True(Shown("GUI/LordInfoGUI/uiShowGuideQuestButton"));

            // Changing visitMode alone does not touch the bar that is already built. InitAsMenu is
            // called again so the bar reapplies the mode.
            GUIManager.instance.visitMode = VisitMode.VisitGuildMember;
            ((LordInfoGUI)GUIManager.instance.GetWindow(WindowType.LordInfo)).InitAsMenu(MenuType.LordMenu);

            // In guild visit mode the shop buttons and the guide quest button are hidden together.
            Assert.False(Shown("GUI/LordInfoGUI/uiCostElements[0]/uiShopButton"));
            Assert.False(Shown("GUI/LordInfoGUI/uiShowGuideQuestButton"));
        }
    }
    #endregion

    #region Lord menu
    [Fact]
    public void TheLordMenuLearnsABattleMasteryShowsTheLordAndItsIllustration()
    {
        using (GameWorld world = new GameWorld(true))
        {
            world.EnterLobby();
            Tap("GUI/MainLobbyGUI/uiLordButton");
            Assert.True(IsOpen(WindowType.LordMenu));
            Assert.Equal("Lord", Label("GUI/LordInfoGUI/uiMenuTitle"));
            // The default lord has 4 battle mastery points, the number the learn step below starts
            // from.
            Assert.Equal("Battle mastery points: 4", Label("GUI/LordMenuGUI/uiLordInfoMenu/uiBattlePointLabel"));

            Tap("GUI/LordMenuGUI/uiBattleMasteryButton");
            // Opening the battle mastery tab clears its new mark.
            Assert.False(Shown("GUI/LordMenuGUI/uiTabNewMark[0]"));
            // Learn only reserves a point on the screen: 4 becomes (3) before any request is sent.
            Tap("GUI/LordMenuGUI/uiMastery/uiLearnButton");
            Assert.Equal("(3)", Label("GUI/LordMenuGUI/uiBattleMasteryPoints[0]"));
            // Decide sends the reserved learning as one OPEN_MASTERY request.
            Tap("GUI/LordMenuGUI/uiMastery/uiDecideButton");
            world.RunUntilAnswered();

            // The request lists each learned code with its count, here one step of a single
            // mastery.
            Assert.Contains("\"open_codes\":[{\"open_code\":\"500001\",\"count\":1}]", world.LastRequest("OPEN_MASTERY"));
            Assert.Equal("Battle Mastery 1 4/5", Label("GUI/LordMenuGUI/uiMastery/uiMasteryItemButtons[0]/Label"));
            // Once the server accepts, the count stays at (3) and does not jump back to the
            // reserved value.
            Assert.Equal("(3)", Label("GUI/LordMenuGUI/uiBattleMasteryPoints[0]"));

            Tap("GUI/LordMenuGUI/uiSupportMasteryButton");
            Assert.Equal("Support Mastery", Label("GUI/LordMenuGUI/uiMastery/uiTitleLabel"));
            // The illustration toggle also writes GameConfig.ModelView, a setting that outlives
            // this window.
            Tap("GUI/LordMenuGUI/ui3DIllustChange");
            Assert.True(Shown("GUI/LordMenuGUI/uiLordIllust"));
            Assert.Equal(CreaturePortraitMode.IllustView, GameConfig.instance.ModelView);

            // The bar's close button leaves the lord menu and returns to the main lobby.
            Tap("GUI/LordInfoGUI/uiCloseButton");
            Assert.False(IsOpen(WindowType.LordMenu));
            Assert.True(IsOpen(WindowType.MainLobby));
            Assert.Empty(EngineLoop.Exceptions);
        }
    }

    [Fact]
    public void MasteriesAreReservedOnlyForThePointsLeftAndARefusedLearningKeepsTheGrades()
    {
        using (GameWorld world = new GameWorld(true))
        {
            world.EnterLobby();
            Tap("GUI/MainLobbyGUI/uiLordButton");
            Tap("GUI/LordMenuGUI/uiSupportMasteryButton");
            // Kept so its enabled state can be read after the taps below.
            UIButton learn = GameObject.Find("GUI/LordMenuGUI/uiMastery/uiLearnButton").GetComponent<UIButton>();
            // Decide is disabled while nothing is reserved.
            Assert.False(GameObject.Find("GUI/LordMenuGUI/uiMastery/uiDecideButton").GetComponent<UIButton>().isEnabled);

            // Two taps use up both support points, 2 down to (0). After that, Learn disables
            // itself.
            Tap("GUI/LordMenuGUI/uiMastery/uiLearnButton");
            Tap("GUI/LordMenuGUI/uiMastery/uiLearnButton");
            Assert.False(learn.isEnabled);
            Assert.Equal("(0)", Label("GUI/LordMenuGUI/uiSupportMasteryPoints[0]"));

            // A nonzero ERROR makes the server refuse the learning.
            Reply(world, "OPEN_MASTERY", "{'ERROR':20}");
            Tap("GUI/LordMenuGUI/uiMastery/uiDecideButton");
            world.RunUntilAnswered();

            // The alarm raised belongs to the OPEN_MASTERY command.
            Assert.Equal("OPEN_MASTERY", AlarmManager.instance.current.cmd);
            // The refused learning leaves the lord's stored support points at 2.
            Assert.Equal(2, LordUserManager.instance.lordData.supportPoint);
            // Leaving the tab drops what was reserved.
            Tap("GUI/LordMenuGUI/uiLordInfoButton");
            // The label returns to the stored value once the reservation is dropped.
            Assert.Equal("(2)", Label("GUI/LordMenuGUI/uiSupportMasteryPoints[0]"));
        }
    }
    #endregion

    [Fact]
    public void TheGuildSkillInfoListsTheGuildSkillsAndClosesOnItsButtonOrTheBackKey()
    {
        using (GameWorld world = new GameWorld(true))
        {
            // Created with WindowType.None and opened through the popup itself, not through
            // GUIManager.OpenWindow.
            GuildSkillInfoPopup popup = GUIManager.instance.CreateGUI<GuildSkillInfoPopup>(WindowType.None, null);
            popup.OpenWindow();
            Assert.Equal("Guild Skill Info", Label("GUI/GuildSkillInfoPopup/uiTitleText"));
            Assert.Equal("Guild Might", Label("GUI/GuildSkillInfoPopup/uiSkillTitle[0]"));
            Assert.Equal("Guild Fortune", Label("GUI/GuildSkillInfoPopup/uiSkillTitle[3]"));

            Tap("GUI/GuildSkillInfoPopup/uiCloseButton");
            // The close button clears isOpened.
            Assert.False(popup.isOpened);

            popup.OpenWindow();
            // OnBackKey returns true, showing the open popup took the key, and the popup closes.
            Assert.True(InputController.instance.OnBackKey());
            Assert.False(popup.isOpened);
            Assert.Empty(EngineLoop.Exceptions);
        }
    }

    #region PVP
    [Fact]
    public void TheSeasonRewardWindowShowsTheRankAndGradeRewardsAndClosesWithOK()
    {
        using (GameWorld world = new GameWorld(true))
        {
            world.EnterLobby();
            // The reward data is fetched before the window opens, so the window reads what the
            // reply stored.
            Reply(world, "REQ_MY_REWARD_PVP", "{'ERROR':0,'season':3,'ranking_num':0,'rank_rate':1,'grade_code':'3'}");
            NetworkManager.instance.SendReqMyPVPReward();
            world.RunUntilAnswered();
            List<WindowType> closed = new List<WindowType>();
            // Subscribed after the fetch, so closed collects only the close events the window
            // raises.
            EventGenerator.instance.OnUpdatePVPPopupGUIClosed += closed.Add;

            GUIManager.instance.OpenWindow(WindowType.PVPGetReward);

            // The ranking reward lists each reward on its own line.
            Assert.Equal("Ruby x50\nGold x5000", Label("GUI/PVPGetRewardGUI/uiRankingRewardDesc"));
            // Only the start of this label is pinned.
            Assert.StartsWith("Rank 1 (", Label("GUI/PVPGetRewardGUI/uiRankingRewardMyInfoValue"));
            Assert.Equal("Elite", Label("GUI/PVPGetRewardGUI/uiJoinRewardMyInfoValue"));
            // Of the reward icon slots, slot 1 is filled and slot 2 stays hidden for this rank.
            Assert.True(Shown("GUI/PVPGetRewardGUI/uiRankingReward4IconParent[1]"));
            Assert.False(Shown("GUI/PVPGetRewardGUI/uiRankingReward4IconParent[2]"));
            // The window sets the bar's title while it is open.
            Assert.Equal("PVP Rewards", Label("GUI/LordInfoGUI/uiMenuTitle"));

            // OK closes both the reward window and the bar. It raises the close event exactly
            // once, with PVPGetReward.
            Tap("GUI/PVPGetRewardGUI/uiOkButton");
            Assert.False(IsOpen(WindowType.PVPGetReward));
            Assert.False(IsOpen(WindowType.LordInfo));
            Assert.Equal(new[] { WindowType.PVPGetReward }, closed);
            Assert.Empty(EngineLoop.Exceptions);
        }
    }

    [Fact]
    public void WithoutAnArenaResultTheWeeklyRewardKeepsThePVPContentAndClosesQuietly()
    {
        using (GameWorld world = new GameWorld(true))
        {
            world.EnterLobby();
            // No reward request is sent in this test, so the window opens with no season standing
            // stored.
            List<WindowType> closed = new List<WindowType>();
            EventGenerator.instance.OnUpdatePVPPopupGUIClosed += closed.Add;
            // OpenAndReturnWindow hands back the window, so its methods can be called directly.
            PVPGetRewardGUI window = (PVPGetRewardGUI)GUIManager.instance.OpenAndReturnWindow(WindowType.PVPGetReward);
            // No season standing: the ranking reward is left empty.
            Assert.Equal(string.Empty, Label("GUI/PVPGetRewardGUI/uiRankingRewardDesc"));

            // Switches the window to the arena's weekly reward and retitles it.
            window.UpdateArenaWeeklyReward();
            Assert.Equal("Season Reward", Label("GUI/PVPGetRewardGUI/uiRankingReward"));

            // Closing through the bar's button, unlike OK, raises no close event, so closed stays
            // empty.
            Tap("GUI/LordInfoGUI/uiCloseButton");
            Assert.False(window.isOpened);
            Assert.Empty(closed);
        }
    }

    [Fact]
    public void TheGradeChangePopupTellsTheNewGradeAndClosesItselfAfterItsTween()
    {
        using (GameWorld world = new GameWorld(true))
        {
            PVPGradeChangeInfoPopup popup = (PVPGradeChangeInfoPopup)GUIManager.instance.OpenAndReturnWindow(WindowType.PVPGradeChangeInfoPopup);
            // A rise in grade shows the grade's name and the rising message.
            popup.SetGrade(3, true);
            Assert.Equal("Elite", Label("GUI/PVPGradeChangeInfoPopup/uiGradeName"));
            Assert.Equal("Your PVP grade went up!", Label("GUI/PVPGradeChangeInfoPopup/uiMessage"));

            // For this grade and a fall, the name is hidden and the falling message is shown.
            popup.SetGrade(9, false);
            Assert.False(Shown("GUI/PVPGradeChangeInfoPopup/uiGradeName"));
            Assert.Equal("Your PVP grade went down.", Label("GUI/PVPGradeChangeInfoPopup/uiMessage"));

            // The prefab's tween calls these when it ends.
            popup.OnBeginTweenCompleted();
            popup.OnEndTweenCompleted();
            // One more frame is needed before the popup's GameObject is gone and Find returns
            // null.
            EngineLoop.RunFrame();
            Assert.Null(GameObject.Find("GUI/PVPGradeChangeInfoPopup"));
            Assert.Empty(EngineLoop.Exceptions);
        }
    }

    [Fact]
    public void TheGradeRewardPopupListsEveryGradeAndIsDestroyedWhenClosed()
    {
        using (GameWorld world = new GameWorld(true))
        {
            GUIManager.instance.OpenWindow(WindowType.PVPGradeRewardInfoPopup);
            // One frame is run after opening so the popup has built its rows before they are read.
            EngineLoop.RunFrame();
            Assert.Equal("PVP Grade Info", Label("GUI/PVPGradeRewardInfoPopup/uiPopupTitle"));
            PVPGradeRewardListItem[] rows = GameObject.Find("GUI/PVPGradeRewardInfoPopup").GetComponentsInChildren<PVPGradeRewardListItem>();
            // One row per grade, four in all.
            Assert.Equal(4, rows.Length);

            Tap("GUI/PVPGradeRewardInfoPopup/uiCloseButton");
            // The popup is destroyed on close, not just hidden, and again one frame passes before
            // it is gone.
            EngineLoop.RunFrame();
            Assert.Null(GameObject.Find("GUI/PVPGradeRewardInfoPopup"));
            Assert.Empty(EngineLoop.Exceptions);
        }
    }
    #endregion

    #region World boss
    [Fact]
    public void TheWorldBossLobbyShowsTheVoyageAndItsButtonsOpenTheirPopups()
    {
        using (GameWorld world = new GameWorld(true))
        {
            EnterWorldBossLobby(world);
            // Rank and score come from the default world boss reply.
            Assert.Equal("Rank 15", Label(Boss + "uiMyRankLabel"));
            Assert.Equal("123400", Label(Boss + "uiMyScoreLabel"));
            // worldBossLobbyObjs[1] is the object set this default cycle state shows. The
            // preparing test below sees [0].
            Assert.True(Shown(Boss + "worldBossLobbyObjs[1]"));
            Assert.True(Shown(Boss + "uiMapButton"));

            // Each button opens its popup while the lobby stays open.
            Tap(Boss + "uiRankInfoButton");
            Assert.True(IsOpen(WindowType.WorldBossLeaderBoardGUI));
            Tap(Boss + "uiRewardInfoButton");
            Assert.True(IsOpen(WindowType.WorldBossRewardInfoPopup));
            Tap(Boss + "uiPracticeButton");
            Assert.True(IsOpen(WindowType.WorldBossPracticeModePopup));
            Tap(Boss + "uiMapButton");
            Assert.True(IsOpen(WindowType.WorldBossMiniMapPopup));

            // The bar's close button also closes the minimap opened over the lobby, and returns to
            // the world lobby rather than the main lobby.
            Tap("GUI/LordInfoGUI/uiCloseButton");
            Assert.False(IsOpen(WindowType.WorldBossLobby));
            Assert.False(IsOpen(WindowType.WorldBossMiniMapPopup));
            Assert.True(IsOpen(WindowType.WorldLobby));
            Assert.Empty(EngineLoop.Exceptions);
        }
    }

    [Fact]
    public void TheExpeditionIsOpenedFromTheWorldBossLobbyAndLeadsBackToIt()
    {
        using (GameWorld world = new GameWorld(true))
        {
            EnterWorldBossLobby(world);
            // The expedition replaces the world boss lobby instead of opening over it.
            Tap(Boss + "uiExpeditionButton");
            Assert.False(IsOpen(WindowType.WorldBossLobby));
            Assert.True(IsOpen(WindowType.Expedetion));

            Tap("GUI/LordInfoGUI/uiCloseButton");
            // The world is run until answered before the lobby's return is checked.
            world.RunUntilAnswered();
            Assert.True(IsOpen(WindowType.WorldBossLobby));

            // Home goes straight to the main lobby and leaves no world lobby open under it.
            Tap("GUI/LordInfoGUI/uiHomeButton");
            Assert.True(IsOpen(WindowType.MainLobby));
            Assert.False(IsOpen(WindowType.WorldLobby));
            Assert.Empty(EngineLoop.Exceptions);
        }
    }

    [Fact]
    public void WhileRowingTheRankRewardAndBackButtonsDoNothing()
    {
        using (GameWorld world = new GameWorld(true))
        {
            EnterWorldBossLobby(world);
            WorldBossLobbyGUI lobby = (WorldBossLobbyGUI)GUIManager.instance.GetWindow(WindowType.WorldBossLobby);
            // While rowing, the rank button, the reward button and the bar's close button are all
            // switched off.
            lobby.SetButtonEventsWhileRowing(true);

            Tap(Boss + "uiRankInfoButton");
            Tap(Boss + "uiRewardInfoButton");
            Tap("GUI/LordInfoGUI/uiCloseButton");
            Assert.False(IsOpen(WindowType.WorldBossLeaderBoardGUI));
            Assert.False(IsOpen(WindowType.WorldBossRewardInfoPopup));
            // The close tap was ignored too, so the lobby is still open.
            Assert.True(lobby.isOpened);

            // Passing false restores the buttons' events.
            lobby.SetButtonEventsWhileRowing(false);
            Tap(Boss + "uiRankInfoButton");
            Assert.True(IsOpen(WindowType.WorldBossLeaderBoardGUI));

            // Today's voyage rowed to its end: the map opens on the weekly stamps.
            Reply(world, "WORLDBOSS_RESULT_ROWING", "{'ERROR':0,'battle_info':{'my_state':0,'voyage_count':3,'last_done_date':'2026-12-13T12:00:00'}}");
            // The request is sent directly instead of by a tap. The minimap opening and the map
            // button turning On come from handling its reply.
            NetworkManager.instance.SendWorldBossResultRowing(12, true, 100);
            world.RunUntilAnswered();
            Assert.True(IsOpen(WindowType.WorldBossMiniMapPopup));
            Assert.Equal(ButtonState.On, GameObject.Find(Boss + "uiMapButton").GetComponent<MenuButton>().state);
        }
    }

    [Fact]
    public void APreparingLobbyClaimsTheLastCyclesRewardOrTheSunkShipsRepair()
    {
        using (GameWorld world = new GameWorld(true))
        {
            // Cycle is an unclosed JSON fragment. Each reply below finishes the cycle_info object
            // with its own will_get_previous_cycle_reward and closing brace, and both share
            // cycle_no 12.
            const string Cycle = "'cycle_info':{'cycle_no':12,'cycle_state':0,'start_date':'2026-12-10T00:00:00','region_code':'b','world_type':1,";
            // A reward is still to be claimed, and the ship is at 8000 of 10000 HP, so not sunk.
            Reply(world, "WORLDBOSS_GET_MY_INFO", "{'ERROR':0," + Cycle + "'will_get_previous_cycle_reward':true},'ship_info':{'current_hp':8000,'max_hp':10000}}");
            EnterWorldBossLobby(world);
            // Asserts the reward request was sent exactly once, not repeated on a later update.
            Assert.Single(world.server.Requests, r => r.Contains("WORLDBOSS_GET_REWARD")); // the reward is claimed once
            // The claim names the cycle from cycle_info.
            Assert.Contains("\"cycle_no\":12", world.LastRequest("WORLDBOSS_GET_REWARD"));
            Assert.True(IsOpen(WindowType.WorldBossRewardResultPopup));
            Assert.True(Shown(Boss + "worldBossLobbyObjs[0]"));
            // A ship with HP left gets no repair request.
            Assert.Null(world.LastRequest("WORLDBOSS_RESULT_REPAIR"));

            Tap("GUI/LordInfoGUI/uiCloseButton");
            // Both replies are replaced before re-entering. No reward is waiting now, and
            // current_hp 0 marks the ship as sunk.
            Reply(world, "WORLDBOSS_GET_MY_INFO", "{'ERROR':0," + Cycle + "'will_get_previous_cycle_reward':false},'ship_info':{'current_hp':0,'max_hp':10000}}");
            Reply(world, "WORLDBOSS_RESULT_REPAIR", "{'ERROR':0,'ship_info':{'current_hp':10000,'max_hp':10000}}");
            // The close above left the world lobby open, so its button is tapped directly.
            Tap("GUI/WorldLobbyGUI/uiWorldBossDgButton");
            world.RunUntilAnswered();
            // The repair request carries the same cycle number.
            Assert.Contains("\"cycle_no\":12", world.LastRequest("WORLDBOSS_RESULT_REPAIR"));
            Assert.Equal("Your ship has been repaired.", Label("GUI/MessageBoxGUIResultAlram/uiMessageLabel"));
        }
    }

    [Fact]
    public void ARescueResultTellsTheRescuesAndTheRewardAndClosesWithOK()
    {
        using (GameWorld world = new GameWorld(true))
        {
            EnterWorldBossLobby(world);
            // The reply reports rescue_count 3 and voyage_count 2, with reward position 0 and
            // count 2.
            Reply(world, "WORLDBOSS_ACT_RESCUE", "{'ERROR':0,'battle_info':{'my_state':0,'voyage_count':2,'rescue_count':3},'reward_id':90001,'reward_pos':0,'reward_count':2}");
            NetworkManager.instance.SendGetRescueActivityRestult(12);
            world.RunUntilAnswered();

            Assert.True(IsOpen(WindowType.RescueActivityResultPopup));
            // The shown number is not rescue_count itself: here 3 gives 2, and 4 below gives 1.
            Assert.Equal("Rescues: 2", Label("GUI/RescueActivityResultPopup/uiMessageLabel"));
            Assert.Equal("Gold x2", Label("GUI/RescueActivityResultPopup/uiRewardCountLabel"));
            // The result popup comes with the bar open over it.
            Assert.True(IsOpen(WindowType.LordInfo));

            Tap("GUI/RescueActivityResultPopup/uiCloseButton");
            Assert.False(IsOpen(WindowType.RescueActivityResultPopup));

            // A reward place out of the table's three leaves the reward empty.
            Reply(world, "WORLDBOSS_ACT_RESCUE", "{'ERROR':0,'battle_info':{'my_state':0,'voyage_count':2,'rescue_count':4},'reward_id':90001,'reward_pos':5,'reward_count':2}");
            // Same command again. Only rescue_count and reward_pos differ.
            NetworkManager.instance.SendGetRescueActivityRestult(12);
            world.RunUntilAnswered();
            Assert.Equal("Rescues: 1", Label("GUI/RescueActivityResultPopup/uiMessageLabel"));
            // The message is still updated while the reward label stays empty.
            Assert.Equal(string.Empty, Label("GUI/RescueActivityResultPopup/uiRewardCountLabel"));
            Assert.Empty(EngineLoop.Exceptions);
        }
    }
    #endregion

    #region Achievements
    [Fact]
    public void TheAchievementsOpenOnATabWithARewardAndTheirTabsSwitchPages()
    {
        using (GameWorld world = new GameWorld(true))
        {
            world.EnterLobby();
            Tap("GUI/MainLobbyGUI/uiAchievementButton");
            world.RunUntilAnswered();

            // Opening the achievements fetches the daily list, and the window is checked only
            // after it is answered.
            Assert.NotNull(world.LastRequest("GET_ACHIEVE_DAILY_LIST"));
            Assert.Equal("35", Label("GUI/AchievementGUI/uiAchievementPoint"));
            Assert.True(Shown("GUI/AchievementGUI/uiTabPages[0]"));
            // The tag on tab_5 marks the tab that has a reward waiting.
            Assert.True(Shown("GUI/AchievementGUI/baseTabGroup/tab_5/uiTagObjects[0]"));

            // Switching tabs shows only the chosen page.
            Tap("GUI/AchievementGUI/baseTabGroup/tab_5");
            Assert.True(Shown("GUI/AchievementGUI/uiTabPages[5]"));
            Assert.False(Shown("GUI/AchievementGUI/uiTabPages[0]"));

            // Home closes the achievements and returns to the main lobby.
            Tap("GUI/LordInfoGUI/uiHomeButton");
            Assert.False(IsOpen(WindowType.Achievement));
            Assert.True(IsOpen(WindowType.MainLobby));
            Assert.Empty(EngineLoop.Exceptions);
        }
    }

    [Fact]
    public void OneAchievementsRewardIsTakenAndTold()
    {
        using (GameWorld world = new GameWorld(true))
        {
            world.EnterLobby();
            Tap("GUI/MainLobbyGUI/uiAchievementButton");
            world.RunUntilAnswered();

            // The row is reached through its instantiated prefab's (Clone) name under the first
            // page's table.
            Tap("GUI/AchievementGUI/uiTabPages[0]/uiAchievementTable/uiItemPrefab(Clone)/uiRewardButton");
            world.RunUntilAnswered();

            // The request names the achievement by its acv_code.
            Assert.Contains("\"acv_code\":\"", world.LastRequest("REQ_REWARD_ACHIEVE"));
            // The reply raises the points from 35 to 45, and the reward popup opens over the page.
            Assert.Equal("45", Label("GUI/AchievementGUI/uiAchievementPoint"));
            Assert.True(Shown("GUI/AchievementGUI/uiRewardPopup"));
            Assert.Equal("Achievement 1 complete! You received x10.", Label("GUI/AchievementGUI/uiRewardPopup/uiMessageLabel"));
            Assert.Empty(EngineLoop.Exceptions);
        }
    }

    [Fact]
    public void AllRewardsOfATabAreTakenAndShownInTheAllRewardWindow()
    {
        using (GameWorld world = new GameWorld(true))
        {
            world.EnterLobby();
            Tap("GUI/MainLobbyGUI/uiAchievementButton");
            world.RunUntilAnswered();

            // The reply gives one viewed reward entry and one game reward.
            Reply(world, "REQ_REWARD_ACHIEVE_ALL", "{'ERROR':0,'achieve_point':40,'view_list':[{'reward_gold':500,'reward_jewelry':5}],'game_reward':[{'reward_type':2,'code':'','count':100}]}");
            Tap("GUI/AchievementGUI/allRewardButton");
            world.RunUntilAnswered();

            // The request lists the codes of the tab's achievements in acv_code_list.
            Assert.Contains("\"acv_code_list\":[\"", world.LastRequest("REQ_REWARD_ACHIEVE_ALL"));
            Assert.True(IsOpen(WindowType.AchievementAllReward));
            Assert.True(Shown("GUI/AchievementAllRewardGUI/uiMailRewardMessageObject"));
            // The all-reward window shows 15 reward icons for this reply.
            Assert.Equal(15, GameObject.Find("GUI/AchievementAllRewardGUI/rewardScollView").GetComponentsInChildren<RewardIcon>().Length);
            // The OK tap waits for the InputBreaker window to close, with 60 passed as the run's
            // limit.
            EngineLoop.RunUntil(() => !IsOpen(WindowType.InputBreaker), 60);

            Tap("GUI/AchievementAllRewardGUI/OKButton[0]");
            Assert.False(IsOpen(WindowType.AchievementAllReward));
            Assert.Empty(EngineLoop.Exceptions);
        }
    }

    [Fact]
    public void ATabWithNothingToTakeRefusesAllRewardsAndADailyResetAsksForTheNewList()
    {
        using (GameWorld world = new GameWorld(true))
        {
            world.EnterLobby();
            // Set before opening, so the window asks for a new daily list with
            // UPDATE_ACHIEVE_DAILY_LIST instead of fetching it.
            AchievementManager.instance.isDailyAchieveReset = true;
            Tap("GUI/MainLobbyGUI/uiAchievementButton");
            world.RunUntilAnswered();
            Assert.NotNull(world.LastRequest("UPDATE_ACHIEVE_DAILY_LIST"));
            Assert.Null(world.LastRequest("GET_ACHIEVE_DAILY_LIST"));

            // tab_2 has nothing to take. The refusal happens on the client: no request is sent,
            // and a message box says so.
            Tap("GUI/AchievementGUI/baseTabGroup/tab_2");
            Tap("GUI/AchievementGUI/allRewardButton");
            Assert.Null(world.LastRequest("REQ_REWARD_ACHIEVE_ALL"));
            Assert.Equal("There are no rewards to receive.", Label("GUI/MessageBoxGUIResultAlram/uiMessageLabel"));
        }
    }
    #endregion

    #region Guide quests
    [Fact]
    public void AGuideQuestsRewardIsClaimedAndTheNextStepShown()
    {
        using (GameWorld world = new GameWorld(true))
        {
            world.EnterLobby();
            Tap("GUI/MainLobbyGUI/uiGuideQuestButton");
            world.RunUntilAnswered();
            // The default step is complete, so there is nowhere to move and the move button is
            // hidden.
            Assert.Equal("02 Grow Aria", Label("GUI/GuideQuestGUI/uiSubQuestTitleLabel"));
            Assert.False(Shown("GUI/GuideQuestGUI/moveButton"));

            Tap("GUI/GuideQuestGUI/rewardButton");
            world.RunUntilAnswered();

            // The claim sends the sub quest code with quest_state 2.
            Assert.Contains("\"quest_code_sub\":102,\"quest_state\":2", world.LastRequest("CLEAR_LOBBY_QUEST"));
            Assert.Equal("Grow Aria", Label("GUI/GuideQuestGUI/uiRewardPopup/uiQuestTitleLabel"));
            // After the reward popup's OK, the window shows the next step. That step is under way,
            // so the move button replaces the reward button.
            Tap("GUI/GuideQuestGUI/uiRewardPopup/uiOKButton");
            Assert.Equal("01 Free Capsule", Label("GUI/GuideQuestGUI/uiSubQuestTitleLabel"));
            Assert.True(Shown("GUI/GuideQuestGUI/moveButton"));
            Assert.False(Shown("GUI/GuideQuestGUI/rewardButton"));
            Assert.Empty(EngineLoop.Exceptions);
        }
    }

    [Fact]
    public void AStepUnderWayMovesThePlayerToItsMenuAndOneWithNowhereToGoOffersOK()
    {
        using (GameWorld world = new GameWorld(true))
        {
            // Queued before entering, since the lobby takes its quest state from this reply. The
            // step is under way with sub quest 211.
            Reply(world, "GET_CLEAR_LOBBY_QUEST", "{'ERROR':0,'quest_code':2,'quest_code_sub':211,'quest_state':0}");
            world.EnterLobby();
            Tap("GUI/MainLobbyGUI/uiGuideQuestButton");
            // Move closes the popup and the lobby, opens the step's menu, and records the sub
            // quest in GuideProcessManager.
            Tap("GUI/GuideQuestGUI/moveButton");

            Assert.False(IsOpen(WindowType.GuideQuestPopupGUI));
            Assert.False(IsOpen(WindowType.MainLobby));
            Assert.True(IsOpen(WindowType.GachaShop));
            Assert.Equal(211, GuideProcessManager.instance.guideQuestSubId);

            // Puts the quest on a READY sub quest before reopening. That step has no move button,
            // and OK only closes the popup.
            GuideQuestManager.instance.SetQuestSub(1, 103, GuideQuestSubState.READY);
            GUIManager.instance.OpenWindow(WindowType.GuideQuestPopupGUI);
            Assert.False(Shown("GUI/GuideQuestGUI/moveButton"));
            Tap("GUI/GuideQuestGUI/okButton");
            Assert.False(IsOpen(WindowType.GuideQuestPopupGUI));
        }
    }

    [Fact]
    public void TheGuideQuestInfoShowsItsRewardDetailAndReturnsToTheQuest()
    {
        using (GameWorld world = new GameWorld(true))
        {
            world.EnterLobby();
            Tap("GUI/MainLobbyGUI/uiGuideQuestButton");
            // The detail button replaces the quest popup with the info popup.
            Tap("GUI/GuideQuestGUI/showDetailButton");
            Assert.False(IsOpen(WindowType.GuideQuestPopupGUI));
            Assert.True(IsOpen(WindowType.GuideQuestInfoPopupGUI));
            Assert.Equal("Guide Quest Info", Label("GUI/GuideQuestInfoGUI/popupTileLabel"));

            Assert.False(Shown("GUI/GuideQuestInfoGUI/rewardDetailPopup"));
            // The reward detail is hidden until its button is tapped.
            Tap("GUI/GuideQuestInfoGUI/showRewardButton");
            Assert.True(Shown("GUI/GuideQuestInfoGUI/rewardDetailPopup"));

            // OK on the info popup reopens the quest popup it came from.
            Tap("GUI/GuideQuestInfoGUI/OkButton");
            Assert.False(IsOpen(WindowType.GuideQuestInfoPopupGUI));
            Assert.True(IsOpen(WindowType.GuideQuestPopupGUI));

            // The back key closes the quest itself.
            Assert.True(InputController.instance.OnBackKey());
            Assert.False(IsOpen(WindowType.GuideQuestPopupGUI));
            Assert.Empty(EngineLoop.Exceptions);
        }
    }
    #endregion
}
