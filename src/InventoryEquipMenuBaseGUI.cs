using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// What the inventories on the right of the equipment menu share (equipment and runes): the
/// pieces of the store that pass the window's filters, sorted by the chosen order (the sort
/// button opens the choices the menu's function offers: the grade order, the enhance order, the
/// slot order, by the sort indexes below), and a touch handed to the menu (OnSelectItemEvent):
/// one piece is picked, up to 25 for disassembly or a sale. Pieces that do not fit the function
/// (locked or worn ones for disassembly or a sale, pieces the hero cannot take while the menu
/// points at a slot) are shown dimmed. TData is the store's piece, TCategory the slot enum
/// (whose default, 0, is None); a window says how its pieces are read and filtered, and which
/// grade, enhance count and slot each has.
/// </summary>
public abstract class InventoryEquipMenuBaseGUI<TData, TCategory> : InventoryBaseGUI
    where TData : InventoryDataBase
    where TCategory : struct, System.Enum
{
    public delegate void OnSelectItemHandler(InventoryDataBase item, bool isSelect);

    /// <summary>
    /// A piece was touched: picked (isSelect) or dropped; null for a touch on no piece.
    /// </summary>
    public event OnSelectItemHandler OnSelectItemEvent;

    /// <summary>
    /// The sort choices, by the index of their button: the grade (or quality) order, the enhance
    /// order and the slot order.
    /// </summary>
    private const int SortByGrade = 0;
    private const int SortByEnchant = 1;
    private const int SortBySlot = 2;
    private const int SortCount = 3;

    /// <summary>
    /// At most this many pieces are picked for one disassembly or sale.
    /// </summary>
    private const int MaxDisAssemblySelectCount = 25;

    [SerializeField] private UIButton uiSortButton;
    [SerializeField] private GameObject uiSortPopup;
    [SerializeField] private UIButton[] uiSortTypeButtons;
    [SerializeField] private UILabel uiEmptyLabel;

    private List<TData> items = new List<TData>();

    protected EquipmentMenuType menuType = EquipmentMenuType.None;
    private SortMenuParamType sortMenuParam = SortMenuParamType.OnlyGrade;
    protected TData baseItem;
    private int sortIndex = SortByGrade;
    private bool isIconCreated;

    private TCategory _arrowCategory;
    protected InventoryCreatureData arrowCreature;

    /// <summary>
    /// What the empty list says, and the name of the first sort choice (SortByGrade).
    /// </summary>
    private readonly UIText emptyText;
    private readonly UIText gradeSortText;

    protected InventoryEquipMenuBaseGUI(UIText emptyText, UIText gradeSortText)
    {
        this.emptyText = emptyText;
        this.gradeSortText = gradeSortText;
    }

    /// <summary>
    /// The slot the menu points at (a hero's empty slot), None when it points at none: only pieces
    /// of that slot the hero can take stay bright, and they come first.
    /// </summary>
    public TCategory arrowCategory
    {
        get { return _arrowCategory; }
    }

    private bool hasArrow
    {
        get { return !EqualityComparer<TCategory>.Default.Equals(_arrowCategory, default(TCategory)); }
    }

    /// <summary>
    /// Every piece of the store, of the newest reading.
    /// </summary>
    protected abstract List<TData> storeItems { get; }

    /// <summary>
    /// The instance ids of the pieces obtained since the menu last opened.
    /// </summary>
    protected abstract List<long> newItemIds { get; }

    protected override void Awake()
    {
        base.Awake();
        uiSortButton.titleText = StringTableManager.GetString(UIText.EquipSortTitle);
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
    /// Sets what the inventory lists for the menu's function, once the window has set its
    /// filters: the sort choices offered (paramType) and the base piece the list leaves out.
    /// Picks of pieces still listed are kept.
    /// </summary>
    protected void InitMenu(InventoryKind kind, SortMenuParamType paramType, EquipmentMenuType equipMenuType, TData baseData)
    {
        inventoryKind = kind;
        sortMenuParam = paramType;
        menuType = equipMenuType;
        baseItem = baseData;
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
    /// A piece (never null) that passes the window's filters and has its table data.
    /// </summary>
    protected abstract bool IsListed(TData item);

    /// <summary>
    /// The pieces that pass the filters; not the base piece itself.
    /// </summary>
    protected override void InitByDataTable()
    {
        items.Clear();
        foreach (TData item in storeItems)
        {
            if (item == null || !IsListed(item))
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
        uiEmptyLabel.text = items.Count == 0 ? StringTableManager.GetString(emptyText) : string.Empty;
    }

    protected abstract GameObject GetIconPrefab(WidgetGUIPrefabs widgetGUIPrefabs);

    protected override void CreateIcons()
    {
        maxItemCount = items.Count;
        WidgetGUIPrefabs widgetGUIPrefabs = GUIManager.instance.GetWindow(WindowType.WidgetGUIPrefabs) as WidgetGUIPrefabs;
        uiItemSlotParent.Init(maxItemCount, UpdateItemsAsDraggable, GetIconPrefab(widgetGUIPrefabs), -1);
        isIconCreated = true;
    }

    /// <summary>
    /// Order: the pieces the menu points at, then new ones, pieces nobody wears, then by the sort
    /// choice (highest first), data id and instance id.
    /// </summary>
    public override void Sort()
    {
        List<long> newList = newItemIds;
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
            order = IsWorn(a).CompareTo(IsWorn(b));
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

    /// <summary>
    /// The keys of the sort choices: the grade (SortByGrade), the enhance count, the slot.
    /// </summary>
    protected abstract int GetGrade(TData item);
    protected abstract int GetEnchantCount(TData item);
    protected abstract int GetSlot(TData item);

    /// <summary>
    /// The grade and enhance orders put the highest first, the slot order the lowest slot.
    /// </summary>
    private int CompareBySortType(TData a, TData b)
    {
        switch (sortIndex)
        {
            case SortByEnchant:
                return GetEnchantCount(b).CompareTo(GetEnchantCount(a));
            case SortBySlot:
                return GetSlot(a).CompareTo(GetSlot(b));
            default:
                return GetGrade(b).CompareTo(GetGrade(a));
        }
    }

    public override void AllUpdateItems(bool isResetPosition = true)
    {
        InitByDataTable();
        Sort();
        SyncIconCount();
        // Drawn where the list stands unless isResetPosition moved it to the top and drew it there.
        if (!isResetPosition || uiItemSlotParent.ResetPosition() == false)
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
    /// The pieces read again and sorted, drawn where the list stands.
    /// </summary>
    public void UpdateForce()
    {
        AllUpdateItems(false);
    }

    /// <summary>
    /// Every shown icon drawn again (picks and marks changed, not the pieces).
    /// </summary>
    public void UpdateDisplayAllItem()
    {
        UpdateAllItemAtCurrentIndex();
    }

    /// <summary>
    /// Redraws the icons where the list stands (after a function changed the pieces).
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
    /// Picks a piece without telling the menu (the menu's bulk disassembly or sale pick).
    /// </summary>
    public void AddSelectItem(long instanceId)
    {
        if (!selectedItems.Contains(instanceId) && GetItemAtId(instanceId) != null)
        {
            selectedItems.Add(instanceId);
        }
    }

    /// <summary>
    /// Drops a pick that was refused (by the rune sale, the alchemy preview), without telling the
    /// menu.
    /// </summary>
    public void CancelSelectItem(long instanceId)
    {
        if (selectedItems.Remove(instanceId))
        {
            UpdateAllItemAtCurrentIndex();
        }
    }

    /// <summary>
    /// Points at a hero's slot: the pieces of that slot the hero (of creatureDataID) can take.
    /// True when there is such a piece; None stops pointing.
    /// </summary>
    public bool SetArrowAsCategory(TCategory category, int creatureDataID)
    {
        _arrowCategory = category;
        arrowCreature = hasArrow ? InventoryCreatureManager.instance.GetItemAsSameCreature(creatureDataID) : null;
        if (!hasArrow)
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
    /// Draws the eye to the pieces obtained since the menu last opened.
    /// </summary>
    protected void ShowNewTween()
    {
        List<long> newList = newItemIds;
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
        TData data = items[index];
        UpdateItemAtData(portrait, data);
        portrait.UpdateDisplayAtImpossible(IsImpossible(data));
    }

    protected override InventoryDataBase GetItemAtId(long instanceId)
    {
        return items.Find(item => item.instanceId == instanceId);
    }

    /// <summary>
    /// A piece worn by a hero, and one locked; neither is disassembled or sold.
    /// </summary>
    protected abstract bool IsWorn(TData item);
    protected abstract bool IsDisAssemblyLocked(TData item);

    /// <summary>
    /// A piece dimmed for the menu's function.
    /// </summary>
    protected virtual bool IsImpossible(TData item)
    {
        switch (menuType)
        {
            case EquipmentMenuType.DisAssembly:
                return IsDisAssemblyLocked(item) || IsWorn(item);
            case EquipmentMenuType.Set:
                return hasArrow && !IsArrowTarget(item);
            default:
                return false;
        }
    }

    /// <summary>
    /// A piece of the slot the menu points at that arrowCreature can take.
    /// </summary>
    protected abstract bool IsOfArrowSlot(TData item);

    private bool IsArrowTarget(TData item)
    {
        return hasArrow && item != null && IsOfArrowSlot(item);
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
    /// Picks or drops the touched piece and tells the menu. Disassembly and a sale keep up to 25
    /// picks; the other functions one.
    /// </summary>
    protected override void OnSelectItem(PortraitIconBase portrait)
    {
        TData data = portrait != null ? portrait.curItem as TData : null;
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
            bool show = i < SortCount && IsSortOffered(i);
            uiSortTypeButtons[i].gameObject.SetActive(show);
            if (show)
            {
                uiSortTypeButtons[i].titleText = GetSortName(i);
            }
        }
        if (!IsSortOffered(sortIndex))
        {
            for (int i = 0; i < SortCount; i++)
            {
                if (IsSortOffered(i))
                {
                    sortIndex = i;
                    break;
                }
            }
        }
    }

    private bool IsSortOffered(int index)
    {
        switch (sortMenuParam)
        {
            case SortMenuParamType.OnlyGrade:
                return index == SortByGrade;
            case SortMenuParamType.ExceptGrade:
                return index != SortByGrade;
            default:
                return index == SortBySlot;
        }
    }

    private string GetSortName(int index)
    {
        switch (index)
        {
            case SortByEnchant:
                return StringTableManager.GetString(UIText.EquipSortByEnchant);
            case SortBySlot:
                return StringTableManager.GetString(UIText.EquipSortByCategory);
            default:
                return StringTableManager.GetString(gradeSortText);
        }
    }

    /// <summary>
    /// The sort choices were opened.
    /// </summary>
    protected abstract void OnSortPopupOpened();

    private void OnSortButtonPressed(GameObject go)
    {
        SoundManager.PlayTouchSound(UITouchSoundType.ButtonOK);
        bool open = !uiSortPopup.activeSelf;
        uiSortPopup.SetActive(open);
        if (open)
        {
            OnSortPopupOpened();
        }
    }

    private void OnSortTypeButtonPressed(GameObject go)
    {
        int index = System.Array.FindIndex(uiSortTypeButtons, button => button.gameObject == go);
        if (index < 0 || !IsSortOffered(index))
        {
            return;
        }
        SoundManager.PlayTouchSound(UITouchSoundType.ButtonOK);
        sortIndex = index;
        CloseSortPopup();
        Sort();
        UpdateAllItemAtCurrentIndex();
    }
}
