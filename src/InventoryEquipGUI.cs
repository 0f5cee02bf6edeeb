using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The equipment inventory on the right of the equipment menu: the pieces of the grade the menu
/// shows, sorted by the chosen order. What a touch does depends on the menu's function: one piece
/// is picked for the set view and the enhance functions, up to 25 for disassembly. Pieces that do
/// not fit the function (locked or worn ones for disassembly, unfit transcend materials, pieces
/// the hero cannot take while the menu points at a slot) are shown dimmed. Every touch is handed
/// to the menu (OnSelectItemEvent).
/// </summary>
public class InventoryEquipGUI : InventoryBaseGUI
{
    public enum SortType
    {
        Quality,
        Enchant,
        Category,
    }

    public delegate void OnSelectItemHandler(InventoryDataBase item, bool isSelect);
    public delegate void OnOpenEquipSortPopupHandler();

    /// <summary>
    /// A piece was touched: picked (isSelect) or dropped; null for a touch on no piece.
    /// </summary>
    public event OnSelectItemHandler OnSelectItemEvent;

    /// <summary>
    /// The sort choices were opened.
    /// </summary>
    public event OnOpenEquipSortPopupHandler OnOpenEquipSortPopupEvent;

    /// <summary>
    /// At most this many pieces are picked for one disassembly.
    /// </summary>
    private const int MaxDisAssemblySelectCount = 25;

    [SerializeField] private UIButton uiSortButton;
    [SerializeField] private GameObject uiSortPopup;
    [SerializeField] private UIButton[] uiSortTypeButtons;
    [SerializeField] private UILabel uiEmptyLabel;

    private List<InventoryEquipmentData> items = new List<InventoryEquipmentData>();

    private EquipmentMenuType menuType = EquipmentMenuType.None;
    private SortMenuParamType sortMenuParam = SortMenuParamType.OnlyGrade;
    private int showGrade = 1;
    private EquipCategory filterCategory = EquipCategory.None;
    private EquipQuality filterQuality = EquipQuality.None;
    private int filterSetGroupId = -1;
    private InventoryEquipmentData baseItem;
    private SortType sortType = SortType.Quality;
    private bool isIconCreated;

    private EquipCategory _arrowCategory = EquipCategory.None;
    private InventoryCreatureData arrowCreature;

    /// <summary>
    /// The slot the menu points at (a hero's empty slot), None when it points at none: only pieces
    /// of that slot the hero can take stay bright, and they come first.
    /// </summary>
    public EquipCategory arrowCategory
    {
        get { return _arrowCategory; }
    }

