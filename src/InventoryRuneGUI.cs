using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The rune inventory on the right of the equipment menu's rune tab: every rune, sorted by the
/// chosen order, with the sell button that opens the rune sale. One rune is picked for the set
/// view and the enhance, up to 25 for a sale. Runes that do not fit the function (locked or fitted
/// ones for a sale, runes the hero cannot take while the menu points at a slot) are shown dimmed.
/// Every touch is handed to the menu (OnSelectItemEvent).
/// </summary>
public class InventoryRuneGUI : InventoryBaseGUI
{
    public enum SortType
    {
        Grade,
        Enchant,
        Slot,
    }

    public delegate void OnSelectItemHandler(InventoryDataBase item, bool isSelect);
    public delegate void OnOpenRuneSortPopupHandler();

    /// <summary>
    /// A rune was touched: picked (isSelect) or dropped; null for a touch on no rune.
    /// </summary>
    public event OnSelectItemHandler OnSelectItemEvent;

    /// <summary>
    /// The sort choices were opened.
    /// </summary>
    public event OnOpenRuneSortPopupHandler OnOpenRuneSortPopupEvent;

    /// <summary>
    /// At most this many runes are picked for one sale.
    /// </summary>
    private const int MaxDisAssemblySelectCount = 25;

    /// <summary>
    /// Opens the rune sale (the equipment menu listens to it).
    /// </summary>
    [SerializeField] public UIButton uiSellButton;

    [SerializeField] private UIButton uiSortButton;
    [SerializeField] private GameObject uiSortPopup;
    [SerializeField] private UIButton[] uiSortTypeButtons;
    [SerializeField] private UILabel uiEmptyLabel;

    private List<InventoryRuneData> items = new List<InventoryRuneData>();

    private EquipmentMenuType menuType = EquipmentMenuType.None;
    private SortMenuParamType sortMenuParam = SortMenuParamType.OnlyGrade;
    private RuneCategory filterCategory = RuneCategory.None;
    private int filterRuneGrade = -1;
    private InventoryRuneData baseItem;
    private SortType sortType = SortType.Grade;
    private bool isIconCreated;

    private RuneCategory _arrowCategory = RuneCategory.None;
    private InventoryCreatureData arrowCreature;

    /// <summary>
    /// The slot the menu points at (a hero's empty rune slot), None when it points at none: only
    /// runes of that slot the hero can take stay bright, and they come first.
    /// </summary>
    public RuneCategory arrowCategory
    {
        get { return _arrowCategory; }
    }

    protected override void Awake()
    {
        base.Awake();
        uiSortButton.titleText = StringTableManager.GetString(UIText.EquipSortTitle);
        uiSellButton.titleText = StringTableManager.GetString(UIText.RuneSellButton);
        UIEventListener.Get(uiSortButton.gameObject).onClick += OnSortButtonPressed;
        for (int i = 0; i < uiSortTypeButtons.Length; i++)
        {
            UIEventListener.Get(uiSortTypeButtons[i].gameObject).onClick += OnSortTypeButtonPressed;
        }
        uiSortPopup.SetActive(false);
    }

    /// <summary>
    /// The inventory is part of the equipment menu, whose back action stays in charge: no back
    /// action of its own is registered.
    /// </summary>
    protected override void OnEnable()
    {
        uiItemSlotParent.OnScrollDragEvent += OnScrollDragging;
        uiItemSlotParent.onDragFinished += OnScrollDragEnd;

        if (uiItemSlotParent.ResetPosition() == false)
        {
            uiItemSlotParent.UpdateItemCallback();
        }
    }

    protected override void OnDisable()
    {
        if (uiItemSlotParent != null)
        {
            uiItemSlotParent.OnScrollDragEvent -= OnScrollDragging;
            uiItemSlotParent.onDragFinished -= OnScrollDragEnd;
        }
    }

    protected override void OnDestroy()
    {
        items.Clear();
        base.OnDestroy();
    }

    public override bool CloseWindow()
    {
        CloseSortPopup();
        return base.CloseWindow();
    }

