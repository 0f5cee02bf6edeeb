using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The grid of portrait icons the inventory windows share (hero collection, team editors). The
/// grid (uiItemSlotParent) keeps only the icons on screen and reuses them while scrolling: each
/// time it shows an icon at an index, UpdateItemsAsDraggable binds the icon to the entry there.
/// Init takes the kind and how many entries may be selected, reads the entries from the store
/// (InitByDataTable) and makes the grid for them (CreateIcons). A window lists its own entries by
/// overriding InitByDataTable, CreateIcons, Sort, UpdateItemAtIndex and GetItemAtId; without that,
/// the entries are the pieces of the kind's store (heroes, equipment or runes), sorted by data id,
/// and a touch selects up to maxSelectCount of them.
/// </summary>
public class InventoryBaseGUI : WindowGUI
{
    private const int plusPanelDetpth = 10;

    /// <summary>
    /// What a message box answered; Ok is the OK button.
    /// </summary>
    public static class eMsgBoxResult
    {
        public const MessageBoxResultType Ok = MessageBoxResultType.OK;
        public const MessageBoxResultType Cancel = MessageBoxResultType.Cancel;
    }

    [SerializeField]
    private UIScrollView2 _uiItemSlotParent;

    /// <summary>
    /// Shows how many heroes the player has of how many the store holds.
    /// </summary>
    [SerializeField]
    protected UILabel uiInventoryCapacity;

    [SerializeField]
    protected UISprite _uiSpriteZoomParent;

    protected UIScrollView2 uiItemSlotParent
    {
        get { return _uiItemSlotParent; }
    }

    protected InventoryKind inventoryKind;

    /// <summary>
    /// How many entries may be selected at once (1: one, marked without a number).
    /// </summary>
    protected int maxSelectCount;

    /// <summary>
    /// Number of entries the grid shows; 0 until CreateIcons made the grid.
    /// </summary>
    protected int maxItemCount;

    /// <summary>
    /// The instance ids of the selected entries.
    /// </summary>
    protected List<long> selectedItems = new List<long>();

    /// <summary>
    /// The icons the grid has shown so far (it reuses them), each bound to the entry at its
    /// portraitIndex.
    /// </summary>
    protected List<PortraitIconBase> displayItems = new List<PortraitIconBase>();

    /// <summary>
    /// True while the grid is dragged and a moment after, so that a drag is not taken for a
    /// touch on an icon.
    /// </summary>
    protected bool isScrollDragging;

    /// <summary>
    /// A hero sorted ahead of all others (the one a tutorial points at); -1 for none.
    /// OpenInventory sets it from the tutorial.
    /// </summary>
    [NonSerialized]
    public long prioritySortID = -1;

    /// <summary>
    /// The entries of the default listing (when a window does not list its own).
    /// </summary>
    private List<InventoryDataBase> baseItems = new List<InventoryDataBase>();

    /// <summary>
    /// True once InitIllustAtlas released the icons' illustrations, until icons are drawn again.
    /// </summary>
    private bool isIllustAtlasInitialized = true;
    private int drawnIllustCount;

    private int _panelDepth = -1;

    private int panelDepth
    {
        get
        {
            if (Global.IsInvalidValue(_panelDepth))
            {
                _panelDepth = GetComponent<UIPanel>().depth + 1;
            }
            return _panelDepth;
        }
    }

    protected override void Awake()
    {
        base.Awake();
    }

    protected override void Start()
    {
        base.Start();
    }

    protected override void OnEnable()
    {
        base.OnEnable();

        uiItemSlotParent.OnScrollDragEvent += OnScrollDragging;
        uiItemSlotParent.onDragFinished += OnScrollDragEnd;

        if (uiItemSlotParent.ResetPosition() == false)
            uiItemSlotParent.UpdateItemCallback();
    }

    protected override void OnDisable()
    {
        base.OnDisable();

        if (uiItemSlotParent != null)
        {
            uiItemSlotParent.OnScrollDragEvent -= OnScrollDragging;
            uiItemSlotParent.onDragFinished -= OnScrollDragEnd;
        }
    }

    protected override void OnDestroy()
    {
        DestroyItems();
        baseItems.Clear();
        base.OnDestroy();
    }