    /// <summary>
    /// The icon of the first piece listed, null when none is shown (for the tutorial).
    /// </summary>
    public GameObject equipItemObj
    {
        get
        {
            PortraitIconBase portrait = displayItems.Find(p => p != null && p.gameObject.activeSelf && p.portraitIndex == 0);
            return portrait != null ? portrait.gameObject : null;
        }
    }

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
        EventGenerator.instance.OnEquipInventory += OnEquipInventory;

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
        if (EventGenerator.instance != null)
        {
            EventGenerator.instance.OnEquipInventory -= OnEquipInventory;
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
    /// Sets what the inventory lists for the menu's function: the grade (and the slot, quality
    /// and set when given), the sort choices offered (paramType), and for a transcend the base
    /// piece the materials are judged against. Picks of pieces still listed are kept.
    /// </summary>
    public void InitEquipMenu(InventoryKind kind, SortMenuParamType paramType, int grade, EquipCategory category, EquipQuality quality,
        int setGroupId, EquipmentMenuType equipMenuType, InventoryEquipmentData baseEquipData = null)
    {
        inventoryKind = kind;
        sortMenuParam = paramType;
        showGrade = grade;
        filterCategory = category;
        filterQuality = quality;
        filterSetGroupId = setGroupId;
        menuType = equipMenuType;
        baseItem = baseEquipData;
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
    /// The pieces of the grade that pass the filters; for a transcend not the base piece itself.
    /// </summary>
    protected override void InitByDataTable()
    {
        items.Clear();
        foreach (InventoryEquipmentData item in InventoryEquipmentManager.instance.items)
        {
            if (item == null || item.data == null || item.data.equipGrade != showGrade)
            {
                continue;
            }
            if (filterCategory != EquipCategory.None && item.data.equipCategory != (int)filterCategory)
            {
                continue;
            }
            if (filterQuality != EquipQuality.None && item.data.quality != (int)filterQuality)
            {
                continue;
            }
            if (Global.IsValidValue(filterSetGroupId) && item.data.setgroupid != filterSetGroupId)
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
        uiEmptyLabel.text = items.Count == 0 ? StringTableManager.GetString(UIText.EquipInventoryEmpty) : string.Empty;
    }

    protected override void CreateIcons()
    {
        maxItemCount = items.Count;
        WidgetGUIPrefabs widgetGUIPrefabs = GUIManager.instance.GetWindow(WindowType.WidgetGUIPrefabs) as WidgetGUIPrefabs;
        uiItemSlotParent.Init(maxItemCount, UpdateItemsAsDraggable, widgetGUIPrefabs.equipIconPrefab.gameObject, -1);
        isIconCreated = true;
    }

    /// <summary>
    /// Order: the pieces the menu points at, then new ones, pieces nobody wears, then by the sort
    /// choice (highest first), data id and instance id.
    /// </summary>
    public override void Sort()
    {
        List<long> newList = InventoryEquipmentManager.instance.newOptainList;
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

    private int CompareBySortType(InventoryEquipmentData a, InventoryEquipmentData b)
    {
        switch (sortType)
        {
            case SortType.Enchant:
                return b.enchantCount.CompareTo(a.enchantCount);
            case SortType.Category:
                return a.data.equipCategory.CompareTo(b.data.equipCategory);
            default:
                return b.data.quality.CompareTo(a.data.quality);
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
    /// Picks a piece without telling the menu (the menu's bulk disassembly pick).
    /// </summary>
    public void AddSelectItem(long instanceId)
    {
        if (!selectedItems.Contains(instanceId) && GetItemAtId(instanceId) != null)
        {
            selectedItems.Add(instanceId);
        }
    }

    /// <summary>
    /// Points at a hero's slot: the pieces of that slot the hero (of creatureDataID) can take.
    /// True when there is such a piece; None stops pointing.
    /// </summary>
    public bool SetArrowAsCategory(EquipCategory category, int creatureDataID)
    {
        _arrowCategory = category;
        arrowCreature = category != EquipCategory.None ? InventoryCreatureManager.instance.GetItemAsSameCreature(creatureDataID) : null;
        if (category == EquipCategory.None)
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
    public void ShowNewEquipmentTween()
    {
        List<long> newList = InventoryEquipmentManager.instance.newOptainList;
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
        InventoryEquipmentData data = items[index];
        UpdateItemAtData(portrait, data);
        portrait.UpdateDisplayAtImpossible(IsImpossible(data));
    }

    protected override InventoryDataBase GetItemAtId(long instanceId)
    {
        return items.Find(item => item.instanceId == instanceId);
    }

    /// <summary>
    /// A piece dimmed for the menu's function.
    /// </summary>
    private bool IsImpossible(InventoryEquipmentData item)
    {
        switch (menuType)
        {
            case EquipmentMenuType.DisAssembly:
                return item.IsDisAssemblyLock() || item.isWeared();
            case EquipmentMenuType.Transcend:
                return baseItem != null && !GameRule.CanEquipmentTranscendMaterial(baseItem, item, false);
            case EquipmentMenuType.Set:
                return _arrowCategory != EquipCategory.None && !IsArrowTarget(item);
            default:
                return false;
        }
    }

    private bool IsArrowTarget(InventoryEquipmentData item)
    {
        if (_arrowCategory == EquipCategory.None || item == null || item.data == null)
        {
            return false;
        }
        return item.data.equipCategory == (int)_arrowCategory && GameRule.CanWeared(item, arrowCreature);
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
    /// Picks or drops the touched piece and tells the menu. Disassembly keeps up to 25 picks; the
    /// other functions one.
    /// </summary>
    protected override void OnSelectItem(PortraitIconBase portrait)
    {
        InventoryEquipmentData data = portrait != null ? portrait.curItem as InventoryEquipmentData : null;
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
    /// Which sort choices show: OnlyGrade the quality order, ExceptGrade the enhance and slot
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
                return type == SortType.Quality;
            case SortMenuParamType.ExceptGrade:
                return type != SortType.Quality;
            default:
                return type == SortType.Category;
        }
    }

    private static string GetSortName(SortType type)
    {
        switch (type)
        {
            case SortType.Enchant:
                return StringTableManager.GetString(UIText.EquipSortByEnchant);
            case SortType.Category:
                return StringTableManager.GetString(UIText.EquipSortByCategory);
            default:
                return StringTableManager.GetString(UIText.EquipSortByQuality);
        }
    }

    private void OnSortButtonPressed(GameObject go)
    {
        SoundManager.PlayTouchSound(UITouchSoundType.ButtonOK);
        bool open = !uiSortPopup.activeSelf;
        uiSortPopup.SetActive(open);
        if (open && OnOpenEquipSortPopupEvent != null)
        {
            OnOpenEquipSortPopupEvent();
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

    /// <summary>
    /// A disassembly pick the alchemy preview refused is dropped again.
    /// </summary>
    private void OnEquipInventory(EquipInventoryEventType invenEvent, long instanceID, bool isSuccess, long creatureInstanceID)
    {
        if (invenEvent == EquipInventoryEventType.CancelAlchemyEquip)
        {
            if (selectedItems.Remove(instanceID))
            {
                UpdateAllItemAtCurrentIndex();
            }
        }
    }
}
