/*
 * Shows the equipment tab for one hero: the pieces it wears and, when changes are allowed, the
 * free pieces it can wear. Each list is sorted and paged separately; the spare list, its page and
 * its send path come from the generic base class. UpdateDisplay sets the hero and resets both
 * pages. Refresh re-reads both lists from the hero and the equipment inventory on every call, then
 * redraws. Equipment and creature inventory events reload the hero record and refresh, so a piece
 * sent to be worn or taken off shows up once the inventory reports it.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The equipment tab of the hero menu: what the hero wears (grade, quality and enhancement of
/// each piece) and, for a hero the player owns, the free pieces it may wear (GameRule.CanWeared),
/// a page of each at a time. Tapping a free piece puts it on (SET_EQUIPMENT; what the hero wore in
/// its category and grade comes off); "unequip all" takes off every grade the hero wears
/// (EQUIPMENT_UNDRESS). The tab follows the equipment inventory's reports. Another lord's hero,
/// or none, is only shown.
/// </summary>
public class HeroInfoEquipmentGUI : HeroInfoSpareTabBaseGUI<InventoryEquipmentData>
{
    [SerializeField]
    private UILabel uiCombatPowerLabel;
    [SerializeField]
    private UILabel[] uiWornLabels;
    [SerializeField]
    private UILabel uiNoWornLabel;
    [SerializeField]
    private UIButton uiWornPrevButton;
    [SerializeField]
    private UIButton uiWornNextButton;
    [SerializeField]
    private UIButton uiUnequipAllButton;

    /// <summary>
    /// Holds the worn pieces in CompareEquipment order; it is rebuilt by ReadItems on every
    /// Refresh.
    /// </summary>
    private readonly List<InventoryEquipmentData> wornItems = new List<InventoryEquipmentData>();
    private int wornPage;

    protected override void Awake()
    {
        base.Awake();

        uiTitleLabel.text = StringTableManager.GetString(UIText.CommonEquip);
        uiNoWornLabel.text = StringTableManager.GetString(UIText.EquipmentNoneWorn);
        uiUnequipAllButton.titleText = StringTableManager.GetString(UIText.UnequipAll);

        UIEventListener.Get(uiWornPrevButton.gameObject).onClick += OnWornPrevButton;
        UIEventListener.Get(uiWornNextButton.gameObject).onClick += OnWornNextButton;
        UIEventListener.Get(uiUnequipAllButton.gameObject).onClick += OnUnequipAllButton;
    }

    protected override void OnDestroy()
    {
        if (uiWornPrevButton != null)
            UIEventListener.Get(uiWornPrevButton.gameObject).onClick -= OnWornPrevButton;
        if (uiWornNextButton != null)
            UIEventListener.Get(uiWornNextButton.gameObject).onClick -= OnWornNextButton;
        if (uiUnequipAllButton != null)
            UIEventListener.Get(uiUnequipAllButton.gameObject).onClick -= OnUnequipAllButton;
        base.OnDestroy();
    }

    /// <summary>
    /// A tab of the hero menu: the back key belongs to the menu.
    /// </summary>
    protected override void OnEnable()
    {
        // Removing each handler before adding it keeps repeated enables from subscribing twice.
        // The base OnEnable is not called.
        if (EventGenerator.instance != null)
        {
            EventGenerator.instance.OnEquipInventory -= OnEquipInventoryEvent;
            EventGenerator.instance.OnEquipInventory += OnEquipInventoryEvent;
            EventGenerator.instance.OnInventoryCreature -= OnInventoryCreatureEvent;
            EventGenerator.instance.OnInventoryCreature += OnInventoryCreatureEvent;
        }
    }

    protected override void OnDisable()
    {
        if (EventGenerator.instance != null)
        {
            EventGenerator.instance.OnEquipInventory -= OnEquipInventoryEvent;
            EventGenerator.instance.OnInventoryCreature -= OnInventoryCreatureEvent;
        }
    }

    public void UpdateDisplay(InventoryCreatureData item)
    {
        invenCreatureData = item;
        // Both pages go back to the start, because page numbers from the previous hero mean
        // nothing for this one.
        wornPage = 0;
        sparePage = 0;
        Refresh();
    }

    protected override bool canChange
    {
        get
        {
            // The rule is the same as canCompose in the info tab: an owned hero and no visit.
            return invenCreatureData != null
                && GUIManager.instance != null
                && GUIManager.instance.visitMode == VisitMode.None;
        }
    }

    /// <summary>
    /// Worn and free pieces by grade, then category, then quality (best first).
    /// </summary>
    private static int CompareEquipment(InventoryEquipmentData a, InventoryEquipmentData b)
    {
        int result = b.data.equipGrade.CompareTo(a.data.equipGrade);
        if (result == 0)
            result = a.data.equipCategory.CompareTo(b.data.equipCategory);
        if (result == 0)
            result = b.data.quality.CompareTo(a.data.quality);
        if (result == 0)
            result = b.enchantCount.CompareTo(a.enchantCount);
        if (result == 0)
            result = a.instanceId.CompareTo(b.instanceId);
        return result;
    }

    public static string GetEquipmentText(InventoryEquipmentData equipment)
    {
        // Returns an empty string when there is no piece or no piece data, so a label is blanked
        // rather than formatted with nothing.
        if (equipment == null || equipment.data == null)
            return string.Empty;

        return string.Format(StringTableManager.GetString(UIText.EquipmentSummary), equipment.data.equipGrade, equipment.data.quality, equipment.enchantCount);
    }

    private void ReadItems()
    {
        wornItems.Clear();
        spareItems.Clear();
        if (invenCreatureData == null)
            return;

        foreach (InventoryEquipmentData equipment in invenCreatureData.equipments)
        {
            if (equipment != null && equipment.data != null)
                wornItems.Add(equipment);
        }
        wornItems.Sort(CompareEquipment);

        // Free pieces are only gathered when they can be put on; another lord's hero or a visit
        // leaves the list empty.
        if (canChange)
        {
            foreach (InventoryEquipmentData equipment in InventoryEquipmentManager.instance.items)
            {
                // Pieces this hero already wears are left out; GameRule.CanWeared decides about
                // every other piece.
                if (equipment != null && equipment.creatureInstanceID != invenCreatureData.instanceId && GameRule.CanWeared(equipment, invenCreatureData))
                    spareItems.Add(equipment);
            }
            spareItems.Sort(CompareEquipment);
        }

        // The page is clamped after every re-read, so a list that shrank after an equip or unequip
        // does not leave the view past its last page.
        wornPage = Mathf.Clamp(wornPage, 0, PageCount(wornItems.Count, uiWornLabels.Length) - 1);
        ClampSparePage();
    }

    protected override void Refresh()
    {
        ReadItems();

        uiHeroLabel.text = invenCreatureData != null ? invenCreatureData.name : string.Empty;
        uiCombatPowerLabel.text = invenCreatureData != null
            ? string.Format(StringTableManager.GetString(UIText.HeroCombatPower), GameRule.GetCombatPower(invenCreatureData, false))
            : string.Empty;

        // For example, with 4 labels, page 1 shows indices 4 to 7; with 6 worn pieces, labels 0
        // and 1 show and labels 2 and 3 are hidden.
        int firstWorn = wornPage * uiWornLabels.Length;
        for (int i = 0; i < uiWornLabels.Length; i++)
        {
            int index = firstWorn + i;
            uiWornLabels[i].gameObject.SetActive(index < wornItems.Count);
            if (index < wornItems.Count)
                uiWornLabels[i].text = GetEquipmentText(wornItems[index]);
        }
        // The empty message appears only when a hero is shown, so a blank tab does not claim it
        // has nothing equipped.
        uiNoWornLabel.gameObject.SetActive(invenCreatureData != null && wornItems.Count == 0);
        int wornPages = PageCount(wornItems.Count, uiWornLabels.Length);
        uiWornPrevButton.gameObject.SetActive(wornPages > 1);
        uiWornNextButton.gameObject.SetActive(wornPages > 1);

        ShowSpareButtons();
        ShowSparePager();

        uiUnequipAllButton.gameObject.SetActive(canChange);
        // The button is visible whenever changes are allowed but can only be pressed while
        // something is worn.
        uiUnequipAllButton.isEnabled = wornItems.Count > 0;
    }

    protected override string GetSpareText(InventoryEquipmentData spare)
    {
        return GetEquipmentText(spare);
    }

    /// <summary>
    /// Puts the piece on (SET_EQUIPMENT).
    /// </summary>
    protected override void SendSpare(InventoryEquipmentData spare)
    {
        NetworkManager.instance.SendSetEquipment(invenCreatureData.instanceId, spare.instanceId, false, string.Empty);
    }

    private void OnUnequipAllButton(GameObject go)
    {
        if (canChange == false || wornItems.Count == 0)
            return;

        // Takes the distinct grades of the worn pieces. Because wornItems is sorted by grade
        // descending, worn grades 3, 5 and 3 become the list [5, 3].
        List<long> grades = new List<long>();
        foreach (InventoryEquipmentData equipment in wornItems)
        {
            if (grades.Contains(equipment.data.equipGrade) == false)
                grades.Add(equipment.data.equipGrade);
        }

        SoundManager.PlayTouchSound(UITouchSoundType.ButtonOK);
        NetworkManager.instance.SendTakeOffEquipment(invenCreatureData.instanceId, grades, string.Empty);
    }

    private void OnWornPrevButton(GameObject go)
    {
        MovePage(ref wornPage, -1, PageCount(wornItems.Count, uiWornLabels.Length));
    }

    private void OnWornNextButton(GameObject go)
    {
        MovePage(ref wornPage, 1, PageCount(wornItems.Count, uiWornLabels.Length));
    }

    private void OnEquipInventoryEvent(EquipInventoryEventType invenEvent, long instanceID, bool isSuccess, long creatureInstanceID)
    {
        // Any equipment event triggers a reload while a hero is shown; the event's ids and result
        // are not examined.
        if (invenCreatureData == null)
            return;

        ReloadHero();
        Refresh();
    }

    private void OnInventoryCreatureEvent(CreatureInventoryEventType invenEvent, long instanceID, bool isSuccess)
    {
        if (HeroInfoDetailInfoGUI.IsEventOfHero(invenCreatureData, instanceID) == false)
            return;

        ReloadHero();
        Refresh();
    }

    private void ReloadHero()
    {
        // If the hero is no longer in the inventory, the old record is kept.
        InventoryCreatureData item = InventoryCreatureManager.instance.GetItem(invenCreatureData.instanceId);
        if (item != null)
            invenCreatureData = item;
    }
}