    /// <summary>
    /// Sets what the inventory lists for the menu's function: every rune (of the slot and grade
    /// when given) and the sort choices offered (paramType). Picks of runes still listed are kept.
    /// </summary>
    public void InitRuneMenu(InventoryKind kind, SortMenuParamType paramType, int grade, RuneCategory category, RuneQuality quality,
        int runeGrade, EquipmentMenuType equipMenuType, InventoryRuneData baseRuneData = null)
    {
        inventoryKind = kind;
        sortMenuParam = paramType;
        filterCategory = category;
        filterRuneGrade = runeGrade;
        menuType = equipMenuType;
        baseItem = baseRuneData;
        maxSelectCount = menuType == EquipmentMenuType.DisAssembly ? MaxDisAssemblySelectCount : 1;

        UpdateSortButtons();
        InitByDataTable();
        selectedItems.RemoveAll(id => items.Find(item => item.instanceId == id) == null);
        Sort();

        if (!isIconCreated)
        {
            CreateIcons();
        }
        else
        {
            SyncIconCount();
            uiItemSlotParent.UpdateItemCallback();
        }
    }

    /// <summary>
    /// The runes that pass the filters (the rune tab lists every grade); not the base rune itself.
    /// </summary>
    protected override void InitByDataTable()
    {
        items.Clear();
        foreach (InventoryRuneData item in InventoryRuneManager.instance.items)
        {
            if (item == null || item.data == null)
            {
                continue;
            }
            if (filterCategory != RuneCategory.None && item.data.runeSlot != (int)filterCategory)
            {
                continue;
            }
            if (Global.IsValidValue(filterRuneGrade) && item.data.runeGrade != filterRuneGrade)
            {
                continue;
            }
            if (baseItem != null && item.instanceId == baseItem.instanceId)
            {
                continue;
            }
            items.Add(item);
        }
        if (uiInventoryCapacity != null)
        {
            uiInventoryCapacity.text = string.Format(StringTableManager.GetString(UIText.EquipInventoryCountFormat), items.Count);
        }
        uiEmptyLabel.gameObject.SetActive(items.Count == 0);
        uiEmptyLabel.text = items.Count == 0 ? StringTableManager.GetString(UIText.RuneInventoryEmpty) : string.Empty;
    }

    protected override void CreateIcons()
    {
        maxItemCount = items.Count;
        WidgetGUIPrefabs widgetGUIPrefabs = GUIManager.instance.GetWindow(WindowType.WidgetGUIPrefabs) as WidgetGUIPrefabs;
        uiItemSlotParent.Init(maxItemCount, UpdateItemsAsDraggable, widgetGUIPrefabs.RuneIconPrefab.gameObject, -1);
        isIconCreated = true;
    }

    /// <summary>
    /// Order: the runes the menu points at, then new ones, runes nobody has fitted, then by the
    /// sort choice (highest first), data id and instance id.
    /// </summary>
    public override void Sort()
    {
        List<long> newList = InventoryRuneManager.instance.newOptainList;
        items.Sort((a, b) =>
        {
            int order = IsArrowTarget(b).CompareTo(IsArrowTarget(a));
            if (order != 0)
            {
                return order;
            }
            order = newList.Contains(b.instanceId).CompareTo(newList.Contains(a.instanceId));
            if (order != 0)
            {
                return order;
            }
            order = a.isWeared().CompareTo(b.isWeared());
            if (order != 0)
            {
                return order;
            }
            order = CompareBySortType(a, b);
            if (order != 0)
            {
                return order;
            }
            order = a.dataId.CompareTo(b.dataId);
            return order != 0 ? order : a.instanceId.CompareTo(b.instanceId);
        });
    }

    private int CompareBySortType(InventoryRuneData a, InventoryRuneData b)
    {
        switch (sortType)
        {
            case SortType.Enchant:
                return b.enchantCount.CompareTo(a.enchantCount);
            case SortType.Slot:
                return a.data.runeSlot.CompareTo(b.data.runeSlot);
            default:
                return b.data.runeGrade.CompareTo(a.data.runeGrade);
        }
    }

    public override void AllUpdateItems(bool isResetPosition = true)
    {
        InitByDataTable();
        Sort();
        SyncIconCount();
        if (isResetPosition)
        {
            if (uiItemSlotParent.ResetPosition() == false)
            {
                uiItemSlotParent.UpdateItemCallback();
            }
        }
        else
        {
            uiItemSlotParent.UpdateItemCallback();
        }
    }

    public override void AllUpdateItemsNonSort()
    {
        InitByDataTable();
        SyncIconCount();
        uiItemSlotParent.ResetPosition();
        uiItemSlotParent.UpdateItemCallback();
    }

    /// <summary>
    /// The runes read again and sorted, drawn where the list stands.
    /// </summary>
    public void UpdateForce()
    {
        AllUpdateItems(false);
    }

    /// <summary>
    /// Every shown icon drawn again (picks and marks changed, not the runes).
    /// </summary>
    public void UpdateDisplayAllItem()
    {
        UpdateAllItemAtCurrentIndex();
    }