    #region Init and listing
    /// <summary>
    /// Sets the kind and the selection size, reads the entries and makes the grid for them. The
    /// selection is kept (a team window fills it from its team after this).
    /// </summary>
    public virtual void Init(InventoryKind kind, int selectCount)
    {
        inventoryKind = kind;
        maxSelectCount = selectCount;

        InitByDataTable();
        CreateIcons();
    }

    /// <summary>
    /// Reads the entries: the pieces of the kind's store (equipment, runes, else heroes).
    /// </summary>
    protected virtual void InitByDataTable()
    {
        baseItems.Clear();
        switch (inventoryKind)
        {
            case InventoryKind.Equipment:
                baseItems.AddRange(InventoryEquipmentManager.instance.items);
                break;
            case InventoryKind.Rune:
                baseItems.AddRange(InventoryRuneManager.instance.items);
                break;
            default:
                baseItems.AddRange(InventoryCreatureManager.instance.items);
                break;
        }
        baseItems.RemoveAll(item => item == null);
    }

    /// <summary>
    /// Makes the grid for the entries, from the kind's icon prefab.
    /// </summary>
    protected virtual void CreateIcons()
    {
        maxItemCount = baseItems.Count;

        WidgetGUIPrefabs widgetGUIPrefabs = GUIManager.instance.GetWindow(WindowType.WidgetGUIPrefabs) as WidgetGUIPrefabs;
        GameObject prefab;
        switch (inventoryKind)
        {
            case InventoryKind.Equipment:
                prefab = widgetGUIPrefabs.equipIconPrefab.gameObject;
                break;
            case InventoryKind.Rune:
                prefab = widgetGUIPrefabs.RuneIconPrefab.gameObject;
                break;
            default:
                prefab = widgetGUIPrefabs.playerIconPrefab.gameObject;
                break;
        }
        uiItemSlotParent.Init(maxItemCount, UpdateItemsAsDraggable, prefab, panelDepth + plusPanelDetpth);
    }

    /// <summary>
    /// Orders the entries: the priority one first, then the selected ones, then by data id and
    /// instance id.
    /// </summary>
    public virtual void Sort()
    {
        baseItems.Sort((a, b) =>
        {
            int order = GetSortGroup(a).CompareTo(GetSortGroup(b));
            if (order != 0)
                return order;
            order = a.dataId.CompareTo(b.dataId);
            return order != 0 ? order : a.instanceId.CompareTo(b.instanceId);
        });
    }

    private int GetSortGroup(InventoryDataBase item)
    {
        if (Global.IsValidValue(prioritySortID) && item.instanceId == prioritySortID)
            return 0;
        return selectedItems.Contains(item.instanceId) ? 1 : 2;
    }

    /// <summary>
    /// The store changed: entries read again and sorted, the grid sized to them and its icons
    /// drawn again, from the top (isResetPosition) or where it is.
    /// </summary>
    public virtual void AllUpdateItems(bool isResetPosition = true)
    {
        InitByDataTable();
        Sort();
        ResetIconCount();

        if (isResetPosition)
        {
            if (uiItemSlotParent.ResetPosition() == false)
                uiItemSlotParent.UpdateItemCallback();
        }
        else
        {
            uiItemSlotParent.UpdateItemCallback();
        }
    }

    /// <summary>
    /// As AllUpdateItems, keeping the order the entries come in.
    /// </summary>
    public virtual void AllUpdateItemsNonSort()
    {
        InitByDataTable();
        ResetIconCount();

        uiItemSlotParent.ResetPosition();
        uiItemSlotParent.UpdateItemCallback();
    }

    private void ResetIconCount()
    {
        // Before CreateIcons there is no grid to size.
        if (maxItemCount != 0 && maxItemCount != baseItems.Count)
        {
            maxItemCount = baseItems.Count;
            uiItemSlotParent.UpdateTotalCount(maxItemCount);
        }
    }

    /// <summary>
    /// Opens the window to show the inventory. A hero the tutorial has picked is sorted first.
    /// </summary>
    public virtual void OpenInventory()
    {
        prioritySortID = TutorialManager.instance.selectedMemeberIntanceID;
        if (Global.IsValidValue(prioritySortID))
        {
            Sort();
            UpdateAllItemAtCurrentIndex();
        }

        OpenWindow();
    }
    #endregion

