/*
 * Drives the rune tab from a hero record. UpdateDisplay stores the hero, resets to the first slot
 * and page, and calls Refresh. Refresh rebuilds the free-rune list for the selected slot and
 * redraws the slot titles, select marks, spare buttons, pager and take-off button. Slot taps
 * change selectedSlot and refresh. Spare taps go through the base class to SendSpare, and the
 * take-off button sends a take-off request. Neither request redraws anything: the view changes
 * only when the rune inventory raises an event, which rereads the hero from the creature
 * inventory.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The rune tab of the hero menu: the hero's rune slots (RuneCategory 1 to 3), one selected at a
/// time, with the rune in it. For a hero that takes runes (InventoryCreatureData.CanEquipRune) and
/// the player owns, the free runes of the selected slot are listed a page at a time: tapping one
/// fits it (RUNE_MOUNT; the rune in the slot comes off), "unequip" empties the slot
/// (RUNE_UNDRESS). The tab follows the rune inventory's reports. Another lord's hero, or none, is
/// only shown.
/// </summary>
public class HeroInfoRuneGUI : HeroInfoSpareTabBaseGUI<InventoryRuneData>
{
    /// <summary>
    /// Number of slots shown; Refresh hides any slot button at or past this count, even if the
    /// array holds more.
    /// </summary>
    public const int RuneSlotCount = 3;

    [SerializeField]
    private UIButton[] uiSlotButtons;
    [SerializeField]
    private GameObject[] uiSlotSelectMarks;
    [SerializeField]
    private UILabel uiNoSpareLabel;
    [SerializeField]
    private UIButton uiTakeOffButton;

    /// <summary>
    /// Its numeric value is the slot button index plus one, the mapping Refresh and OnSlotButton
    /// both use.
    /// </summary>
    private RuneCategory selectedSlot = RuneCategory.Weapon;

    protected override void Awake()
    {
        base.Awake();

        uiTitleLabel.text = StringTableManager.GetString(MenuType.Rune);
        uiNoSpareLabel.text = StringTableManager.GetString(UIText.RuneNoSpare);
        uiTakeOffButton.titleText = StringTableManager.GetString(UIText.RuneTakeOff);

        // Subscribed once here and removed in OnDestroy, whose null checks skip buttons that are
        // no longer there.
        for (int i = 0; i < uiSlotButtons.Length; i++)
            UIEventListener.Get(uiSlotButtons[i].gameObject).onClick += OnSlotButton;
        UIEventListener.Get(uiTakeOffButton.gameObject).onClick += OnTakeOffButton;
    }

    protected override void OnDestroy()
    {
        if (uiSlotButtons != null)
        {
            for (int i = 0; i < uiSlotButtons.Length; i++)
            {
                if (uiSlotButtons[i] != null)
                    UIEventListener.Get(uiSlotButtons[i].gameObject).onClick -= OnSlotButton;
            }
        }
        if (uiTakeOffButton != null)
            UIEventListener.Get(uiTakeOffButton.gameObject).onClick -= OnTakeOffButton;
        base.OnDestroy();
    }

    /// <summary>
    /// A tab of the hero menu: the back key belongs to the menu.
    /// </summary>
    protected override void OnEnable()
    {
        if (EventGenerator.instance != null)
        {
            // Removing before adding keeps a single subscription if OnEnable runs again without
            // OnDisable, so one report does not refresh twice.
            EventGenerator.instance.OnRuneInventory -= OnRuneInventoryEvent;
            EventGenerator.instance.OnRuneInventory += OnRuneInventoryEvent;
            EventGenerator.instance.OnMultipleRuneInventory -= OnMultipleRuneInventoryEvent;
            EventGenerator.instance.OnMultipleRuneInventory += OnMultipleRuneInventoryEvent;
        }
    }

    protected override void OnDisable()
    {
        if (EventGenerator.instance != null)
        {
            EventGenerator.instance.OnRuneInventory -= OnRuneInventoryEvent;
            EventGenerator.instance.OnMultipleRuneInventory -= OnMultipleRuneInventoryEvent;
        }
    }

    /// <summary>
    /// Always restarts at Weapon and page 0; a null hero leaves the slots hidden and the tab
    /// display-only.
    /// </summary>
    public void UpdateDisplay(InventoryCreatureData item)
    {
        invenCreatureData = item;
        selectedSlot = RuneCategory.Weapon;
        sparePage = 0;
        Refresh();
    }

    protected override bool canChange
    {
        get
        {
            // False for no hero, a hero that takes no runes, or while visiting. This gate empties
            // the spare list and hides the pager and take-off button. OnSpareButton and
            // OnTakeOffButton check it again before sending.
            return invenCreatureData != null
                && invenCreatureData.CanEquipRune()
                && GUIManager.instance != null
                && GUIManager.instance.visitMode == VisitMode.None;
        }
    }

    public static string GetRuneText(InventoryRuneData rune)
    {
        if (rune == null || rune.data == null)
            return StringTableManager.GetString(UIText.RuneSlotEmpty);

        // Grade and enchant count fill the summary format's first and second placeholders. An
        // empty slot and a rune without table data both read as the empty-slot text.
        return string.Format(StringTableManager.GetString(UIText.RuneSummary), rune.data.runeGrade, rune.enchantCount);
    }

    private void ReadSpareRunes()
    {
        spareItems.Clear();
        if (canChange)
        {
            foreach (InventoryRuneData rune in InventoryRuneManager.instance.items)
            {
                // Keeps only runes whose table slot number equals the selected slot's value.
                if (rune == null || rune.data == null || rune.data.runeSlot != (int)selectedSlot)
                    continue;
                // The rune already on this hero is left out, since the slot itself shows it, as
                // are runes GameRule.CanWeared rejects. Runes worn by other heroes are not
                // excluded here.
                if (rune.creatureInstanceID == invenCreatureData.instanceId || GameRule.CanWeared(rune, invenCreatureData) == false)
                    continue;
                spareItems.Add(rune);
            }
            // Sorts by highest grade, then highest enchant, then lowest instance id, so equal
            // runes keep a fixed order across refreshes. Example: 3+2, 5+0, 5+4 sort as 5+4, 5+0,
            // 3+2.
            spareItems.Sort((a, b) =>
            {
                int result = b.data.runeGrade.CompareTo(a.data.runeGrade);
                if (result == 0)
                    result = b.enchantCount.CompareTo(a.enchantCount);
                return result != 0 ? result : a.instanceId.CompareTo(b.instanceId);
            });
        }
        // Runs even when the list stayed empty, which drops the page to 0. Example: page 2 with 4
        // buttons and 8 runes becomes page 1.
        ClampSparePage();
    }

    protected override void Refresh()
    {
        // Must come first, because the buttons, label and pager below read spareItems and
        // sparePage as this leaves them.
        ReadSpareRunes();

        uiHeroLabel.text = invenCreatureData != null ? invenCreatureData.name : string.Empty;

        for (int i = 0; i < uiSlotButtons.Length; i++)
        {
            RuneCategory category = (RuneCategory)(i + 1);
            bool hasSlot = invenCreatureData != null && i < RuneSlotCount;
            uiSlotButtons[i].gameObject.SetActive(hasSlot);
            if (hasSlot)
            {
                // Slot number counts from 1; a slot whose GetRune is null shows the empty-slot
                // text.
                uiSlotButtons[i].titleText = string.Format(StringTableManager.GetString(UIText.RuneSlot), i + 1, GetRuneText(invenCreatureData.GetRune(category)));
            }

            // Marks are optional, and a mark lights only on a visible, selected slot.
            if (uiSlotSelectMarks != null && i < uiSlotSelectMarks.Length && uiSlotSelectMarks[i] != null)
                uiSlotSelectMarks[i].SetActive(hasSlot && category == selectedSlot);
        }

        ShowSpareButtons();
        uiNoSpareLabel.gameObject.SetActive(canChange && spareItems.Count == 0);
        ShowSparePager();

        uiTakeOffButton.gameObject.SetActive(canChange);
        // canChange short-circuits first, so GetRune is never called on a null hero.
        uiTakeOffButton.isEnabled = canChange && invenCreatureData.GetRune(selectedSlot) != null;
    }

    private void OnSlotButton(GameObject go)
    {
        // A click from an object that is not a slot button gives -1 and is ignored.
        int slot = System.Array.FindIndex(uiSlotButtons, button => button != null && button.gameObject == go);
        if (slot < 0)
            return;

        SoundManager.PlayTouchSound(UITouchSoundType.ButtonOK);
        // Works for any hero shown, since canChange is not checked, and returns to the first page
        // of that slot.
        selectedSlot = (RuneCategory)(slot + 1);
        sparePage = 0;
        Refresh();
    }

    protected override string GetSpareText(InventoryRuneData spare)
    {
        return GetRuneText(spare);
    }

    /// <summary>
    /// Fits the rune in its slot (RUNE_MOUNT).
    /// </summary>
    protected override void SendSpare(InventoryRuneData spare)
    {
        // Only a request; the list changes when the rune event arrives and OnRuneInventoryEvent
        // refreshes.
        NetworkManager.instance.SendSetRune(invenCreatureData.instanceId, spare.instanceId);
    }

    private void OnTakeOffButton(GameObject go)
    {
        // The same conditions that disable the button in Refresh.
        if (canChange == false || invenCreatureData.GetRune(selectedSlot) == null)
            return;

        SoundManager.PlayTouchSound(UITouchSoundType.ButtonOK);
        // Only the selected slot is taken off, sent as a one-item list of its slot value.
        NetworkManager.instance.SendTakeOffRune(invenCreatureData.instanceId, new List<int> { (int)selectedSlot }, string.Empty);
    }

    private void OnRuneInventoryEvent(RuneInventoryEventType invenEvent, long instanceID, bool isSuccess, long creatureInstanceID)
    {
        // Event type, ids and success are not inspected; any report rereads and redraws.
        if (invenCreatureData == null)
            return;

        // If the hero is no longer found, the old record is kept and still redrawn.
        InventoryCreatureData item = InventoryCreatureManager.instance.GetItem(invenCreatureData.instanceId);
        if (item != null)
            invenCreatureData = item;
        Refresh();
    }

    /// <summary>
    /// A take-off reply reports its runes together.
    /// </summary>
    private void OnMultipleRuneInventoryEvent(MultipleRuneInventoryEventType invenEvent, List<long> instanceIdList, bool isSuccess, List<long> creatureInstanceIdList)
    {
        // The single-rune handler ignores its arguments, so any batch report gives one reread and
        // redraw.
        OnRuneInventoryEvent(RuneInventoryEventType.SetRune, -1L, isSuccess, -1L);
    }
}
