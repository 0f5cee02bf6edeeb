using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The rune inventory on the right of the equipment menu's rune tab: every rune, sorted by the
/// chosen order, with the sell button that opens the rune sale. One rune is picked for the set
/// view and the enhance, up to 25 for a sale. Runes that do not fit the function (locked or fitted
/// ones for a sale, runes the hero cannot take while the menu points at a slot) are shown dimmed.
/// Every touch is handed to the menu (OnSelectItemEvent). The list, the sort and the picks are
/// InventoryEquipMenuBaseGUI's; this class filters and keys the runes.
/// </summary>
public class InventoryRuneGUI : InventoryEquipMenuBaseGUI<InventoryRuneData, RuneCategory>
{
    public delegate void OnOpenRuneSortPopupHandler();

    /// <summary>
    /// The sort choices were opened.
    /// </summary>
    public event OnOpenRuneSortPopupHandler OnOpenRuneSortPopupEvent;

    /// <summary>
    /// Opens the rune sale (the equipment menu listens to it).
    /// </summary>
    [SerializeField] public UIButton uiSellButton;

    private RuneCategory filterCategory = RuneCategory.None;
    private int filterRuneGrade = -1;

    public InventoryRuneGUI()
        : base(UIText.RuneInventoryEmpty, UIText.EquipSortByGrade)
    {
    }

    protected override void Awake()
    {
        base.Awake();
        uiSellButton.titleText = StringTableManager.GetString(UIText.RuneSellButton);
    }

    /// <summary>
    /// Sets what the inventory lists for the menu's function: every rune (of the slot and grade
    /// when given) and the sort choices offered (paramType). Picks of runes still listed are kept.
    /// </summary>
    public void InitRuneMenu(InventoryKind kind, SortMenuParamType paramType, int grade, RuneCategory category, RuneQuality quality,
        int runeGrade, EquipmentMenuType equipMenuType, InventoryRuneData baseRuneData = null)
    {
        filterCategory = category;
        filterRuneGrade = runeGrade;
        InitMenu(kind, paramType, equipMenuType, baseRuneData);
    }

    /// <summary>
    /// Draws the eye to the runes obtained since the menu last opened.
    /// </summary>
    public void ShowNewRuneTween()
    {
        ShowNewTween();
    }

    protected override List<InventoryRuneData> storeItems
    {
        get { return InventoryRuneManager.instance.items; }
    }

    protected override List<long> newItemIds
    {
        get { return InventoryRuneManager.instance.newOptainList; }
    }

    /// <summary>
    /// The runes that pass the filters (the rune tab lists every grade).
    /// </summary>
    protected override bool IsListed(InventoryRuneData item)
    {
        if (item.data == null)
        {
            return false;
        }
        if (filterCategory != RuneCategory.None && item.data.runeSlot != (int)filterCategory)
        {
            return false;
        }
        return !Global.IsValidValue(filterRuneGrade) || item.data.runeGrade == filterRuneGrade;
    }

    protected override bool IsOfArrowSlot(InventoryRuneData item)
    {
        return item.data != null && item.data.runeSlot == (int)arrowCategory && GameRule.CanWeared(item, arrowCreature);
    }

    protected override int GetSlot(InventoryRuneData item)
    {
        return item.data.runeSlot;
    }

    protected override int GetGrade(InventoryRuneData item)
    {
        return item.data.runeGrade;
    }

    protected override int GetEnchantCount(InventoryRuneData item)
    {
        return item.enchantCount;
    }

    /// <summary>
    /// Fitted runes are not sold, and come after the others.
    /// </summary>
    protected override bool IsWorn(InventoryRuneData item)
    {
        return item.isWeared();
    }

    protected override bool IsDisAssemblyLocked(InventoryRuneData item)
    {
        return item.IsDisAssemblyLock();
    }

    protected override void OnSortPopupOpened()
    {
        if (OnOpenRuneSortPopupEvent != null)
        {
            OnOpenRuneSortPopupEvent();
        }
    }

    protected override GameObject GetIconPrefab(WidgetGUIPrefabs widgetGUIPrefabs)
    {
        return widgetGUIPrefabs.RuneIconPrefab.gameObject;
    }
}
