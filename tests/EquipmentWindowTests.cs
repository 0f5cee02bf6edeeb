/*
 * xUnit tests that drive the equipment screens through a simulated game world and check what the
 * player would see and what the client sends. Each test builds a GameWorld inside a using block,
 * enters the lobby, and acts only through Tap on GameObject paths and through the windows' own
 * methods. It queues a canned server reply with server.SetReply before the tap that sends that
 * request, then calls RunUntilAnswered. It then checks three things: substrings of
 * world.LastRequest, the inventory managers' state, and label text read with Label. Icon, J and
 * OpenMenu are shared helpers, and most tests start from OpenMenu's freshly opened menu.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;
using static GameWorld;

/// <summary>
/// The equipment windows as the player reaches them from the lobby (the menu, its detail popups
/// and functions, disassembly, the dictionary, the item detail and rune take-off popups), against
/// the reply files' data: heroes Aria (11), Bram (12) and Cael (13), equipment 41 to 48, runes 51
/// to 55.
/// </summary>
public class EquipmentWindowTests
{
    /// <summary>
    /// Every menu path starts with this prefix. The trailing slash lets child names be appended
    /// directly, and the dictionary's row paths are built the same way; the root object itself is
    /// found by trimming the slash off.
    /// </summary>
    const string Menu = "GUI/EquipmentMenuGUI/";

    /// <summary>The path of the inventory icon showing the piece (or rune) of that instance id.</summary>
    static string Icon(long instanceId, string inventory = "rightInventory")
    {
        // Walks every portrait icon under the inventory's slot parent and skips empty slots, whose
        // curItem is null. It returns the path of the first icon holding that instance id. The
        // path is built from the icon's own object name, so it also gives the slot's position,
        // which the ordering test compares.
        foreach (PortraitIconBase icon in GameObject.Find(Menu + inventory + "/_uiItemSlotParent").GetComponentsInChildren<PortraitIconBase>())
            if (icon.curItem != null && icon.curItem.instanceId == instanceId)
                return Menu + inventory + "/_uiItemSlotParent/" + icon.name;
        // Null when no slot holds the id, which tests use to prove that a piece or rune has left
        // the visible inventory.
        return null;
    }

    /// <summary>JSON written with single quotes.</summary>
    static string J(string json)
    {
        // Only swaps quote characters, so a value that needs a real apostrophe cannot be written
        // this way. For example {'ERROR':0} becomes {"ERROR":0}. Expected request fragments go
        // through it too, and Assert.Contains matches substrings exactly, so key order and spacing
        // must agree with the sent text.
        return json.Replace('\'', '"');
    }

    /// <summary>The lobby, then the equipment menu from its button.</summary>
    static GameWorld OpenMenu()
    {
        // The world is returned undisposed; each caller's using block owns it and disposes it at
        // the end of the test.
        GameWorld world = new GameWorld(true);
        world.EnterLobby();
        Tap("GUI/MainLobbyGUI/uiEquipmentButton");
        // The test waits until the world reports that the server has answered, so it starts from a
        // menu built on the reply data rather than a half-filled one.
        world.RunUntilAnswered();
        return world;
    }

    /// <summary>
    /// Element0 is the first hero row, Aria, and slot 0's label shows the weapon she wears. The
    /// final tap only has to run without raising anything.
    /// </summary>
    [Fact]
    public void TheMenuOpensFromTheLobbyWithTheHeroesAndTheirEquipment()
    {
        using (GameWorld world = OpenMenu())
        {
            Assert.True(GUIManager.instance.IsOpen(WindowType.EquipmentMenu));
            Assert.False(GUIManager.instance.IsOpen(WindowType.MainLobby));
            Assert.Equal("Aria", Label(Menu + "uiEquipSetList/uiListTable/EquipmentSetListElement0/uiHeroNameLabel"));
            Assert.Equal("Standard Weapon +3", Label(Menu + "uiEquipSetList/uiListTable/EquipmentSetListElement0/uiSlotLabels[0]"));

            Tap(Menu + "uiEquipSetList/uiListTable/EquipmentSetListElement0/uiSlots[0]");
            // Exceptions raised while the engine ran collect here. An empty list catches failures
            // that none of the label checks above would reveal.
            Assert.Empty(EngineLoop.Exceptions);
        }
    }

    /// <summary>
    /// The swap reply sends 41 back to the inventory (state I) and equips 47 on hero 11 (state E).
    /// Every later check follows that reply rather than the tap itself.
    /// </summary>
    [Fact]
    public void AWornPieceIsChangedForAnotherAndThenPutOnAnEmptySlot()
    {
        using (GameWorld world = OpenMenu())
        {
            // The reply is registered before the taps because the request goes out during the taps
            // and is answered within RunUntilAnswered.
            world.server.SetReply("SET_EQUIPMENT", J("{'ERROR':0,'equips':[{'equip_idx':41,'crs_idx':11,'equip_state':'I'},{'equip_idx':47,'crs_idx':11,'equip_state':'E'}]}"));
            // Tapping a worn slot opens the left popup for the worn piece. The inventory icon then
            // opens the right popup, whose button sends the equip.
            Tap(Menu + "uiEquipSetList/uiListTable/EquipmentSetListElement0/uiSlots[0]");
            Tap(Icon(47));
            Tap(Menu + "equipmentDetailPopupInEquipMenu(Clone)/uiEquipSetButton");
            world.RunUntilAnswered();
            Assert.Contains(J("'crs_idx':11,'equip_idx':47"), world.LastRequest("SET_EQUIPMENT"));
            Assert.Equal(-1, InventoryEquipmentManager.instance.GetItem(41L).creatureInstanceID);
            Assert.Equal("Standard Weapon +0", Label(Menu + "uiEquipSetList/uiListTable/EquipmentSetListElement0/uiSlotLabels[0]"));

            // Bram's empty weapon slot points the inventory at what he can take.
            world.server.SetReply("SET_EQUIPMENT", J("{'ERROR':0,'equips':[{'equip_idx':41,'crs_idx':12,'equip_state':'E'}]}"));
            Tap(Menu + "uiEquipSetList/uiListTable/EquipmentSetListElement1/uiSlots[0]");
            // Tapping an empty slot sets the right inventory's arrow category, so the inventory
            // marks what the slot can take even though no popup compares anything.
            Assert.Equal((EquipCategory)1, GUIManager.instance.GetWindow<EquipmentMenuGUI>(WindowType.EquipmentMenu).rightInventory.arrowCategory);
            // 41 was freed by the swap just above, so it is back in the inventory and can go to
            // Bram; the +3 label shows it is the same piece.
            Tap(Icon(41));
            Tap(Menu + "equipmentDetailPopupInEquipMenu(Clone)/uiEquipSetButton");
            world.RunUntilAnswered();
            Assert.Contains(J("'crs_idx':12,'equip_idx':41"), world.LastRequest("SET_EQUIPMENT"));
            Assert.Equal("Standard Weapon +3", Label(Menu + "uiEquipSetList/uiListTable/EquipmentSetListElement1/uiSlotLabels[0]"));
            Assert.Empty(EngineLoop.Exceptions);
        }
    }

    /// <summary>
    /// A grade tab filters both sides. With tab 1 the inventory counts 3 items, and Aria's weapon
    /// slot reads empty because her worn piece is not of that grade.
    /// </summary>
    [Fact]
    public void TheTabsShowEachGradeAndTheLastOneTheRunes()
    {
        using (GameWorld world = OpenMenu())
        {
            Tap(Menu + "tabButton[1]");
            EngineLoop.RunFrame();
            Assert.Equal("3 items", Label(Menu + "rightInventory/uiInventoryCapacity"));
            Assert.Equal("Weapon: Empty", Label(Menu + "uiEquipSetList/uiListTable/EquipmentSetListElement0/uiSlotLabels[0]"));
            Assert.NotNull(Icon(44));

            // The last tab switches to rune mode. The equipment inventory object is removed and
            // rightRuneInventory takes its place, so Icon must be given that inventory name.
            Tap(Menu + "tabButton[5]");
            EngineLoop.RunFrame();
            Assert.True(GUIManager.instance.GetWindow<EquipmentMenuGUI>(WindowType.EquipmentMenu).IsRuneMode());
            Assert.Null(GameObject.Find(Menu + "rightInventory"));
            Assert.NotNull(Icon(53, "rightRuneInventory"));
            Assert.Equal("Weapon Rune +2", Label(Menu + "uiEquipSetList/uiListTable/EquipmentSetListElement0/uiSlotLabels[0]"));
            Assert.Empty(EngineLoop.Exceptions);
        }
    }

    /// <summary>
    /// The left popup for a worn piece has no equip button. The right popup for a picked piece
    /// labels its button Change while the slot is filled, and shows the difference from the worn
    /// piece: 47 at +0 against 41 at +3 gives Enhance -3.
    /// </summary>
    [Fact]
    public void TheLeftPopupShowsTheWornPieceAndTheRightOneComparesThePickedOne()
    {
        using (GameWorld world = OpenMenu())
        {
            Tap(Menu + "uiEquipSetList/uiListTable/EquipmentSetListElement0/uiSlots[0]");
            Assert.Equal("Equipped by Aria", Label(Menu + "equipmentDetailPopupInEquipMenu(Clone)/uiWearingLabel"));
            Assert.Null(GameObject.Find(Menu + "equipmentDetailPopupInEquipMenu(Clone)/uiEquipSetButton"));

            Tap(Icon(47));
            Assert.Equal("Change", Label(Menu + "equipmentDetailPopupInEquipMenu(Clone)/uiEquipSetButton/Label"));
            Assert.Equal("Quality 0  Enhance -3  Options -1", Label(Menu + "equipmentDetailPopupInEquipMenu(Clone)/uiCompareLabel"));

            // Both popups share the same clone name, so a path lookup cannot tell them apart. This
            // picks the left one by its isLeftPopop and isOpened flags instead.
            EquipmentDetailPopup left = GameObject.Find(Menu.TrimEnd('/')).GetComponentsInChildren<EquipmentDetailPopup>().First(p => p.isLeftPopop && p.isOpened);
            Assert.True(EngineLoop.Tap(left.transform.Find("uiCloseButton").gameObject));
            // With the left popup closed there is no worn piece to compare against, so the right
            // popup's button falls back to Equip.
            Assert.Equal("Equip", Label(Menu + "equipmentDetailPopupInEquipMenu(Clone)/uiEquipSetButton/Label"));
            Assert.Empty(EngineLoop.Exceptions);
        }
    }

    /// <summary>
    /// A bound set piece opens the set popup, which is a different clone from the plain detail
    /// popup. Its equip button does not send anything; it marks the slots with arrows and waits for
    /// a slot tap.
    /// </summary>
    [Fact]
    public void ABoundSetPieceOffersTheWholeSetAndPutsItOnTogether()
    {
        using (GameWorld world = OpenMenu())
        {
            world.server.SetReply("SET_EQUIPMENT_LIST", J("{'ERROR':0,'equips':[{'equip_idx':44,'crs_idx':11,'equip_state':'E'},{'equip_idx':45,'crs_idx':11,'equip_state':'E'}]}"));
            Tap(Menu + "tabButton[1]");
            EngineLoop.RunFrame();
            Tap(Icon(44));
            Tap(Menu + "equipmentDetailSetPopupInEquipMenu(Clone)/uiEquipSetButton");
            Assert.NotNull(GameObject.Find(Menu + "uiEquipSetList/uiListTable/EquipmentSetListElement0/uiSlotArrows[0]"));

            Tap(Menu + "uiEquipSetList/uiListTable/EquipmentSetListElement0/uiSlots[0]");
            // The confirmation text is compared with string table entry 9587 by lookup rather than
            // as a literal.
            Assert.Equal(StringTableManager.GetStringAtValue(9587), MessageBoxManager.instance.current.messageText);
            Tap("GUI/MessageBoxGUIIcon/uiOKButton");
            world.RunUntilAnswered();

            // One SET_EQUIPMENT_LIST request carries both pieces of the set. After the reply the
            // armor piece fills slot 1, although only slot 0 was tapped.
            Assert.Contains(J("'crs_idx':11,'equip_idx_list':[44,45]"), world.LastRequest("SET_EQUIPMENT_LIST"));
            Assert.Equal("Set Armor +0", Label(Menu + "uiEquipSetList/uiListTable/EquipmentSetListElement0/uiSlotLabels[1]"));
            Assert.Empty(EngineLoop.Exceptions);
        }
    }

    /// <summary>
    /// Picking Bram's slot for this set piece asks first. Cancel sends no request and clears the
    /// slot arrows, so nothing is left half-chosen.
    /// </summary>
    [Fact]
    public void ASetPieceForAnotherHeroAsksFirstAndACancelLeavesItOff()
    {
        using (GameWorld world = OpenMenu())
        {
            Tap(Menu + "tabButton[1]");
            EngineLoop.RunFrame();
            Tap(Icon(49));
            Tap(Menu + "equipmentDetailSetPopupInEquipMenu(Clone)/uiEquipSetButton");
            Tap(Menu + "uiEquipSetList/uiListTable/EquipmentSetListElement1/uiSlots[0]");

            Assert.Equal("Only Aria can receive this set bonus.", MessageBoxManager.instance.current.messageText);
            Tap("GUI/MessageBoxGUIIcon/uiCancelButton");
            Assert.Null(world.LastRequest("SET_EQUIPMENT"));
            Assert.Null(GameObject.Find(Menu + "uiEquipSetList/uiListTable/EquipmentSetListElement1/uiSlotArrows[0]"));
        }
    }

    /// <summary>
    /// The reply raises 41 to enchant_cnt 4 of a max of 5. Before the request, the grade-up popup
    /// already previews the next step as +4 (3 + 1).
    /// </summary>
    [Fact]
    public void TheLeftPopupsEnhanceButtonEnhancesTheWornPiece()
    {
        using (GameWorld world = OpenMenu())
        {
            world.server.SetReply("GRADEUP_EQUIPMENT", J("{'ERROR':0,'left_gold':123000,'left_cash_gold':0,'is_success':true,'equipment':{'equip_idx':41,'crs_idx':11,'equip_code':'510101','max_enchant_cnt':5,'enchant_cnt':4,'belong_count':-1,'options':['ATK +20','CRI +2%']}}"));
            Tap(Menu + "uiEquipSetList/uiListTable/EquipmentSetListElement0/uiSlots[0]");
            Tap(Menu + "equipmentDetailPopupInEquipMenu(Clone)/uiEquipEnchantUPButton");
            Assert.Equal("+4", Label("GUI/EquipmentGradeUpPopup/uiEnchantAfterLabel"));

            Tap("GUI/EquipmentGradeUpPopup/uiGradeUPButton");
            world.RunUntilAnswered();
            Assert.Contains(J("'base_idx':41"), world.LastRequest("GRADEUP_EQUIPMENT"));
            Assert.Equal("Enhancement succeeded!", Label("GUI/EquipmentGradeUpPopup/uiResultLabel"));
            // The before label changes some frames after the reply, so the test waits up to 60
            // frames for it. Afterwards the popup previews +5 as the next step, and the set list
            // shows the reply's +4.
            EngineLoop.RunUntil(() => Label("GUI/EquipmentGradeUpPopup/uiEnchantBeforeLabel") == "+4", 60);
            Assert.Equal("+5", Label("GUI/EquipmentGradeUpPopup/uiEnchantAfterLabel"));
            Assert.Equal("Standard Weapon +4", Label(Menu + "uiEquipSetList/uiListTable/EquipmentSetListElement0/uiSlotLabels[0]"));

            Tap("GUI/EquipmentGradeUpPopup/uiBackButton");
            Assert.False(GUIManager.instance.IsOpen(WindowType.EquipmentGradeUp));
            Assert.Empty(EngineLoop.Exceptions);
        }
    }

    /// <summary>
    /// The enhance count is written straight into the client inventory, with no server round trip,
    /// so the limit check is refused locally. The grade-up window stays shut and the detail popup
    /// stays open.
    /// </summary>
    [Fact]
    public void APieceAtItsLimitIsNotEnhancedAndItsPopupStays()
    {
        using (GameWorld world = OpenMenu())
        {
            InventoryEquipmentManager.instance.GetItem(41L).enchantCount = 5;
            Tap(Menu + "uiEquipSetList/uiListTable/EquipmentSetListElement0/uiSlots[0]");
            Tap(Menu + "equipmentDetailPopupInEquipMenu(Clone)/uiEquipEnchantUPButton");

            Assert.Equal("This equipment is already at its enhance limit.", AlarmManager.instance.current.messageText);
            Assert.False(GUIManager.instance.IsOpen(WindowType.EquipmentGradeUp));
            Assert.NotNull(GameObject.Find(Menu + "equipmentDetailPopupInEquipMenu(Clone)/uiEquipEnchantUPButton"));
        }
    }

    /// <summary>
    /// The popup shows the 10 stones held before the request. The reply leaves 7, so the result
    /// reports 10 - 7 = 3 used, and the enhance label moves to the reply's +4 out of its max +5.
    /// </summary>
    [Fact]
    public void TheSmeltButtonSmeltsThePieceWithTheStonesHeld()
    {
        using (GameWorld world = OpenMenu())
        {
            world.server.SetReply("SMELT_EQUIPMENT", J("{'ERROR':0,'metal_info':{'item_idx':37,'item_code':'600201','item_count':7},'lord_info':{'gold':124000},'equipment':{'equip_idx':41,'crs_idx':11,'equip_code':'510101','max_enchant_cnt':5,'enchant_cnt':4,'belong_count':-1,'options':['ATK +20','CRI +2%']}}"));
            Tap(Menu + "uiEquipSetList/uiListTable/EquipmentSetListElement0/uiSlots[0]");
            Tap(Menu + "equipmentDetailPopupInEquipMenu(Clone)/uiSmeltButton");
            Assert.Equal("Refining Stone x10", Label("GUI/EquipmentSmeltPopup/uiMaterialLabels[0]"));

            Tap("GUI/EquipmentSmeltPopup/uiSmeltButton");
            world.RunUntilAnswered();
            Assert.Contains(J("'base_idx':41"), world.LastRequest("SMELT_EQUIPMENT"));
            Assert.Equal("Quality 1 > 1, Enhance +3 > +4. Used Refining Stone x3", Label("GUI/EquipmentSmeltPopup/uiResultLabel"));
            EngineLoop.RunUntil(() => Label("GUI/EquipmentSmeltPopup/uiMaterialLabels[0]") == "Refining Stone x7", 60);
            Assert.Equal("+4 / +5", Label("GUI/EquipmentSmeltPopup/uiEnchantLabel"));
            Assert.Empty(EngineLoop.Exceptions);
        }
    }

    /// <summary>
    /// The option button closes the detail popup before the option window opens, so at most one of
    /// the two is shown at a time.
    /// </summary>
    [Fact]
    public void TheOptionButtonChangesTheOptionsNotLocked()
    {
        using (GameWorld world = OpenMenu())
        {
            world.server.SetReply("EQUIPMENT_OPTION_CHANGE", J("{'ERROR':0,'equipment':{'equip_idx':41,'crs_idx':11,'equip_code':'510101','max_enchant_cnt':5,'enchant_cnt':3,'belong_count':-1,'options':['ATK +20','HP +80']},'used_item':{'item_idx':39,'item_code':'600301','item_count':5}}"));
            Tap(Menu + "uiEquipSetList/uiListTable/EquipmentSetListElement0/uiSlots[0]");
            Tap(Menu + "equipmentDetailPopupInEquipMenu(Clone)/uiOptionButton");
            Assert.Null(GameObject.Find(Menu + "equipmentDetailPopupInEquipMenu(Clone)"));

            Tap("GUI/EquipmentOptionChangeGUI/uiOptionLockButtons[0]");
            Assert.Equal("Locked", Label("GUI/EquipmentOptionChangeGUI/uiOptionLockButtons[0]/Label"));
            Tap("GUI/EquipmentOptionChangeGUI/uiChangeButton");
            world.RunUntilAnswered();

            // Locked options travel as a list of zero-based indexes; locking the first option
            // sends [0].
            Assert.Contains(J("'lock_list':[0]"), world.LastRequest("EQUIPMENT_OPTION_CHANGE"));
            // The labels are zero-based in their paths but one-based in their text: index 1 shows
            // the reply's second option as Option 2.
            Assert.Equal("Option 2: HP +80", Label("GUI/EquipmentOptionChangeGUI/uiOptionLabels[1]"));
            Assert.Equal("1 options changed. Stones used: 1", Label("GUI/EquipmentOptionChangeGUI/uiResultLabel"));
            Assert.Empty(EngineLoop.Exceptions);
        }
    }

    /// <summary>
    /// Opening transcend on 44 removes 44 from the visible inventory, so it cannot be chosen as its
    /// own material. 45 is a different equipment and is refused with an alarm, while 49 is
    /// accepted.
    /// </summary>
    [Fact]
    public void TheTranscendButtonTakesAnotherPieceOfTheSameEquipment()
    {
        using (GameWorld world = OpenMenu())
        {
            world.server.SetReply("TRANSCEND_EQUIPMENT", J("{'ERROR':0,'left_gold':120000,'left_cash_gold':0,'beforeEnchant_cnt':0,'material_type':0,'equipment':{'equip_idx':44,'crs_idx':-1,'equip_code':'510201','max_enchant_cnt':7,'enchant_cnt':2,'belong_count':0,'options':['ATK +35','SPD +3']}}"));
            Tap(Menu + "tabButton[1]");
            EngineLoop.RunFrame();
            Tap(Icon(44));
            Tap(Menu + "equipmentDetailSetPopupInEquipMenu(Clone)/uiTranscendButton");
            Assert.True(GUIManager.instance.IsOpen(WindowType.EquipmentTranscend));
            Assert.Null(Icon(44));

            Tap(Icon(45));
            Assert.Equal("Only another piece of the same equipment can be used as material.", AlarmManager.instance.current.messageText);
            Tap(Icon(49));
            Assert.Equal("Set Weapon +2", Label("GUI/EquipmentTranscendPopupGUI/uiMaterialNameLabel"));
            Tap("GUI/EquipmentTranscendPopupGUI/uiTranscendButton");
            world.RunUntilAnswered();

            // The material goes out as stuff_idx and is removed from the client inventory after
            // the reply. The result text uses the reply's beforeEnchant_cnt 0 and enchant_cnt 2.
            Assert.Contains(J("'stuff_idx':49"), world.LastRequest("TRANSCEND_EQUIPMENT"));
            Assert.Null(InventoryEquipmentManager.instance.GetItem(49L));
            Assert.Equal("Transcended! Enhance +0 > +2", Label("GUI/EquipmentTranscendPopupGUI/uiResultLabel"));
            Assert.Empty(EngineLoop.Exceptions);
        }
    }

    [Fact]
    public void TheConvertButtonTurnsTheSetPieceIntoAnotherOfItsSet()
    {
        using (GameWorld world = OpenMenu())
        {
            Tap(Menu + "tabButton[1]");
            EngineLoop.RunFrame();
            Tap(Icon(44));
            // No reply is registered in this test for the convert request; the data it gets back
            // comes from the world's own reply data.
            Tap(Menu + "equipmentDetailSetPopupInEquipMenu(Clone)/uiDivertButton");
            Tap("GUI/EquipmentDivertGUI/uiCandidateButtons[0]");
            Tap("GUI/EquipmentDivertGUI/uiDivertButton");
            Tap("GUI/MessageBoxGUIIcon/uiOKButton");
            world.RunUntilAnswered();

            // The request carries the base piece and the chosen candidate's equipment code.
            // Afterwards 44 is no longer in the client inventory.
            Assert.Contains(J("'base_idx':44,'divert_equip_code':'520201'"), world.LastRequest("EQUIPMENT_DIVERT"));
            Assert.Equal("Converted into Set Armor!", Label("GUI/EquipmentDivertGUI/uiResultLabel"));
            Assert.Null(InventoryEquipmentManager.instance.GetItem(44L));
            // The condition is never true, so the wait runs through its whole allowance of 40
            // frames before the close button is tapped.
            EngineLoop.RunUntil(() => false, 40);
            Tap("GUI/EquipmentDivertGUI/uiCloseButton");
            Assert.False(GUIManager.instance.IsOpen(WindowType.EquipmentDivert));
            Assert.Empty(EngineLoop.Exceptions);
        }
    }

    /// <summary>
    /// Slot 2 is empty, so the picked rune is fitted directly. The reply assigns rune 53 to hero 11
    /// and the slot label follows.
    /// </summary>
    [Fact]
    public void ARuneIsFittedInAnEmptySlotAndAnotherChangedForTheFittedOne()
    {
        using (GameWorld world = OpenMenu())
        {
            world.server.SetReply("RUNE_MOUNT", J("{'ERROR':0,'runes':[{'rune_idx':53,'crs_idx':11}]}"));
            Tap(Menu + "tabButton[5]");
            EngineLoop.RunFrame();
            Tap(Menu + "uiEquipSetList/uiListTable/EquipmentSetListElement0/uiSlots[2]");
            Tap(Icon(53, "rightRuneInventory"));
            Tap(Menu + "RuneDetailPopupInEquipMenu(Clone)/uiEquipSetButton");
            world.RunUntilAnswered();
            Assert.Contains(J("'rune_idx':53,'crs_idx':11"), world.LastRequest("RUNE_MOUNT"));
            Assert.Equal("Accessory Rune +0", Label(Menu + "uiEquipSetList/uiListTable/EquipmentSetListElement0/uiSlotLabels[2]"));

            // The second reply both frees rune 52 (crs_idx -1) and fits rune 55. The client takes
            // 52's new state from that reply, which is why its creatureInstanceID reads -1
            // afterwards.
            world.server.SetReply("RUNE_MOUNT", J("{'ERROR':0,'runes':[{'rune_idx':52,'crs_idx':-1},{'rune_idx':55,'crs_idx':11}]}"));
            Tap(Menu + "uiEquipSetList/uiListTable/EquipmentSetListElement0/uiSlots[1]");
            Tap(Icon(55, "rightRuneInventory"));
            // Slot 1 already holds a rune, so the rune popup's button reads Change rather than
            // Equip.
            Assert.Equal("Change", Label(Menu + "RuneDetailPopupInEquipMenu(Clone)/uiEquipSetButton/Label"));
            Tap(Menu + "RuneDetailPopupInEquipMenu(Clone)/uiEquipSetButton");
            world.RunUntilAnswered();
            Assert.Contains(J("'rune_idx':55,'crs_idx':11"), world.LastRequest("RUNE_MOUNT"));
            Assert.Equal(-1, InventoryRuneManager.instance.GetItem(52L).creatureInstanceID);
            Assert.Equal("Shield Rune +0", Label(Menu + "uiEquipSetList/uiListTable/EquipmentSetListElement0/uiSlotLabels[1]"));
            Assert.Empty(EngineLoop.Exceptions);
        }
    }

    /// <summary>
    /// The sell button opens the rune disassembly window. A locked rune is refused with an alarm
    /// and is not counted, so only 55 reaches the request.
    /// </summary>
    [Fact]
    public void TheSellButtonSellsThePickedRunesButNotALockedOne()
    {
        using (GameWorld world = OpenMenu())
        {
            world.server.SetReply("SHOP_SELL", J("{'ERROR':0,'lord_info':{'gold':126400}}"));
            Tap(Menu + "tabButton[5]");
            EngineLoop.RunFrame();
            Tap(Menu + "rightRuneInventory/uiSellButton");
            Assert.True(GUIManager.instance.IsOpen(WindowType.RuneDisAssembly));

            Tap(Icon(54, "rightRuneInventory"));
            Assert.Equal("Locked runes cannot be sold.", AlarmManager.instance.current.messageText);
            AlarmManager.instance.Answer(ResultType.OK);
            Tap(Icon(55, "rightRuneInventory"));
            Assert.Equal("Selected 1/25", Label("GUI/RuneDisAssemblyGUI/uiSelectCountLabel"));
            Tap("GUI/RuneDisAssemblyGUI/uiStartButton");
            Tap("GUI/MessageBoxGUIIcon/uiOKButton");
            world.RunUntilAnswered();

            // After the reply, rune 55 leaves the client inventory. Its icon stays until the
            // result OK tap refreshes the inventory list.
            Assert.Contains(J("'stuff_array':[55]"), world.LastRequest("SHOP_SELL"));
            Assert.Null(InventoryRuneManager.instance.GetItem(55L));
            Assert.Equal("Sold 1 runes for 1000 gold.", Label("GUI/RuneDisAssemblyGUI/uiResultLabel"));
            Tap("GUI/RuneDisAssemblyGUI/uiResultOkButton");
            Assert.Null(Icon(55, "rightRuneInventory"));
            Assert.Empty(EngineLoop.Exceptions);
        }
    }

    /// <summary>
    /// Disassembly opens two windows together: the selection count lives in the alchemy expect
    /// window, not the disassembly window. The menu's own disassemble button is hidden while they
    /// are open.
    /// </summary>
    [Fact]
    public void DisassemblyTakesThePickedPiecesApartAndShowsTheReward()
    {
        using (GameWorld world = OpenMenu())
        {
            world.server.SetReply("EQUIPMENT_DISASSEMBLE", J("{'ERROR':0,'disassembles':[{'equip_idx':47,'equip_id':5308673,'smelt_item_id':6291969,'convert_item_id':6292225}]," +
                "'items':{'600101':{'item_idx':34,'item_code':'600101','item_count':43},'600201':{'item_idx':37,'item_code':'600201','item_count':11}}}"));
            Tap(Menu + "uiDisAssembleButton");
            Assert.True(GUIManager.instance.IsOpen(WindowType.EquipmentDisAssembly));
            Assert.True(GUIManager.instance.IsOpen(WindowType.EquipmentAlchemyExpect));
            Assert.Null(GameObject.Find(Menu + "uiDisAssembleButton"));

            // Worn piece 41 is refused, and so is 48 once it is locked directly in the client.
            // Only 47 is counted, as 1 of a limit of 25.
            Tap(Icon(41));
            Assert.Equal("Equipped equipment cannot be disassembled.", AlarmManager.instance.current.messageText);
            AlarmManager.instance.Answer(ResultType.OK);
            InventoryEquipmentManager.instance.GetItem(48L).isLock = true;
            Tap(Icon(48));
            Assert.Equal("Locked equipment cannot be disassembled.", AlarmManager.instance.current.messageText);
            AlarmManager.instance.Answer(ResultType.OK);
            Tap(Icon(47));
            Assert.Equal("Selected 1/25", Label("GUI/EquipmentAlchemyExpectGUI/uiSelectCountLabel"));
            Tap("GUI/EquipmentDisAssemblyGUI/uiStartDisAmssembly");
            world.RunUntilAnswered();
            Assert.Contains(J("'equip_list':[47]"), world.LastRequest("EQUIPMENT_DISASSEMBLE"));
            // The reward popup appears some frames after the reply, so the test waits up to 90
            // frames. RunUntil's result is asserted so that a timeout fails here, not at the label
            // reads below.
            Assert.True(EngineLoop.RunUntil(() => GameObject.Find("GUI/EquipmentDisAssemblyGUI/uiRewardResultPoup") != null, 90));

            Assert.Equal("1 pieces disassembled", Label("GUI/EquipmentDisAssemblyGUI/uiRewardResultPoup/uiCountLabel"));
            Assert.Equal("Refining Stone +1\nOption Change Stone +1", Label("GUI/EquipmentDisAssemblyGUI/uiRewardResultPoup/uiMaterialLabel"));
            Assert.Equal("Alchemy Essence I +3", Label("GUI/EquipmentDisAssemblyGUI/uiRewardResultPoup/uiAlchemyPointLabel"));
            // Closing the reward popup removes 47 from the inventory, brings back the start button
            // and resets the selection to 0 of 25.
            Tap("GUI/EquipmentDisAssemblyGUI/uiRewardResultPoup/uiOkButton");
            Assert.Null(Icon(47));
            Assert.NotNull(GameObject.Find("GUI/EquipmentDisAssemblyGUI/uiStartDisAmssembly"));
            Assert.Equal("Selected 0/25", Label("GUI/EquipmentAlchemyExpectGUI/uiSelectCountLabel"));
            Assert.Empty(EngineLoop.Exceptions);
        }
    }

    [Fact]
    public void TheBulkDisassemblyKeepsLockedAndWornPieces()
    {
        using (GameWorld world = OpenMenu())
        {
            // 48 is locked through the server this time. The button's label turns to Unlock once
            // the reply arrives.
            world.server.SetReply("EQUIPMENT_LOCK", J("{'ERROR':0}"));
            Tap(Icon(48));
            Tap(Menu + "equipmentDetailPopupInEquipMenu(Clone)/uiLockButton");
            world.RunUntilAnswered();
            Assert.Equal("Unlock", Label(Menu + "equipmentDetailPopupInEquipMenu(Clone)/uiLockButton/Label"));

            Tap(Menu + "uiDisAssembleButton");
            Tap("GUI/EquipmentDisAssemblyGUI/uiStartBlockDisAmssembly");
            // Pressing OK with nothing checked raises the NeedBlockDisassembleCheck alarm. The
            // popup shows only two quality buttons, so index 2 does not exist.
            Tap("GUI/EquipmentDisAssemblyGUI/uiDisassembleBlockCheckPopup/uiOkButton");
            Assert.Equal("Quality 2", Label("GUI/EquipmentDisAssemblyGUI/uiDisassembleBlockCheckPopup/uiQualityCheckButtons[1]/Label"));
            Assert.Null(GameObject.Find("GUI/EquipmentDisAssemblyGUI/uiDisassembleBlockCheckPopup/uiQualityCheckButtons[2]"));
            Assert.Equal(StringTableManager.GetString(ClientMessage.NeedBlockDisassembleCheck), AlarmManager.instance.current.messageText);
            AlarmManager.instance.Answer(ResultType.OK);

            Tap("GUI/EquipmentDisAssemblyGUI/uiDisassembleBlockCheckPopup/uiGradeCheckButtons[0]");
            Tap("GUI/EquipmentDisAssemblyGUI/uiDisassembleBlockCheckPopup/uiQualityCheckButtons[0]");
            Tap("GUI/EquipmentDisAssemblyGUI/uiDisassembleBlockCheckPopup/uiOkButton");
            // With grade 0 and quality 0 checked, the bulk request lists only 47: worn 41 and
            // locked 48 are left out. No alarm is pending afterwards.
            world.RunUntilAnswered();
            Assert.Empty(AlarmManager.instance.alarms);
            Assert.Contains(J("'equip_list':[47]"), world.LastRequest("EQUIPMENT_DISASSEMBLE"));
            Assert.Empty(EngineLoop.Exceptions);
        }
    }

    [Fact]
    public void TheDictionaryListsEachTabsEquipmentWithTheRecommendedSetsFirst()
    {
        // The dictionary is opened through GUIManager directly, not from the menu. Its closing
        // button therefore returns to the lobby.
        using (GameWorld world = new GameWorld(true))
        {
            world.EnterLobby();
            world.server.SetReply("GET_RECOMMEND_EQUIPMENTS", J("{'ERROR':0,'set_group_list':[2]}"));
            // The recommendation reply, listing set group 2, is requested before the window opens.
            // Both answers arrive within one RunUntilAnswered.
            NetworkManager.instance.SendGetRecommendEquipmentInfo();
            GUIManager.instance.OpenWindow(WindowType.EquipmentDictionary);
            world.RunUntilAnswered();
            const string Row = "GUI/EquipmentDictionaryUI/uiListItemSlotParent/equipmentDictionaryElement_0/";

            // Opening the dictionary sends GET_EQUIP_BOOK. Owned pieces show no not-owned mark, as
            // with Standard Armor here.
            Assert.NotNull(world.LastRequest("GET_EQUIP_BOOK"));
            Assert.Equal("5 / 7", Label("GUI/EquipmentDictionaryUI/uiCollectionStatusLabel"));
            Assert.Equal("Standard Armor", Label(Row + "uiNameLabels[1]"));
            Assert.Null(GameObject.Find(Row + "uiNotOwnedMarks[1]"));

            Tap("GUI/EquipmentDictionaryUI/uiTabButtons[3]");
            Tap("GUI/EquipmentDictionaryUI/uiSlotComboBox/uiSelectButton");
            // The combo box's second popup button selects Grade 2 for tab 3.
            Tap("GUI/EquipmentDictionaryUI/uiSlotComboBox/uiPopupButtons[1]");
            Assert.Equal("Grade 2", Label("GUI/EquipmentDictionaryUI/uiSlotComboBox/uiSelectLabel"));
            // Each of the first three icons' dataID is looked up in the equipment table to read
            // its set group. The sequence 2, 2, 1 shows the recommended group's pieces first,
            // followed by the others.
            Assert.Equal(new[] { 2, 2, 1 }, Enumerable.Range(0, 3).Select(i => EquipTableManager.GetData(GameObject.Find(Row + "uiIconParents[" + i + "]").GetComponentInChildren<PortraitIconAsEquip>().dataID).setgroupid));
            Assert.NotNull(GameObject.Find(Row + "uiNotOwnedMarks[0]"));
            // The fourth item of that slot fills a last row of its own.
            const string LastRow = "GUI/EquipmentDictionaryUI/uiListItemSlotParent/equipmentDictionaryElement_1/";
            // Rows hold three icons, so the fourth piece of the slot starts a second row. That row
            // has no second icon parent.
            Assert.Equal(1, EquipTableManager.GetData(GameObject.Find(LastRow + "uiIconParents[0]").GetComponentInChildren<PortraitIconAsEquip>().dataID).setgroupid);
            Assert.Null(GameObject.Find(LastRow + "uiIconParents[1]"));

            Tap("GUI/LordInfoGUI/uiCloseButton");
            Assert.True(GUIManager.instance.IsOpen(WindowType.MainLobby));
            Assert.Empty(EngineLoop.Exceptions);
        }
    }

    [Fact]
    public void TheItemDetailPopupShowsTheItemAndClosesByOkOrTheBackground()
    {
        using (GameWorld world = new GameWorld(true))
        {
            world.EnterLobby();
            // UpdateDisplay is called on the window fetched from GUIManager. The next assertion
            // shows that this call alone opens the popup.
            ItemDetailPopup popup = GUIManager.instance.GetWindow(WindowType.ItemDetailPopup) as ItemDetailPopup;
            popup.UpdateDisplay(0x600201);
            Assert.True(GUIManager.instance.IsOpen(WindowType.ItemDetailPopup));
            Assert.Equal("Refining Stone", Label("GUI/ItemDetailPopup/itemNameLabel"));
            // The description is compared with the item manager's own text for the same id rather
            // than a literal.
            Assert.Equal(ItemManager.GetItem(0x600201).desc, Label("GUI/ItemDetailPopup/descriptionLabel"));
            Assert.Equal("OK", Label("GUI/ItemDetailPopup/OkButton/Label"));
            Tap("GUI/ItemDetailPopup/OkButton");
            Assert.False(GUIManager.instance.IsOpen(WindowType.ItemDetailPopup));

            // An id with no item leaves the name label empty, and the popup still closes from its
            // background.
            popup.UpdateDisplay(12345);
            Assert.Equal(string.Empty, Label("GUI/ItemDetailPopup/itemNameLabel"));
            Tap("GUI/ItemDetailPopup/uiBackground");
            Assert.False(GUIManager.instance.IsOpen(WindowType.ItemDetailPopup));
            Assert.Empty(EngineLoop.Exceptions);
        }
    }

    [Fact]
    public void TheRuneTakeOffPopupTakesOffTheSelectedRunes()
    {
        using (GameWorld world = new GameWorld(true))
        {
            world.EnterLobby();
            world.server.SetReply("RUNE_UNDRESS", J("{'ERROR':0,'runes':[{'rune_idx':51,'crs_idx':-1}]}"));
            // SetData must receive the hero before OpenWindow. One frame is then run so that the
            // slot toggles are built before their states are read.
            RuneTakeOffPopup popup = GUIManager.instance.GetWindow<RuneTakeOffPopup>(WindowType.RuneTakeOffPopup);
            popup.SetData(InventoryCreatureManager.instance.GetItem(11L));
            popup.OpenWindow();
            EngineLoop.RunFrame();
            Assert.Equal("Aria", Label("GUI/RuneTakeOffPopup/uiCharacterNameLabel"));
            // Toggle 2 starts in the None state, unlike toggles that hold a selectable rune.
            Assert.Equal(ButtonState.None, GameObject.Find("GUI/RuneTakeOffPopup/uiSelectGradeSpriteOnOffList[2]").GetComponent<SpriteOnOff>().state);

            // Selecting toggle 1 turns it On. The take-off request then names slot 1, and after
            // the reply frees rune 51, slot 1 of hero 11 is empty.
            Tap("GUI/RuneTakeOffPopup/uiSelectGradeSpriteOnOffList[1]");
            Assert.Equal(ButtonState.On, GameObject.Find("GUI/RuneTakeOffPopup/uiSelectGradeSpriteOnOffList[1]").GetComponent<SpriteOnOff>().state);
            Tap("GUI/RuneTakeOffPopup/uiTakeOffButton");
            world.RunUntilAnswered();

            Assert.Contains(J("'crs_idx':11,'slot_list':[1]"), world.LastRequest("RUNE_UNDRESS"));
            Assert.Null(InventoryCreatureManager.instance.GetItem(11L).GetRune((RuneCategory)1));
            Tap("GUI/RuneTakeOffPopup/uiCloseButton");
            Assert.False(GUIManager.instance.IsOpen(WindowType.RuneTakeOffPopup));
            Assert.Empty(EngineLoop.Exceptions);
        }
    }

    [Fact]
    public void TheRuneTakeOffPopupRefusesNoSelectionAndAsksThePriceForABoundRuneSelectedAgain()
    {
        using (GameWorld world = new GameWorld(true))
        {
            world.EnterLobby();
            world.server.SetReply("RUNE_UNDRESS", J("{'ERROR':0,'runes':[{'rune_idx':52,'crs_idx':-1}]}"));
            // Rune 52's unSetCount is zeroed in the client before SetData reads the hero. This
            // test depends on that for the price prompt.
            InventoryRuneManager.instance.GetItem(52L).unSetCount = 0;
            RuneTakeOffPopup popup = GUIManager.instance.GetWindow<RuneTakeOffPopup>(WindowType.RuneTakeOffPopup);
            popup.SetData(InventoryCreatureManager.instance.GetItem(11L));
            popup.OpenWindow();
            EngineLoop.RunFrame();
            // After these two taps nothing is selected for take-off: the take-off button is Off,
            // and pressing it only raises an alarm without sending a request.
            Tap("GUI/RuneTakeOffPopup/uiSelectGradeSpriteOnOffList[0]");
            Tap("GUI/RuneTakeOffPopup/uiSelectGradeSpriteOnOffList[1]");
            Assert.Equal(ButtonState.Off, GameObject.Find("GUI/RuneTakeOffPopup/uiTakeOffButton").GetComponent<SpriteOnOff>().state);
            Tap("GUI/RuneTakeOffPopup/uiTakeOffButton");
            Assert.Equal("There are no runes to unequip.", AlarmManager.instance.current.messageText);
            AlarmManager.instance.Answer(ResultType.OK);

            Tap("GUI/RuneTakeOffPopup/uiSelectGradeSpriteOnOffList[1]");
            Tap("GUI/RuneTakeOffPopup/uiTakeOffButton");
            // Selecting again and pressing take-off asks for the price of 5000 first, and no
            // request has gone out yet.
            Assert.Equal("This rune is bound to its hero. Pay to unequip it?", MessageBoxManager.instance.current.messageText);
            Assert.Equal("5000", Label("GUI/MessageBoxGUIIcon/uiPriceLabel"));
            Assert.Null(world.LastRequest("RUNE_UNDRESS"));
            Tap("GUI/MessageBoxGUIIcon/uiOKButton");
            world.RunUntilAnswered();
            // OK sends slot 2 together with the shop code. Only the rune in slot 2 comes off; the
            // rune in slot 1 stays on Aria.
            Assert.Contains(J("'crs_idx':11,'slot_list':[2],'shop_code':'350001'"), world.LastRequest("RUNE_UNDRESS"));
            Assert.Null(InventoryCreatureManager.instance.GetItem(11L).GetRune((RuneCategory)2));
            Assert.NotNull(InventoryCreatureManager.instance.GetItem(11L).GetRune((RuneCategory)1));
            Assert.Empty(EngineLoop.Exceptions);
        }
    }

    [Fact]
    public void ARefusedEquipShowsTheServersErrorAndChangesNothing()
    {
        using (GameWorld world = OpenMenu())
        {
            // The error reply is built without J because it only concatenates a number from the
            // shared error codes.
            world.server.SetReply("SET_EQUIPMENT", "{\"ERROR\":" + Shared.ErrorCodes.ERROR_RESERVE_ERROR + "}");
            // Element2 is Cael, whose weapon slot is empty, so the tap only aims the inventory at
            // weapons.
            Tap(Menu + "uiEquipSetList/uiListTable/EquipmentSetListElement2/uiSlots[0]");
            Tap(Icon(47));
            Tap(Menu + "equipmentDetailPopupInEquipMenu(Clone)/uiEquipSetButton");
            world.RunUntilAnswered();

            // A refused equip shows a generic alarm. 47 keeps -1 and the slot stays empty, so
            // client state only changes on a successful reply.
            Assert.Equal("Something went wrong. Please try again.", AlarmManager.instance.current.messageText);
            Assert.Equal(-1, InventoryEquipmentManager.instance.GetItem(47L).creatureInstanceID);
            Assert.Equal("Weapon: Empty", Label(Menu + "uiEquipSetList/uiListTable/EquipmentSetListElement2/uiSlotLabels[0]"));
        }
    }

    [Fact]
    public void TheInventoryListsWhatTheSlotTakesFirstThenThePiecesNobodyWears()
    {
        using (GameWorld world = OpenMenu())
        {
            // With nothing picked, the unworn pieces 47 and 48 fill the first two slots, in that
            // order.
            Assert.Equal(Menu + "rightInventory/_uiItemSlotParent/equipIconPrefab_0", Icon(47));
            Assert.Equal(Menu + "rightInventory/_uiItemSlotParent/equipIconPrefab_1", Icon(48));

            // Tapping Cael's slot 2 moves 48, which that slot takes, to the front. Worn 41 is
            // marked as impossible there, while 48 is not.
            Tap(Menu + "uiEquipSetList/uiListTable/EquipmentSetListElement2/uiSlots[2]");
            Assert.Equal(Menu + "rightInventory/_uiItemSlotParent/equipIconPrefab_0", Icon(48));
            Assert.NotNull(GameObject.Find(Icon(41) + "/uiImpossibleObject"));
            Assert.Null(GameObject.Find(Icon(48) + "/uiImpossibleObject"));
        }
    }

    [Fact]
    public void TheBackButtonLeavesAFunctionForTheSetViewAndTheSetViewForTheLobby()
    {
        using (GameWorld world = OpenMenu())
        {
            // Both close taps hit the shared LordInfoGUI button. Each one steps back a single
            // level.
            Tap(Menu + "uiEquipSetList/uiListTable/EquipmentSetListElement0/uiSlots[0]");
            Tap(Menu + "equipmentDetailPopupInEquipMenu(Clone)/uiEquipEnchantUPButton");
            Tap("GUI/LordInfoGUI/uiCloseButton");
            Assert.False(GUIManager.instance.IsOpen(WindowType.EquipmentGradeUp));
            Assert.True(GUIManager.instance.IsOpen(WindowType.EquipmentMenu));

            // With no function window left open, the same button closes the menu itself and
            // reopens the lobby.
            Tap("GUI/LordInfoGUI/uiCloseButton");
            Assert.False(GUIManager.instance.IsOpen(WindowType.EquipmentMenu));
            Assert.True(GUIManager.instance.IsOpen(WindowType.MainLobby));
            Assert.Empty(EngineLoop.Exceptions);
        }
    }

    [Fact]
    public void DisassemblyNeedsAPickAndItsCancelFirstDropsThePicksThenLeaves()
    {
        using (GameWorld world = OpenMenu())
        {
            // Starting with nothing picked only raises an alarm; no request is sent, as the last
            // assertion confirms.
            Tap(Menu + "uiDisAssembleButton");
            Tap("GUI/EquipmentDisAssemblyGUI/uiStartDisAmssembly");
            Assert.Equal("Select equipment to disassemble.", AlarmManager.instance.current.messageText);

            Tap(Icon(47));
            // The first close only clears the picks, so the count drops back to 0 of 25 and the
            // window stays open.
            Tap("GUI/EquipmentDisAssemblyGUI/uiCloseButton");
            Assert.Equal("Selected 0/25", Label("GUI/EquipmentAlchemyExpectGUI/uiSelectCountLabel"));
            Assert.True(GUIManager.instance.IsOpen(WindowType.EquipmentDisAssembly));

            // The second close, with no picks left, leaves disassembly and restores the menu's
            // disassemble button.
            Tap("GUI/EquipmentDisAssemblyGUI/uiCloseButton");
            Assert.False(GUIManager.instance.IsOpen(WindowType.EquipmentDisAssembly));
            Assert.NotNull(GameObject.Find(Menu + "uiDisAssembleButton"));
            Assert.Null(world.LastRequest("EQUIPMENT_DISASSEMBLE"));
            Assert.Empty(EngineLoop.Exceptions);
        }
    }
}
