using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The equipment inventory on the right of the equipment menu: the pieces of the grade the menu
/// shows, sorted by the chosen order. What a touch does depends on the menu's function: one piece
/// is picked for the set view and the enhance functions, up to 25 for disassembly. Pieces that do
/// not fit the function (locked or worn ones for disassembly, unfit transcend materials, pieces
/// the hero cannot take while the menu points at a slot) are shown dimmed. Every touch is handed
/// to the menu (OnSelectItemEvent). The list, the sort and the picks are
/// InventoryEquipMenuBaseGUI's; this class filters and keys the pieces.
/// </summary>
public class InventoryEquipGUI : InventoryEquipMenuBaseGUI<InventoryEquipmentData, EquipCategory>
{
    public delegate void OnOpenEquipSortPopupHandler();

    /// <summary>
    /// The sort choices were opened.
    /// </summary>
    public event OnOpenEquipSortPopupHandler OnOpenEquipSortPopupEvent;

    private int showGrade = 1;
    private EquipCategory filterCategory = EquipCategory.None;
    private EquipQuality filterQuality = EquipQuality.None;
    private int filterSetGroupId = -1;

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

    public InventoryEquipGUI()
        : base(UIText.EquipInventoryEmpty, UIText.EquipSortByQuality)
    {
    }

    protected override List<InventoryEquipmentData> storeItems
    {
        get { return InventoryEquipmentManager.instance.items; }
    }

    protected override List<long> newItemIds
    {
        get { return InventoryEquipmentManager.instance.newOptainList; }
    }

    protected override void OnEnable()
    {
        EventGenerator.instance.OnEquipInventory += OnEquipInventory;
        base.OnEnable();
    }

    protected override void OnDisable()
    {
        base.OnDisable();
        if (EventGenerator.instance != null)
        {
            EventGenerator.instance.OnEquipInventory -= OnEquipInventory;
        }
    }

    /// <summary>
    /// Sets what the inventory lists for the menu's function: the grade (and the slot, quality
    /// and set when given), the sort choices offered (paramType), and for a transcend the base
    /// piece the materials are judged against. Picks of pieces still listed are kept.
    /// </summary>
    public void InitEquipMenu(InventoryKind kind, SortMenuParamType paramType, int grade, EquipCategory category, EquipQuality quality,
        int setGroupId, EquipmentMenuType equipMenuType, InventoryEquipmentData baseEquipData = null)
    {
        showGrade = grade;
        filterCategory = category;
        filterQuality = quality;
        filterSetGroupId = setGroupId;
        InitMenu(kind, paramType, equipMenuType, baseEquipData);
    }

    /// <summary>
    /// Draws the eye to the pieces obtained since the menu last opened.
    /// </summary>
    public void ShowNewEquipmentTween()
    {
        ShowNewTween();
    }

    /// <summary>
    /// The pieces of the grade that pass the filters (for a transcend the base itself is left out).
    /// </summary>
    protected override bool IsListed(InventoryEquipmentData item)
    {
        if (item.data == null || item.data.equipGrade != showGrade)
        {
            return false;
        }
        if (filterCategory != EquipCategory.None && item.data.equipCategory != (int)filterCategory)
        {
            return false;
        }
        if (filterQuality != EquipQuality.None && item.data.quality != (int)filterQuality)
        {
            return false;
        }
        return !Global.IsValidValue(filterSetGroupId) || item.data.setgroupid == filterSetGroupId;
    }

    /// <summary>
    /// As the base; for a transcend also the pieces unfit as materials for the base piece.
    /// </summary>
    protected override bool IsImpossible(InventoryEquipmentData item)
    {
        if (menuType == EquipmentMenuType.Transcend)
        {
            return baseItem != null && !GameRule.CanEquipmentTranscendMaterial(baseItem, item, false);
        }
        return base.IsImpossible(item);
    }

    protected override bool IsOfArrowSlot(InventoryEquipmentData item)
    {
        return item.data != null && item.data.equipCategory == (int)arrowCategory && GameRule.CanWeared(item, arrowCreature);
    }

    protected override bool IsWorn(InventoryEquipmentData item)
    {
        return item.isWeared();
    }

    protected override bool IsDisAssemblyLocked(InventoryEquipmentData item)
    {
        return item.IsDisAssemblyLock();
    }

    /// <summary>
    /// The quality is the grade order's key (the first sort button).
    /// </summary>
    protected override int GetGrade(InventoryEquipmentData item)
    {
        return item.data.quality;
    }

    protected override int GetEnchantCount(InventoryEquipmentData item)
    {
        return item.enchantCount;
    }

    protected override int GetSlot(InventoryEquipmentData item)
    {
        return item.data.equipCategory;
    }

    protected override GameObject GetIconPrefab(WidgetGUIPrefabs widgetGUIPrefabs)
    {
        return widgetGUIPrefabs.equipIconPrefab.gameObject;
    }

    protected override void OnSortPopupOpened()
    {
        if (OnOpenEquipSortPopupEvent != null)
        {
            OnOpenEquipSortPopupEvent();
        }
    }

    /// <summary>
    /// A disassembly pick the alchemy preview refused is dropped again.
    /// </summary>
    private void OnEquipInventory(EquipInventoryEventType invenEvent, long instanceID, bool isSuccess, long creatureInstanceID)
    {
        if (invenEvent == EquipInventoryEventType.CancelAlchemyEquip)
        {
            CancelSelectItem(instanceID);
        }
    }
}
