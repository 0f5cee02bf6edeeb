using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The hero list on the left of the equipment menu: one row a hero (EquipmentSetListElement) with
/// what it wears in the grade shown, or its runes on the rune tab. Touching a slot selects it (the
/// menu shows the piece, or points the inventory at the empty slot); while the menu points the
/// list at a picked piece (UpdateArrowForSet), arrows mark the slots it can go in and touching a
/// slot puts it there. Touching a hero opens its button to the hero menu.
/// </summary>
public class EquipmentSetListGUI : MonoBehaviour
{
    public delegate void OnBaseEquipmentSelectHandler(long baseEquipID, bool isSelect, long creatureID, EquipCategory category);
    public delegate void OnBaseRuneSelectHandler(long baseRuneID, bool isSelect, long creatureID, RuneCategory category);
    public delegate void OnEquipmentSetHandler(long creatureID, long equipID, bool isArrow);
    public delegate void OnRuneSetHandler(long creatureID, long runeID, bool isArrow);
    public delegate void OnSelectHeroHandler(long creatureID);

    /// <summary>
    /// A hero's equipment slot was selected (isSelect) or let go: the piece there (-1 for none).
    /// </summary>
    public event OnBaseEquipmentSelectHandler OnBaseEquipmentSelectEvent;
    public event OnBaseRuneSelectHandler OnBaseRuneSelectEvent;

    /// <summary>
    /// While the list points at a picked piece: a slot was touched, with the piece it holds (-1 for
    /// none) and whether an arrow marked it.
    /// </summary>
    public event OnEquipmentSetHandler OnEquipmentSetEvent;
    public event OnRuneSetHandler OnRuneSetEvent;

    /// <summary>
    /// The hero button of an opened hero row: go to the hero's menu.
    /// </summary>
    public event OnSelectHeroHandler OnSelectHeroEvent;

    [SerializeField] private UITable uiListTable;
    [SerializeField] private UIScrollView uiScrollView;
    [SerializeField] private GameObject uiScrollBar;
    [SerializeField] private UILabel uiEmptyLabel;

    private List<EquipmentSetListElement> elements = new List<EquipmentSetListElement>();
    private List<InventoryCreatureData> heroes = new List<InventoryCreatureData>();

    private int currentGrade = 1;

    /// <summary>
    /// The hero MoveAtFirst put at the top, -1 for none.
    /// </summary>
    private long firstCreatureID = -1;

    private long selectCreatureID = -1;
    private EquipCategory _selectEquipCateogry = EquipCategory.None;

    private InventoryEquipmentData arrowEquipData;
    private InventoryRuneData arrowRuneData;
    private int arrowCategory;

    private bool isRuneMode
    {
        get { return currentGrade >= 6; }
    }

    /// <summary>
    /// The slot selected in the list (a rune slot's number on the rune tab), None for none.
    /// </summary>
    public EquipCategory selectEquipCateogry
    {
        get { return _selectEquipCateogry; }
    }

    /// <summary>
    /// The first slot of the first hero (for the tutorial), null without heroes.
    /// </summary>
    public GameObject GetFirstItemInCharacterInvenObj
    {
        get
        {
            EquipmentSetListElement element = elements.Find(e => e.gameObject.activeSelf);
            return element != null ? element.GetSlotObject(0) : null;
        }
    }

    /// <summary>
    /// Whether the first hero wears a weapon of the grade shown.
    /// </summary>
    public bool IsEquipWeapone
    {
        get
        {
            if (heroes.Count == 0 || isRuneMode)
            {
                return false;
            }
            return heroes[0].GetEquipment((EquipCategory)1, currentGrade) != null;
        }
    }

    /// <summary>
    /// Pieces and runes put on or taken off redraw the rows (the menu only redraws its inventory).
    /// </summary>
    private void OnEnable()
    {
        EventGenerator.instance.OnEquipInventory += OnEquipInventory;
        EventGenerator.instance.OnMultipleEquipInventory += OnMultipleEquipInventory;
        EventGenerator.instance.OnRuneInventory += OnRuneInventory;
        EventGenerator.instance.OnMultipleRuneInventory += OnMultipleRuneInventory;
    }

