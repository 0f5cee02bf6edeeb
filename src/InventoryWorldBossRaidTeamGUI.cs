/*
 * Runs the inventory screen where the player picks creatures for the world boss raid team. Init
 * binds the team manager and the team-list panel, InitByDataTable builds a filtered list from the
 * creature inventory, and Sort orders it and then moves current team members and any priority item
 * to the front. Two scroll views, a grid and a scaled line layout, share that list and the same
 * update callback, and only one is shown at a time. selectedItems mirrors the member ids from the
 * team-list panel. Team-list events, sort and filter controls, and the back and home buttons all
 * end in a re-sort or refresh, a save prompt, or leaving the screen.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
public class InventoryWorldBossRaidTeamGUI : InventoryBaseGUI
{
    /// <summary>
    /// Added to panelDepth when the scroll views are set up. For example, a window panel at depth 5
    /// gives panelDepth 6, so both scroll views get depth 16.
    /// </summary>
    private const int plusPanelDetpth = 10;

    [SerializeField]
    List<SpriteOnOff> scrollViewTypeButtonList = new List<SpriteOnOff>();

    [SerializeField]
    private WorldBossRaidTeamListGUIInInventory uiAttackTeamList;

    [SerializeField]
    private ComboBox sortPopup = null;

    [SerializeField]
    private UIScrollView2 _uiItemSlotLine2Parent;

    protected UIScrollView2 uiItemSlotLine2Parent { get { return _uiItemSlotLine2Parent; } }

    [SerializeField]
    private SpriteOnOff uiInverseOrderButton;

    [SerializeField]
    private UIButton uiFilterButton;

    /// <summary>
    /// Holds Global.INVALID_VALUE until panelDepth is first read. After that the cached value
    /// stays, even if the UIPanel depth changes later.
    /// </summary>
    private int _panelDepth = Global.INVALID_VALUE;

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
    TeamManager attackTeamManager;

    /// <summary>
    /// Filtered working list that both scroll views index into; an icon's index is its position
    /// here.
    /// </summary>
    List<InventoryCreatureData> items = new List<InventoryCreatureData>();
    InventoryCreatureSortType sortType = InventoryCreatureSortType.Grade;
    /// <summary>
    /// Its order fixes the sort popup's button indices: 0 Grade, 1 Power, 2 Name, 3 Favorite.
    /// </summary>
    InventoryCreatureSortType[] creatureSortType;
    
    private long selectForDetailInfo = Global.INVALID_VALUE;
    /// <summary>
    /// Records whether the home button or the back path started the current exit, so
    /// OnRequestAttackTeamSave can resume the same exit after the save prompt.
    /// </summary>
    private bool isClickedHome = false;

    private int selectedViewTypeIndex = 0;

    private bool bIsLogWritten = false;

    /// <summary>
    /// Scaled clone of the shared player icon prefab, used as the template for the line view. It is
    /// recreated on each CreateIcons and destroyed in OnDestroy.
    /// </summary>
    private PortraitIconAsPlayer lineIconCopy;


    #region Override Methods
    /// <summary>
    /// Fills the popup labels and restores the saved sort type. A saved type that is not in
    /// creatureSortType selects index 0 through GetSortIndex.
    /// </summary>
    protected override void Awake()
    {
        

        creatureSortType = new InventoryCreatureSortType[] { InventoryCreatureSortType.Grade, InventoryCreatureSortType.Power, InventoryCreatureSortType.Name, InventoryCreatureSortType.Favorite };

        for (int i = 0; i < creatureSortType.Length; i++)
        {
            sortPopup.SetPopupButtonName(i, StringTableManager.GetString(creatureSortType[i]));
        }
        sortType = GameConfig.instance.creatureSortType;
        sortPopup.SetSelectIndex(GetSortIndex(sortType));

        sortPopup.OnSelectPopupButtonEvent += OnSelectSortButton;

        // These use '=', which replaces any earlier onClick handler, while the view-type buttons
        // below use '+=' and are removed again in OnDestroy.
        UIEventListener.Get(uiInverseOrderButton.gameObject).onClick = OnInverseOrderButtonPressed;
        UIEventListener.Get(uiFilterButton.gameObject).onClick = OnFilterButtonPressed;

        for (int i = 0; i < scrollViewTypeButtonList.Count; i++)
        {
            UIEventListener.Get(scrollViewTypeButtonList[i].gameObject).onClick += OnSelectScrollViewType;
        }

        // Uses the same key that SetScrollViewType saves to. With no saved file, the grid view
        // index 0 is used.
        string saveFilePath = UtilFunc.SFWSaveFilePath(SFWSaveDataType.SFWUserData, "scrollViewType");
        selectedViewTypeIndex = ES2.Exists(saveFilePath) ? ES2.Load<int>(saveFilePath) : 0;
        
    }

    protected override void OnEnable()
    {
        // selectedViewTypeIndex already holds this value, so SetScrollViewType returns at its
        // first check. The SetActive calls further down choose which view is visible.
        SetScrollViewType(selectedViewTypeIndex);
        SetInverseOrderUI();

        // Each subscription made here is removed in OnDisable, so closing and reopening the window
        // does not stack handlers.
        EventGenerator.instance.OnInvenvoryGUISortEvent += OnInventoryGUISortEvent;

        uiAttackTeamList.OnUpdateAttackTeamEvent += OnUpdateAttackTeam;
        uiAttackTeamList.OnReturnAttackTeamEvent += OnReturnAttackTeam;
        uiAttackTeamList.OnCloseAttackTeamInventoryEvent += OnRequestAttackTeamSave;

        uiItemSlotParent.OnScrollDragEvent += OnScrollDragging;
        uiItemSlotParent.onDragFinished += OnScrollDragEnd;

        // When ResetPosition returns false, the update callback is called directly so the visible
        // icons still get redrawn.
        bool result = uiItemSlotParent.ResetPosition();
        if (!result) uiItemSlotParent.UpdateItemCallback();

        uiItemSlotParent.gameObject.SetActive(selectedViewTypeIndex == (int)ScrollViewType.PortraitIconAsPlayerInven);

        //2라인 초기화
        uiItemSlotLine2Parent.OnScrollDragEvent += OnScrollDragging;
        uiItemSlotLine2Parent.onDragFinished += OnScrollDragEnd;
        
        result = uiItemSlotLine2Parent.ResetPosition();
        if (!result) uiItemSlotLine2Parent.UpdateItemCallback();
        
        uiItemSlotLine2Parent.gameObject.SetActive(selectedViewTypeIndex == (int)ScrollViewType.PortraitIconAsPlayerInvenAsLine);

        // Opens the shared top bar for this menu. Its close button leads to OnBackMenu and its
        // home button to OnHomeButtonsPressed, and OnDisable undoes all three.
        LordInfoGUI lordInfo = GUIManager.instance.GetWindow(WindowType.LordInfo) as LordInfoGUI;
        lordInfo.OpenWindow();
        lordInfo.InitAsMenu(MenuType.InventoryAttackTeam);
        lordInfo.AddOnCloseButtonInLordInfoEvent(OnBackMenu);
        lordInfo.OnHomeButtonInLordInfoEvent += OnHomeButtonsPressed;

    }

    /// <summary>
    /// Null checks guard each reference because this can run while the referenced objects or
    /// managers are already gone.
    /// </summary>
    protected override void OnDisable()
    {
        EventGenerator.instance.OnInvenvoryGUISortEvent -= OnInventoryGUISortEvent;

        if (uiAttackTeamList != null)
        {
            uiAttackTeamList.OnUpdateAttackTeamEvent -= OnUpdateAttackTeam;
            uiAttackTeamList.OnReturnAttackTeamEvent -= OnReturnAttackTeam;
            uiAttackTeamList.OnCloseAttackTeamInventoryEvent -= OnRequestAttackTeamSave;
        }
        

        if (uiItemSlotParent != null)
        {
            uiItemSlotParent.OnScrollDragEvent -= OnScrollDragging;
            uiItemSlotParent.onDragFinished -= OnScrollDragEnd;
        }

        if (uiItemSlotLine2Parent != null)
        {
            uiItemSlotLine2Parent.OnScrollDragEvent -= OnScrollDragging;
            uiItemSlotLine2Parent.onDragFinished -= OnScrollDragEnd;
        }

        if (GUIManager.instance == null)
            return;

        LordInfoGUI lordInfo = GUIManager.instance.GetWindow(WindowType.LordInfo) as LordInfoGUI;
        if (lordInfo != null)
        {
            lordInfo.CloseWindow();
            lordInfo.SubOnCloseButtonInLordInfoEvent(OnBackMenu);
            lordInfo.OnHomeButtonInLordInfoEvent -= OnHomeButtonsPressed;
        }

    }

    protected override void Start()
    {
        // Subscribed in Start rather than OnEnable because OnlongTablItem deactivates this object.
        // The event must still reach OnBackHeroDetailMenu while the object is inactive so it can
        // reactivate it.
        EventGenerator.instance.OnAttackTeamBackEvent += OnBackHeroDetailMenu;
    }

    protected override void OnDestroy()
    {
        if (EventGenerator.instance != null)
        {
            EventGenerator.instance.OnAttackTeamBackEvent -= OnBackHeroDetailMenu;
        }
        
        sortPopup.OnSelectPopupButtonEvent -= OnSelectSortButton;

        for (int i = 0; i < scrollViewTypeButtonList.Count; i++)
        {
            UIEventListener.Get(scrollViewTypeButtonList[i].gameObject).onClick -= OnSelectScrollViewType;
        }

        DestroyItems();

        if (lineIconCopy != null)
            Destroy(lineIconCopy.gameObject);

        if (items != null)
            items.Clear();
    }

    public override bool OpenWindow()
    {
        // Rebuilds the new-obtain list and clears the new-hero notification before the window
        // shows.
        InventoryCreatureManager.instance.MakeNewOptainList(NewOptainCreatureTypes.HeroInventory);
        EventGenerator.instance.UpdateMenuNotify(MenuNotifyType.ShowNewHero, false);

        isClickedHome = false;

        if(InputController.instance != null)
            InputController.instance.PushPopup(OnBackButtonsPressed, false);

        return base.OpenWindow();
    }

    public override bool CloseWindow()
    {
        InitIllustAtlas();

        if (InputController.instance != null)
            InputController.instance.RemoveAtPopupAction(OnBackButtonsPressed);

        return base.CloseWindow();
    }

    /// <summary>
    /// Only InventoryKind.WorldBossTeam binds a team. Any other kind returns before base.Init, so
    /// nothing is built.
    /// </summary>
    public override void Init(InventoryKind kind, int selectCount)
    {
        switch (kind)
        {
            case InventoryKind.WorldBossTeam:
                attackTeamManager = WorldBossRaidManager.instance.myTeam;
                break;
            default:
                attackTeamManager = null;
                break;
        }

        if (attackTeamManager == null)
            return;

        // The team list is set up before base.Init because InitByDataTable and Sort, through
        // SetAdditionalMember, read member ids from it.
        uiAttackTeamList.Init(attackTeamManager, kind);
        uiAttackTeamList.UpdateInit();
 
        base.Init(kind, selectCount);
        ShowAttackTeam();
        // Reloads the configured sort type and sorts again, so the list is in configured order
        // with team members in front.
        sortType = GameConfig.instance.creatureSortType;
        // InitByDataTable -> SetAdditionalMember 에서 시발점이 되는 요소를 제일 앞으로 땡김.
        Sort();

        if (uiInventoryCapacity != null)
        {
            // For example, 37 owned creatures out of 200 slots gives "(37/200)".
            uiInventoryCapacity.text = string.Format("({0}/{1})", InventoryCreatureManager.instance.count, InventoryCreatureManager.instance.maxCount);
        }
    }

    protected override void InitByDataTable()
    {
        // Walks the inventory by index and skips null entries, repeats and creatures hidden by the
        // world boss team filter.
        items.Clear();
        for (int i = 0; i < InventoryCreatureManager.instance.count; i++)
        {
            InventoryCreatureData item = InventoryCreatureManager.instance.GetItem(i);
            if (item == null)
                continue;

            // List.Contains scans linearly, so this check costs grows with the square of the
            // inventory size.
            if(items.Contains(item))
                continue;

            if (GameRule.NotShowByFilter(item.data, InventoryFilterSaveType.WorldBossAttackTeam))
                continue;

            items.Add(item);
        }

        // Runs without Sort, so only team members and the priority item are moved; the rest keeps
        // inventory order until Sort runs.
        SetAdditionalMember();
        ResetIconCount();
    }

    protected override void CreateIcons()
    {
        // Both views get the same count and the same update callback. The grid uses the prefab as
        // it is, and the line view uses the scaled copy below.
        maxItemCount = items.Count;

        WidgetGUIPrefabs widgetGUIPrefabs = GUIManager.instance.GetWindow(WindowType.WidgetGUIPrefabs) as WidgetGUIPrefabs;

        PortraitIconAsPlayerInven invenIconPrefab = widgetGUIPrefabs.playerIconPrefab;
        uiItemSlotParent.Init(maxItemCount, UpdateItemsAsDraggable, invenIconPrefab.gameObject, panelDepth + plusPanelDetpth);

        // Destroys the previous copy so repeated CreateIcons calls do not leave clones under the
        // prefab holder.
        if (lineIconCopy != null)
            Destroy(lineIconCopy.gameObject);
        lineIconCopy = Instantiate<PortraitIconAsPlayer>(widgetGUIPrefabs.playerIconPrefab, widgetGUIPrefabs.transform);
        PortraitIconAsPlayer lineIconPrefab = lineIconCopy;
        // Switches the template to line mode before it is cloned into slots.
        lineIconPrefab.UpdateDisplayAtInvenMode(false);
        // The line layout uses a copy of the shared player prefab at 0.85 scale; the z scale is
        // kept as it is.
        lineIconPrefab.transform.localScale = new Vector3(0.85f, 0.85f, lineIconPrefab.transform.localScale.z);
        uiItemSlotLine2Parent.Init(maxItemCount, UpdateItemsAsDraggable, lineIconPrefab.gameObject, panelDepth + plusPanelDetpth);
    }

    protected override void UpdateItemAtIndex(PortraitIconBase portrait, int index)
    {
        // Slots beyond maxItemCount are hidden. For example, if the list shrinks from 10 to 8,
        // slots 8 and 9 are turned off.
        portrait.portraitIndex = index;

        if (index >= maxItemCount)
            portrait.gameObject.SetActive(false);
        else
            UpdateItemAtData(portrait, items[index]);
    }

    public override void AllUpdateItems(bool isResetPosition = true)
    {
        // 인벤 내용(아이템추가, 삭제 포함) 바뀌었을 때 호출.
        InitByDataTable();

        // InitByDataTable -> SetAdditionalMember 에서 시발점이 되는 요소를 제일 앞으로 땡김.
        Sort();

        // Both views are refreshed, even the hidden one, so switching views later does not show
        // stale icons.
        if (isResetPosition)
        {
            bool result = uiItemSlotParent.ResetPosition();
            if (!result) uiItemSlotParent.UpdateItemCallback(); // list의 첫번째라도 update 해줌.
        }
        else
            uiItemSlotParent.UpdateItemCallback();

        if (isResetPosition)
        {
            bool result = uiItemSlotLine2Parent.ResetPosition();
            if (!result) uiItemSlotLine2Parent.UpdateItemCallback();
        }
        else
            uiItemSlotLine2Parent.UpdateItemCallback();
    }

    public override void AllUpdateItemsNonSort()
    {
        // Skips Sort, but InitByDataTable has already moved team members to the front. The rest
        // follows inventory order, not sortType.
        InitByDataTable();

        uiItemSlotParent.ResetPosition();
        uiItemSlotParent.UpdateItemCallback();

        uiItemSlotLine2Parent.ResetPosition();
        uiItemSlotLine2Parent.UpdateItemCallback();
    }
    public void UpdateSort(InventoryCreatureSortType type)
    {
        // Selecting the current type does nothing. Otherwise the type is stored in GameConfig so
        // the choice carries over.
        if (sortType == type)
            return;

        sortType = type;

        GameConfig.instance.creatureSortType = type;
        Sort();

        UpdateAllItemAtCurrentIndex();
    }

    public override void Sort()
    {
        // Sorting must come first, because SetAdditionalMember then pins team members to the
        // front; in the other order the sort would scatter them.
        GameRule.SortBySortType(items, sortType);
        SetAdditionalMember();
    }
    #endregion

    #region Logic Methods

    /// <summary>
    /// 인벤이랑 분리되어 있는 공격팀 정보를 받아서 표시하기 위한 정리. 주로 선택관련1
    /// </summary>
    void ShowAttackTeam()
    {
        // Only valid ids are added, so empty team slots leave no entry.
        selectedItems.Clear();
        for (int i = 0; i < attackTeamManager.maxTeamMemberCount; i++)
        {
            long instanceId = uiAttackTeamList.GetMemberID(i);
            if(Global.IsValidValue(instanceId))
                selectedItems.Add(instanceId);
        }
    }

    #endregion

    #region logic UI

    InventoryCreatureSortType GetSortType(int index)
    {
        // Clamps out-of-range indexes: -1 gives Grade and 7 gives Favorite.
        if (index < 0)
            return creatureSortType[0];

        if (index >= creatureSortType.Length)
            return creatureSortType[creatureSortType.Length - 1];

        return creatureSortType[index];
    }

    int GetSortIndex(InventoryCreatureSortType sortType)
    {
        for (int i = 0; i < creatureSortType.Length; i++)
        {
            if (creatureSortType[i] == sortType)
                return i;
        }
        // A type missing from creatureSortType maps to index 0.
        return 0;
    }

    void SetScrollViewType(int index)
    {
        // The same index or an index outside the button list is ignored. Otherwise the buttons are
        // updated, the view is switched and the index is saved.
        if (selectedViewTypeIndex == index)
            return;

        if (index >= scrollViewTypeButtonList.Count || index < 0)
            return;

        selectedViewTypeIndex = index;

        for (int i = 0; i < scrollViewTypeButtonList.Count; i++)
        {
            if (i == selectedViewTypeIndex)
                scrollViewTypeButtonList[i].state = ButtonState.On;
            else
                scrollViewTypeButtonList[i].state = ButtonState.Off;
        }

        SetScrollView(selectedViewTypeIndex);

        string saveFilePath = UtilFunc.SFWSaveFilePath(SFWSaveDataType.SFWUserData, "scrollViewType");
        ES2.Save(selectedViewTypeIndex, saveFilePath);
    }

    void SetScrollView(int index)
    {
        // Any index other than the grid index shows the line view.
        if (index == (int)ScrollViewType.PortraitIconAsPlayerInven)
        {
            uiItemSlotParent.gameObject.SetActive(true);
            uiItemSlotLine2Parent.gameObject.SetActive(false);

            bool result = uiItemSlotParent.ResetPosition();
            if (!result) uiItemSlotParent.UpdateItemCallback();
        }
        else
        {
            uiItemSlotParent.gameObject.SetActive(false);
            uiItemSlotLine2Parent.gameObject.SetActive(true);

            bool result = uiItemSlotLine2Parent.ResetPosition();
            if (!result) uiItemSlotLine2Parent.UpdateItemCallback();
        }
    }

    #endregion


    #region UI Event

    private void OnSelectSortButton(int index)
    {
        // Mirrors UpdateSort, but takes a popup index that GetSortType clamps.
        InventoryCreatureSortType sortType = GetSortType(index);

        if (this.sortType == sortType)
            return;

        this.sortType = sortType;
        GameConfig.instance.creatureSortType = sortType;
        Sort();

        UpdateAllItemAtCurrentIndex();
    }

    protected override void OnSelectItem(PortraitIconBase portrait)
    {
        if (portrait == null)
            return;


        // Hands the creature to the team-list panel, which changes the team, then refreshes
        // without re-sorting so icons keep their positions.
        PortraitIconAsPlayerInven pIcon = portrait as PortraitIconAsPlayerInven;
        InventoryCreatureData data = pIcon.curItem as InventoryCreatureData;

        uiAttackTeamList.SelectMemberAtInventory(data);
        OnUpdateAttackTeam(false);
    }

    void UpdateSelectsFromAttackTeam()
    {
        // Unlike ShowAttackTeam, the id of every slot is added, including invalid ids for empty
        // slots.
        selectedItems.Clear();
        for (int i = 0; i < attackTeamManager.maxTeamMemberCount; i++)
        {
            long id = uiAttackTeamList.GetMemberID(i);
            selectedItems.Add(id);
        }
    }

    private void OnUpdateAttackTeam(bool changeIndex)
    {
        UpdateSelectsFromAttackTeam();

        // Re-sorts only when changeIndex is true; otherwise only the visible icons are redrawn.
        if (changeIndex)
            Sort();
        UpdateAllItemAtCurrentIndex();
    }

    /// <summary>
    /// Re-reads the team, re-sorts so members are pinned again, and refreshes the attack-team
    /// models.
    /// </summary>
    private void OnReturnAttackTeam()
    {
        UpdateSelectsFromAttackTeam();
        Sort();
        UpdateAllItemAtCurrentIndex();

        GUIManager.instance.RemoveNotMemeber();
        GUIManager.instance.HideModelAsAttackTeam(attackTeamManager);
    }

    protected override void OnBackButtonsPressed(GameObject go)
    {
        OnBackMenu();
    }

    protected void OnBackMenu()
    {
        // If the panel reports the edited team as not valid, nothing else happens. If the team
        // differs from the saved one, RequestSaveOrNot shows the prompt, and its answer returns
        // through OnRequestAttackTeamSave. An unchanged team closes the window and opens
        // DungeonInfo.
        isClickedHome = false;
        if (uiAttackTeamList.CheckValidityOfModifiedAttackTeam(true) == false)
            return;

        if (uiAttackTeamList.IsSameAttackTeam() == false)
        {
            uiAttackTeamList.RequestSaveOrNot();
        }
        else
        {
            GUIManager.instance.RemoveNotMemeber();
            GUIManager.instance.HideModelAsAttackTeam(attackTeamManager);

            CloseWindow();
            GUIManager.instance.OpenWindow(WindowType.DungeonInfo);
        }
    }

    void OnHomeButtonsPressed()
    {
        // Same flow as OnBackMenu, but the flag is set and an unchanged team returns to the main
        // lobby instead.
        isClickedHome = true;

        if (uiAttackTeamList.CheckValidityOfModifiedAttackTeam(true) == false)
            return;

        if (uiAttackTeamList.IsSameAttackTeam() == false)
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
    
    void OnRequestAttackTeamSave(bool isQuit)
    {
        // With isQuit true, the exit that raised the prompt runs again and the flag is then
        // cleared. Otherwise a save-complete message shows, the list is re-sorted and the models
        // are refreshed.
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
            AlarmManager.instance.AlarmClientMessage(ClientMessage.AttackTeamSaveComplete, null, false);
            OnUpdateAttackTeam(true);

            GUIManager.instance.RemoveNotMemeber();
            GUIManager.instance.HideModelAsAttackTeam(attackTeamManager);
        }
    }

    protected override void OnlongTablItem(PortraitIconBase portrait)
    {
        if (portrait == null)
            return;

        if (portrait.curItem == null)
            return;

        // Long taps are ignored while a scroll drag is in progress.
        if (isScrollDragging)
            return;

        PortraitIconAsPlayer pIcon = portrait as PortraitIconAsPlayer;
        InventoryCreatureData data = pIcon.curItem as InventoryCreatureData;

        selectForDetailInfo = data.instanceId;
        
        // Deactivating this object runs OnDisable, which closes the top bar and drops the
        // handlers. OnBackHeroDetailMenu reactivates it when the hero info menu returns here.
        gameObject.SetActive(false);

        EventGenerator.instance.UpdateGUI(GUIEventType.Create, WindowType.HeroInfo);
        HeroInfoMenuGUISeason2 heroInfomenuGUI = GUIManager.instance.GetWindow(WindowType.HeroInfo) as HeroInfoMenuGUISeason2;
		heroInfomenuGUI.SetBackMenu(HeroInfoMenuTrasnferType.HeroInfoMenuToWorldBossRaidTeamInventory);
        heroInfomenuGUI.OpenWindow();
        heroInfomenuGUI.OnSelectItemAtInvenData(data, HeroMenuType.None);
    }

    void OnBackHeroDetailMenu(AttackTeamTransferMenuType type)
    {
        switch (type)
        {
            // Only a return from the hero menu to this team menu is handled. It redraws the team
            // and reactivates the window; other transfer types are ignored.
            case AttackTeamTransferMenuType.HeroMenuToWorldbossAttackTeamMenu:
                OnUpdateAttackTeam(false);
                uiAttackTeamList.UpdateEdittingMembers(-1);
                gameObject.SetActive(true);
                break;
            default:
                break;
        }
    }
    #endregion

    #region Button Event

    void OnSelectScrollViewType(GameObject go)
    {
        // Finds which view-type button sent the click; an unknown sender is ignored.
        int index = scrollViewTypeButtonList.FindIndex(element => element.gameObject == go);

        if (index < 0)
            return;
        SoundManager.PlayTouchSound(UITouchSoundType.ButtonOK);
        SetScrollViewType(index);
    }

    void OnInverseOrderButtonPressed(GameObject go)
    {
        SoundManager.PlaySFX(UISoundType.Button_MainMenu, gameObject);

        // Negates the stored order, so 1 becomes -1 and back. Then the button state, the sort and
        // the icons are refreshed.
        GameConfig.instance.SetInverseOrder(-GameConfig.instance.inverseOrder);

        SetInverseOrderUI();

        Sort();
        UpdateAllItemAtCurrentIndex();
    }

    void SetInverseOrderUI()
    {
        // Off when the order value is 1; any other value shows On.
        if (GameConfig.instance.inverseOrder == 1)
            uiInverseOrderButton.state = ButtonState.Off;
        else
            uiInverseOrderButton.state = ButtonState.On;
    }

    void OnFilterButtonPressed(GameObject go)
    {
        SoundManager.PlaySFX(UISoundType.Button_MainMenu, gameObject);

        // The popup edits the world boss team filter. A resulting FilterChanged event reaches
        // OnInventoryGUISortEvent and rebuilds the list.
        EventGenerator.instance.UpdateGUI(GUIEventType.Create, WindowType.SortOptionSettingPopup);
        SortOptionSettingPopup popup = GUIManager.instance.GetWindow<SortOptionSettingPopup>(WindowType.SortOptionSettingPopup);
        popup.SetCurrunetFilter(InventoryFilterSaveType.WorldBossAttackTeam);
        popup.OpenWindow();
    }

    #endregion

    #region Event Methods
        

    void OnInventoryGUISortEvent(InventoryGUISortEventType invenEvent)
    {
        // Only FilterChanged triggers a rebuild; other sort events are ignored here.
        if (invenEvent == InventoryGUISortEventType.FilterChanged)
            AllUpdateItems();
    }
    #endregion

    #region Item Methods
    /// <summary>
    /// 인벤이랑 분리되어 있는 팀 정보 때문에 '선택'에 대한 표시 이곳에서 처리
    /// </summary>
    protected override void UpdateItemAtData(PortraitIconBase portrait, InventoryDataBase data)
    {
        // The base display is updated first, so a null entry is still cleared before the early
        // return.
        portrait.UpdateDisplay(data);

        if (data == null)
            return;

        InventoryCreatureData icreatureData = data as InventoryCreatureData;

        long instanceId = icreatureData.instanceId;

        PortraitIconAsPlayerInven playerInven = portrait as PortraitIconAsPlayerInven;

        //이름:캐릭터 이름
        //등급
        PortraitIconAsPlayer player = portrait as PortraitIconAsPlayer;
        player.UpdateDisplayAtNameGroup(true);


        playerInven.UpdateDisplayAtImpossible(false);

        //기존 선택 표시자
        if (selectedItems.Contains(instanceId))
        {
            //같은 key 에 대해서 on/off 명령이 올 수 있기 때문에.
            if(maxSelectCount == 1)
                portrait.UpdateDisplayAtSelect(true);
            else
            {
                // The member index is zero-based, so the badge shows index + 1. For example, the
                // third slot, index 2, shows 3. The second argument is true only in the line view.
                int memberIndex = uiAttackTeamList.GetMemberIndex(instanceId);
                portrait.UpdateDisplayAtSelectWithNumber(true, !(selectedViewTypeIndex == (int)ScrollViewType.PortraitIconAsPlayerInven), memberIndex + 1);
            }
        }
        else
        {
            portrait.UpdateDisplayAtSelect(false);
            portrait.UpdateDisplayAtSelectWithNumber(false, !(selectedViewTypeIndex == (int)ScrollViewType.PortraitIconAsPlayerInven), 0);
        }

        //New 아이콘 끄고 켜기

        if (InventoryCreatureManager.instance.IsContainNewOptain(data.dataId))
            playerInven.UpdateDisplayAtNew(true);
        else
            playerInven.UpdateDisplayAtNew(false);

        // Inventory mode is on only in the grid view.
        player.UpdateDisplayAtInvenMode(selectedViewTypeIndex == (int)ScrollViewType.PortraitIconAsPlayerInven);


        // True once the number of set members reaches the team's required count. For example, 3
        // set with 3 required gives true.
        bool attackTeamValid = uiAttackTeamList.GetCountSetMember() >= attackTeamManager.maxSelectMemeberCount ? true : false;

        //이부분. 불필요 로그
        if (bIsLogWritten == false)
        {
           
            bIsLogWritten = true;
        }

        //공격팀 미구성
        if (selectedItems.Contains(instanceId))
        {
            // Members get the negation and other creatures get the flag itself. So with a complete
            // team the flag is set on non-members, and with an incomplete team it is set on
            // members.
            playerInven.UpdateDisplayAtAttackTeamState(!attackTeamValid);
        }
        else
        {
            playerInven.UpdateDisplayAtAttackTeamState(attackTeamValid);
        }
    }

    #region Temp Related Code
    /// <summary>
    /// Returns the first index whose data id matches, or -1. Several creatures can share a data id.
    /// </summary>
    public int GetIndexAtDataID(int dataID)
    {
        for (int i = 0; i < items.Count; i++)
        {
            var value = items[i];
            if (value.dataId == dataID)
                return i;
        }
        return -1;
    }

    /// <summary>
    /// Searches only the filtered list, so a creature hidden by the filter returns null.
    /// </summary>
    protected override InventoryDataBase GetItemAtId(long instanceId)
    {
        for (int i = 0; i < items.Count; i++)
        {
            if (items[i].instanceId == instanceId)
                return items[i];
        }
        return null;
    }

    void ResetIconCount()
    {
        // Skips the update while maxItemCount is 0, which covers calls made before CreateIcons has
        // set a count.
        if (maxItemCount == 0) return;
    
        maxItemCount = items.Count;
        uiItemSlotParent.UpdateTotalCount(maxItemCount);
        uiItemSlotLine2Parent.UpdateTotalCount(maxItemCount);
    }

    void SetAdditionalMember()
    {
        // Walks the slots from last to first, inserting each at index 0, so the front keeps slot
        // order. For example, slots A,B,C insert C, then B, then A, giving A,B,C. A member missing
        // from items is still inserted, because Remove finds nothing and Insert adds it.
        for (int i = attackTeamManager.maxTeamMemberCount - 1; i >= 0 ; i--)
        {
            long instanceId = uiAttackTeamList.GetMemberID(i);
            if (Global.IsInvalidValue(instanceId))
                continue;

            var item = InventoryCreatureManager.instance.GetItem(instanceId);
            if (item != null)
            {
                items.Remove(item);
                items.Insert(0, item);
            }
            
        }

        // The priority item goes ahead of the team members, at the very front.
        if (Global.IsValidValue(prioritySortID))
        {
            InventoryCreatureData item = InventoryCreatureManager.instance.GetItem(prioritySortID);
            items.Remove(item);
            items.Insert(0, item);
        }
    }
    #endregion
    #endregion
}