    #region Icons
    /// <summary>
    /// The grid shows an icon at an index: it is bound to the entry there. An icon seen for the
    /// first time gets the touch handlers.
    /// </summary>
    protected virtual void UpdateItemsAsDraggable(UIListItem item, int index)
    {
        PortraitIconBase portrait = item.Target.GetComponent<PortraitIconBase>();
        if (portrait == null)
            return;

        portrait.gameObject.SetActive(true);
        UpdateItemAtIndex(portrait, index);

        if (displayItems.Contains(portrait) == false)
        {
            displayItems.Add(portrait);

            PortraitIconAsPlayer playerPortrait = portrait as PortraitIconAsPlayer;
            if (playerPortrait != null)
            {
                // -= first, so that an icon bound again is not handled twice.
                playerPortrait.OnSelectPortraitEvent -= OnSelectItem;
                playerPortrait.OnSelectPortraitEvent += OnSelectItem;
                playerPortrait.OnLongTabPortraitEvent -= OnlongTablItem;
                playerPortrait.OnLongTabPortraitEvent += OnlongTablItem;
            }
        }

        isIllustAtlasInitialized = false;
        drawnIllustCount = Math.Max(drawnIllustCount, displayItems.Count);
    }

    /// <summary>
    /// Binds an icon to the entry at index; an index past the entries hides it.
    /// </summary>
    protected virtual void UpdateItemAtIndex(PortraitIconBase portrait, int index)
    {
        portrait.portraitIndex = index;
        if (index >= maxItemCount || index >= baseItems.Count)
        {
            portrait.gameObject.SetActive(false);
            return;
        }
        UpdateItemAtData(portrait, baseItems[index]);
    }

    /// <summary>
    /// Shows an entry on an icon, marked when it is selected.
    /// </summary>
    protected virtual void UpdateItemAtData(PortraitIconBase portrait, InventoryDataBase data)
    {
        portrait.UpdateDisplay(data);
        if (data == null)
            return;

        bool isSelected = selectedItems.Contains(data.instanceId);
        if (maxSelectCount > 1)
        {
            int number = selectedItems.IndexOf(data.instanceId) + 1;
            portrait.UpdateDisplayAtSelectWithNumber(isSelected, false, isSelected ? number : 0);
        }
        else
        {
            portrait.UpdateDisplayAtSelect(isSelected);
        }
    }

    /// <summary>
    /// The entry of an instance id, null when the window does not list it.
    /// </summary>
    protected virtual InventoryDataBase GetItemAtId(long instanceId)
    {
        return baseItems.Find(item => item.instanceId == instanceId);
    }

    /// <summary>
    /// Draws every icon shown again, each at its index (after a sort or a change of selection).
    /// </summary>
    protected void UpdateAllItemAtCurrentIndex()
    {
        for (int i = 0; i < displayItems.Count; i++)
        {
            if (displayItems[i] != null)
                UpdateItemAtIndex(displayItems[i], displayItems[i].portraitIndex);
        }
    }

    /// <summary>
    /// Draws again the icons showing the entry of an instance id (one piece changed).
    /// </summary>
    protected void UpdateItemAtInstanceId(long instanceId)
    {
        InventoryDataBase data = GetItemAtId(instanceId);
        if (data == null)
            return;

        for (int i = 0; i < displayItems.Count; i++)
        {
            PortraitIconBase portrait = displayItems[i];
            if (portrait == null || portrait.gameObject.activeSelf == false)
                continue;

            InventoryDataBase current = portrait.curItem as InventoryDataBase;
            if (current != null && current.instanceId == instanceId)
                UpdateItemAtIndex(portrait, portrait.portraitIndex);
        }
    }

    /// <summary>
    /// The data id of the entry shown at the lowest index (the top of the grid), -1 when no icon
    /// shows one.
    /// </summary>
    protected int GetDataIDInDisplayAtLeastIndex()
    {
        int leastIndex = int.MaxValue;
        int dataId = -1;
        for (int i = 0; i < displayItems.Count; i++)
        {
            PortraitIconBase portrait = displayItems[i];
            if (portrait == null || portrait.gameObject.activeSelf == false)
                continue;
            if (portrait.portraitIndex < 0 || portrait.portraitIndex >= maxItemCount)
                continue;

            if (portrait.portraitIndex < leastIndex)
            {
                leastIndex = portrait.portraitIndex;
                dataId = portrait.dataID;
            }
        }
        return dataId;
    }

