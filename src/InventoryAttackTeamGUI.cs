/*
 * Runs the hero list used to edit a team, and the same window serves the attack, PVP, PVP defense
 * and dimension teams. Init picks the team manager for the kind, copies the roster's member ids
 * into selectedItems, and builds a filtered creature list. That list is sorted and then reordered
 * so current members come first, and two scroll views show it in different layouts, with the
 * chosen layout saved through ES2. Taps go to the roster widget, whose events call back here to
 * refresh. Back and home exits check the team, ask to save when it changed, and replay the chosen
 * exit once the save dialog answers.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class InventoryAttackTeamGUI : InventoryBaseGUI
{
	/// <summary>
	/// Added to panelDepth when both slot lists are initialized, placing their panels above this
	/// window's panel.
	/// </summary>
	private const int plusPanelDetpth = 10;

	[SerializeField]
    AttackTeamListGUIInInventory uiAttackTeamList;
	[SerializeField]
	private List<SpriteOnOff> scrollViewTypeButtonList = new List<SpriteOnOff>();
	[SerializeField]
	private ComboBox sortPopup;
	[SerializeField]
	private UIScrollView2 _uiItemSlotLine2Parent;
	[SerializeField]
	private SpriteOnOff uiInverseOrderButton;
	[SerializeField]
	private UIButton uiFilterButton;
	[SerializeField]
	List<UISprite> uiBGSprites = new List<UISprite>();

	/// <summary>
	/// Chosen in Init from the inventory kind; an unknown kind leaves it null and Init returns
	/// before anything else is set up.
	/// </summary>
	TeamManager attackTeamManager;
    /// <summary>
    /// Creatures shown in both scroll views: filtered, sorted, then with team members and
    /// prioritySortID moved to the front by SetAdditionalMember.
    /// </summary>
    private List<InventoryCreatureData> items = new List<InventoryCreatureData>();

	private InventoryCreatureSortType sortType;

	/// <summary>
	/// Decides where OnBackMenu navigates after closing. Init resets it to None, so SetBackMenu
	/// only takes effect when called after Init.
	/// </summary>
	private AttackTeamTransferMenuType backMenuType = AttackTeamTransferMenuType.None;

	private int _panelDepth = -1;

	InventoryCreatureSortType[] creatureSortType;

    private long selectForDetailInfo = -1;

	/// <summary>
	/// Records whether the pending exit came from the home button, so OnRequestAttackTeamSave can
	/// repeat the same exit after the save prompt.
	/// </summary>
	private bool isClickedHome = false;
	/// <summary>
	/// Layout index restored from save in Awake; 0 when nothing is saved.
	/// </summary>
	private int selectedViewTypeIndex;

    protected UIScrollView2 uiItemSlotLine2Parent
    {
        get { return _uiItemSlotLine2Parent; }
    }

	/// <summary>
	/// Computed on the first read while the cached value counts as invalid, as the UIPanel depth
	/// plus one. For example, a panel depth of 5 gives 6, and the slot lists are then created at
	/// 16.
	/// </summary>
	int panelDepth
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
		// Popup entry i maps to creatureSortType[i], so the labels, GetSortType and GetSortIndex
		// all depend on this order.
		creatureSortType = new InventoryCreatureSortType[4] { InventoryCreatureSortType.Grade, InventoryCreatureSortType.Power, InventoryCreatureSortType.Name, InventoryCreatureSortType.Favorite };
		for (int i = 0; i < creatureSortType.Length; i++)
		{
			sortPopup.SetPopupButtonName(i, StringTableManager.GetString(creatureSortType[i]));
		}

		sortType = GameConfig.instance.creatureSortType;
		// GetSortIndex returns 0 when the saved type is not one of the four, so the popup then
		// shows the first entry.
		sortPopup.SetSelectIndex(GetSortIndex(sortType));

        sortPopup.OnSelectPopupButtonEvent += OnSelectSortButton;

		UIEventListener.Get(uiInverseOrderButton.gameObject).onClick = OnInverseOrderButtonPressed;
		UIEventListener.Get(uiFilterButton.gameObject).onClick = OnFilterButtonPressed;
		for (int i = 0; i < scrollViewTypeButtonList.Count; i++)
		{
			UIEventListener.Get(scrollViewTypeButtonList[i].gameObject).onClick += OnSelectScrollViewType;
		}

		string str = UtilFunc.SFWSaveFilePath(SFWSaveDataType.SFWUserData, "scrollViewType");
		// Because the field is set directly here, the SetScrollViewType call in OnEnable returns
		// at its equality check. Visibility of the two lists is instead set directly in OnEnable.
		selectedViewTypeIndex = ES2.Exists(str) ? ES2.Load<int>(str) : 0;
	}

    /// <summary>
    /// Subscriptions made here are removed in OnDisable. Both scroll views are refreshed, calling
    /// UpdateItemCallback only when ResetPosition returns false, which is the same pattern used in
    /// AllUpdateItems and SetScrollView.
    /// </summary>
    protected override void OnEnable()
    {
        SetScrollViewType(selectedViewTypeIndex);
        SetInverseOrderUI();

		EventGenerator.instance.OnInvenvoryGUISortEvent += OnInventoryGUISortEvent;
        uiAttackTeamList.OnUpdateAttackTeamEvent += OnUpdateAttackTeam;
        uiAttackTeamList.OnReturnAttackTeamEvent += OnReturnAttackTeam;
        uiAttackTeamList.OnCloseAttackTeamInventoryEvent += OnRequestAttackTeamSave;

        uiItemSlotParent.OnScrollDragEvent += OnScrollDragging;
        uiItemSlotParent.onDragFinished += OnScrollDragEnd;

        bool bRepos = uiItemSlotParent.ResetPosition();
		if (bRepos == false)
        {
			uiItemSlotParent.UpdateItemCallback();
        }
		// Only the list matching the saved layout stays active; a saved value other than 0 or 1
		// leaves both lists inactive.
		uiItemSlotParent.gameObject.SetActive(selectedViewTypeIndex == 0);

		uiItemSlotLine2Parent.OnScrollDragEvent += OnScrollDragging;
		uiItemSlotLine2Parent.onDragFinished += OnScrollDragEnd;

		bRepos = uiItemSlotLine2Parent.ResetPosition();
		if (bRepos == false)
		{
			uiItemSlotLine2Parent.UpdateItemCallback();
		}
		uiItemSlotLine2Parent.gameObject.SetActive(selectedViewTypeIndex == 1);


		// The lord info window is opened as this menu's header; its close button goes to
		// OnBackMenu and its home button to OnHomeButtonsPressed.
		LordInfoGUI lord = (LordInfoGUI)GUIManager.instance.GetWindow(WindowType.LordInfo);
		lord.OpenWindow();
		lord.InitAsMenu(MenuType.InventoryAttackTeam);
		lord.AddOnCloseButtonInLordInfoEvent(OnBackMenu);
        lord.OnHomeButtonInLordInfoEvent += OnHomeButtonsPressed;
    }

    /// <summary>
    /// Mirrors OnEnable. The null checks cover teardown when the referenced objects or GUIManager
    /// are already destroyed.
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

        LordInfoGUI lord = (LordInfoGUI)GUIManager.instance.GetWindow(WindowType.LordInfo);
		if (lord != null)
		{
			lord.CloseWindow();
			lord.SubOnCloseButtonInLordInfoEvent(OnBackMenu);
			lord.OnHomeButtonInLordInfoEvent -= OnHomeButtonsPressed;
		}
    }

	/// <summary>
	/// These subscriptions live from Start to OnDestroy rather than from enable to disable.
	/// OnlongTablItem deactivates this object before opening hero info, and the return event must
	/// still reach it while it is inactive.
	/// </summary>
	protected override void Start()
    {
		EventGenerator.instance.OnAttackTeamBackEvent += OnBackHeroDetailMenu;
		EventGenerator.instance.OnPVPNetworkEvent += OnEventRegisterPVP;
    }

	protected override void OnDestroy()
	{
		if (EventGenerator.instance != null) {
			EventGenerator.instance.OnAttackTeamBackEvent -= OnBackHeroDetailMenu;
			EventGenerator.instance.OnPVPNetworkEvent -= OnEventRegisterPVP;
		}

		sortPopup.OnSelectPopupButtonEvent -= OnSelectSortButton;
		for (int i = 0; i < scrollViewTypeButtonList.Count; i++)
		{
			if (scrollViewTypeButtonList[i] != null)
			{
				UIEventListener.Get(scrollViewTypeButtonList[i].gameObject).onClick -= OnSelectScrollViewType;
			}
		}

		// Cleanup runs even if the window was never opened; the items null check guards the final
		// clear.
		DestroyItems();

		if (items != null)
		{
			items.Clear();
		}
	}

	/// <summary>
	/// Refreshes the new-hero list and clears its menu notice before opening. It also registers the
	/// phone back handler, which CloseWindow removes again.
	/// </summary>
	public override bool OpenWindow()
    {
        InventoryCreatureManager.instance.MakeNewOptainList(NewOptainCreatureTypes.HeroInventory);
        EventGenerator.instance.UpdateMenuNotify(MenuNotifyType.ShowNewHero, false);

		isClickedHome = false;

		if (InputController.instance != null)
		{
			InputController.instance.PushPopup(OnBackButtonPressedOnPhone, false);
		}

		return base.OpenWindow();
    }

    public override bool CloseWindow()
    {
        InitIllustAtlas();

		if (InputController.instance != null)
		{
			InputController.instance.RemoveAtPopupAction(OnBackButtonPressedOnPhone);
		}

		return base.CloseWindow();
    }

    /// <summary>
    /// Order matters here. The roster must be initialized before ShowAttackTeam reads its member
    /// ids, and sortType is reloaded before Sort so the list follows the saved order with members
    /// in front.
    /// </summary>
    public override void Init(InventoryKind kind, int selectCount)
    {
        switch (kind)
        {
			case InventoryKind.AttackTeam: attackTeamManager = AttackTeamManager.instance; break;
			case InventoryKind.PVPTeam: attackTeamManager = PVPManager.instance.myPVPTeam; break;
			case InventoryKind.Dimension: attackTeamManager = DimensionBreakManager.instance.myDimensionTeam; break;
			case InventoryKind.PVPDefenseTeam: attackTeamManager = PVPManager.instance.myPVPDefenseTeam; break;
			default: attackTeamManager = null; break;
		}

		if (attackTeamManager == null)
			return;

        uiAttackTeamList.Init(attackTeamManager, kind);
		uiAttackTeamList.UpdateInit();

        backMenuType = AttackTeamTransferMenuType.None;

        base.Init(kind, selectCount);
        ShowAttackTeam();

        sortType = GameConfig.instance.creatureSortType;
        Sort();

        if (uiInventoryCapacity != null)
            uiInventoryCapacity.text = string.Format("({0}/{1})", InventoryCreatureManager.instance.count, InventoryCreatureManager.instance.maxCount);

		for (int i = 0; i < uiBGSprites.Count; i++)
		{
			int val = 0;
			if (kind != InventoryKind.AttackTeam)
			{
				val = 1;
			}
			uiBGSprites[i].gameObject.SetActive(i == val);
		}
    }

    public void SetBackMenu(AttackTeamTransferMenuType type)
    {
        backMenuType = type;
    }

	/// <summary>
	/// Both lists get the same item count and fill callback but different templates. The second
	/// template has inventory mode off and is scaled to 0.85 on x and y, with z unchanged.
	/// </summary>
	protected override void CreateIcons()
	{
        maxItemCount = items.Count;

        WidgetGUIPrefabs wg = (WidgetGUIPrefabs)GUIManager.instance.GetWindow(WindowType.WidgetGUIPrefabs);
        PortraitIconAsPlayerInven p = wg.playerIconPrefab;

        uiItemSlotParent.Init(maxItemCount, UpdateItemsAsDraggable, p.gameObject, panelDepth + plusPanelDetpth);

		PortraitIconAsPlayer pap = wg.playerIconPrefab;
		pap.UpdateDisplayAtInvenMode(false);			// true 로 할 경우, 레벨뷰가 나온다.
		pap.transform.localScale = new Vector3(0.85f, 0.85f, pap.transform.localScale.z);

		uiItemSlotLine2Parent.Init(maxItemCount, UpdateItemsAsDraggable, pap.gameObject, panelDepth + plusPanelDetpth);
	}

    protected override void UpdateItemAtIndex(PortraitIconBase portrait, int index)
    {
        portrait.portraitIndex = index;
        // Slots at or past the item count are hidden; with 10 items, slot 10 and above are turned
        // off.
        if (index >= maxItemCount)
            portrait.gameObject.SetActive(false);
        else
            UpdateItemAtData(portrait, items[index]);
    }

    /// <summary>
    /// Linear search over the filtered list only, so a creature hidden by the filter returns null.
    /// </summary>
    protected override InventoryDataBase GetItemAtId(long instanceId)
    {
        for (int i = 0; i < items.Count; i++)
        {
            if (items[i].instanceId == instanceId)
            {
                return items[i];
            }
        }

        return null;
    }

    protected override void UpdateItemAtData(PortraitIconBase portrait, InventoryDataBase data)
    {
        // UpdateDisplay runs before the null check, so an empty slot is still redrawn as empty.
        portrait.UpdateDisplay(data);
        if (data == null)
            return;

        InventoryCreatureData invenData = data as InventoryCreatureData;

        long instanceID = invenData.instanceId;

        PortraitIconAsPlayerInven pi = portrait as PortraitIconAsPlayerInven;
        PortraitIconAsPlayer pap = portrait as PortraitIconAsPlayer;

		pap.UpdateDisplayAtNameGroup(true);

		// Per-kind state: only the dimension kind can mark a creature unusable, and it does so
		// when dimensionHp is 0. It also shows dimension stats instead of the name group.
		if (inventoryKind == InventoryKind.AttackTeam)
		{
			portrait.UpdateDisplayAtImpossible(false);
			pi.UpdateDisplayAtExpeditionTeam(false, true);
		}
		else if (inventoryKind == InventoryKind.PVPTeam)
		{
			pi.UpdateDisplayAtImpossible(false);
		} 
		else if (inventoryKind == InventoryKind.PVPDefenseTeam)
		{
			pi.UpdateDisplayAtImpossible(false);
		}
		else if (inventoryKind == InventoryKind.Dimension)
		{
			pap.UpdateDimensionStat(true);
			pap.UpdateDisplayAtNameGroup(false);

			if (invenData.dimensionHp == 0)
				pi.UpdateDisplayAtImpossible(true);
			else
				pi.UpdateDisplayAtImpossible(false);
		}

        if (selectedItems.Contains(instanceID))
        {
            // With one selectable slot a plain mark is shown. Otherwise the roster position is
            // shown one-based, so the member in roster slot 2 displays 3.
            if (maxSelectCount == 1)
                portrait.UpdateDisplayAtSelect(true);
            else
            {
                int memberIndex = uiAttackTeamList.GetMemberIndex(instanceID);
                portrait.UpdateDisplayAtSelectWithNumber(true, selectedViewTypeIndex != 0, memberIndex + 1);
            }
        }
        else
        {
            portrait.UpdateDisplayAtSelect(false);
			portrait.UpdateDisplayAtSelectWithNumber(false, selectedViewTypeIndex != 0, 0);
        }

        if (InventoryCreatureManager.instance.IsContainNewOptain(data.dataId))
            pi.UpdateDisplayAtNew(true);
        else
            pi.UpdateDisplayAtNew(false);

		pap.UpdateDisplayAtInvenMode(selectedViewTypeIndex == 0);

        // When the roster is full, selected members get state false and all others true. When it
        // is not full, the values are swapped.
        bool isEnough = (uiAttackTeamList.GetCountSetMember() >= attackTeamManager.maxSelectMemeberCount);
        if (selectedItems.Contains(instanceID))
            pi.UpdateDisplayAtAttackTeamState(!isEnough);
        else
        {
            pi.UpdateDisplayAtAttackTeamState(isEnough);
        }

		pap.UpdateBuffEventIcon(false);
		// The buff icon is checked only for these three back-menu types. The region type comes
		// from the current dungeon only for dungeon detail, and RegionType.None is used otherwise.
		if (backMenuType == AttackTeamTransferMenuType.AttackTeamToDungeonDetail
			|| backMenuType == AttackTeamTransferMenuType.AttackTeamToLobby
			|| backMenuType == AttackTeamTransferMenuType.AttackTeamToHeroInventory)
		{
			RegionType type = RegionType.None;
			if (backMenuType == AttackTeamTransferMenuType.AttackTeamToDungeonDetail)
			{
				RegionData regionData = RegionDataManager.GetData(DungeonManager.instance.curDungeon.regionId);
				type = (RegionType)regionData.regionType;
			}

			var item = EventManager.instance.GetCurrentBuffEvent(GameRule.GetCreatureNumbering(invenData.dataId).numbering, type);
			if (item != null)
			{
				pap.UpdateBuffEventIcon(true);
			}
		}
    }

    /// <summary>
    /// Matches on dataId rather than instanceId, so with several copies of the same creature data
    /// the first in current list order wins; returns -1 if none match.
    /// </summary>
    public int GetIndexAtDataID(int dataID)
    {
        for (int i = 0; i < items.Count; ++i)
        {
            if (items[i].dataId == dataID)
                return i;
        }

        return -1;
    }

    /// <summary>
    /// Rebuilds the list from the manager and sorts it. With isResetPosition false, each list keeps
    /// its scroll position and only redraws.
    /// </summary>
    public override void AllUpdateItems(bool isResetPosition = true)
    {
        InitByDataTable();
        Sort();

        if (isResetPosition)
        {
			bool bRepos = uiItemSlotParent.ResetPosition();
			if (bRepos == false)
            {
				uiItemSlotParent.UpdateItemCallback();
            }
        }
        else
        {
			uiItemSlotParent.UpdateItemCallback();
        }

		if (isResetPosition)
		{
			bool bRepos = uiItemSlotLine2Parent.ResetPosition();
			if (bRepos == false)
			{
				uiItemSlotLine2Parent.UpdateItemCallback();
			}
		}
		else
		{
			uiItemSlotLine2Parent.UpdateItemCallback();
		}
	}

    /// <summary>
    /// Still moves team members to the front, since InitByDataTable calls SetAdditionalMember; only
    /// the sort-type ordering is skipped.
    /// </summary>
    public override void AllUpdateItemsNonSort()
    {
        InitByDataTable();

        uiItemSlotParent.ResetPosition();
        uiItemSlotParent.UpdateItemCallback();

		uiItemSlotLine2Parent.ResetPosition();
		uiItemSlotLine2Parent.UpdateItemCallback();
	}

    /// <summary>
    /// Saving the type into GameConfig makes it the starting order for Awake and Init; selecting
    /// the current type again does nothing.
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

    public override void Sort()
    {
        // SetAdditionalMember runs after the sort so team members always lead, whatever the sort
        // type.
        GameRule.SortBySortType(items, sortType);

		SetAdditionalMember();
	}

	protected override void InitByDataTable()
	{
		items.Clear();
		for (int i = 0; i < InventoryCreatureManager.instance.count; i++)
		{
			var data = InventoryCreatureManager.instance.GetItem(i);
			if (data != null)
			{
				// Contains keeps a creature returned twice by the manager from appearing twice.
				if (items.Contains(data) == false)
				{
					// 필터되는 건 제외.
					if (GameRule.NotShowByFilter(data.data, InventoryFilterSaveType.AttackTeam) == true)
					{
						continue;
					}

					items.Add(data);
				}
			}
		}

		SetAdditionalMember();
		// Resizes both lists to the new count once icons exist.
		ResetIconCount();
	}

    private void ShowAttackTeam()
    {
        selectedItems.Clear();

        // Only valid ids are copied, so empty roster slots add nothing to selectedItems.
        for (int i = 0; i < attackTeamManager.maxTeamMemberCount; ++i)
        {
            long id = uiAttackTeamList.GetMemberID(i);

            if (Global.IsValidValue(id))
            {
                selectedItems.Add(id);
            }
        }
    }

	/// <summary>
	/// Clamps out-of-range popup indices; -1 gives Grade and 7 gives Favorite.
	/// </summary>
	private InventoryCreatureSortType GetSortType(int index)
	{
		if (index < 0)
		{
			return creatureSortType[0];
		}
		else if (index >= creatureSortType.Length)
		{
			return creatureSortType[creatureSortType.Length - 1];
		}

		return creatureSortType[index];
	}

	private int GetSortIndex(InventoryCreatureSortType sortType)
	{
		for (int i = 0; i < creatureSortType.Length; i++)
		{
			if (creatureSortType[i] == sortType)
			{
				return i;
			}
		}

		return 0;
	}

	/// <summary>
	/// Ignores the current index and indices without a toggle. Otherwise it updates every toggle,
	/// switches the visible list, and saves the index for the next Awake.
	/// </summary>
	void SetScrollViewType(int index)
	{
		if (this.selectedViewTypeIndex == index)
		{
			return;
		}

		if (index >= scrollViewTypeButtonList.Count || index < 0)
		{
			return;
		}

		this.selectedViewTypeIndex = index;
		for (int i = 0; i < scrollViewTypeButtonList.Count; ++i)
		{
			if (i == this.selectedViewTypeIndex)
			{
				scrollViewTypeButtonList[i].state = ButtonState.On;
			}
			else
			{
				scrollViewTypeButtonList[i].state = ButtonState.Off;
			}
		}
		SetScrollView(this.selectedViewTypeIndex);

		string str = UtilFunc.SFWSaveFilePath(SFWSaveDataType.SFWUserData, "scrollViewType");
		ES2.Save(this.selectedViewTypeIndex, str);
	}


	void SetScrollView(int index)
	{
		if (index == 0)
		{
			uiItemSlotParent.gameObject.SetActive(true);
			uiItemSlotLine2Parent.gameObject.SetActive(false);

			bool bRepos = uiItemSlotParent.ResetPosition();
			if (bRepos == false)
			{
				uiItemSlotParent.UpdateItemCallback();
			}
		}
		else
		{
			uiItemSlotParent.gameObject.SetActive(false);
			uiItemSlotLine2Parent.gameObject.SetActive(true);

			bool bRepos = uiItemSlotLine2Parent.ResetPosition();
			if (bRepos == false)
			{
				uiItemSlotLine2Parent.UpdateItemCallback();
			}
		}
	}

    /// <summary>
    /// Same steps as UpdateSort, reached from the popup, which reports an index instead of a type.
    /// </summary>
    private void OnSelectSortButton(int index)
    {
        InventoryCreatureSortType type = GetSortType(index);

        if (sortType == type)
            return;

        sortType = type;
        GameConfig.instance.creatureSortType = sortType;
        Sort();

        UpdateAllItemAtCurrentIndex();
    }

    protected override void OnSelectItem(PortraitIconBase portrait)
    {
        if (portrait == null)
            return;

        PortraitIconAsPlayerInven p2 = portrait as PortraitIconAsPlayerInven;
		InventoryCreatureData d = p2.curItem as InventoryCreatureData;

        // The roster decides whether this adds or removes the creature. Refreshing with false then
        // redraws in place without re-sorting, so icons do not jump while the player taps.
        uiAttackTeamList.SelectMemberAtInventory(d);

        OnUpdateAttackTeam(false);
    }

    private void UpdateSelectsFromAttackTeam()
    {
        // Rebuilt from every roster slot up to maxTeamMemberCount, so it reflects the roster after
        // each change.
        selectedItems.Clear();
        for (int i = 0; i < attackTeamManager.maxTeamMemberCount; ++i)
        {
            long instanceID = uiAttackTeamList.GetMemberID(i);

                selectedItems.Add(instanceID);
        }
    }

    void OnUpdateAttackTeam(bool changeIndex)
    {
        UpdateSelectsFromAttackTeam();
        // Re-sorting only when asked moves newly added members to the front; taps in OnSelectItem
        // skip it.
        if (changeIndex)
		Sort();

		UpdateAllItemAtCurrentIndex();
    }

    void OnReturnAttackTeam()
    {
        UpdateSelectsFromAttackTeam();

        // Like a forced refresh, it then drops models of non-members and hides the team models.
        Sort();
        UpdateAllItemAtCurrentIndex();

		GUIManager.instance.RemoveNotMemeber();
		GUIManager.instance.HideModelAsAttackTeam(attackTeamManager);
	}

    protected override void OnBackButtonsPressed(GameObject go)
    {
		OnBackMenu();
	}

    /// <summary>
    /// Exits only when the roster reports a valid team. A changed team opens the save prompt, whose
    /// answer arrives in OnRequestAttackTeamSave; an unchanged team closes this window and goes to
    /// the lobby or raises the back event with backMenuType.
    /// </summary>
    protected void OnBackMenu()
    {
		isClickedHome = false;

		if (uiAttackTeamList.CheckValidityOfModifiedAttackTeam() == false)
		{
			return;
		}

		if (uiAttackTeamList.IsSameAttackTeam() == false)
		{
			uiAttackTeamList.RequestSaveOrNot();
		} 
		else
		{
			GUIManager.instance.RemoveNotMemeber();
			GUIManager.instance.HideModelAsAttackTeam(attackTeamManager);

			CloseWindow();

			if (backMenuType == AttackTeamTransferMenuType.AttackTeamToLobby)
			{
				GUIManager.instance.OpenWindow(WindowType.MainLobby);
			}
			else
			{
				EventGenerator.instance.UpdateAttackTeamBack(backMenuType);
			}
		}
	}

    /// <summary>
    /// Same checks as OnBackMenu, but an unchanged team returns to the main lobby through the
    /// dungeon GUI manager.
    /// </summary>
    void OnHomeButtonsPressed()
    {
		isClickedHome = true;

		if (uiAttackTeamList.CheckValidityOfModifiedAttackTeam() == false)
		{
			return;
		}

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

	void OnBackButtonPressedOnPhone(GameObject go)
	{
		OnBackMenu();
	}

	/// <summary>
	/// For isQuit, the exit that opened the prompt is repeated and the flag is cleared afterwards.
	/// Otherwise the save is reported, and the list is re-sorted so members move to the front.
	/// </summary>
	void OnRequestAttackTeamSave(bool isQuit)
    {
        if (isQuit)
        {
			if (isClickedHome)
			{
				OnHomeButtonsPressed();
			}
			else
			{
				OnBackButtonsPressed(null);
			}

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
    /// Ignored for empty slots and while the list is being dragged. It hides this window, opens
    /// hero info set to return here, and the return reaches OnBackHeroDetailMenu.
    /// </summary>
    protected override void OnlongTablItem(PortraitIconBase portrait)
    {
        if (portrait == null)
            return;

		if (portrait.curItem == null)
			return;

		if (isScrollDragging == true)
			return;

        PortraitIconAsPlayer p = portrait as PortraitIconAsPlayer;
        InventoryCreatureData data = p.curItem as InventoryCreatureData;

        selectForDetailInfo = data.instanceId;

        gameObject.SetActive(false);
        EventGenerator.instance.UpdateGUI(GUIEventType.Create, WindowType.HeroInfo);
        HeroInfoMenuGUISeason2 heroInfo = GUIManager.instance.GetWindow(WindowType.HeroInfo) as HeroInfoMenuGUISeason2;
        heroInfo.SetBackMenu(HeroInfoMenuTrasnferType.HeroInfoMenuToAttackTeamInventory);
        heroInfo.OpenWindow();

		heroInfo.OnSelectItemAtInvenData(data, HeroMenuType.None);
	}

    void OnBackHeroDetailMenu(AttackTeamTransferMenuType type)
    {
		// Only returns from hero info or the shop reactivate this window.
		if (type != AttackTeamTransferMenuType.HeroMenuToAttackTeam
			&& type != AttackTeamTransferMenuType.ShopToAttackTeam)
			return;

		OnUpdateAttackTeam(false);
		uiAttackTeamList.UpdateEdittingMembers(-1);
        gameObject.SetActive(true);
    }

	void OnSelectScrollViewType(GameObject go)
	{
		// The clicked toggle's position in the list becomes the layout index; an object not in the
		// list is ignored.
		int foundIndex = scrollViewTypeButtonList.FindIndex(element => element.gameObject == go);
		if (foundIndex < 0)
		{
			return;
		}

		SoundManager.PlayTouchSound(UITouchSoundType.ButtonOK);
		SetScrollViewType(foundIndex);
	}

	void OnEventRegisterPVP(PVPNetworkEventType eventType, ErrorCodes errorCode)
	{
		if (eventType != PVPNetworkEventType.RegisterPVPTeamSucceeded
			&& eventType != PVPNetworkEventType.RegisterPVPTeamFailed)
		{
			return;
		}

		// Only a failed registration with the time-check error shows a message, and confirming it
		// with OK takes the player home.
		if (eventType == PVPNetworkEventType.RegisterPVPTeamFailed)
		{
			if (errorCode == ErrorCodes.ERROR_PVP_CHECK_TIME)
			{
				AlarmManager.instance.AlarmClientMessage(StringTableManager.GetString(errorCode), OnPVPNotOnSeasonMessageResult);
			}
		}
	}

	void OnPVPNotOnSeasonMessageResult(MessageBoxResult result)
	{
		if (result.resultType != MessageBoxType.OK)
			return;

		OnHomeButtonsPressed();
	}

	private void OnInverseOrderButtonPressed(GameObject go)
	{
		SoundManager.PlaySFX(UISoundType.Button_MainMenu, gameObject);

		// The order flag is negated, so 1 becomes -1 and back; SetInverseOrderUI shows the button
		// off for 1 and on for any other value.
		GameConfig.instance.SetInverseOrder(-GameConfig.instance.inverseOrder);

		SetInverseOrderUI();

		Sort();
		UpdateAllItemAtCurrentIndex();
	}

	private void SetInverseOrderUI()
	{
		if (GameConfig.instance.inverseOrder == 1)
		{
			uiInverseOrderButton.state = ButtonState.Off;
		}
		else
		{
			uiInverseOrderButton.state = ButtonState.On;
		}
	}

	private void OnFilterButtonPressed(GameObject go)
	{
		SoundManager.PlaySFX(UISoundType.Button_MainMenu, gameObject);

		EventGenerator.instance.UpdateGUI(GUIEventType.Create, WindowType.SortOptionSettingPopup);
		SortOptionSettingPopup popup = GUIManager.instance.GetWindow<SortOptionSettingPopup>(WindowType.SortOptionSettingPopup);
		// The popup edits the attack-team filter, and its change comes back through
		// OnInventoryGUISortEvent, which rebuilds the list.
		popup.SetCurrunetFilter(InventoryFilterSaveType.AttackTeam);

		popup.OpenWindow();
	}

	void OnInventoryGUISortEvent(InventoryGUISortEventType invenEvent)
	{
		if(invenEvent == InventoryGUISortEventType.InventoryFilter)
		{
			AllUpdateItems();
		}
	}

	void ResetIconCount()
	{
		// While maxItemCount is 0 nothing is resized, so a list that started empty keeps a count
		// of 0 here.
		if (maxItemCount != 0)
		{
			maxItemCount = items.Count;
			uiItemSlotParent.UpdateTotalCount(maxItemCount);
			uiItemSlotLine2Parent.UpdateTotalCount(maxItemCount);
		}
	}

	// 뒤에서 부터 한칸씩 땡겨서 넣어준다.
	private void SetAdditionalMember()
	{
		// Walks the slots from the last to the first, putting each member at index 0. Members A, B
		// and C in slots 0 to 2 end up in that order at the front. Remove before Insert keeps each
		// creature listed only once.
		for (int i = (attackTeamManager.maxTeamMemberCount - 1); i >= 0; --i)
		{
			long id = uiAttackTeamList.GetMemberID(i);

			if (Global.IsInvalidValue(id) == true)
				continue;

			InventoryCreatureData item = InventoryCreatureManager.instance.GetItem(id);
			if (item != null)
			{
				items.Remove(item);
				items.Insert(0, item);
			}
		}

		// Applied after the members, so the priority creature ends up ahead of them all.
		if (Global.IsValidValue(prioritySortID) == true)
		{
			InventoryCreatureData item = InventoryCreatureManager.instance.GetItem(prioritySortID);
			items.Remove(item);
			items.Insert(0, item);
		}
	}

	/// <summary>
	/// Resolves the tutorial target for the given phase and registers it only when it exists and is
	/// active.
	/// </summary>
	public void OnRegisterEventButton(TutorialEventButton evnetbtn, Transform tutorialPanelTrans, TutorialUIBtnPhase uiType, int targetId)
	{
		if (displayItems == null)
			return;

		GameObject targetObject = null;
		switch (uiType)
		{
			case TutorialUIBtnPhase.ConfirmAttackTeamSet:
				targetObject = GetAttackTeamButtonObject(uiType);
				break;
			case TutorialUIBtnPhase.SelectedMemeber:
				targetObject = GetPortraitObject(targetId);
				break;
			case TutorialUIBtnPhase.ExitAttackTeamSet:
				targetObject = GetAttackTeamButtonObject(uiType);
				break;
		}

		if (targetObject != null && targetObject.activeSelf == true)
		{
			evnetbtn.SetEventGameObject(targetObject, targetObject.transform.parent);
		}
	}

	/// <summary>
	/// The confirm phase uses the roster's object, the exit phase uses the lord window's close
	/// button, and any other phase returns null.
	/// </summary>
	public GameObject GetAttackTeamButtonObject(TutorialUIBtnPhase uiType)
	{
		GameObject resultTargetObject = null;
		switch (uiType)
		{
			case TutorialUIBtnPhase.ConfirmAttackTeamSet:
				if (uiAttackTeamList != null)
				{
					resultTargetObject = uiAttackTeamList.GetTutorialRegisterObject(uiType);
				}
				break;
			case TutorialUIBtnPhase.ExitAttackTeamSet:
				LordInfoGUI lord = (LordInfoGUI)GUIManager.instance.GetWindow(WindowType.LordInfo);
				resultTargetObject = lord.uiCloseButton.gameObject;
				break;
		}


		return resultTargetObject;
	}
}
