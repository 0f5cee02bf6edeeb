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
public class HeroInfoEquipmentGUI : WindowGUI
{
    [SerializeField]
    private UILabel uiTitleLabel;
    [SerializeField]
    private UILabel uiHeroLabel;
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
    /// <summary>
    /// One page of the free pieces; tapping one equips it.
    /// </summary>
    [SerializeField]
    private UIButton[] uiSpareButtons;
    [SerializeField]
    private UIButton uiSparePrevButton;
    [SerializeField]
    private UIButton uiSpareNextButton;
    [SerializeField]
    private UILabel uiSparePageLabel;
    [SerializeField]
    private UIButton uiUnequipAllButton;

    private InventoryCreatureData invenCreatureData;
    private readonly List<InventoryEquipmentData> wornItems = new List<InventoryEquipmentData>();
    private readonly List<InventoryEquipmentData> spareItems = new List<InventoryEquipmentData>();
    private int wornPage;
    private int sparePage;

    protected override void Awake()
    {
        base.Awake();

        uiTitleLabel.text = StringTableManager.GetString(UIText.CommonEquip);
        uiNoWornLabel.text = StringTableManager.GetString(UIText.EquipmentNoneWorn);
        uiUnequipAllButton.titleText = StringTableManager.GetString(UIText.UnequipAll);

        for (int i = 0; i < uiSpareButtons.Length; i++)
            UIEventListener.Get(uiSpareButtons[i].gameObject).onClick += OnSpareButton;
        UIEventListener.Get(uiWornPrevButton.gameObject).onClick += OnWornPrevButton;
        UIEventListener.Get(uiWornNextButton.gameObject).onClick += OnWornNextButton;
        UIEventListener.Get(uiSparePrevButton.gameObject).onClick += OnSparePrevButton;
        UIEventListener.Get(uiSpareNextButton.gameObject).onClick += OnSpareNextButton;
        UIEventListener.Get(uiUnequipAllButton.gameObject).onClick += OnUnequipAllButton;
    }

    protected override void OnDestroy()
    {
        if (uiSpareButtons != null)
        {
            for (int i = 0; i < uiSpareButtons.Length; i++)
            {
                if (uiSpareButtons[i] != null)
                    UIEventListener.Get(uiSpareButtons[i].gameObject).onClick -= OnSpareButton;
            }
        }
        if (uiWornPrevButton != null)
            UIEventListener.Get(uiWornPrevButton.gameObject).onClick -= OnWornPrevButton;
        if (uiWornNextButton != null)
            UIEventListener.Get(uiWornNextButton.gameObject).onClick -= OnWornNextButton;
        if (uiSparePrevButton != null)
            UIEventListener.Get(uiSparePrevButton.gameObject).onClick -= OnSparePrevButton;
        if (uiSpareNextButton != null)
            UIEventListener.Get(uiSpareNextButton.gameObject).onClick -= OnSpareNextButton;
        if (uiUnequipAllButton != null)
            UIEventListener.Get(uiUnequipAllButton.gameObject).onClick -= OnUnequipAllButton;
        base.OnDestroy();
    }

    /// <summary>
    /// A tab of the hero menu: the back key belongs to the menu.
    /// </summary>
    protected override void OnEnable()
    {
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
        wornPage = 0;
        sparePage = 0;
        Refresh();
    }