    /// <summary>
    /// The icon showing the hero of a data id (for a tutorial to point at), null when none shows it.
    /// </summary>
    protected GameObject GetPortraitObject(int dataId)
    {
        for (int i = 0; i < displayItems.Count; i++)
        {
            PortraitIconBase portrait = displayItems[i];
            if (portrait != null && portrait.gameObject.activeSelf && portrait.dataID == dataId)
                return portrait.gameObject;
        }
        return null;
    }

    /// <summary>
    /// Destroys the icons the grid showed.
    /// </summary>
    protected void DestroyItems()
    {
        for (int i = 0; i < displayItems.Count; i++)
        {
            if (displayItems[i] != null)
                UtilFunc.Destroy(displayItems[i]);
        }
        displayItems.Clear();
    }

    /// <summary>
    /// Releases the icons' illustrations as the window closes (not while the windows are only
    /// turned off for a direction); the next showing draws them again.
    /// </summary>
    public void InitIllustAtlas()
    {
        if (GUIManager.instance != null && GUIManager.instance.isActiveOffDirect)
            return;

        for (int i = 0; i < displayItems.Count; i++)
        {
            PortraitIconAsPlayerInven portrait = displayItems[i] as PortraitIconAsPlayerInven;
            if (portrait != null)
                portrait.ClearIllust();
        }
        isIllustAtlasInitialized = true;
        drawnIllustCount = 0;
    }

    /// <summary>
    /// True when the illustrations were released (InitIllustAtlas) and the window must be set up
    /// again; with needCount, also while fewer than needCount icons have been drawn since.
    /// </summary>
    protected bool IsInitIllustAtlas(int needCount)
    {
        if (isIllustAtlasInitialized)
            return true;
        return needCount >= 0 && drawnIllustCount < needCount;
    }
    #endregion

    #region Touch
    /// <summary>
    /// Selects the touched entry, or takes it off the selection; a full selection takes no more.
    /// </summary>
    protected virtual void OnSelectItem(PortraitIconBase portrait)
    {
        if (portrait == null)
            return;

        InventoryDataBase data = portrait.curItem as InventoryDataBase;
        if (data == null)
            return;

        if (selectedItems.Contains(data.instanceId))
        {
            selectedItems.Remove(data.instanceId);
        }
        else
        {
            if (maxSelectCount == 1)
                selectedItems.Clear();
            if (selectedItems.Count >= maxSelectCount)
            {
                SoundManager.PlayTouchSound(UITouchSoundType.ButtonCancel);
                return;
            }
            selectedItems.Add(data.instanceId);
        }

        SoundManager.PlayTouchSound(UITouchSoundType.ButtonOK);
        UpdateAllItemAtCurrentIndex();
    }

    /// <summary>
    /// A long touch acts as a touch, unless the grid was being dragged.
    /// </summary>
    protected virtual void OnlongTablItem(PortraitIconBase portrait)
    {
        if (isScrollDragging)
            return;

        OnSelectItem(portrait);
    }

    protected virtual void OnBackButtonsPressed(GameObject go)
    {
        CloseWindow();
    }

    protected void OnScrollDragging(float value)
    {
        isScrollDragging = true;
    }

    protected void OnScrollDragEnd()
    {
        StartCoroutine(EndDrag());
    }

    private IEnumerator EndDrag()
    {
        // The flag stays a moment after the drag, for the release that may follow it.
        yield return new WaitForSeconds(0.05f);
        isScrollDragging = false;
    }
    #endregion

    /// <summary>
    /// Spreads the zoom frame over the GUI camera's whole view.
    /// </summary>
    public void WindowZoomInit()
    {
        if (_uiSpriteZoomParent != null)
            _uiSpriteZoomParent.SetAnchor(GameObject.Find("GUI/GameGUI/Camera"), 0, 0, 0, 0);
    }
}
