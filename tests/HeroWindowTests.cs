/*
 * Drives the hero and team windows end to end by tapping GUI object paths and reading their
 * labels, checking open windows, manager state and the JSON each request sent to world.server.
 * Each test builds a GameWorld inside using and enters the lobby, or opens through the HeroInfo
 * helper. A test that needs a particular answer calls world.server.SetReply before the tap that
 * sends the request, then world.RunUntilAnswered; otherwise the default reply is used. Some tests
 * change inventory data directly before navigating, so the window reads the changed hero when it
 * refreshes. Every test ends by requiring EngineLoop.Exceptions to be empty, so an exception
 * thrown inside a frame fails the test even when the labels match.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;
using static GameWorld;

/// <summary>
/// The hero and team windows as the player reaches them from the lobby: the hero inventory, the
/// hero info of both seasons with its parts, the team windows and the monster detail, against the
/// server stand-in's reply files (heroes Aria 11, Bram 12 and Cael 13).
/// </summary>
public class HeroWindowTests
{
    /// <summary>The names on the inventory's first slots, in the order shown.</summary>
    static List<string> Names(string window, int count)
    {
        // Slots are read from index 0 up to count - 1, so the list keeps display order and can be
        // compared against an expected sort order; for example, a count of 3 reads
        // playerIconPrefab_0, _1 and _2.
        List<string> names = new List<string>();
        for (int i = 0; i < count; i++)
            names.Add(Label("GUI/" + window + "/_uiItemSlotParent/playerIconPrefab_" + i + "/uiNameLabel"));
        return names;
    }


    /// <summary>
    /// Lets reply and request JSON be written with single quotes inside C# strings; for example,
    /// {'ERROR':0} becomes {"ERROR":0}. Every single quote is replaced, so text passed here must
    /// not need an apostrophe inside a value.
    /// </summary>
    static string J(string json)
    {
        return json.Replace('\'', '"');
    }

    /// <summary>
    /// The lobby reached, the hero inventory opened and its first hero (Aria) opened: the info tab
    /// shows her details.
    /// </summary>
    static GameWorld HeroInfo()
    {
        // The world is handed back undisposed; each caller wraps the result in using so it is
        // disposed when the test ends.
        GameWorld world = new GameWorld(true);
        world.EnterLobby();
        Tap("GUI/MainLobbyGUI/uiHeroButton");
        Tap("GUI/InventoryCreatureGUI/_uiItemSlotParent/playerIconPrefab_0");
        // The name is read from the season 2 detail window, so the tap on the first slot must land
        // in the season 2 hero info.
        Assert.Equal("Aria", Label(Detail2 + "uiNameLabel"));
        return world;
    }

    /// <summary>
    /// The portrait and the detail window follow the same selected hero, so tests check either path
    /// to see which hero is shown.
    /// </summary>
    const string Season2 = "GUI/HeroInfoMenuGUISeason2/heroPortraitParent/HeroInfoPortraitSeason2/";
    const string Detail2 = "GUI/HeroInfoDetailInfoGUISeason2/";

    [Fact]
    public void TheHeroInventorySortsFiltersInvertsAndOpensAHero()
    {
        using (GameWorld world = new GameWorld(true))
        {
            world.EnterLobby();
            Tap("GUI/MainLobbyGUI/uiHeroButton");
            Assert.True(GUIManager.instance.IsOpen(WindowType.InventoryCreature));
            // Three heroes fill three slots, which the later filter and order checks rely on.
            Assert.Equal("(3/3)", Label("GUI/InventoryCreatureGUI/uiInventoryCapacity"));
            Assert.Equal(new[] { "Aria", "Bram", "Cael" }, Names("InventoryCreatureGUI", 3));

            // Opening the sort popup and choosing its second button selects Power; the choice is
            // stored in GameConfig as well as shown on the label.
            Tap("GUI/InventoryCreatureGUI/sortPopup/uiSelectButton");
            Tap("GUI/InventoryCreatureGUI/sortPopup/uiPopupButtons[1]");
            Assert.Equal(InventoryCreatureSortType.Power, GameConfig.instance.creatureSortType);
            Assert.Equal("Power", Label("GUI/InventoryCreatureGUI/sortPopup/uiSelectLabel"));

            // inverseOrder becomes -1, and the expected list is exactly the reverse of the shown
            // order.
            Tap("GUI/InventoryCreatureGUI/uiInverseOrderButton");
            Assert.Equal(-1, GameConfig.instance.inverseOrder);
            Assert.Equal(new[] { "Cael", "Bram", "Aria" }, Names("InventoryCreatureGUI", 3));

            // With the third combat-type toggle applied, only Cael remains; the second slot object
            // is gone entirely rather than left empty.
            Tap("GUI/InventoryCreatureGUI/uiFilterButton");
            Tap("GUI/SortOptionSettingPopup/uiCombatTypeToggles[2]");
            Tap("GUI/SortOptionSettingPopup/uiOKButton");
            Assert.Equal("Cael", Label("GUI/InventoryCreatureGUI/_uiItemSlotParent/playerIconPrefab_0/uiNameLabel"));
            Assert.Null(GameObject.Find("GUI/InventoryCreatureGUI/_uiItemSlotParent/playerIconPrefab_1"));

            // Opening a hero from the inventory replaces the inventory window with the hero info
            // window.
            Tap("GUI/InventoryCreatureGUI/_uiItemSlotParent/playerIconPrefab_0");
            Assert.True(GUIManager.instance.IsOpen(WindowType.HeroInfo));
            Assert.False(GUIManager.instance.IsOpen(WindowType.InventoryCreature));
            Assert.Empty(EngineLoop.Exceptions);
        }
    }

    [Fact]
    public void HeroInfoBrowsesTheHeroesAndLevelsOneUpWithMonsters()
    {
        using (GameWorld world = HeroInfo())
        {
            Assert.Equal("Aria", Label(Season2 + "uiNameLabel"));
            // From Aria, right goes to Bram. The two lefts go from Bram to Aria and then to Cael,
            // so left wraps from the first hero to the last.
            Tap(Season2 + "uiRightIndexButton");
            Assert.Equal("Bram", Label(Detail2 + "uiNameLabel"));
            Tap(Season2 + "uiLeftIndexButton");
            Tap(Season2 + "uiLeftIndexButton");
            Assert.Equal("Cael", Label(Season2 + "uiNameLabel"));

            Tap(Detail2 + "uiLevelUpButton");
            Assert.True(GUIManager.instance.IsOpen(WindowType.HeroInfoLevelUp));
            // The first material button picks material 25, as the request's stuff_idx_list shows;
            // the reply must be set before the compose tap sends the request.
            Tap("GUI/HeroInfoLevelUpGUISeason2/uiMaterialButtons[0]");
            world.server.SetReply("SUMEXP_CREATURE", J("{'ERROR':0,'left_gold':120000,'left_cash_gold':5400,'s_result':1,'creature':{'crs_idx':13,'crs_code':'100301','grade':1,'crs_level':21}}"));
            Tap("GUI/HeroInfoLevelUpGUISeason2/uiComposeButton");
            world.RunUntilAnswered();

            Assert.Contains("\"origin_idx\":13,\"stuff_idx_list\":[25]", world.LastRequest("SUMEXP_CREATURE"));
            // The reply carries level 21, and the label shows 21/40, so the 40 comes from the
            // hero's stored limit rather than from this reply.
            Assert.Equal("Lv 21/40", Label(Season2 + "uiLevelLabel"));
            // The manager's copy of hero 13 is updated too, not only the label.
            Assert.Equal(21, InventoryCreatureManager.instance.GetItem(13L).level);
            Assert.Empty(EngineLoop.Exceptions);
        }
    }

    [Fact]
    public void HeroInfoLevelsASkillWithAGeneAndUpgradesAPotential()
    {
        using (GameWorld world = HeroInfo())
        {
            Tap(Detail2 + "uiSkillButton");
            Assert.Equal("Lv 5", Label("GUI/HeroInfoCreatureSkillGUI/uiSkillLevelLabels[0]"));
            // Aria starts with one gene, which is exactly enough for one skill level-up.
            Assert.Equal("Genes 1/10", Label("GUI/HeroInfoCreatureSkillGUI/uiGeneCountLabel"));
            // The reply sets gene_count to 0 and skill_level_01 to 6, which the labels below must
            // show.
            world.server.SetReply("SKILL_LEVELUP_CREATURE", J("{'ERROR':0,'gene_info':{'gene_code':'700001','gene_count':0}," +
                "'creature':{'crs_idx':11,'crs_code':'100102','grade':2,'crs_level':40,'skill_level_01':6,'skill_level_02':4}}"));
            Tap("GUI/HeroInfoCreatureSkillGUI/uiSkillLevelUpButtons[0]");
            world.RunUntilAnswered();
            Assert.Contains("\"gene_code\":\"700001\"", world.LastRequest("SKILL_LEVELUP_CREATURE"));
            Assert.Equal("Lv 6", Label("GUI/HeroInfoCreatureSkillGUI/uiSkillLevelLabels[0]"));
            Assert.Equal("Genes 0/10", Label("GUI/HeroInfoCreatureSkillGUI/uiGeneCountLabel"));

            // The gene spent, the next level-up is refused.
            world.server.ClearRequests();
            Tap("GUI/HeroInfoCreatureSkillGUI/uiSkillLevelUpButtons[0]");
            // Because the requests were cleared, a null here proves the refused level-up sent
            // nothing to the server.
            Assert.Null(world.LastRequest("SKILL_LEVELUP_CREATURE"));
            Assert.Equal(StringTableManager.GetString(ClientMessage.NotEnoughGene), AlarmManager.instance.current.messageText);
            // The alarm box must be closed before the next taps can reach the hero windows.
            Tap("GUI/MessageBoxGUIResultAlram/uiOKButton");

            // A knight's skills are those of the knight's job.
            Tap(Season2 + "uiRightIndexButton");
            Tap(Detail2 + "uiSkillButton");
            // Right moves to Bram; the skill window then names his first skill, and left returns
            // to Aria for the potential checks.
            Assert.Equal("Iron Wall", Label("GUI/HeroInfoCreatureSkillGUI/uiSkillNameLabels[0]"));
            Tap(Season2 + "uiLeftIndexButton");

            Tap(Detail2 + "uiPotentialButton");
            // Opening the potential window closes the skill window.
            Assert.False(GUIManager.instance.IsOpen(WindowType.HeroInfoCretureSkill));
            // The fourth slot button holds potential 114; no reply is set, so the unlock uses the
            // default reply. Slot labels count from 1, so button index 3 reads "Slot 4".
            Tap("GUI/HeroInfoPotentialUPGUI/uiSlotButtons[3]");
            Tap("GUI/HeroInfoPotentialUPGUI/uiUnlockButton");
            world.RunUntilAnswered();
            Assert.Contains("\"origin_idx\":11,\"potential_idx\":114", world.LastRequest("UNLOCK_POTENTIAL"));
            Assert.Equal("Slot 4: grade 1, phase 1, Lv 1", Label("GUI/HeroInfoPotentialUPGUI/uiSlotButtons[3]/Label"));
            Tap("GUI/HeroInfoPotentialUPGUI/uiSlotButtons[1]");
            // The second slot holds potential 112; the reply raises it to phase 2 and level 2.
            world.server.SetReply("UPGRADE_POTENTIAL_SLOT", J("{'ERROR':0,'left_manastone':2200,'potential':{'idx':112,'pt_no':2,'pt_code':1002,'pt_phase':2,'pt_level':2}}"));
            Tap("GUI/HeroInfoPotentialUPGUI/uiUpgradeButton");
            world.RunUntilAnswered();
            Assert.Contains("\"origin_idx\":11,\"potential_idx\":112", world.LastRequest("UPGRADE_POTENTIAL_SLOT"));
            Assert.Equal("Slot 2: grade 2, phase 2, Lv 2", Label("GUI/HeroInfoPotentialUPGUI/uiSlotButtons[1]/Label"));
            // The detail window's potential label is refreshed by the same upgrade.
            Assert.Equal("Slot 2: grade 2, phase 2, Lv 2", Label(Detail2 + "uiPotentialLabels[1]"));

            // A reroll's result and its Keep show only until the choice is answered.
            Tap("GUI/HeroInfoPotentialUPGUI/uiSlotButtons[0]");
            // Reroll and Keep both use default replies; after Keep is answered, the result label
            // and the Keep button are removed rather than hidden.
            Tap("GUI/HeroInfoPotentialUPGUI/uiRerollButton");
            world.RunUntilAnswered();
            Assert.Equal("Slot 1: grade 4, phase 1, Lv 1", Label("GUI/HeroInfoPotentialUPGUI/uiResultAfterLabel"));
            Tap("GUI/HeroInfoPotentialUPGUI/uiKeepButton");
            world.RunUntilAnswered();
            Assert.Null(GameObject.Find("GUI/HeroInfoPotentialUPGUI/uiResultAfterLabel"));
            Assert.Null(GameObject.Find("GUI/HeroInfoPotentialUPGUI/uiKeepButton"));
            Assert.Empty(EngineLoop.Exceptions);
        }
    }

    [Fact]
    public void HeroInfoRebirthsAwakensAndBreaksTheLimitOfHeroesAtTheirLimit()
    {
        using (GameWorld world = HeroInfo())
        {
            InventoryCreatureData bram = InventoryCreatureManager.instance.GetItem(12L);
            // Bram is raised to his limit before he is selected, so the detail window reads the
            // limit when it shows him and offers Rebirth.
            bram.level = bram.maxLevel;
            Tap(Season2 + "uiRightIndexButton");
            Assert.Equal("Rebirth", Label(Detail2 + "uiRebirthButton/Label"));
            // The level-up window opened here stays open, so the later check can see that it also
            // shows the reborn hero.
            Tap(Detail2 + "uiLevelUpButton");
            Tap(Detail2 + "uiRebirthButton");
            world.server.SetReply("REBIRTH_CREATURE", J("{'ERROR':0,'rebirth_creature':{'crs_idx':12,'crs_code':'100201','grade':2,'crs_level':1}," +
                "'creature_level_max':{'crs_idx':12,'level_max':50},'lord_info':{'gold':120000}}"));
            Tap("GUI/HeroInfoRebirthPopupGUI/uiOkButton");
            world.RunUntilAnswered();
            Assert.Contains("\"crs_idx\":12", world.LastRequest("REBIRTH_CREATURE"));
            Assert.Equal("Grade 2", Label(Season2 + "uiGradeLabel"));
            Assert.Equal("Lv 1/50", Label(Detail2 + "uiLevelLabel"));
            Assert.Equal("Bram Lv 1/50", Label("GUI/HeroInfoLevelUpGUISeason2/uiHeroLabel"));
            // The rebirth popup closes by itself; RunUntil runs frames until it is closed and
            // returns true only if that happens within the limit of 300.
            Assert.True(EngineLoop.RunUntil(() => GUIManager.instance.IsOpen(WindowType.HeroInfoRebirthPopupGUI) == false, 300));

            InventoryCreatureData cael = InventoryCreatureManager.instance.GetItem(13L);
            // At grade 5 and at his limit, Cael's button reads Awakening instead of Rebirth.
            cael.grade = 5;
            cael.level = cael.maxLevel;
            Tap(Season2 + "uiRightIndexButton");
            Assert.Equal("Awakening", Label(Detail2 + "uiRebirthButton/Label"));
            Tap(Detail2 + "uiRebirthButton");
            // The awakening reply raises Cael to grade 6 at level 1 with a maximum of 60.
            world.server.SetReply("REBIRTH_CREATURE", J("{'ERROR':0,'rebirth_creature':{'crs_idx':13,'crs_code':'100301','grade':6,'crs_level':1},'creature_level_max':{'crs_idx':13,'level_max':60}}"));
            Tap("GUI/HeroInfoAwakeningPopupGUI/uiOkButton");
            world.RunUntilAnswered();
            Assert.Contains("\"crs_idx\":13", world.LastRequest("REBIRTH_CREATURE"));
            Assert.True(EngineLoop.RunUntil(() => GUIManager.instance.IsOpen(WindowType.HeroInfoAwakeningPopupGUI) == false, 300));
            Assert.Equal("Grade 6", Label(Season2 + "uiGradeLabel"));

            // After the level is raised again, moving left and back right reselects Cael, so the
            // detail window refreshes with the new level before the limit break.
            cael.level = cael.maxLevel;
            Tap(Season2 + "uiLeftIndexButton");
            Tap(Season2 + "uiRightIndexButton");
            Tap(Detail2 + "uiLimitBreakButton");
            // The reply raises the maximum to 70 at level 60, which gives the "Lv 60/70" label
            // checked below.
            world.server.SetReply("CREATURE_TRANSCEND", J("{'ERROR':0,'lord_info':{'gold':100000},'creature_level_max':{'crs_idx':13,'level_max':70},'creature':{'crs_idx':13,'crs_code':'100301','grade':6,'crs_level':60}}"));
            Tap("GUI/HeroInfoLimitBreakPopupGUI/uiOkButton");
            world.RunUntilAnswered();
            Assert.Contains("\"crs_idx\":13", world.LastRequest("CREATURE_TRANSCEND"));
            Assert.False(GUIManager.instance.IsOpen(WindowType.HeroInfoLimitBreakPopupGUI));
            Assert.Equal("Lv 60/70", Label(Detail2 + "uiLevelLabel"));
            Assert.Empty(EngineLoop.Exceptions);
        }
    }

    [Fact]
    public void HeroInfoEquipmentRuneAndCostumeTabsShowTheHerosItems()
    {
        using (GameWorld world = HeroInfo())
        {
            // The equipment tab replaces the detail info window.
            Tap("GUI/HeroInfoMenuGUISeason2/tabGroup/tab_1");
            Assert.True(GUIManager.instance.IsOpen(WindowType.HeroInfoEquipment));
            Assert.False(GUIManager.instance.IsOpen(WindowType.HeroInfoDetailInfo));
            world.server.SetReply("SET_EQUIPMENT", J("{'ERROR':0,'equips':[{'equip_idx':46,'crs_idx':11,'equip_state':'E'}]}"));
            // The first spare button is item 46; the reply marks it equipped ('E') on hero 11.
            Tap("GUI/HeroInfoEquipmentGUI/uiSpareButtons[0]");
            world.RunUntilAnswered();
            Assert.Contains("\"equip_idx\":46", world.LastRequest("SET_EQUIPMENT"));
            Assert.Equal("Grade 3, quality 2, +4", Label("GUI/HeroInfoEquipmentGUI/uiWornLabels[0]"));

            // The costume tab shows Aria's one costume and no empty rows.
            Tap("GUI/HeroInfoMenuGUISeason2/tabGroup/tab_2");
            Assert.Equal("Aria Costume 1", Label("GUI/CostumeGUI/uiCostumeNameLabels[0]"));
            Assert.Null(GameObject.Find("GUI/CostumeGUI/uiCostumeNameLabels[1]"));
            Assert.Null(GameObject.Find("GUI/CostumeGUI/uiWornMarks[1]"));
            Assert.Null(GameObject.Find("GUI/CostumeGUI/uiCostumeButtons[1]"));

            Tap("GUI/HeroInfoMenuGUISeason2/tabGroup/tab_4");
            // Switching to the rune tab closes the equipment window.
            Assert.False(GUIManager.instance.IsOpen(WindowType.HeroInfoEquipment));
            // The third slot is selected before mounting, so rune 53 goes into it, shown as "Slot
            // 3" because labels count from 1.
            Tap("GUI/HeroInfoRuneGUI/uiSlotButtons[2]");
            world.server.SetReply("RUNE_MOUNT", J("{'ERROR':0,'runes':[{'rune_idx':53,'crs_idx':11}]}"));
            Tap("GUI/HeroInfoRuneGUI/uiSpareButtons[0]");
            world.RunUntilAnswered();
            Assert.Contains("\"rune_idx\":53", world.LastRequest("RUNE_MOUNT"));
            Assert.Equal("Slot 3: Grade 2 +0", Label("GUI/HeroInfoRuneGUI/uiSlotButtons[2]/Label"));

            Tap("GUI/HeroInfoRuneGUI/uiSlotButtons[0]");
            Tap("GUI/HeroInfoRuneGUI/uiTakeOffButton");
            world.RunUntilAnswered();
            // Taking off the first slot sends slot number 1, so the request counts slots from 1
            // while the buttons are indexed from 0.
            Assert.Contains("\"crs_idx\":11,\"slot_list\":[1]", world.LastRequest("RUNE_UNDRESS"));
            Assert.Equal("Slot 1: Empty", Label("GUI/HeroInfoRuneGUI/uiSlotButtons[0]/Label"));
            Assert.Empty(EngineLoop.Exceptions);
        }
    }

    [Fact]
    public void TheSeason1HeroMenuBrowsesAndOpensItsPanels()
    {
        using (GameWorld world = new GameWorld(true))
        {
            world.EnterLobby();
            // The season 1 menu is created and given hero 11 directly instead of through the
            // lobby, which opens the season 2 window. Its detail button still opens the season 2
            // detail window, as the Detail2 path shows.
            HeroInfoMenuGUI menu = GUIManager.instance.CreateGUI<HeroInfoMenuGUI>(WindowType.HeroInfo, null);
            menu.OpenWindow();
            menu.OnSelectItemAtInvenData(InventoryCreatureManager.instance.GetItem(11L), HeroMenuType.DetailStat);
            Tap("GUI/HeroInfoMenuGUI/uiDetailButton");
            Assert.Equal("Aria", Label(Detail2 + "uiNameLabel"));
            Tap("GUI/HeroInfoMenuGUI/uiRightIndexButton");
            Assert.Equal("Bram", Label(Detail2 + "uiNameLabel"));

            // Each menu button swaps in its own panel; the skill panel replaces the detail info,
            // and the potential panel follows the hero currently selected, Bram.
            Tap("GUI/HeroInfoMenuGUI/uiSkillButton");
            Assert.True(GUIManager.instance.IsOpen(WindowType.HeroInfoCretureSkill));
            Assert.False(GUIManager.instance.IsOpen(WindowType.HeroInfoDetailInfo));
            Tap("GUI/HeroInfoMenuGUI/uiMenuButtonPotentail");
            Assert.Equal("Bram", Label("GUI/HeroInfoPotentialUPGUI/uiHeroNameLabel"));
            Tap("GUI/HeroInfoMenuGUI/uiMenuButtonEquip");
            Assert.True(GUIManager.instance.IsOpen(WindowType.HeroInfoEquipment));
            Tap("GUI/HeroInfoMenuGUI/uiMenuButtonLevelUp");
            Assert.True(GUIManager.instance.IsOpen(WindowType.HeroInfoLevelUp));

            // Bram is set to level 40 before the rebirth panel opens; opening that panel closes
            // the level-up window.
            InventoryCreatureManager.instance.GetItem(12L).level = 40;
            Tap("GUI/HeroInfoMenuGUI/uiMenuButtonRebirth");
            Assert.False(GUIManager.instance.IsOpen(WindowType.HeroInfoLevelUp));
            Tap("GUI/HeroInfoRebirthGUI/uiRebirthButton");
            world.server.SetReply("REBIRTH_CREATURE", J("{'ERROR':0,'rebirth_creature':{'crs_idx':12,'crs_code':'100201','grade':2,'crs_level':1},'creature_level_max':{'crs_idx':12,'level_max':50}}"));
            // The rebirth is confirmed through the result alarm box; the reply sets the level to 1
            // with a maximum of 50.
            Tap("GUI/MessageBoxGUIResultAlram/uiOKButton");
            world.RunUntilAnswered();
            Assert.Contains("\"crs_idx\":12", world.LastRequest("REBIRTH_CREATURE"));
            Assert.Equal("Lv 1/50", Label("GUI/HeroInfoRebirthGUI/uiLevelLabel"));
            // Moving left from Bram selects Aria, and the rebirth panel follows the selection.
            Tap("GUI/HeroInfoMenuGUI/uiLeftIndexButton");
            Assert.Equal("Aria", Label("GUI/HeroInfoRebirthGUI/uiHeroLabel"));
            Assert.Empty(EngineLoop.Exceptions);
        }
    }

    const string Team = "GUI/InventoryAttackTeamGUI/";

    [Fact]
    public void TheAttackTeamTakesHeroesInAndOutSavesAndKeepsItsViewType()
    {
        using (GameWorld world = new GameWorld(true))
        {
            world.EnterLobby();
            Tap("GUI/MainLobbyGUI/uiAttackTeamButton");
            // The attack team starts with three of five places filled.
            Assert.Equal("3/5", Label(Team + "uiAttackTeamList/uiMemberCountLabel"));
            // Tapping the third hero in the list takes it out of the team, leaving the third
            // member slot empty.
            Tap(Team + "_uiItemSlotParent/playerIconPrefab_2");
            Assert.Equal("Empty", Label(Team + "uiAttackTeamList/uiMemberSlots[2]/Label"));
            // Tapping member slot 0 takes Aria out, and Bram moves up into slot 0, so removal
            // closes the gap. Tapping Aria in the list then adds her to the next free slot, slot
            // 1.
            Tap(Team + "uiAttackTeamList/uiMemberSlots[0]");
            Assert.Equal("Bram Lv 30", Label(Team + "uiAttackTeamList/uiMemberSlots[0]/Label"));
            Tap(Team + "_uiItemSlotParent/playerIconPrefab_0");
            Assert.Equal("Aria Lv 40", Label(Team + "uiAttackTeamList/uiMemberSlots[1]/Label"));

            Tap(Team + "uiAttackTeamList/uiSaveButton");
            world.RunUntilAnswered();
            // The first five entries are this team, with -1 marking an empty place; the request
            // carries further entries after them, which begin with 12 and 11.
            Assert.Contains("\"attack_teams\":[12,11,-1,-1,-1,12,11,", world.LastRequest("SET_ATTACK_TEAM"));
            Assert.Equal(new long[] { 12, 11, -1 }, new[] { AttackTeamManager.instance.members[0], AttackTeamManager.instance.members[1], AttackTeamManager.instance.members[2] });
            // Once saved, the save button is disabled until the team changes again.
            Assert.False(GameObject.Find(Team + "uiAttackTeamList/uiSaveButton").GetComponent<UIButton>().isEnabled);
            Assert.Equal(StringTableManager.GetString(ClientMessage.AttackTeamSaveComplete), AlarmManager.instance.current.messageText);

            // View type 1 replaces the one-line slot parent with the two-line one. The choice
            // survives closing and reopening because it is saved with ES2, which the last check
            // reads back.
            Tap(Team + "scrollViewTypeButtonList[1]");
            Assert.Null(GameObject.Find(Team + "_uiItemSlotParent"));
            Tap("GUI/LordInfoGUI/uiCloseButton");
            Assert.True(GUIManager.instance.IsOpen(WindowType.MainLobby));
            Tap("GUI/MainLobbyGUI/uiAttackTeamButton");
            Assert.Null(GameObject.Find(Team + "_uiItemSlotParent"));
            Assert.NotNull(GameObject.Find(Team + "_uiItemSlotLine2Parent"));
            Assert.Equal(1, ES2.Load<int>(UtilFunc.SFWSaveFilePath(SFWSaveDataType.SFWUserData, "scrollViewType")));
            Assert.Empty(EngineLoop.Exceptions);
        }
    }

    [Fact]
    public void TheFriendlyInfoMarksMembersWithAPartnerInTheTeamAndShowsThemOnATouch()
    {
        using (GameWorld world = new GameWorld(true))
        {
            world.EnterLobby();
            Tap("GUI/MainLobbyGUI/uiAttackTeamButton");
            string info = Team + "uiAttackTeamList/uiFriendlyInfo/";
            // The first member's friend icon starts On.
            Assert.Equal(ButtonState.On, GameObject.Find(info + "uiFriendPossibleIcon[0]").GetComponent<SpriteOnOff>().state);

            // After member 0 is taken out, both remaining icons are Off, and no third icon exists
            // because only two members remain.
            Tap(Team + "uiAttackTeamList/uiMemberSlots[0]");
            Assert.Equal(ButtonState.Off, GameObject.Find(info + "uiFriendPossibleIcon[0]").GetComponent<SpriteOnOff>().state);
            Assert.Equal(ButtonState.Off, GameObject.Find(info + "uiFriendPossibleIcon[1]").GetComponent<SpriteOnOff>().state);
            Assert.Null(GameObject.Find(info + "uiFriendPossibleIcon[2]"));

            // Touching an icon shows only that member's friend info, and the info is gone after 31
            // frames.
            Tap(info + "uiFriendPossibleIcon[1]");
            Assert.NotNull(GameObject.Find(info + "uiFriendinfos[1]"));
            Assert.Null(GameObject.Find(info + "uiFriendinfos[0]"));
            for (int i = 0; i < 31; i++)
                EngineLoop.RunFrame();
            Assert.Null(GameObject.Find(info + "uiFriendinfos[1]"));
            Assert.Empty(EngineLoop.Exceptions);
        }
    }

    [Fact]
    public void TheArcadeTeamTakesAndSavesThisWeeksPairs()
    {
        using (GameWorld world = new GameWorld(true))
        {
            world.EnterLobby();
            // The arcade team window is created through a GUI event, given its kind and the
            // maximum member count, then opened; one frame is run so its slots exist before they
            // are read.
            EventGenerator.instance.UpdateGUI(GUIEventType.Create, WindowType.InventoryArcadeAttackTeam);
            InventoryArcadeAttackTeamGUI arcade = GUIManager.instance.GetWindow<InventoryArcadeAttackTeamGUI>(WindowType.InventoryArcadeAttackTeam);
            arcade.Init(InventoryKind.ArcadeAttackTeam, ArcadeDungeonManager.instance.myArcadeTeam.maxSelectMemeberCount);
            arcade.OpenInventory();
            EngineLoop.RunFrame();
            string list = "GUI/InventoryArcadeAttackTeamGUI/uiAttackTeamList/";
            string bram = "GUI/InventoryArcadeAttackTeamGUI/_uiItemSlotParent/CreaturePairElementPrefab_0/uiPairPortraitParents[1]/playerInvenIconPrefab(Clone)";
            Assert.Equal("Cael Lv 18", Label(list + "uiMemberSlots[1]/Label"));
            // Opening the window raises the ArenaNotEnoughCreature alarm, which must be dismissed
            // before the team can be tapped.
            Assert.Equal(StringTableManager.GetString(ClientMessage.ArenaNotEnoughCreature), AlarmManager.instance.current.messageText);
            Tap("GUI/MessageBoxGUIResultAlram/uiOKButton");

            // The pair portrait is tapped once to clear the team to 0/6. Saving an empty team only
            // raises AttackTeamEmpty. A second tap adds the pair, Aria and Bram, into the first
            // two slots.
            Tap(bram);
            Assert.Equal("0/6", Label(list + "uiMemberCountLabel"));
            Tap(list + "uiSaveButton");
            Assert.Equal(StringTableManager.GetString(ClientMessage.AttackTeamEmpty), AlarmManager.instance.current.messageText);
            Tap(bram);
            Assert.Equal("Aria Lv 40", Label(list + "uiMemberSlots[0]/Label"));
            Assert.Equal("Bram Lv 30", Label(list + "uiMemberSlots[1]/Label"));
            Tap(list + "uiSaveButton");
            // No RunUntilAnswered follows the save, yet members[1] is already 12, so the saved
            // team is read straight after the tap.
            Assert.Equal(12, ArcadeDungeonManager.instance.myArcadeTeam.members[1]);
            Assert.Equal("1", Label(bram + "/uiSelectNumberLabel"));
            Assert.Empty(EngineLoop.Exceptions);
        }
    }

    [Fact]
    public void TheArenaTeamRegistersAndGoesHomeWhenTheSeasonIsOver()
    {
        using (GameWorld world = new GameWorld(true))
        {
            world.EnterLobby();
            // Set up the same way as the arcade window: create by event, Init with the maximum
            // member count, open, then run one frame.
            EventGenerator.instance.UpdateGUI(GUIEventType.Create, WindowType.InventoryArenaAttackTeam);
            InventoryArenaAttackTeamGUI arena = GUIManager.instance.GetWindow<InventoryArenaAttackTeamGUI>(WindowType.InventoryArenaAttackTeam);
            arena.Init(InventoryKind.PVPTeam, PVPManager.instance.myPVPTeam.maxSelectMemeberCount);
            arena.OpenInventory();
            EngineLoop.RunFrame();
            string arenaPath = "GUI/InventoryArenaAttackTeamGUI/";
            Assert.Equal("Arena Team", Label(arenaPath + "uiTeamTitle"));
            // Tapping the second icon on the two-line view puts Cael into member slot 1, and the
            // save sends 11 followed by 13.
            Tap(arenaPath + "_uiItemSlotLine2Parent/playerIconPrefab_1");
            Assert.Equal("Cael Lv 18", Label(arenaPath + "uiAttackTeamList/uiMemberSlots[1]/Label"));
            Tap(arenaPath + "uiAttackTeamList/uiSaveButton");
            world.RunUntilAnswered();
            Assert.Contains("11,13", world.LastRequest("REQ_REGISTER_PVP"));

            // The second tap takes Cael out again, and this save is answered with
            // ERROR_PVP_CHECK_TIME.
            Tap(arenaPath + "_uiItemSlotLine2Parent/playerIconPrefab_1");
            world.server.SetReply("REQ_REGISTER_PVP", "{\"ERROR\":" + Shared.ErrorCodes.ERROR_PVP_CHECK_TIME + "}");
            Tap(arenaPath + "uiAttackTeamList/uiSaveButton");
            world.RunUntilAnswered();
            // Two message boxes are dismissed before the error's own text appears. After that, the
            // save confirmation is cancelled, which closes the window.
            Tap("GUI/MessageBoxGUIResultAlram/uiOKButton");
            Tap("GUI/MessageBoxGUIResultAlram/uiOKButton");
            Assert.Equal(StringTableManager.GetString(Shared.ErrorCodes.ERROR_PVP_CHECK_TIME), AlarmManager.instance.current.messageText);
            Tap("GUI/MessageBoxGUIResultAlram/uiOKButton");
            Assert.Equal(StringTableManager.GetString(ClientMessage.ConfirmAttackTeamSave), AlarmManager.instance.current.messageText);
            Tap("GUI/MessageBoxGUIResultAlram/uiCancelButton");
            Assert.False(GUIManager.instance.IsOpen(WindowType.InventoryArenaAttackTeam));
            // The refused save leaves the stored team from the first save, with Cael still in
            // place 1.
            Assert.Equal(13, PVPManager.instance.myPVPTeam.members[1]);
            Assert.Empty(EngineLoop.Exceptions);
        }
    }

    [Fact]
    public void TheWorldBossRaidTeamTakesHeroesOutAndInSavesAndKeepsItsViewType()
    {
        using (GameWorld world = new GameWorld(true))
        {
            world.EnterLobby();
            EventGenerator.instance.UpdateGUI(GUIEventType.Create, WindowType.InventoryWorldBossRaidTeam);
            InventoryWorldBossRaidTeamGUI boss = GUIManager.instance.GetWindow<InventoryWorldBossRaidTeamGUI>(WindowType.InventoryWorldBossRaidTeam);
            boss.Init(InventoryKind.WorldBossTeam, WorldBossRaidManager.instance.myTeam.maxSelectMemeberCount);
            boss.OpenInventory();
            EngineLoop.RunFrame();
            string bossPath = "GUI/InventoryWorldBossRaidTeamGUI/";
            // The same list position is tapped twice. It adds Cael to slot 1 and then Bram to slot
            // 2, which matches the order 11, 13, 12 in the request.
            Tap(bossPath + "_uiItemSlotParent/playerIconPrefab_1");
            Assert.Equal("Cael Lv 18", Label(bossPath + "uiAttackTeamList/uiMemberSlots[1]/Label"));
            Tap(bossPath + "_uiItemSlotParent/playerIconPrefab_1");
            Assert.Equal("Bram Lv 30", Label(bossPath + "uiAttackTeamList/uiMemberSlots[2]/Label"));
            Tap(bossPath + "uiAttackTeamList/uiSaveButton");
            world.RunUntilAnswered();
            Assert.Contains("\"worldboss_attack_team\":[11,13,12,-1,-1]", world.LastRequest("WORLDBOSS_SET_ATTACK_TEAM"));
            Assert.Equal(13, WorldBossRaidManager.instance.myTeam.members[1]);

            Tap(bossPath + "scrollViewTypeButtonList[1]");
            // Closing this team returns to the dungeon info window, not to the lobby.
            Tap("GUI/LordInfoGUI/uiCloseButton");
            Assert.False(GUIManager.instance.IsOpen(WindowType.InventoryWorldBossRaidTeam));
            Assert.True(GUIManager.instance.IsOpen(WindowType.DungeonInfo));
            // Reopening uses the same create, Init and open steps; the two-line view chosen before
            // closing is still in use.
            EventGenerator.instance.UpdateGUI(GUIEventType.Create, WindowType.InventoryWorldBossRaidTeam);
            boss.Init(InventoryKind.WorldBossTeam, WorldBossRaidManager.instance.myTeam.maxSelectMemeberCount);
            boss.OpenInventory();
            EngineLoop.RunFrame();
            Assert.Null(GameObject.Find(bossPath + "_uiItemSlotParent"));
            Assert.NotNull(GameObject.Find(bossPath + "_uiItemSlotLine2Parent"));
            Assert.Empty(EngineLoop.Exceptions);
        }
    }

    [Fact]
    public void TheMonsterDetailSellsSearchesItsDungeonAndCloses()
    {
        using (GameWorld world = new GameWorld(true))
        {
            world.EnterLobby();
            MonsterDetailPopup popup = GUIManager.instance.OpenAndReturnWindow(WindowType.MonsterDetailPopup) as MonsterDetailPopup;
            // Shows material 26, which is then sold. The sale needs the icon message box's OK, and
            // the popup closes once the sale is answered.
            popup.UpdateDisplayAsInstanceID(InventorySelectModeType.DetailInfo, 26);
            EngineLoop.RunFrame();
            Assert.Equal("Forest Warden", Label("GUI/MonsterDetailPopup/uiMonsterName"));
            world.server.SetReply("SHOP_SELL", J("{'ERROR':0,'lord_info':{'gold':126400}}"));
            Tap("GUI/MonsterDetailPopup/uiSellButton");
            Tap("GUI/MessageBoxGUIIcon/uiOKButton");
            world.RunUntilAnswered();
            Assert.Contains(J("'stuff_array':[26]"), world.LastRequest("SHOP_SELL"));
            Assert.False(GUIManager.instance.IsOpen(WindowType.MonsterDetailPopup));

            // Material 23 has a dungeon to search. Confirming goes to the dungeon list and closes
            // the popup.
            popup.UpdateDisplayAsInstanceID(InventorySelectModeType.DetailInfo, 23);
            EngineLoop.RunFrame();
            Tap("GUI/MonsterDetailPopup/uiDungeonSearchButton");
            Assert.Equal("Go to Ruined Citadel 1 Broken Gate to get this material?", Label("GUI/MessageBoxGUIIcon/uiMessageLabel"));
            Tap("GUI/MessageBoxGUIIcon/uiOKButton");
            Assert.False(GUIManager.instance.IsOpen(WindowType.MonsterDetailPopup));
            Assert.True(GUIManager.instance.IsOpen(WindowType.DungeonList));

            // In Ingredient mode, shown by creature data and count, the popup has no sell button,
            // and OK just closes it.
            popup.UpdateDisplayAsCreatureDataID(InventorySelectModeType.Ingredient, 0x200201, 3);
            Assert.Null(GameObject.Find("GUI/MonsterDetailPopup/uiSellButton"));
            Tap("GUI/MonsterDetailPopup/uiOKButton");
            Assert.False(GUIManager.instance.IsOpen(WindowType.MonsterDetailPopup));
            Assert.Empty(EngineLoop.Exceptions);
        }
    }
}