    private void OnDisable()
    {
        if (EventGenerator.instance != null)
        {
            EventGenerator.instance.OnEquipInventory -= OnEquipInventory;
            EventGenerator.instance.OnMultipleEquipInventory -= OnMultipleEquipInventory;
            EventGenerator.instance.OnRuneInventory -= OnRuneInventory;
            EventGenerator.instance.OnMultipleRuneInventory -= OnMultipleRuneInventory;
        }
    }

    private void OnEquipInventory(EquipInventoryEventType invenEvent, long instanceID, bool isSuccess, long creatureInstanceID)
    {
        if (invenEvent == EquipInventoryEventType.SetEquipment)
        {
            UpdateAllItemAtCurrentIndex();
        }
    }

    private void OnMultipleEquipInventory(MultipleEquipInventoryEventType invenEvent, List<long> instanceIdList, bool isSuccess, List<long> creatureInstanceIdList)
    {
        UpdateAllItemAtCurrentIndex();
    }

    private void OnRuneInventory(RuneInventoryEventType invenEvent, long instanceID, bool isSuccess, long creatureInstanceID)
    {
        if (invenEvent == RuneInventoryEventType.SetRune)
        {
            UpdateAllItemAtCurrentIndex();
        }
    }

    private void OnMultipleRuneInventory(MultipleRuneInventoryEventType invenEvent, List<long> instanceIdList, bool isSuccess, List<long> creatureInstanceIdList)
    {
        UpdateAllItemAtCurrentIndex();
    }

    private void OnDestroy()
    {
        foreach (EquipmentSetListElement element in elements)
        {
            if (element != null)
            {
                element.OnSlotPressedEvent -= OnSlotPressed;
                element.OnHeroPressedEvent -= OnHeroPressed;
                element.OnHeroInfoPressedEvent -= OnHeroInfoPressed;
            }
        }
        elements.Clear();
        heroes.Clear();
    }

    /// <summary>
    /// Shows the list for a grade (6 and above: runes), the hero put first at the top.
    /// </summary>
    public void UpdateDisplay(int grade)
    {
        currentGrade = grade;
        gameObject.SetActive(true);
        RebuildList();
        if (uiScrollView != null)
        {
            uiScrollView.ResetPosition();
        }
    }

    /// <summary>
    /// Puts the hero at the top of the list.
    /// </summary>
    public void MoveAtFirst(long creatureID)
    {
        firstCreatureID = creatureID;
        RebuildList();
        if (uiScrollView != null)
        {
            uiScrollView.ResetPosition();
        }
    }

    /// <summary>
    /// Draws every row again from the heroes' data, keeping the order.
    /// </summary>
    public void UpdateAllItemAtCurrentIndex()
    {
        foreach (EquipmentSetListElement element in elements)
        {
            if (element.gameObject.activeSelf)
            {
                element.Refresh();
            }
        }
        ApplyArrows();
        ApplySelect();
    }

    public void UpdateDisplayAtCreature(long creatureInstanceID)
    {
        EquipmentSetListElement element = FindElement(creatureInstanceID);
        if (element != null)
        {
            element.Refresh();
        }
    }

    /// <summary>
    /// Draws the new marks again (the menu has just made the list of new pieces).
    /// </summary>
    public void UpdateNewDisplay()
    {
        UpdateAllItemAtCurrentIndex();
    }

    /// <summary>
    /// Selects a hero's slot as if it had been touched, without telling the menu.
    /// </summary>
    public void SelectElementWithCategory(long creatureID, EquipCategory category)
    {
        selectCreatureID = creatureID;
        _selectEquipCateogry = category;
        ApplySelect();
    }

    public void ClearSelectDisplay()
    {
        selectCreatureID = -1;
        _selectEquipCateogry = EquipCategory.None;
        ApplySelect();
    }