    /// <summary>
    /// Redraws the icons where the list stands (after a function changed the runes).
    /// </summary>
    public void ResetPositionAtCurrent()
    {
        uiItemSlotParent.UpdateItemCallback();
    }

    public void ClearSelectAndImpossible()
    {
        selectedItems.Clear();
        UpdateAllItemAtCurrentIndex();
    }

    /// <summary>
    /// Drops every pick; isUpdate draws the icons at once.
    /// </summary>
    public void ClearSelectItems(bool isUpdate)
    {
        selectedItems.Clear();
        if (isUpdate)
        {
            UpdateAllItemAtCurrentIndex();
        }
    }

    /// <summary>
    /// Picks a rune without telling the menu (the menu's bulk sale pick).
    /// </summary>
    public void AddSelectItem(long instanceId)
    {
        if (!selectedItems.Contains(instanceId) && GetItemAtId(instanceId) != null)
        {
            selectedItems.Add(instanceId);
        }
    }

    /// <summary>
    /// Drops a pick the rune sale refused, without telling the menu.
    /// </summary>
    public void CancelSelectItem(long instanceId)
    {
        if (selectedItems.Remove(instanceId))
        {
            UpdateAllItemAtCurrentIndex();
        }
    }

    /// <summary>
    /// Points at a hero's rune slot: the runes of that slot the hero (of creatureDataID) can take.
    /// True when there is such a rune; None stops pointing.
    /// </summary>
    public bool SetArrowAsCategory(RuneCategory category, int creatureDataID)
    {
        _arrowCategory = category;
        arrowCreature = category != RuneCategory.None ? InventoryCreatureManager.instance.GetItemAsSameCreature(creatureDataID) : null;
        if (category == RuneCategory.None)
        {
            return false;
        }
        return items.Exists(IsArrowTarget);
    }

    public void CloseSortPopup()
    {
        if (uiSortPopup != null)
        {
            uiSortPopup.SetActive(false);
        }
    }

    /// <summary>
    /// Draws the eye to the runes obtained since the menu last opened.
    /// </summary>
    public void ShowNewRuneTween()
    {
        List<long> newList = InventoryRuneManager.instance.newOptainList;
        foreach (PortraitIconBase portrait in displayItems)
        {
            if (portrait == null || !portrait.gameObject.activeInHierarchy)
            {
                continue;
            }
            InventoryDataBase data = portrait.curItem as InventoryDataBase;
            if (data != null && newList.Contains(data.instanceId))
            {
                PlayNewTween(portrait.gameObject);
            }
        }
    }

    private static void PlayNewTween(GameObject go)
    {
        TweenScale tween = UITweener.Begin<TweenScale>(go, 0.3f);
        tween.from = new Vector3(1.2f, 1.2f, 1f);
        tween.to = Vector3.one;
        tween.ResetToBeginning();
        tween.PlayForward();
    }

    protected override void UpdateItemsAsDraggable(UIListItem item, int index)
    {
        PortraitIconBase portrait = item.Target.GetComponent<PortraitIconBase>();
        bool isFirstShow = portrait != null && !displayItems.Contains(portrait);
        base.UpdateItemsAsDraggable(item, index);
        if (isFirstShow)
        {
            // -= first, so that an icon bound again is not handled twice.
            portrait.OnSelectPortraitEvent -= OnSelectItem;
            portrait.OnSelectPortraitEvent += OnSelectItem;
            portrait.OnLongTabPortraitEvent -= OnlongTablItem;
            portrait.OnLongTabPortraitEvent += OnlongTablItem;
        }
    }

    protected override void UpdateItemAtIndex(PortraitIconBase portrait, int index)
    {
        portrait.portraitIndex = index;
        if (index >= maxItemCount || index >= items.Count)
        {
            portrait.gameObject.SetActive(false);
            return;
        }
        InventoryRuneData data = items[index];
        UpdateItemAtData(portrait, data);
        portrait.UpdateDisplayAtImpossible(IsImpossible(data));
    }

    protected override InventoryDataBase GetItemAtId(long instanceId)
    {
        return items.Find(item => item.instanceId == instanceId);
    }

    /// <summary>
    /// A rune dimmed for the menu's function.
    /// </summary>
    private bool IsImpossible(InventoryRuneData item)
    {
        switch (menuType)
        {
            case EquipmentMenuType.DisAssembly:
                return item.IsDisAssemblyLock() || item.isWeared();
            case EquipmentMenuType.Set:
                return _arrowCategory != RuneCategory.None && !IsArrowTarget(item);
            default:
                return false;
        }
    }