    private bool canChange
    {
        get
        {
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
        if (equipment == null || equipment.data == null)
            return string.Empty;

        return string.Format(StringTableManager.GetString(UIText.EquipmentSummary), equipment.data.equipGrade, equipment.data.quality, equipment.enchantCount);
    }

    private static int PageCount(int itemCount, int pageSize)
    {
        pageSize = Mathf.Max(1, pageSize);
        return Mathf.Max(1, (itemCount + pageSize - 1) / pageSize);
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

        if (canChange)
        {
            foreach (InventoryEquipmentData equipment in InventoryEquipmentManager.instance.items)
            {
                if (equipment != null && equipment.creatureInstanceID != invenCreatureData.instanceId && GameRule.CanWeared(equipment, invenCreatureData))
                    spareItems.Add(equipment);
            }
            spareItems.Sort(CompareEquipment);
        }

        wornPage = Mathf.Clamp(wornPage, 0, PageCount(wornItems.Count, uiWornLabels.Length) - 1);
        sparePage = Mathf.Clamp(sparePage, 0, PageCount(spareItems.Count, uiSpareButtons.Length) - 1);
    }

    private void Refresh()
    {
        ReadItems();

        uiHeroLabel.text = invenCreatureData != null ? invenCreatureData.name : string.Empty;
        uiCombatPowerLabel.text = invenCreatureData != null
            ? string.Format(StringTableManager.GetString(UIText.HeroCombatPower), GameRule.GetCombatPower(invenCreatureData, false))
            : string.Empty;

        int firstWorn = wornPage * uiWornLabels.Length;
        for (int i = 0; i < uiWornLabels.Length; i++)
        {
            int index = firstWorn + i;
            uiWornLabels[i].gameObject.SetActive(index < wornItems.Count);
            if (index < wornItems.Count)
                uiWornLabels[i].text = GetEquipmentText(wornItems[index]);
        }
        uiNoWornLabel.gameObject.SetActive(invenCreatureData != null && wornItems.Count == 0);
        int wornPages = PageCount(wornItems.Count, uiWornLabels.Length);
        uiWornPrevButton.gameObject.SetActive(wornPages > 1);
        uiWornNextButton.gameObject.SetActive(wornPages > 1);

        int firstSpare = sparePage * uiSpareButtons.Length;
        for (int i = 0; i < uiSpareButtons.Length; i++)
        {
            int index = firstSpare + i;
            uiSpareButtons[i].gameObject.SetActive(index < spareItems.Count);
            if (index < spareItems.Count)
                uiSpareButtons[i].titleText = GetEquipmentText(spareItems[index]);
        }
        int sparePages = PageCount(spareItems.Count, uiSpareButtons.Length);
        uiSparePageLabel.gameObject.SetActive(canChange);
        uiSparePageLabel.text = string.Format(StringTableManager.GetString(UIText.PageNumber), sparePage + 1, sparePages);
        uiSparePrevButton.gameObject.SetActive(canChange && sparePages > 1);
        uiSpareNextButton.gameObject.SetActive(canChange && sparePages > 1);

        uiUnequipAllButton.gameObject.SetActive(canChange);
        uiUnequipAllButton.isEnabled = wornItems.Count > 0;
    }

    private void OnSpareButton(GameObject go)
    {
        int slot = System.Array.FindIndex(uiSpareButtons, button => button != null && button.gameObject == go);
        int index = sparePage * uiSpareButtons.Length + slot;
        if (slot < 0 || index >= spareItems.Count || canChange == false)
            return;

        SoundManager.PlayTouchSound(UITouchSoundType.ButtonOK);
        NetworkManager.instance.SendSetEquipment(invenCreatureData.instanceId, spareItems[index].instanceId, false, string.Empty);
    }

    private void OnUnequipAllButton(GameObject go)
    {
        if (canChange == false || wornItems.Count == 0)
            return;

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

    private void OnSparePrevButton(GameObject go)
    {
        MovePage(ref sparePage, -1, PageCount(spareItems.Count, uiSpareButtons.Length));
    }

    private void OnSpareNextButton(GameObject go)
    {
        MovePage(ref sparePage, 1, PageCount(spareItems.Count, uiSpareButtons.Length));
    }

    /// <summary>
    /// The pages go round: past the last comes the first.
    /// </summary>
    private void MovePage(ref int page, int step, int pageCount)
    {
        if (pageCount <= 1)
            return;

        SoundManager.PlayTouchSound(UITouchSoundType.ButtonOK);
        page = (page + step + pageCount) % pageCount;
        Refresh();
    }

    private void OnEquipInventoryEvent(EquipInventoryEventType invenEvent, long instanceID, bool isSuccess, long creatureInstanceID)
    {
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
        InventoryCreatureData item = InventoryCreatureManager.instance.GetItem(invenCreatureData.instanceId);
        if (item != null)
            invenCreatureData = item;
    }
}
