/*
 * Shows this week's arena creature pairs in a recycled scroll list and lets the player move pairs
 * into and out of an arcade attack team. Init picks a team manager by inventory kind and builds
 * one display entry per pair from the weekly table. It then sizes the scroll view, binds the team
 * list panel, reads the current selection and sorts members to the front. Cells are filled on
 * demand through UpdateItemsAsDraggable. Team-list events, the sort popup, long taps and the back
 * and home buttons all resync `selectedItems` from the team list and redraw the visible cells.
 * Back and home go through a validity check and a save prompt before leaving.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class InventoryArcadeAttackTeamGUI : WindowGUI {
    /// <summary>
    /// Offset added to this window's panel depth so the scroll cells draw above it, e.g. a panel at
    /// depth 5 gives cells at 6 + 10 = 16.
    /// </summary>
    private const int plusPanelDetpth = 10;
    
    [SerializeField]
    private UILabel uiArenaAttackTeamTitle;
    
    [SerializeField] 
    private UIScrollView2 _uiItemSlotParent;
    protected UIScrollView2 uiItemSlotParent
    {
        get { return this._uiItemSlotParent; }
    }
    
    [SerializeField]
    private ArcadeAttackTeamListGUIInInventory uiAttackTeamList;

    [SerializeField] 
    private ComboBox sortPopup;

    protected bool isScrollDragging = false;

    protected List<CreaturePairElement> displayItems = new List<CreaturePairElement>();
    protected int maxItemCount = 0;
    private TeamManager attackTeamManager;
    private AttackTeamTransferMenuType backMenuType;
    private InventoryCreatureSortType sortType = InventoryCreatureSortType.PairGradeSum;
    private InventoryCreatureSortType[] creatureSortType;
    private bool isClickedHome = false;

    private int _panelDepth = -1;
    /// <summary>
    /// Lazily reads the owning UIPanel's depth plus one the first time `_panelDepth` is invalid,
    /// then serves the cached value. A later change to the panel's depth is not picked up.
    /// </summary>
    private int panelDepth
    {
        get
        {
            if (Global.IsInvalidValue(_panelDepth))
                _panelDepth = gameObject.GetComponent<UIPanel>().depth + 1;

            return _panelDepth;
        }
    }

    private List<InventoryCreatureShowData> items = new List<InventoryCreatureShowData>();
    private long selectForDetailInfo = -1;
    protected List<long> selectedItems = new List<long>();
    protected List<long> saveSelectedItems = new List<long>();

    protected override void Awake()
    {
        // The popup button order follows this array, so a popup index maps straight to a sort type
        // through GetSortType and back through GetSortIndex.
        creatureSortType = new InventoryCreatureSortType[]
        {
            InventoryCreatureSortType.PairCombatPower,
            InventoryCreatureSortType.PairGradeSum,
            InventoryCreatureSortType.PairJobType
        };

        for (int i = 0; i < creatureSortType.Length; i++)
            sortPopup.SetPopupButtonName(i, StringTableManager.GetString(creatureSortType[i]));

        uiArenaAttackTeamTitle.text = StringTableManager.GetString(UIText.ArenaTeamName);

        // Restores the arcade-specific sort choice saved in GameConfig. If it is not one of the
        // three offered types, GetSortIndex falls back to popup index 0.
        sortType = GameConfig.instance.ArcadecreatureSortType;
        sortPopup.SetSelectIndex(GetSortIndex(sortType));
        sortPopup.OnSelectPopupButtonEvent += OnSelectSortButton;
    }

    protected override void OnEnable()
    {
        uiAttackTeamList.OnUpdateAttackTeamEvent += OnUpdateAttackTeam;
        uiAttackTeamList.OnReturnAttackTeamEvent += OnReturnAttackTeam;
        uiAttackTeamList.OnCloseAttackTeamInventoryEvent += OnRequestAttackTeamSave;

        uiItemSlotParent.OnScrollDragEvent += OnScrollDragging;
        uiItemSlotParent.onDragFinished += OnScrollDragEnd;

        // When ResetPosition reports it did not move to an index, the cells are refreshed
        // explicitly so they never show stale data.
        bool moveToIndex = uiItemSlotParent.ResetPosition();
        if (moveToIndex == false)
            uiItemSlotParent.UpdateItemCallback();

        // The lord info bar is opened together with this window, and its close and home buttons
        // are routed here. OnDisable undoes all of this in reverse.
        LordInfoGUI lordInfo = GUIManager.instance.GetWindow(WindowType.LordInfo) as LordInfoGUI;
        lordInfo.OpenWindow();
        lordInfo.InitAsMenu(MenuType.InventoryAttackTeam);
        lordInfo.AddOnCloseButtonInLordInfoEvent(OnBackMenu);
        lordInfo.OnHomeButtonInLordInfoEvent += OnHomeButtonsPressed;
    }

    protected override void OnDisable()
    {
        if(null != uiAttackTeamList)
        {
            uiAttackTeamList.OnUpdateAttackTeamEvent -= OnUpdateAttackTeam;
            uiAttackTeamList.OnReturnAttackTeamEvent -= OnReturnAttackTeam;
            uiAttackTeamList.OnCloseAttackTeamInventoryEvent -= OnRequestAttackTeamSave;
        }
        
        if(null != uiItemSlotParent)
        {
            uiItemSlotParent.OnScrollDragEvent -= OnScrollDragging;
            uiItemSlotParent.onDragFinished -= OnScrollDragEnd;
        }

        // The scroll and team list handlers above are removed first, so they are detached even
        // when the GUI manager is already gone during teardown.
        if (GUIManager.instance == null)
            return;

        LordInfoGUI lordInfo = GUIManager.instance.GetWindow(WindowType.LordInfo) as LordInfoGUI;
        if (lordInfo == null)
            return;
        
        lordInfo.CloseWindow();
        lordInfo.SubOnCloseButtonInLordInfoEvent(OnBackMenu);
        lordInfo.OnHomeButtonInLordInfoEvent -= OnHomeButtonsPressed;
    }

    /// <summary>
    /// These subscriptions last for the whole object lifetime, not per enable. That lets
    /// OnBackHeroDetailMenu reactivate this window after OnlongTablItem has deactivated it.
    /// </summary>
    protected override void Start()
    {
        EventGenerator.instance.OnAttackTeamBackEvent += OnBackHeroDetailMenu;
        EventGenerator.instance.OnArcadeNetworkEvent += OnEventRegisterArcadePVP;
    }

    protected override void OnDestroy()
    {
        if(null != EventGenerator.instance)
        {
            EventGenerator.instance.OnAttackTeamBackEvent -= OnBackHeroDetailMenu;
            EventGenerator.instance.OnArcadeNetworkEvent -= OnEventRegisterArcadePVP;
        }
        sortPopup.OnSelectPopupButtonEvent -= OnSelectSortButton;
        DestroyItems();

        if (null != items)
        {
            items.Clear();
        }
    }

    public override bool OpenWindow()
    {
        // Registers the device back button for this popup. CloseWindow removes the same handler.
        if (InputController.instance != null)
            InputController.instance.PushPopup(OnBackButtonPressedOnPhone);

        InventoryCreatureManager.instance.MakeNewOptainList(NewOptainCreatureTypes.HeroInventory);
        EventGenerator.instance.UpdateMenuNotify(MenuNotifyType.ShowNewHero);
        isClickedHome = false;
        return base.OpenWindow();
    }

    public override bool CloseWindow()
    {
        if (InputController.instance != null)
            InputController.instance.RemoveAtPopupAction(OnBackButtonPressedOnPhone);

        // Releases the illustrations held by the live cells before the base close.
        InitIllustAtlas();
        return base.CloseWindow();
    }
    
    /// <summary>
    /// Selects the team manager for the inventory kind; an unknown kind leaves it null and nothing
    /// is built. Order matters: entries must exist before CreateIcons reads their count, and the
    /// team list must be initialised before ShowAttackTeam and Sort query its member IDs.
    /// </summary>
    public void Init(InventoryKind kind, int selectCount)
    {
        switch(kind)
        {
            case InventoryKind.AttackTeam:
                attackTeamManager = AttackTeamManager.instance;
                break;
            case InventoryKind.PVPTeam:
                attackTeamManager = PVPManager.instance.myPVPTeam;
                break;
            case InventoryKind.Dimension:
                attackTeamManager = DimensionBreakManager.instance.myDimensionTeam;
                break;
            case InventoryKind.ArcadeAttackTeam:
                attackTeamManager = ArcadeDungeonManager.instance.myArcadeTeam;
                break;
            default:
                attackTeamManager = null;
                break;
        }

        if(attackTeamManager == null)
            return;

        InitByDataTable();
        CreateIcons();
        uiAttackTeamList.Init(attackTeamManager, kind);
        uiAttackTeamList.UpdateInit();
        backMenuType = AttackTeamTransferMenuType.None;
        ShowAttackTeam();
        sortType = GameConfig.instance.ArcadecreatureSortType;
        Sort();
    }

    public void SetBackMenu(AttackTeamTransferMenuType type)
    {
        backMenuType = type;
    }

    /// <summary>
    /// Rebuilds `items` with one entry per creature pair in this week's table. GetContainMemberData
    /// drops the second member of a pair once the first is listed. It also lets through any entry
    /// whose pair is missing from the data table.
    /// </summary>
    protected void InitByDataTable()
    {
        items.Clear();
        int weekCount = ArenaTeamListManager.GetCurrentWeekCount();
        int cnt = 0;
        for (int i = 0; i < weekCount; i++)
        {
            var creatureData = CreatureDataManager.GetDataAtDataId(ArenaTeamListManager.GetCurrentWeekDataofIndex(i));
            var invCreatureData = InventoryCreatureManager.instance.GetItemAsSameCreature(creatureData.creatureId);
            var pairInvCreatureData = InventoryCreatureManager.instance.GetItemAsSameCreature(ArenaTeamListManager.GetPair(creatureData.creatureId));

            // Counts table entries whose creature and pair are both owned. When both members of an
            // owned pair are in the week list, that one pair already yields 2, so the alarm below
            // fires only when fewer are owned.
            if (invCreatureData != null && pairInvCreatureData != null)
                cnt++;

            if (creatureData != null && GetContainMemberData(creatureData) == null)
            {
                InventoryCreatureShowData item = new InventoryCreatureShowData(creatureData, invCreatureData);
                this.items.Add(item);
            }
        }
        if (cnt < 2)
        {
            AlarmManager.instance.AlarmClientMessage(ClientMessage.ArenaNotEnoughCreature);
        }
    }

    /// <summary>
    /// Scroll-view callback for a reused cell at `index`. A cell is added to `displayItems` and
    /// wired the first time it is seen. Removing each handler before adding it keeps one
    /// subscription per portrait even if this runs again.
    /// </summary>
    protected virtual void UpdateItemsAsDraggable(UIListItem item, int index)
    {
        CreaturePairElement portrait = item.Target.GetComponent<CreaturePairElement>();
        UpdateItemAtIndex(portrait, index);

        if (displayItems.Contains(portrait) == false)
        {
            displayItems.Add(portrait);
            portrait.UpdateSortType(sortType, false);

            for (var i = 0; i < 2; i++)
            {
                portrait.GetPairPortrait(i).OnSelectPortraitEvent -= OnSelectItem;
                portrait.GetPairPortrait(i).OnSelectPortraitEvent += OnSelectItem;

                portrait.GetPairPortrait(i).OnLongTabPortraitEvent -= OnlongTablItem;
                portrait.GetPairPortrait(i).OnLongTabPortraitEvent += OnlongTablItem;
            }
        }
    }

    /// <summary>
    /// Destroys every cell this window has registered and forgets them. This runs from OnDestroy.
    /// </summary>
    protected void DestroyItems()
    {
        for (int i = 0; i < displayItems.Count; i++)
        {
            if (null != displayItems[i] )
                UtilFunc.Destroy(displayItems[i]);
        }
        displayItems.Clear();
    }

    protected void CreateIcons()
    {
        // Snapshot of the entry count. UpdateItemAtIndex hides any cell whose index is at or past
        // it.
        maxItemCount = items.Count;

        WidgetGUIPrefabs prefabs = GUIManager.instance.GetWindow(WindowType.WidgetGUIPrefabs) as WidgetGUIPrefabs;
        var element = prefabs.CreaturePairElementPrefab;

        uiItemSlotParent.Init(maxItemCount, UpdateItemsAsDraggable, element.gameObject, panelDepth + plusPanelDetpth);
    }

    /// <summary>
    /// Does nothing while the GUI manager's `isActiveOffDirect` flag is set, so the illustrations
    /// stay loaded in that mode.
    /// </summary>
    public void InitIllustAtlas()
    {
        if (GUIManager.instance != null && GUIManager.instance.isActiveOffDirect)
            return;

        for (int i = 0; i < displayItems.Count; i++)
        {
            displayItems[i].ClearIllust();
        }
    }

    /// <summary>
    /// Stores the index on the cell so UpdateAllItemAtCurrentIndex can redraw it in place later.
    /// </summary>
    protected void UpdateItemAtIndex(CreaturePairElement portrait, int index)
    {
        portrait.portraitIndex = index;

        if (index >= maxItemCount)
        {
            portrait.gameObject.SetActive(false);
        }
        else
        {
            portrait.gameObject.SetActive(true);
            UpdateItemAtData(portrait, items[index]);
        }
    }

    /// <summary>
    /// Draws one pair entry and its team badge. The badge is the team slot number derived from the
    /// list index: member index 0 or 1 gives slot 1, index 2 or 3 gives slot 2.
    /// </summary>
    protected void UpdateItemAtData(CreaturePairElement portrait, InventoryCreatureShowData data)
    {
        long instanceID = -1;

        portrait.UpdateDisplay(data);

        if (data.invenCreatureData != null)
            instanceID = data.invenCreatureData.instanceId;

        // `portraitIconAsPlayer1` and `portraitIconAsPlayer2` both point to the same cell and are
        // not read below.
        var portraitIconAsPlayer1 = portrait;
        var portraitIconAsPlayer2 = portrait;
        var pairInvCreatureData = InventoryCreatureManager.instance.GetItemAsSameCreature(ArenaTeamListManager.GetPair(data.creatureData.creatureId));
        long pairInstanceID = -1;
        if(null != pairInvCreatureData)
            pairInstanceID = pairInvCreatureData.instanceId;

        // `selectedItems` holds one instance ID per pair, so both the entry's creature and its
        // pair are checked. A -1 ID, meaning the creature is not owned, never matches.
        if (selectedItems.Contains(instanceID) && instanceID != -1)
        {
            int selectIndex = uiAttackTeamList.GetMemberIndex(instanceID) / 2 + 1;
            portrait.SetSelect(selectIndex);
        }
        else if (selectedItems.Contains(pairInstanceID) && pairInstanceID != -1)
        {
            int selectIndex = uiAttackTeamList.GetMemberIndex(pairInstanceID) / 2 + 1;
            portrait.SetSelect(selectIndex);
        }
        else
        {
            portrait.SetSelect(-1);
        }
    }
    
    /// <summary>
    /// Re-sorts only when the tutorial has a valid selected member instance, then opens normally.
    /// </summary>
    public virtual void OpenInventory()
    {
        long instanceID = TutorialManager.instance.selectedMemeberIntanceID;

        if (Global.IsValidValue(instanceID))
            Sort();

        OpenWindow();
    }

    public int GetIndexAtDataID(int dataID)
    {
        for(int i = 0; i < items.Count; ++i)
        {
            if (items[i].creatureData.creatureId == dataID)
                return i;
        }

        return -1;
    }

    /// <summary>
    /// Rebuilds and re-sorts the entries. With `isResetPosition` false the scroll position is kept
    /// and the visible cells are just redrawn.
    /// </summary>
    public void AllUpdateItems(bool isResetPosition = true)
    {
        InitByDataTable();
        Sort();

        if(isResetPosition)
        {
            bool moveToIndex = uiItemSlotParent.ResetPosition();
            if (moveToIndex == false)
                uiItemSlotParent.UpdateItemCallback();
        }
        else
        {
            uiItemSlotParent.UpdateItemCallback();
        }
    }

    /// <summary>
    /// Same rebuild without re-sorting, always jumping back to the top.
    /// </summary>
    public void AllUpdateItemsNonSort()
    {
        InitByDataTable();
        uiItemSlotParent.ResetPosition();
        uiItemSlotParent.UpdateItemCallback();
    }

    /// <summary>
    /// Ignores a repeat of the current type. Unlike OnSelectSortButton, it stores the choice in
    /// `creatureSortType`.
    /// </summary>
    public void UpdateSort(InventoryCreatureSortType type)
    {
        if (sortType == type)
            return;

        sortType = type;
        GameConfig.instance.creatureSortType = type;
        Sort();
        UpdateAllItemAtCurrentIndex();
    }

    /// <summary>
    /// Orders entries with the comparer for `sortType`, falling back to data-ID order, then lifts
    /// team members to the top. Pair slots are walked from last to first and each is inserted at 0.
    /// Pairs P0, P1, P2 in the team therefore end up as the first three entries in team order.
    /// </summary>
    public void Sort()
    {
        var arcadeAttackTeam = attackTeamManager as ArcadeDungeonTeamManager;

        switch(sortType)
        {
            case InventoryCreatureSortType.PairCombatPower:
                items.Sort(new InventoryCreatureShowDataSort.PairCombatPowerTypes());
                break;
            case InventoryCreatureSortType.PairGradeSum:
                items.Sort(new InventoryCreatureShowDataSort.PairGradeSumTypes());
                break;
            case InventoryCreatureSortType.PairJobType:
                items.Sort(new InventoryCreatureShowDataSort.PairJobTypes());
                break;
            default:
                items.Sort(new InventoryCreatureShowDataSort.DataIDTypes());
                break;
        }

        for (int i = arcadeAttackTeam.MaxTeamPairCount - 1; i >= 0; --i)
        {
            // The first member of pair slot i sits at list index i * 2; invalid IDs mark empty
            // slots.
            long instanceID = uiAttackTeamList.GetMemberID(i * 2);

            if (Global.IsInvalidValue(instanceID))
                continue;

            var item = InventoryCreatureManager.instance.GetItem(instanceID);

            if(item != null)
            {
                var creatureData = GetContainMemberData(item.data);

                if (creatureData == null)
                    continue;

                items.Remove(creatureData);
                items.Insert(0, creatureData);
            }
        }
    }
    
    /// <summary>
    /// Returns the first entry whose creature kind matches either this creature or its pair, so
    /// both members of a pair resolve to the same entry. Returns null when the pair has no data or
    /// no entry matches.
    /// </summary>
    private InventoryCreatureShowData GetContainMemberData(CreatureData Data)
    {
        int pair = ArenaTeamListManager.GetPair(Data.creatureId);
        var pairdata = CreatureDataManager.GetDataAtDataId(pair);
        if (pairdata == null)
            return null;

        for (var i = 0; i < items.Count; i++)
        {
            if (items[i].creatureData.GetKind() == Data.GetKind())
            {
                return items[i];
            }
            else if (items[i].creatureData.GetKind() == pairdata.GetKind())
            {
                return items[i];
            }
        }

        return null;
    }

    /// <summary>
    /// Collects the instance ID in the first slot of each filled pair. The loop bound is half the
    /// manager's member count.
    /// </summary>
    private void ShowAttackTeam()
    {
        selectedItems.Clear();
        for (int i = 0; i < attackTeamManager.maxTeamMemberCount / 2; i++)
        {
            long instanceID = uiAttackTeamList.GetMemberID(i * 2);
            if (Global.IsValidValue(instanceID))
                selectedItems.Add(instanceID);
        }
    }

    /// <summary>
    /// Clamps an out-of-range popup index to the first or last sort type instead of throwing.
    /// </summary>
    private InventoryCreatureSortType GetSortType(int index)
    {
        if (index < 0)
            return creatureSortType[0];
        if (index >= creatureSortType.Length)
            return creatureSortType[creatureSortType.Length - 1];

        return creatureSortType[index];
    }

    private int GetSortIndex(InventoryCreatureSortType sortType)
    {
        for (int i = 0; i < creatureSortType.Length; i++)
        {
            if (creatureSortType[i] == sortType)
                return i;
        }

        return 0;
    }

    /// <summary>
    /// Stores the arcade sort choice so Awake and Init restore it next time, then reorders and
    /// redraws the visible cells.
    /// </summary>
    private void OnSelectSortButton(int index)
    {
        InventoryCreatureSortType type = GetSortType(index);
        if (sortType == type)
            return;

        sortType = type;
        GameConfig.instance.ArcadecreatureSortType = sortType;
        Sort();
        UpdateAllItemAtCurrentIndex();
    }

    /// <summary>
    /// Ignores taps on creatures the player does not own or whose pair is not owned. Otherwise it
    /// hands the creature to the team list and redraws without reordering.
    /// </summary>
    protected void OnSelectItem(PortraitIconBase portrait)
    {
        if (null == portrait)
            return;

        var iconAsPlayer = portrait as PortraitIconAsPlayer;
        if (iconAsPlayer.invenCreatureData == null)
            return;


        int pairDataId = ArenaTeamListManager.GetPair(iconAsPlayer.invenCreatureData.dataId);
        var secondPortrait = InventoryCreatureManager.instance.GetItemAsSameCreature(pairDataId);
        if (secondPortrait == null)
            return;

        InventoryCreatureData creatureData = iconAsPlayer.curItem as InventoryCreatureData;
        uiAttackTeamList.SelectMemberAtInventory(creatureData);
        OnUpdateAttackTeam(false);
    }
    
    /// <summary>
    /// Like ShowAttackTeam, but when a slot holds the second member of a pair, its partner's
    /// instance ID is stored instead. This keeps `selectedItems` keyed by first members, as
    /// UpdateItemAtData expects.
    /// </summary>
    private void UpdateSelectsFromAttackTeam()
    {
        selectedItems.Clear();
        for (int i = 0; i < attackTeamManager.maxTeamMemberCount / 2; i++)
        {
            long instanceID = uiAttackTeamList.GetMemberID(i * 2);
            if (instanceID < 0)
                continue;

            var invCreature = InventoryCreatureManager.instance.GetItem(instanceID);
            if (invCreature == null)
                continue;

            // This lookup assumes the partner of the slotted creature is in the inventory.
            if (false == ArenaTeamListManager.IsFirstMember(invCreature.dataId))
                instanceID = InventoryCreatureManager.instance.GetItemAsSameCreature(ArenaTeamListManager.GetPair(invCreature.dataId)).instanceId;
           
            selectedItems.Add(instanceID);
        }
    }

    /// <summary>
    /// `changeIndex` decides whether membership changed enough to move entries. Plain taps pass
    /// false so the list does not jump under the finger.
    /// </summary>
    private void OnUpdateAttackTeam(bool changeIndex)
    {
        UpdateSelectsFromAttackTeam();

        if (changeIndex)
            Sort();

        UpdateAllItemAtCurrentIndex();
    }

    private void OnReturnAttackTeam()
    {
        UpdateSelectsFromAttackTeam();

        Sort();
        UpdateAllItemAtCurrentIndex();
        GUIManager.instance.RemoveNotMemeber();
        GUIManager.instance.HideModelAsAttackTeam(attackTeamManager);
    }

    protected void OnBackButtonsPressed(GameObject go)
    {
        OnBackMenu();
    }
    
    /// <summary>
    /// Clears the home flag so that, if a save prompt appears, OnRequestAttackTeamSave resumes by
    /// going back rather than home. An invalid team blocks leaving. A changed team asks to save; an
    /// unchanged one closes and opens the arena window.
    /// </summary>
    protected void OnBackMenu()
    {
        isClickedHome = false;

        if (!uiAttackTeamList.CheckValidityOfModifiedAttackTeam(true))
            return;

        if (!uiAttackTeamList.IsSameAttackTeam())
        {
            uiAttackTeamList.RequestSaveOrNot();
        }
        else
        {
            GUIManager.instance.RemoveNotMemeber();
            GUIManager.instance.HideModelAsAttackTeam(attackTeamManager);

            CloseWindow();

            GUIManager.instance.OpenWindow(WindowType.Arena);
        }
    }

    /// <summary>
    /// Same flow as OnBackMenu but ends in the main lobby. The flag it sets is how
    /// OnRequestAttackTeamSave knows which exit to resume.
    /// </summary>
    private void OnHomeButtonsPressed()
    {
        isClickedHome = true;

        if (!uiAttackTeamList.CheckValidityOfModifiedAttackTeam(true))
            return;

        if (!uiAttackTeamList.IsSameAttackTeam())
        {
            uiAttackTeamList.RequestSaveOrNot();
        }
        else
        {
            GUIManager.instance.RemoveNotMemeber();
            GUIManager.instance.HideModelAsAttackTeam(attackTeamManager);

            CloseWindow();
            GUIManager.instance.dungeonGUIManager.ReturnMainLobby();
        }
    }

    // isQuit : 나갈 때 요청했는지
    private void OnRequestAttackTeamSave(bool isQuit)
    {
        // On a leaving request the originally pressed button's handler is run again, so the team
        // is checked once more before closing. The flag is reset afterwards. Otherwise the save
        // happened in place: a confirmation is shown and the list is re-sorted around the new
        // team.
        if (isQuit)
        {
            if (isClickedHome)
                OnHomeButtonsPressed();
            else
                OnBackButtonsPressed(null);

            isClickedHome = false;

        }
        else
        {
            AlarmManager.instance.AlarmClientMessage(ClientMessage.AttackTeamSaveComplete);
            OnUpdateAttackTeam(true);
            GUIManager.instance.RemoveNotMemeber();
            GUIManager.instance.HideModelAsAttackTeam(attackTeamManager);
        }
    }

    /// <summary>
    /// Long taps are ignored while the list is being dragged or shortly after. Otherwise this
    /// window hides itself and opens hero info with the tapped creature. OnBackHeroDetailMenu
    /// brings it back.
    /// </summary>
    protected void OnlongTablItem(PortraitIconBase portrait)
    {
        if (null == portrait)
            return;

        if (portrait.curItem == null)
            return;

        if (isScrollDragging == true)
            return;

        var portraitIconAsPlayer = portrait as PortraitIconAsPlayer;
        InventoryCreatureData item = portraitIconAsPlayer.curItem as InventoryCreatureData;
        selectForDetailInfo = item.instanceId;
        gameObject.SetActive(false);

        EventGenerator.instance.UpdateGUI(GUIEventType.Create, WindowType.HeroInfo);
        HeroInfoMenuGUISeason2 heroInfo = GUIManager.instance.GetWindow(WindowType.HeroInfo) as HeroInfoMenuGUISeason2;
        heroInfo.SetBackMenu(HeroInfoMenuTrasnferType.HeroInfoMenuToArcadeAttackTeamInventory);
        heroInfo.OpenWindow();
        heroInfo.OnSelectItemAtInvenData(item);
    }

    /// <summary>
    /// Only reacts when hero info returns to this arcade team screen. It refreshes the selection
    /// and the team list's editing members before showing the window again.
    /// </summary>
    private void OnBackHeroDetailMenu(AttackTeamTransferMenuType type)
    {
        if (type != AttackTeamTransferMenuType.HeroMenuToArcadeAttackTeam)
            return;

        OnUpdateAttackTeam(false);
        uiAttackTeamList.UpdateEdittingMembers();
        gameObject.SetActive(true);
    }

    /// <summary>
    /// An arena time error is always shown, whatever the event type. Any other event except Success
    /// or RegisterArcadeTeamFailed is dropped. A Success passes this filter but triggers nothing
    /// further here.
    /// </summary>
    private void OnEventRegisterArcadePVP(ArcadeNetworkEventType eventType, ErrorCodes errorCode)
    {
        if(errorCode == ErrorCodes.ERROR_ARENA_CHECK_TIME)
        {
            AlarmManager.instance.AlarmClientMessage(errorCode);
            return;
        }
        else if(eventType != ArcadeNetworkEventType.Success && eventType != ArcadeNetworkEventType.RegisterArcadeTeamFailed)
            return;

        // A failed registration outside the PVP time window shows a message whose button sends the
        // player home through OnPVPNotOnSeasonMessageResult.
        if (eventType == ArcadeNetworkEventType.RegisterArcadeTeamFailed && errorCode == ErrorCodes.ERROR_PVP_CHECK_TIME)
        {   
            string message = StringTableManager.GetString(errorCode);
            AlarmManager.instance.AlarmClientMessage(message, OnPVPNotOnSeasonMessageResult);
        }
    }

    /// <summary>
    /// Only a button press goes home; other kinds of result leave the window open.
    /// </summary>
    private void OnPVPNotOnSeasonMessageResult(MessageBoxResult result)
    {
        if (result.resultType != MessageBoxResult.Type.Buttons)
            return;

        OnHomeButtonsPressed();
    }

    /// <summary>
    /// Set on every drag step so that OnlongTablItem ignores long taps while scrolling.
    /// </summary>
    protected void OnScrollDragging(float val)
    {
        isScrollDragging = true;
    }

    protected void OnScrollDragEnd()
    {
        StartCoroutine(EndDrag());
    }

    /// <summary>
    /// Clears the flag 0.05 seconds after the drag ends, so a long tap that fires as the drag stops
    /// is still ignored.
    /// </summary>
    private IEnumerator EndDrag()
    {
        yield return new WaitForSeconds(0.05f);
        isScrollDragging = false;
    }

    /// <summary>
    /// Redraws every registered cell at its stored index with the current sort type. Used after
    /// selection or ordering changes without rebuilding the scroll view.
    /// </summary>
    protected void UpdateAllItemAtCurrentIndex()
    {
        for (int i = 0; i < displayItems.Count; ++i)
        {
            displayItems[i].UpdateSortType(sortType, false);
            UpdateItemAtIndex(displayItems[i], displayItems[i].portraitIndex);
        }
    }

    /// <summary>
    /// Device back button behaves like the in-window back button.
    /// </summary>
    private void OnBackButtonPressedOnPhone(GameObject go)
    {
        OnBackMenu();
    }
}