    private bool IsArrowTarget(InventoryRuneData item)
    {
        if (_arrowCategory == RuneCategory.None || item == null || item.data == null)
        {
            return false;
        }
        return item.data.runeSlot == (int)_arrowCategory && GameRule.CanWeared(item, arrowCreature);
    }

    private void SyncIconCount()
    {
        if (maxItemCount != items.Count)
        {
            maxItemCount = items.Count;
            uiItemSlotParent.UpdateTotalCount(maxItemCount);
        }
    }

    /// <summary>
    /// Picks or drops the touched rune and tells the menu. A sale keeps up to 25 picks; the other
    /// functions one.
    /// </summary>
    protected override void OnSelectItem(PortraitIconBase portrait)
    {
        InventoryRuneData data = portrait != null ? portrait.curItem as InventoryRuneData : null;
        if (data == null)
        {
            if (OnSelectItemEvent != null)
            {
                OnSelectItemEvent(null, false);
            }
            return;
        }

        bool isSelect;
        if (selectedItems.Contains(data.instanceId))
        {
            selectedItems.Remove(data.instanceId);
            isSelect = false;
        }
        else
        {
            if (maxSelectCount <= 1)
            {
                selectedItems.Clear();
            }
            else if (selectedItems.Count >= maxSelectCount)
            {
                SoundManager.PlayTouchSound(UITouchSoundType.ButtonCancel);
                AlarmManager.instance.AlarmClientMessage(ClientMessage.DisAssemblySelectFull);
                return;
            }
            selectedItems.Add(data.instanceId);
            isSelect = true;
        }
        UpdateAllItemAtCurrentIndex();

        if (OnSelectItemEvent != null)
        {
            OnSelectItemEvent(data, isSelect);
        }
    }

    protected override void OnlongTablItem(PortraitIconBase portrait)
    {
        if (isScrollDragging)
        {
            return;
        }
        OnSelectItem(portrait);
    }

    /// <summary>
    /// Which sort choices show: OnlyGrade the grade order, ExceptGrade the enhance and slot
    /// orders, OnlyFilter the slot order. A choice not offered falls back to the first offered.
    /// </summary>
    private void UpdateSortButtons()
    {
        for (int i = 0; i < uiSortTypeButtons.Length; i++)
        {
            bool show = i < System.Enum.GetValues(typeof(SortType)).Length && IsSortOffered((SortType)i);
            uiSortTypeButtons[i].gameObject.SetActive(show);
            if (show)
            {
                uiSortTypeButtons[i].titleText = GetSortName((SortType)i);
            }
        }
        if (!IsSortOffered(sortType))
        {
            foreach (SortType type in System.Enum.GetValues(typeof(SortType)))
            {
                if (IsSortOffered(type))
                {
                    sortType = type;
                    break;
                }
            }
        }
    }

    private bool IsSortOffered(SortType type)
    {
        switch (sortMenuParam)
        {
            case SortMenuParamType.OnlyGrade:
                return type == SortType.Grade;
            case SortMenuParamType.ExceptGrade:
                return type != SortType.Grade;
            default:
                return type == SortType.Slot;
        }
    }

    private static string GetSortName(SortType type)
    {
        switch (type)
        {
            case SortType.Enchant:
                return StringTableManager.GetString(UIText.EquipSortByEnchant);
            case SortType.Slot:
                return StringTableManager.GetString(UIText.EquipSortByCategory);
            default:
                return StringTableManager.GetString(UIText.EquipSortByGrade);
        }
    }

    private void OnSortButtonPressed(GameObject go)
    {
        SoundManager.PlayTouchSound(UITouchSoundType.ButtonOK);
        bool open = !uiSortPopup.activeSelf;
        uiSortPopup.SetActive(open);
        if (open && OnOpenRuneSortPopupEvent != null)
        {
            OnOpenRuneSortPopupEvent();
        }
    }

    private void OnSortTypeButtonPressed(GameObject go)
    {
        int index = System.Array.FindIndex(uiSortTypeButtons, button => button.gameObject == go);
        if (index < 0 || !IsSortOffered((SortType)index))
        {
            return;
        }
        SoundManager.PlayTouchSound(UITouchSoundType.ButtonOK);
        sortType = (SortType)index;
        CloseSortPopup();
        Sort();
        UpdateAllItemAtCurrentIndex();
    }
}