    /// <summary>
    /// Points the list at a picked piece: arrows on the slots of that category where a hero can put
    /// it on. None (or no piece) takes the arrows away.
    /// </summary>
    public void UpdateArrowForSet(EquipCategory category, InventoryEquipmentData invenEquipData)
    {
        arrowRuneData = null;
        arrowEquipData = category != EquipCategory.None ? invenEquipData : null;
        arrowCategory = arrowEquipData != null ? (int)category : 0;
        ApplyArrows();
    }

    public void UpdateArrowForSet(RuneCategory category, InventoryRuneData invenRuneData)
    {
        arrowEquipData = null;
        arrowRuneData = category != RuneCategory.None ? invenRuneData : null;
        arrowCategory = arrowRuneData != null ? (int)category : 0;
        ApplyArrows();
    }

    public void CloseExpandedHeroButtons()
    {
        foreach (EquipmentSetListElement element in elements)
        {
            element.SetExpanded(false);
        }
    }

    public void HideScrollBar(bool isHide)
    {
        if (uiScrollBar != null)
        {
            uiScrollBar.SetActive(!isHide);
        }
    }

    /// <summary>
    /// Lets go of the heroes' illustrations as the menu closes; the next display draws them again.
    /// </summary>
    public void ClearAtlas()
    {
        foreach (EquipmentSetListElement element in elements)
        {
            element.ClearIllust();
        }
    }

    /// <summary>
    /// The heroes listed (on the rune tab those that take runes): the hero put first, then attack
    /// team members, then by combat power, level and instance id.
    /// </summary>
    private void RebuildList()
    {
        heroes.Clear();
        foreach (InventoryCreatureData creature in InventoryCreatureManager.instance.items)
        {
            if (creature == null || (isRuneMode && !creature.CanEquipRune()))
            {
                continue;
            }
            heroes.Add(creature);
        }
        heroes.Sort((a, b) =>
        {
            int order = (b.instanceId == firstCreatureID).CompareTo(a.instanceId == firstCreatureID);
            if (order != 0)
            {
                return order;
            }
            order = b.IsAttackTeam().CompareTo(a.IsAttackTeam());
            if (order != 0)
            {
                return order;
            }
            order = b.combatPower.CompareTo(a.combatPower);
            if (order != 0)
            {
                return order;
            }
            order = b.level.CompareTo(a.level);
            return order != 0 ? order : a.instanceId.CompareTo(b.instanceId);
        });

        for (int i = 0; i < heroes.Count; i++)
        {
            EquipmentSetListElement element = i < elements.Count ? elements[i] : CreateElement(i);
            element.gameObject.SetActive(true);
            element.SetData(heroes[i], currentGrade);
            element.SetExpanded(false);
        }
        for (int i = heroes.Count; i < elements.Count; i++)
        {
            elements[i].creature = null;
            elements[i].gameObject.SetActive(false);
        }

        uiEmptyLabel.gameObject.SetActive(heroes.Count == 0);
        uiEmptyLabel.text = heroes.Count == 0 ? StringTableManager.GetString(UIText.EquipHeroListEmpty) : string.Empty;
        uiListTable.Reposition();

        ApplyArrows();
        ApplySelect();
    }

    private EquipmentSetListElement CreateElement(int index)
    {
        GameObject go = new GameObject("EquipmentSetListElement" + index);
        go.transform.SetParent(uiListTable.transform, false);
        EquipmentSetListElement element = go.AddComponent<EquipmentSetListElement>();
        element.OnSlotPressedEvent += OnSlotPressed;
        element.OnHeroPressedEvent += OnHeroPressed;
        element.OnHeroInfoPressedEvent += OnHeroInfoPressed;
        elements.Add(element);
        return element;
    }

    private EquipmentSetListElement FindElement(long creatureInstanceID)
    {
        return elements.Find(e => e.creature != null && e.creature.instanceId == creatureInstanceID);
    }

    private void ApplyArrows()
    {
        foreach (EquipmentSetListElement element in elements)
        {
            element.SetArrow(CanSetAt(element.creature) ? arrowCategory - 1 : -1);
        }
    }

