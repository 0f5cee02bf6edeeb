/*
 * Drives the hero information screen. It takes a hero either from the player's creature inventory
 * or from plain creature data, records which of three viewing cases applies (own hero, hero not
 * owned, visit), builds the matching tab row, and shows one sub-window at a time (detail stats,
 * equipment, costume, soul gear or rune) beside a shared portrait. Awake looks up every sub-window
 * and popup from GUIManager, so it must run before any selection call. The level-up, rebirth,
 * awakening and limit-break windows report changed inventory entries through events, which refresh
 * the cached hero and its portrait. Back, home and phone back-button presses all raise
 * EventGenerator's hero-menu-back event, and its handler closes this window and opens the target
 * screen.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class HeroInfoMenuGUISeason2 : WindowGUI 
{
	/// <summary>
	/// Set in OpenHeroInventoryBeforeMenu. The arrow buttons use it to step between heroes, and the
	/// back handler uses it to reopen the inventory or reset its illustration atlas.
	/// </summary>
	[HideInInspector]
	private InventoryCreatureGUI uiInventory;

	[SerializeField]
	private Transform heroPortraitParent;
	
	[SerializeField]
	private BaseTabGroup tabGroup;
	
	/// <summary>
	/// Not serialized: Awake borrows both arrow buttons from the portrait window and attaches the
	/// left/right click handlers to them.
	/// </summary>
	UIButton uiLeftIndexButton;
	UIButton uiRightIndexButton;
	[HideInInspector]
	public HeroInfoDetailInfoGUISeason2 uiMenuDetailInfo;
	[SerializeField]
	private UIButton uiMenuButtonPotentail;
	[SerializeField]
	private UIButton uiMenuButtonLevelUp;
	[SerializeField]
	private UIButton uiMenuButtonRebirth;
	[SerializeField]
	private UIButton uiMenuButtonEquip;
	[SerializeField]
	private GameObject uiLockMenu;
	[SerializeField]
	private UILabel uiLockMessage;
	[HideInInspector]
	public HeroInfoLevelUpGUISeason2 uiMenuLevelUp;
	[HideInInspector]
	HeroInfoRebirthPopupGUI uiMenuRebirth;
	[HideInInspector]
	HeroInfoAwakeningPopupGUI uiMenuAwake;
	[HideInInspector]
	HeroInfoLimitBreakPopupGUI uiMenuLimitBreak;
	[HideInInspector]
	HeroInfoEquipmentGUI uiMenuEquipment;
    [HideInInspector]
    HeroInfoRuneGUI uiMenuRune;
	[HideInInspector]
	CostumeGUI costumeGUI;
	[HideInInspector]
    SoulGearGUI soulGearGUI;

	/// <summary>
	/// Identifies this window to GUIManager and the WindowGUI base class.
	/// </summary>
	protected override WindowType windowType { get { return WindowType.HeroInfo; } }
	
	/// <summary>
	/// Null when the hero came from OnSelectItemAtCreatureData. Methods that can show either kind
	/// of hero check this first, so inventory data takes priority over creatureData.
	/// </summary>
	private InventoryCreatureData invenCreatureData;
	private CreatureData creatureData;
	private CostumeData costumeData;
	/// <summary>
	/// Filled from the inventory entry's active soul gear. It is null for heroes that are not
	/// owned.
	/// </summary>
	private SoulGearTable[] soulGearTable;
	private HeroInfoPortraitSeason2 heroInfoPortrait;
	/// <summary>
	/// Chooses the tab list, the tab callback and whether the arrow buttons show. Set on every
	/// selection, before InitTapMenu and OpenMenu read it.
	/// </summary>
	private HeroMenuVisitType visitType;
	/// <summary>
	/// Lets OpenMenu() called with no argument reopen the last menu, for example after the arrows
	/// switch to another hero.
	/// </summary>
	private HeroMenuType curMenuType = HeroMenuType.None;
	private HeroMenuType beforeMenuType = HeroMenuType.None;
	/// <summary>
	/// Screen the back button returns to. Every branch of the back-event handler resets it to None
	/// after use.
	/// </summary>
	private HeroInfoMenuTrasnferType backMenuType;

	/// <summary>
	/// Each menu list pairs by index with the string array below it, so tab i opens list entry i.
	/// The lists hold 2, 5 and 3 entries.
	/// </summary>
	private List<HeroMenuType>			tabButtonMenuNotOwn;
	private List<HeroMenuType> 			tabButtonMenuCharacter;
	private List<HeroMenuType> 			tabButtonMenuVisit;
	
	private string[] 					tabButtonStringNotOwn;
	private string[] 					tabButtonStringCharacter;
	private string[] 					tabButtonStringVisit;

	[SerializeField]
	protected UISprite _uiSpriteZoomParent;
	protected UISprite uiSpriteZoomParent { get { return _uiSpriteZoomParent; } }

	/// <summary>
	/// The setter copies the old value into beforeMenuType before it overwrites curMenuType.
	/// Assigning the same value again still overwrites beforeMenuType.
	/// </summary>
	public HeroMenuType CurMenuType { 
		get { return this.curMenuType; }
		set { beforeMenuType = curMenuType; curMenuType = value; }
	}

	protected override void Awake()
	{
		// The portrait window is fetched first because its two arrow buttons are taken from it on
		// the next lines.
		heroInfoPortrait = GUIManager.instance.GetWindow(WindowType.HeroInfoPortrait) as HeroInfoPortraitSeason2;
		uiLeftIndexButton = heroInfoPortrait.uiLeftIndexButton;
		uiRightIndexButton = heroInfoPortrait.uiRightIndexButton;

		uiMenuDetailInfo = GUIManager.instance.GetWindow(WindowType.HeroInfoDetailInfo) as HeroInfoDetailInfoGUISeason2;
		uiMenuEquipment = GUIManager.instance.GetWindow(WindowType.HeroInfoEquipment) as HeroInfoEquipmentGUI;
        uiMenuRune = GUIManager.instance.GetWindow(WindowType.HeroInfoRune) as HeroInfoRuneGUI;
		uiMenuLevelUp = GUIManager.instance.GetWindow(WindowType.HeroInfoLevelUp) as HeroInfoLevelUpGUISeason2;
		// Each of the three popups is created with a Create event just before it is fetched. The
		// other windows are fetched without that step.
		EventGenerator.instance.UpdateGUI(GUIEventType.Create, WindowType.HeroInfoRebirthPopupGUI);
		uiMenuRebirth = GUIManager.instance.GetWindow<HeroInfoRebirthPopupGUI>(WindowType.HeroInfoRebirthPopupGUI);
		EventGenerator.instance.UpdateGUI(GUIEventType.Create, WindowType.HeroInfoAwakeningPopupGUI);
		uiMenuAwake = GUIManager.instance.GetWindow<HeroInfoAwakeningPopupGUI>(WindowType.HeroInfoAwakeningPopupGUI);
		EventGenerator.instance.UpdateGUI(GUIEventType.Create, WindowType.HeroInfoLimitBreakPopupGUI);
		uiMenuLimitBreak = GUIManager.instance.GetWindow<HeroInfoLimitBreakPopupGUI>(WindowType.HeroInfoLimitBreakPopupGUI);

		costumeGUI = GUIManager.instance.GetWindow(WindowType.CostumeGUI) as CostumeGUI;
        soulGearGUI = GUIManager.instance.GetWindow(WindowType.SoulGearGUI) as SoulGearGUI;

		UIEventListener.Get(uiLeftIndexButton.gameObject).onClick += OnLeftIndexButton;
		UIEventListener.Get(uiRightIndexButton.gameObject).onClick += OnRightIndexButton;

		// Level-up results only refresh the portrait. The rebirth, awakening and limit-break
		// popups use the reset-model handler, which also removes the hero's member model.
		uiMenuLevelUp.uiComposeResultLevelUP.OnLevelUPEvent += OnLevelUP;
		uiMenuLevelUp.OnUpdateCreatureInventoryEvent += OnGameInventory;
		uiMenuRebirth.OnUpdateCreatureInventoryEvent += OnGameInventoryResetModel;
		uiMenuAwake.OnUpdateCreatureInventoryEvent += OnGameInventoryResetModel;
		uiMenuLimitBreak.OnUpdateCreatureInventoryEvent += OnGameInventoryResetModel;
		
		// The null checks on the string arrays mean each list and its localized labels are built
		// only once per instance. Keep entry order and label order in step: GetTabObject(3)
		// expects SoulGear at index 3 of the own-character list.
		if (tabButtonStringNotOwn == null)
		{
			tabButtonMenuNotOwn = new List<HeroMenuType>(); 
			tabButtonMenuNotOwn.Add(HeroMenuType.DetailStat);
			tabButtonMenuNotOwn.Add(HeroMenuType.Costume);

			this.tabButtonStringNotOwn = new string[2];
			this.tabButtonStringNotOwn[0] = StringTableManager.GetString(UIText.CommonInfo);
			this.tabButtonStringNotOwn[1] = StringTableManager.GetString(UIText.Costume);
		}
		
		if (tabButtonStringCharacter == null)
		{
			tabButtonMenuCharacter = new List<HeroMenuType>(); 
			tabButtonMenuCharacter.Add(HeroMenuType.DetailStat);
			tabButtonMenuCharacter.Add(HeroMenuType.Equipment);
			tabButtonMenuCharacter.Add(HeroMenuType.Costume);
			tabButtonMenuCharacter.Add(HeroMenuType.SoulGear);
            tabButtonMenuCharacter.Add(HeroMenuType.Rune); 

			this.tabButtonStringCharacter = new string[5];
			this.tabButtonStringCharacter[0] = StringTableManager.GetString(UIText.CommonInfo);
			this.tabButtonStringCharacter[1] = StringTableManager.GetString(UIText.CommonEquip);
			this.tabButtonStringCharacter[2] = StringTableManager.GetString(UIText.Costume);
			this.tabButtonStringCharacter[3] = StringTableManager.GetString(MenuType.SoulGear);
            this.tabButtonStringCharacter[4] = StringTableManager.GetString(MenuType.Rune);
		}

		if (tabButtonStringVisit == null)
		{
			tabButtonMenuVisit = new List<HeroMenuType>(); 
			tabButtonMenuVisit.Add(HeroMenuType.DetailStat);
			tabButtonMenuVisit.Add(HeroMenuType.Equipment);
			tabButtonMenuVisit.Add(HeroMenuType.Rune);

			this.tabButtonStringVisit = new string[3];
			this.tabButtonStringVisit[0] = StringTableManager.GetString(UIText.CommonInfo);
			this.tabButtonStringVisit[1] = StringTableManager.GetString(UIText.CommonEquip);
            this.tabButtonStringVisit[2] = StringTableManager.GetString(MenuType.Rune);
		}
	}

	/// <summary>
	/// Rebuilds the tab row with tab 0 selected and wires the select callback that matches
	/// visitType. It does nothing if visitType has no listed case.
	/// </summary>
	private void InitTapMenu()
	{
		switch(visitType)
		{
		case HeroMenuVisitType.OwnCharacter:
	            this.tabGroup.SetBaseTabs(this.tabButtonStringCharacter, 0, this.SelectMenu);
	            break;
		case HeroMenuVisitType.NotOwnCharcter:
	            this.tabGroup.SetBaseTabs(this.tabButtonStringNotOwn, 0, this.SelectMenuNotOwn);
	            break;
		case HeroMenuVisitType.Visit:
	            this.tabGroup.SetBaseTabs(this.tabButtonStringVisit, 0, this.SelectMenuVisit);
	            break;
		}
	}

	/// <summary>
	/// The compose-end handler is removed before it is added, so repeated enables leave at most one
	/// subscription from this window. The LordInfo window serves as the hero-menu header: its close
	/// button goes back and its home button goes to the lobby.
	/// </summary>
	protected override void OnEnable()
	{
		EventGenerator.instance.OnHeroInfoMenuEvent += OnEventHeroInfoMenuBack;

		EventGenerator.instance.OnEndComposeDirect -= OnOpenResultPopup;
		EventGenerator.instance.OnEndComposeDirect += OnOpenResultPopup;

		var ui = (LordInfoGUI)GUIManager.instance.GetWindow(WindowType.LordInfo);
		ui.OpenWindow();
        ui.InitAsMenu(MenuType.HeroMenu);
		ui.AddOnCloseButtonInLordInfoEvent(OnBackButtonAtMenu);
        ui.OnHomeButtonInLordInfoEvent += OnHomeButtonAtMenu;
		WindowZoomInit();
	}
	
	/// <summary>
	/// Undoes the OnEnable subscriptions. The EventGenerator and window null checks let this run
	/// during teardown, when those objects may already be gone.
	/// </summary>
	protected override void OnDisable()
	{
		if (EventGenerator.instance != null) {
			EventGenerator.instance.OnHeroInfoMenuEvent -= OnEventHeroInfoMenuBack;
			EventGenerator.instance.OnEndComposeDirect -= OnOpenResultPopup;
		}

		var ui = (LordInfoGUI)GUIManager.instance.GetWindow(WindowType.LordInfo);
        if (ui != null) {
            ui.CloseWindow();
            ui.SubOnCloseButtonInLordInfoEvent(OnBackButtonAtMenu);
			ui.OnHomeButtonInLordInfoEvent -= OnHomeButtonAtMenu;
        }
	}

	protected override void Start()
	{
		base.Start();
	}
	
	/// <summary>
	/// Detaches the handlers that Awake attached. Each one is checked for null first.
	/// </summary>
	protected override void OnDestroy()
	{
		if (this.uiLeftIndexButton != null)
		{
			UIEventListener.Get(uiLeftIndexButton.gameObject).onClick -= OnLeftIndexButton;
		}
		if (this.uiRightIndexButton != null)
		{
			UIEventListener.Get(uiRightIndexButton.gameObject).onClick -= OnRightIndexButton;
		}
		if (this.uiMenuLevelUp != null) {
			uiMenuLevelUp.uiComposeResultLevelUP.OnLevelUPEvent -= OnLevelUP;
			uiMenuLevelUp.OnUpdateCreatureInventoryEvent -= OnGameInventory;
		}
		if (this.uiMenuRebirth != null) {
			uiMenuRebirth.OnUpdateCreatureInventoryEvent -= OnGameInventoryResetModel;
		}
		if (this.uiMenuAwake != null) {
			uiMenuAwake.OnUpdateCreatureInventoryEvent -= OnGameInventoryResetModel;
		}
		if (this.uiMenuLimitBreak != null) {
			uiMenuLimitBreak.OnUpdateCreatureInventoryEvent -= OnGameInventoryResetModel;
		}
	}
	
	/// <summary>
	/// Resets the sub-menus and the inventory reference before the base class opens the window, and
	/// registers the phone back-button action.
	/// </summary>
	public override bool OpenWindow()
	{
		OpenHeroInventoryBeforeMenu();

		if (InputController.instance != null)
			InputController.instance.PushPopup(OnBackButtonAtMenuOnPhone, false);

		return base.OpenWindow();
	}

	/// <summary>
	/// Closes every sub-menu and removes the phone back action that OpenWindow pushed, then lets
	/// the base class close.
	/// </summary>
	public override bool CloseWindow()
	{
		CloseMenus();

		if (InputController.instance != null)
			InputController.instance.RemoveAtPopupAction(OnBackButtonAtMenuOnPhone);

		return base.CloseWindow();
	}

	/// <summary>
	/// Setting DetailStat here means the first OpenMenu() with no argument after opening shows the
	/// detail stats. The inventory is requested with a Create event, then initialized for the
	/// Player kind when IsInit reports true.
	/// </summary>
	private void OpenHeroInventoryBeforeMenu()
	{
		CloseMenus();

		CurMenuType = HeroMenuType.DetailStat;

		EventGenerator.instance.UpdateGUI(GUIEventType.Create, WindowType.InventoryCreature);
		uiInventory = GUIManager.instance.GetWindow(WindowType.InventoryCreature) as InventoryCreatureGUI; 
		if (uiInventory != null){
			if(uiInventory.IsInit()){
				uiInventory.Init(InventoryKind.Player, 1);
			}
		}
		else{
			Debug.LogError("OpenHeroInventoryBeforeMenu() ERROR! uiInventory is null");
		}

		bool isVisiting = GUIManager.instance.visitMode != VisitMode.None;
	}

	/// <summary>
	/// Every Open handler calls this first, so at most one sub-view, the lock overlay or none is
	/// visible. It also closes the three upgrade popups.
	/// </summary>
	private void CloseMenus()
	{
		if (this.uiMenuDetailInfo != null)
			this.uiMenuDetailInfo.CloseWindow();

		if (this.uiMenuEquipment != null)
			this.uiMenuEquipment.CloseWindow();

		if (this.costumeGUI != null)
			this.costumeGUI.CloseWindow();

		if (this.soulGearGUI != null)
			this.soulGearGUI.CloseWindow();

        if (this.uiMenuRune != null)
            this.uiMenuRune.CloseWindow();

		if (this.uiLockMenu != null)
			this.uiLockMenu.gameObject.SetActive(false);

		GUIManager.instance.CloseWindow(WindowType.HeroInfoAwakeningPopupGUI);
		GUIManager.instance.CloseWindow(WindowType.HeroInfoRebirthPopupGUI);
		GUIManager.instance.CloseWindow(WindowType.HeroInfoLimitBreakPopupGUI);
	}

	/// <summary>
	/// Outside visit mode, a back target that is already set is kept: a later non-None type is
	/// ignored, and None still clears it. In visit mode any value overwrites it. Example: with
	/// ToAttackTeamInventory stored, passing ToLobby outside visit mode leaves
	/// ToAttackTeamInventory in place.
	/// </summary>
	public void SetBackMenu(HeroInfoMenuTrasnferType type)
	{
		if (GUIManager.instance.visitMode == VisitMode.None &&
			type != HeroInfoMenuTrasnferType.None &&
			backMenuType != HeroInfoMenuTrasnferType.None)
			return;

		this.backMenuType = type;
	}
	
	private void OnBackButtonAtMenuOnPhone(GameObject go)
	{
		OnBackButtonAtMenu();
	}
	
	/// <summary>
	/// A null result from the inventory lookup leaves the current hero on screen.
	/// </summary>
	private void OpenOtherIndexHero(int index)
	{
		var invenData = this.uiInventory.GetItemHadAtIndexLoop(index);
		
		if (invenData != null)
			this.OnSelectItemAtInvenData(invenData);
	}
	
	#region Open Spec Menu
	/// <summary>
	/// Tab callback for visit mode. An index at or past the list count returns silently, with no
	/// touch sound.
	/// </summary>
	public void SelectMenuVisit(int buttonIndex)
	{
		HeroMenuType menuType;
		
		if (this.tabButtonMenuVisit != null && buttonIndex < this.tabButtonMenuVisit.Count)
		{
			menuType = this.tabButtonMenuVisit[buttonIndex];
		}
		else
		{
			return;
		}
		
		SoundManager.PlayTouchSound(UITouchSoundType.ButtonOK);
		
		OpenMenu(menuType);
	}
	
	public void SelectMenuNotOwn(int buttonIndex)
	{
		HeroMenuType menuType;
		
		if (this.tabButtonMenuNotOwn != null && buttonIndex < this.tabButtonMenuNotOwn.Count)
		{
			menuType = this.tabButtonMenuNotOwn[buttonIndex];
		}
		else
		{
			return;
		}
		
		SoundManager.PlayTouchSound(UITouchSoundType.ButtonOK);
		
		OpenMenu(menuType);
	}
	
	public void SelectMenu(int buttonIndex)
	{
		HeroMenuType menuType;
		
		if (this.tabButtonMenuCharacter != null && buttonIndex < this.tabButtonMenuCharacter.Count)
		{
			menuType = this.tabButtonMenuCharacter[buttonIndex];
		}
		else
		{
			return;
		}
		
		SoundManager.PlayTouchSound(UITouchSoundType.ButtonOK);
		
		OpenMenu(menuType);
	}
	
	/// <summary>
	/// None means reopen CurMenuType. SkillInfo, Potential and LevelUP open the detail view and
	/// then its section, but record DetailStat so a later reopen shows plain details. Unlisted
	/// types change nothing. The tab is then highlighted from the requested type: SkillInfo is in
	/// no tab list, so SetTabButton falls back to tab 0.
	/// </summary>
	public void OpenMenu(HeroMenuType menuType = HeroMenuType.None)
	{
		if (menuType == HeroMenuType.None)
			menuType = this.CurMenuType;
		
		switch(menuType)
		{
		case HeroMenuType.DetailStat:
			OnOpenInfoBaseData(null); CurMenuType = menuType;
			break;
		case HeroMenuType.SkillInfo:
			OnOpenInfoBaseData(null); uiMenuDetailInfo.OnClickSkill(null); CurMenuType = HeroMenuType.DetailStat;
			break;
		case HeroMenuType.Potential:
			OnOpenInfoBaseData(null); uiMenuDetailInfo.OnClickPotential(null); CurMenuType = HeroMenuType.DetailStat;
			break;
		case HeroMenuType.LevelUP:
			OnOpenInfoBaseData(null); uiMenuDetailInfo.OnClickLevelUp(null); CurMenuType = HeroMenuType.DetailStat;
			break;
		case HeroMenuType.Equipment:
			OnOpenEquipment(null); CurMenuType = menuType;
			break;
		case HeroMenuType.Costume:
			OnOpenCostume(null); CurMenuType = menuType;
			break;
		case HeroMenuType.SoulGear:
			OnOpenSoulGear(null); CurMenuType = menuType;
			break;
        case HeroMenuType.Rune:
            OnOpenRune(null); CurMenuType = menuType;
            break;
		default:
			break;
		}
		
		SetTabButton(menuType);
	}
	
	/// <summary>
	/// Searches the current visit type's list for the menu and selects its tab. When the menu is
	/// not found, tab 0 is selected.
	/// </summary>
	private void SetTabButton(HeroMenuType menuType)
	{
		if (visitType == HeroMenuVisitType.OwnCharacter)
		{
			for (int i=0;i < tabButtonMenuCharacter.Count;++i)
			{
				if (menuType == this.tabButtonMenuCharacter[i])
				{
					tabGroup.SetOn(i);
					return;
				}
			}
			tabGroup.SetOn(0);
		}
		else if (visitType == HeroMenuVisitType.NotOwnCharcter)
		{
			for (int i=0;i < tabButtonMenuNotOwn.Count;++i)
			{
				if (menuType == this.tabButtonMenuNotOwn[i])
				{
					tabGroup.SetOn(i);
					return;
				}
			}
			tabGroup.SetOn(0);
		}
		else if (visitType == HeroMenuVisitType.Visit)
		{
			for (int i=0;i < tabButtonMenuVisit.Count;++i)
			{
				if (menuType == this.tabButtonMenuVisit[i])
				{
					tabGroup.SetOn(i);
					return;
				}
			}
			tabGroup.SetOn(0);
		}
		else
		{
		}
	}

	/// <summary>
	/// The previous/next arrows are shown only for the player's own heroes, because stepping relies
	/// on the inventory index.
	/// </summary>
	private void OnOffAsCanCompose()
	{
		if (visitType == HeroMenuVisitType.OwnCharacter)
		{
			this.uiLeftIndexButton.gameObject.SetActive(true);
			this.uiRightIndexButton.gameObject.SetActive(true);
		}
		else
		{
			this.uiLeftIndexButton.gameObject.SetActive(false);
			this.uiRightIndexButton.gameObject.SetActive(false);
		}
	}
	
	/// <summary>
	/// item must be non-null, since its fields are read right away. Outside visit mode the hero
	/// counts as owned; otherwise it is visit mode. The order matters: visitType is set before
	/// InitTapMenu, and the cached data is set before the portrait and OpenMenu read it.
	/// </summary>
	public void OnSelectItemAtInvenData(InventoryCreatureData item, HeroMenuType menuType = HeroMenuType.None)
	{
		this.invenCreatureData = item;
		this.creatureData = this.invenCreatureData.data;
		this.costumeData = this.invenCreatureData.costume == null ? null : this.invenCreatureData.costume.data;
		// Only the entry's active soul gear tables are kept for the portrait and detail views.
		this.soulGearTable = this.invenCreatureData.GetActiveSoulGearTables();
		
		if (GUIManager.instance.visitMode == VisitMode.None)
			visitType = HeroMenuVisitType.OwnCharacter;
		else
			visitType = HeroMenuVisitType.Visit;
		
		OnOffAsCanCompose();
		InitTapMenu();
		UpdateCreatureIllust();
		OpenMenu(menuType);

		if (invenCreatureData != null)
		{
			// Requests the hero experience-compose tutorial for this hero's data id.
			TutorialManager.instance.SendServerRequestTutorial(TutorialFileList.Heroexpcompose, invenCreatureData.dataId);
		}
	}
	
	/// <summary>
	/// Used for heroes that are not owned: inventory data and soul gear are cleared. A non-None
	/// menuType is stored in CurMenuType so that OpenMenu() picks it up; None reopens whatever menu
	/// was last recorded.
	/// </summary>
	public void OnSelectItemAtCreatureData(CreatureData item, CostumeData costumeData, HeroMenuType menuType = HeroMenuType.None)
	{
		visitType = HeroMenuVisitType.NotOwnCharcter;
		
		this.invenCreatureData = null;
		this.creatureData = item;
		this.costumeData = costumeData;
		this.soulGearTable = null;
		
		OnOffAsCanCompose();
		InitTapMenu();
		UpdateCreatureIllust();
        if (menuType != HeroMenuType.None)
        {
            CurMenuType = menuType;
        }
		OpenMenu();
	}

	/// <summary>
	/// Moves the portrait under heroPortraitParent at local zero and shows it. Inventory data gives
	/// the fuller display; otherwise creature data is used with the cached costume and soul gear.
	/// </summary>
	private void UpdateCreatureIllust()
	{
		if (heroInfoPortrait != null)
		{
			UtilFunc.SetTransform(heroInfoPortrait.gameObject, heroPortraitParent.transform, heroInfoPortrait.transform);
			heroInfoPortrait.transform.localPosition = Vector3.zero;
			heroInfoPortrait.gameObject.SetActive(true);
		}
		if (invenCreatureData != null)
		{
			heroInfoPortrait.UpdateDisplay(invenCreatureData);
		}
		else if (this.creatureData != null)
		{
			heroInfoPortrait.UpdateDisplay(this.creatureData, this.costumeData, this.soulGearTable);
		}
	}
	
	/// <summary>
	/// Removes leftover 3D models before leaving for another screen.
	/// </summary>
	private void Destroy3DObject()
	{
		GUIManager.instance.RemoveNotMemeber();
		GUIManager.instance.HideModelAsAttackTeam();
	}
	
	#endregion
	#region Menu Button Event
	/// <summary>
	/// A null go marks a call from code, which plays no sound. creatureData must be non-null
	/// because its creatureId is read for the soul gear tutorial check. The detail window is opened
	/// only when that tutorial is not enabled for this creature.
	/// </summary>
	private void OnOpenInfoBaseData(GameObject go)
	{
		if (go != null)
			SoundManager.PlayTouchSound(UITouchSoundType.ButtonOK);
		
		CloseMenus();

		var ui = (LordInfoGUI)GUIManager.instance.GetWindow(WindowType.LordInfo);
		ui.InitAsMenu(MenuType.HeroMenu);
		ui.OpenWindow();

		if (invenCreatureData != null)
		{
			this.uiMenuDetailInfo.UpdateDisplay(invenCreatureData);
		}
		else if (this.creatureData != null)
		{
			this.uiMenuDetailInfo.UpdateDisplay(this.creatureData, this.costumeData, this.soulGearTable);
		}

		if (!TutorialManager.instance.EnableSoulGearTutorial(creatureData.creatureId))
		{
			this.uiMenuDetailInfo.OpenWindow();
		}
		UpdateCreatureIllust();

		// Tutorial chain: the rebirth tutorial is requested only when the potential-upgrade
		// request returns false and the hero can currently be reborn.
		if (invenCreatureData != null)
		{
			if (TutorialManager.instance.SendServerRequestTutorial(TutorialFileList.Heropotentionupgrade, invenCreatureData.dataId) == false)
			{
				string unlockMsg = string.Empty;
				if (GameRule.CanRebirthCreature(invenCreatureData.instanceId, false, out unlockMsg))
				{
					TutorialManager.instance.SendServerRequestTutorial(TutorialFileList.Rebirth, -1);
				}
			}
		}

		// The skill-up tutorial request is sent for every owned hero, whatever the chain above
		// returned.
		if (invenCreatureData != null)
		{
			TutorialManager.instance.SendServerRequestTutorial(TutorialFileList.HeroSkillUP, invenCreatureData.dataId);
		}
	}
	
	/// <summary>
	/// The portrait is hidden for costumes. If the shop lock has not been cleared by dungeon
	/// progress, the shop top menu and the lock overlay with its message are shown instead, and the
	/// costume window stays closed.
	/// </summary>
	private void OnOpenCostume(GameObject go)
	{
		if (go != null)
			SoundManager.PlayTouchSound(UITouchSoundType.ButtonOK);
		
		CloseMenus();
		this.heroInfoPortrait.gameObject.SetActive(false);
	
		if (!GameRule.CanOpenMenuByDungeonClear(MenuLockType.Shop))
		{
			EventGenerator.instance.UpdateGUI(GUIEventType.Create, WindowType.ShopTopMenu);
			var ui = (ShopTopInfoGUI)GUIManager.instance.GetWindow(WindowType.ShopTopMenu);
			ui.OpenWindowInHeroInfo(MenuType.CosutemGUI);
			
			OpenLockMenu(StringTableManager.GetString(MenuLockType.Shop));
			return;
		}
		
		this.costumeGUI.OpenWindow();

		if (this.invenCreatureData != null)
		{
			this.costumeGUI.SetCreatureCostume(this.invenCreatureData);
		}
		else
		{
			this.costumeGUI.SetCreatureCostume(this.creatureData);
		}
	}

	/// <summary>
	/// Hides the portrait and uses the same shop-lock gate and shop top menu as costumes before
	/// opening the soul gear window.
	/// </summary>
	private void OnOpenSoulGear(GameObject go)
	{
		if (go != null)
			SoundManager.PlayTouchSound(UITouchSoundType.ButtonOK);
		
		CloseMenus();
		this.heroInfoPortrait.gameObject.SetActive(false);
		
		if (!GameRule.CanOpenMenuByDungeonClear(MenuLockType.Shop))
		{
			EventGenerator.instance.UpdateGUI(GUIEventType.Create, WindowType.ShopTopMenu);
			var ui = (ShopTopInfoGUI)GUIManager.instance.GetWindow(WindowType.ShopTopMenu);
			ui.OpenWindowInHeroInfo(MenuType.CosutemGUI);
			
			OpenLockMenu(StringTableManager.GetString(MenuLockType.Shop));
			return;
		}
		
		this.soulGearGUI.OpenWindow();
		
		if (this.invenCreatureData != null)
		{
			this.soulGearGUI.SetCreatureSoulGear(this.invenCreatureData);
		}
		else
		{
			this.soulGearGUI.SetCreatureSoulGear(this.creatureData);
		}
	}
	
	/// <summary>
	/// Gated by the equipment-set lock. The portrait stays visible beside the equipment. It passes
	/// invenCreatureData, which is always set when the equipment tab is offered, because the
	/// not-owned tab list has no equipment tab.
	/// </summary>
	private void OnOpenEquipment(GameObject go)
	{
		if (go != null)
			SoundManager.PlayTouchSound(UITouchSoundType.ButtonOK);
		
		CloseMenus();

		var ui = (LordInfoGUI)GUIManager.instance.GetWindow(WindowType.LordInfo);
		ui.InitAsMenu(MenuType.HeroMenu);
		ui.OpenWindow();

		if (!GameRule.CanOpenMenuByDungeonClear(MenuLockType.EquipSet))
		{
			OpenLockMenu(StringTableManager.GetString(MenuLockType.EquipSet));
			return;
		}
		
		UpdateCreatureIllust();
		
		this.uiMenuEquipment.UpdateDisplay(this.invenCreatureData);
		this.uiMenuEquipment.OpenWindow();
	}
	
	/// <summary>
	/// The next CloseMenus call hides this overlay again.
	/// </summary>
	private void OpenLockMenu(string msg)
	{
		uiLockMenu.gameObject.SetActive(true);
		uiLockMessage.text = msg;
	}
	
	/// <summary>
	/// Uses the same equipment-set lock as equipment. The portrait is hidden only once the lock
	/// check passes.
	/// </summary>
	private void OnOpenRune(GameObject go)
	{
		if (go != null)
			SoundManager.PlayTouchSound(UITouchSoundType.ButtonOK);
		
		CloseMenus();

		var ui = (LordInfoGUI)GUIManager.instance.GetWindow(WindowType.LordInfo);
		ui.InitAsMenu(MenuType.HeroMenu);
		ui.OpenWindow();

		if (!GameRule.CanOpenMenuByDungeonClear(MenuLockType.EquipSet))
		{
			OpenLockMenu(StringTableManager.GetString(MenuLockType.EquipSet));
			return;
		}
		
		this.heroInfoPortrait.gameObject.SetActive(false);
		
		this.uiMenuRune.UpdateDisplay(this.invenCreatureData);
		this.uiMenuRune.OpenWindow();
	}

	/// <summary>
	/// Finds the current hero's inventory index and opens the previous one. Example: a hero at
	/// index 4 leads to index 3 through OnSelectItemAtInvenData with None, which reopens
	/// CurMenuType. An invalid index stops here with no sound.
	/// </summary>
	public void OnLeftIndexButton(GameObject go)
	{
		int idx = this.uiInventory.GetIndexAtItem(this.invenCreatureData);
		
		if (Global.IsInvalidValue(idx))	return;
		
		SoundManager.PlayTouchSound(UITouchSoundType.ButtonOK);
		
		OpenOtherIndexHero(idx - 1);
	}
	
	/// <summary>
	/// Mirror of the left button that opens index + 1.
	/// </summary>
	public void OnRightIndexButton(GameObject go)
	{
		int idx = this.uiInventory.GetIndexAtItem(this.invenCreatureData);
		
		if (Global.IsInvalidValue(idx))	return;
		
		SoundManager.PlayTouchSound(UITouchSoundType.ButtonOK);
		
		OpenOtherIndexHero(idx + 1);
	}
	
	/// <summary>
	/// Raises the back event with the stored target. OnEventHeroInfoMenuBack, subscribed in
	/// OnEnable, acts on it.
	/// </summary>
	private void OnBackButtonAtMenu()
	{
		EventGenerator.instance.UpdateHeroInfoMenuBack(backMenuType);
	}
	
	/// <summary>
	/// Raises the lobby transfer no matter what backMenuType holds.
	/// </summary>
	public void OnHomeButtonAtMenu()
	{
		EventGenerator.instance.UpdateHeroInfoMenuBack(HeroInfoMenuTrasnferType.HeroInfoMenuToLobby);
	}
	
	// 인벤, 로비, 어택팀 으로 이동
	private void OnEventHeroInfoMenuBack(HeroInfoMenuTrasnferType type)
	{
		// Every branch closes this window and clears backMenuType. The inventory branch also
		// removes 3D models, then either reinitializes the inventory or flags it as opened from
		// the hero menu before showing it.
		if (type == HeroInfoMenuTrasnferType.HeroInfoMenuToCretureInventory)
		{
			backMenuType = HeroInfoMenuTrasnferType.None;
			
			Destroy3DObject();
			
			CloseWindow();
			
			if (this.uiInventory != null){
				if(uiInventory.IsInit())
				{
					uiInventory.Init(InventoryKind.Player, 1);
				} 
				else
				{
					uiInventory.SetOpenAsHeroMenu();
				}
				uiInventory.OpenInventory();
			}
			else{
				Debug.LogError("OnEventHeroInfoMenuBack() ERROR! uiInventory is null");
			}
		}
		else if (type == HeroInfoMenuTrasnferType.HeroInfoMenuToAttackTeamInventory)
		{
			// The attack-team branches keep the 3D models and hand control to the attack team
			// screen through its own back event.
			CloseWindow();
			
			EventGenerator.instance.UpdateAttackTeamBack(AttackTeamTransferMenuType.HeroMenuToAttackTeam);
			
			backMenuType = HeroInfoMenuTrasnferType.None;
		}
        else if (type == HeroInfoMenuTrasnferType.HeroInfoMenuToArcadeAttackTeamInventory)
        {
            CloseWindow();

            EventGenerator.instance.UpdateAttackTeamBack(AttackTeamTransferMenuType.HeroMenuToArcadeAttackTeam);

            backMenuType = HeroInfoMenuTrasnferType.None;
        }
		else if (type == HeroInfoMenuTrasnferType.HeroInfoMenuToWorldBossRaidTeamInventory)
		{
			CloseWindow();
			
			EventGenerator.instance.UpdateAttackTeamBack(AttackTeamTransferMenuType.HeroMenuToWorldbossAttackTeamMenu);

			backMenuType = HeroInfoMenuTrasnferType.None;
		}
		else if (type == HeroInfoMenuTrasnferType.HeroInfoMenuToEquipmentMenu)
		{
			// Reopens the equipment menu with that menu's own stored back target.
			Destroy3DObject();
			
			CloseWindow();
			
			var equipMenu = (EquipmentMenuGUI)GUIManager.instance.GetWindow(WindowType.EquipmentMenu);

			equipMenu.UpdateDisplay(equipMenu.backMenuType);
			
			backMenuType = HeroInfoMenuTrasnferType.None;
		}
        else if (type == HeroInfoMenuTrasnferType.HeroInfoMenuToRuneMenu)
        {
            // The rune target also returns to the equipment menu, the same way as the branch
            // above.
            Destroy3DObject();
            
            CloseWindow();
            
            var equipMenu = (EquipmentMenuGUI)GUIManager.instance.GetWindow(WindowType.EquipmentMenu);
            
            equipMenu.UpdateDisplay(equipMenu.backMenuType);
            
            backMenuType = HeroInfoMenuTrasnferType.None;
        }
        else if (type == HeroInfoMenuTrasnferType.HeroInfoMenuToAttendanceMissionHeroSelect) {

			// Returns to the lobby and opens the attendance mission popup, unless a guide process
			// is playing.
			Destroy3DObject();
			
			CloseWindow();
			
			uiInventory.InitIllustAtlas();
			
			backMenuType = HeroInfoMenuTrasnferType.None;
			
			GUIManager.instance.OpenWindow(WindowType.MainLobby);
			
			
			if(!GuideProcessManager.instance.isPlayingGuideProcess)
			{
				GUIManager.instance.OpenWindow(WindowType.AttendanceMissionPopupGUI);
			}

		}
		else if (type == HeroInfoMenuTrasnferType.HeroInfoMenuToLobby)
		{
			// A missing inventory only logs an error. The dungeon GUI's current id is reset before
			// the lobby opens.
			Destroy3DObject();
			
			CloseWindow();
			
			if (uiInventory != null){
				uiInventory.InitIllustAtlas();
			}
			else{
				Debug.LogError("OnEventHeroInfoMenuBack() ERROR! uiInventory is null");
			}
			
			backMenuType = HeroInfoMenuTrasnferType.None;
			GUIManager.instance.dungeonGUIManager.resetCurrentID();

			GUIManager.instance.OpenWindow(WindowType.MainLobby);
		}
	}
	
	/// <summary>
	/// Fetches the updated entry by id and ignores ids that are no longer in the inventory. The
	/// member model is removed so the portrait is rebuilt for the changed hero.
	/// </summary>
	private void OnGameInventoryResetModel(long instanceID)
	{
		var data = InventoryCreatureManager.instance.GetItem(instanceID);

		if (data == null)
			return;
		
		this.invenCreatureData = data;

		GUIManager.instance.RemoveMemberModel(instanceID);
		UpdateCreatureIllust();
	}

	/// <summary>
	/// Same refresh as above without removing the model, used after level-up inventory updates.
	/// </summary>
	private void OnGameInventory(long instanceID)
	{
		var data = InventoryCreatureManager.instance.GetItem(instanceID);
		
		if (data == null)
			return;

		this.invenCreatureData = data;
		UpdateCreatureIllust();
	}

	/// <summary>
	/// Stores the new level as a byte, so in an unchecked context only the low eight bits are kept,
	/// then redraws the portrait.
	/// </summary>
	private void OnLevelUP(int level)
	{
		this.invenCreatureData.level = (byte)level;
		UpdateCreatureIllust();
	}
	
	//튜토리얼
	public GameObject GetTabObject(int index)
	{
		// Returns null when no inventory hero is shown. Otherwise the index is checked against the
		// five-entry own-character list.
		if(this.invenCreatureData == null)
		{
			return null;
		}

		if (tabButtonMenuCharacter != null && index < tabButtonMenuCharacter.Count)
		{
			return tabGroup.GetTabWithIndex(index).gameObject;
		}
		return null;
	}

	/// <summary>
	/// Removes itself from the event, so it runs once for each subscription. It closes the input
	/// breaker that OnOpenResultPopup opened.
	/// </summary>
	protected virtual  void OnCompleteRewardDirection()
	{
		GUIManager.instance.rewardManager.OnCompleteRewardDirectEvent -= OnCompleteRewardDirection;
		GUIManager.instance.CloseWindow(WindowType.InputBreaker);

	}

	/// <summary>
	/// Reacts only to rebirth, awakening and limit-break results. The input breaker stays open
	/// until the reward direction reports completion, and the upgrade popups and rebirth ticket
	/// popup are closed.
	/// </summary>
	protected virtual void OnOpenResultPopup( ComposeTypes type)
	{
		if(type != ComposeTypes.CreatureRebirth &&
		   type != ComposeTypes.CreatureAwakening &&
		   type != ComposeTypes.CreatureLimitBreak)
			return;
		
		UpdateCreatureIllust();
		GUIManager.instance.OpenWindow(WindowType.InputBreaker);
		GUIManager.instance.rewardManager.OnCompleteRewardDirectEvent += OnCompleteRewardDirection;
		GUIManager.instance.rewardManager.PlayDirection(false);
		GUIManager.instance.composeDirectManager.EndCompose();

		GUIManager.instance.CloseWindow(WindowType.HeroRebirthTicketPopupGUI);

		GUIManager.instance.CloseWindow(WindowType.HeroInfoRebirthPopupGUI);
		GUIManager.instance.CloseWindow(WindowType.HeroInfoAwakeningPopupGUI);
		GUIManager.instance.CloseWindow(WindowType.HeroInfoLimitBreakPopupGUI);
		EventGenerator.instance.UpdateGUI(GUIEventType.EnableGameBackground, WindowType.Gacha);
	}
	#endregion
	#region WindowZoom

	/// <summary>
	/// Anchors the zoom sprite to the object found at path GUI/GameGUI/Camera. It does nothing when
	/// no sprite is assigned.
	/// </summary>
	public void WindowZoomInit()
	{
		if (uiSpriteZoomParent != null)
		{
			uiSpriteZoomParent.SetAnchor(GameObject.Find("GUI/GameGUI/Camera"), 0,0,0,0);
		}
	}

	#endregion
	#region Tutorial Event

	/// <summary>
	/// Maps a tutorial phase to the button it highlights. The soul gear phase uses tab 3, which is
	/// SoulGear in the own-character list.
	/// </summary>
	public void OnRegisterEventButton(TutorialEventButton evnetbtn, Transform tutorialPanelTrans, TutorialUIBtnPhase uiType )
	{
		GameObject obj = null;

		switch(uiType)
		{
		case TutorialUIBtnPhase.HeroExpMenu:			
			obj = uiMenuButtonLevelUp.gameObject;			
			break;

		case TutorialUIBtnPhase.HeroPotentiailMenu:
			obj = uiMenuButtonPotentail.gameObject;	
			break;
			
		case TutorialUIBtnPhase.HeroEquipMenu:
			obj = uiMenuButtonEquip.gameObject;	
			break;

		case TutorialUIBtnPhase.LobbyButtonInHeroInfoMenu:
			var ui = (LordInfoGUI)GUIManager.instance.GetWindow(WindowType.LordInfo);
			obj = ui.uiHomeButton.gameObject;
			break;

		case TutorialUIBtnPhase.HeroInfoSoulGearButton:
			obj = GetTabObject(3);
			break;
		}

		// Phases without a case leave obj null, and inactive buttons are skipped, so nothing is
		// registered for them.
		if ( obj != null && obj.activeSelf)
		{
			evnetbtn.SetEventGameObject(obj, obj.transform.parent, -1, true, true );
			// 잠재성 강화 버튼과 드래그 팝업 버튼이 겹쳐 보정해줌.
			if(uiType == TutorialUIBtnPhase.PotentialGradePopupOpenButton)
			{
				evnetbtn.transform.localPosition += Vector3.up*80f;
			}
			// 소울기어 탭 활성화
			else if(uiType == TutorialUIBtnPhase.HeroInfoSoulGearButton){ 
				GUIManager.instance.tutorialGUIManager.fadeHoleDarkObj.SetActive(false);
			}
		}


		
	}
	/// <summary>
	/// Same lobby transfer as the home button, for callers outside the header.
	/// </summary>
	public void CloseHeroMenu() 
	{
		EventGenerator.instance.UpdateHeroInfoMenuBack(HeroInfoMenuTrasnferType.HeroInfoMenuToLobby);
	}

	#endregion
}