    /// <summary>
    /// Whether the picked piece can go on the hero: a piece of the grade shown it may wear.
    /// </summary>
    private bool CanSetAt(InventoryCreatureData creature)
    {
        if (creature == null || arrowCategory <= 0)
        {
            return false;
        }
        if (arrowEquipData != null)
        {
            return !isRuneMode && arrowEquipData.data != null && arrowEquipData.data.equipGrade == currentGrade
                && GameRule.CanWeared(arrowEquipData, creature);
        }
        if (arrowRuneData != null)
        {
            return isRuneMode && GameRule.CanWeared(arrowRuneData, creature);
        }
        return false;
    }

    private void ApplySelect()
    {
        foreach (EquipmentSetListElement element in elements)
        {
            bool isSelected = element.creature != null && element.creature.instanceId == selectCreatureID
                && _selectEquipCateogry != EquipCategory.None;
            element.SetSelect(isSelected ? (int)_selectEquipCateogry - 1 : -1);
        }
    }

    /// <summary>
    /// A slot touched: while the list points at a picked piece it is put there (an arrowed slot) or
    /// the pointing ends; otherwise the slot is selected, or let go when it was.
    /// </summary>
    private void OnSlotPressed(EquipmentSetListElement element, int slotIndex)
    {
        if (element.creature == null || (GUIManager.instance != null && GUIManager.instance.visitMode != VisitMode.None))
        {
            return;
        }

        long creatureID = element.creature.instanceId;
        long itemID = element.GetSlotItemId(slotIndex);
        int category = slotIndex + 1;

        if (arrowEquipData != null || arrowRuneData != null)
        {
            bool isArrow = element.IsArrowAt(slotIndex);
            if (isRuneMode)
            {
                if (OnRuneSetEvent != null)
                {
                    OnRuneSetEvent(creatureID, itemID, isArrow);
                }
            }
            else if (OnEquipmentSetEvent != null)
            {
                OnEquipmentSetEvent(creatureID, itemID, isArrow);
            }
            return;
        }

        bool isSelect = !(selectCreatureID == creatureID && (int)_selectEquipCateogry == category);
        if (isSelect)
        {
            SelectElementWithCategory(creatureID, (EquipCategory)category);
        }
        else
        {
            ClearSelectDisplay();
        }

        if (isRuneMode)
        {
            if (OnBaseRuneSelectEvent != null)
            {
                OnBaseRuneSelectEvent(itemID, isSelect, creatureID, (RuneCategory)category);
            }
        }
        else if (OnBaseEquipmentSelectEvent != null)
        {
            OnBaseEquipmentSelectEvent(itemID, isSelect, creatureID, (EquipCategory)category);
        }
    }

    /// <summary>
    /// Opens the touched hero's buttons (closing the others'), or closes them; opening tells the
    /// menu, which lets go of its picks.
    /// </summary>
    private void OnHeroPressed(EquipmentSetListElement element)
    {
        if (element.creature == null)
        {
            return;
        }
        SoundManager.PlayTouchSound(UITouchSoundType.ButtonOK);
        bool expand = !element.isExpanded;
        CloseExpandedHeroButtons();
        element.SetExpanded(expand);
        if (!expand)
        {
            return;
        }
        if (isRuneMode)
        {
            EventGenerator.instance.UpdateRuneInventory(RuneInventoryEventType.HeroButtonExpanded, -1, true, element.creature.instanceId);
        }
        else
        {
            EventGenerator.instance.UpdateEquipInventory(EquipInventoryEventType.HeroButtonExpanded, -1, true, element.creature.instanceId);
        }
    }

    private void OnHeroInfoPressed(EquipmentSetListElement element)
    {
        if (element.creature == null)
        {
            return;
        }
        SoundManager.PlayTouchSound(UITouchSoundType.ButtonOK);
        element.SetExpanded(false);
        if (OnSelectHeroEvent != null)
        {
            OnSelectHeroEvent(element.creature.instanceId);
        }
    }
}
