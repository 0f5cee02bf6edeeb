/*
 * Shows one creature's portrait and lets the user switch between six sub-windows: detail stats,
 * skills, potential, level-up, rebirth and equipment. Awake looks up all six from GUIManager. A
 * creature is chosen through OnSelectItemAtInvenData (a player inventory item) or
 * OnSelectItemAtCreatureData (bare data, with compose menus turned off). Both store the data,
 * redraw the portrait and reopen the remembered menu through OpenMenu. Every open handler first
 * closes all sub-windows, so at most one is shown. The lord-info bar's back and home buttons raise
 * an EventGenerator event that this class also handles, returning to the screen chosen by
 * backMenuType.
 */
using System;
using System.Runtime.InteropServices;
using UnityEngine;

public class HeroInfoMenuGUI : WindowGUI
{
	/// <summary>
	/// Creature inventory window, fetched each time OpenWindow runs; left/right stepping and the
	/// return to inventory dereference it, so they rely on OpenWindow having run first.
	/// </summary>
	[HideInInspector]
	private InventoryCreatureGUI uiInventory;

	[SerializeField]
	private TweenScale uiPortraitIconParent;

	[SerializeField]
	private GameObject uiMenuButtonParent;

	[SerializeField]
	private UIButton uiLeftIndexButton;

	[SerializeField]
	private UIButton uiRightIndexButton;

	[SerializeField]
	private GameObject uiMenuParent;

	[SerializeField]
	private UIButton uiDetailButton;

	[SerializeField]
	private UIButton uiSkillButton;

	/// <summary>
	/// This and the other sub-window references without SerializeField are looked up from
	/// GUIManager in Awake, not assigned in the inspector.
	/// </summary>
	private HeroInfoDetailInfoGUI uiMenuDetailInfo;

	private HeroInfoCreatureSkillGUI uiMenuSkillInfo;

	[SerializeField]
	private UIButton uiMenuButtonPotentail;

	[SerializeField]
	private UIButton uiMenuButtonLevelUp;

	[SerializeField]
	private UIButton uiMenuButtonRebirth;

	[SerializeField]
	private UIButton uiMenuButtonEquip;

	[SerializeField]
	private GameObject uiMenuPreventButtonPotentail;

	[SerializeField]
	private GameObject uiMenuPreventButtonLevelUp;

	[SerializeField]
	private GameObject uiMenuPreventButtonEquipment;

	[SerializeField]
	private GameObject uiMenuPreventButtonRebirth;

	public HeroInfoPotentialUPGUI uiMenuPotentailUP;

	[HideInInspector]
	public HeroInfoLevelUpGUI uiMenuLevelUp;

	[HideInInspector]
	private HeroInfoRebirthGUI uiMenuRebirth;

	[HideInInspector]
	private HeroInfoEquipmentGUI uiMenuEquipment;

	[SerializeField]
	private BigIllustPopup uiBigIllustPopup;

	/// <summary>
	/// Set only when the creature comes from the player's inventory; null after
	/// OnSelectItemAtCreatureData, and the display methods then fall back to creatureData and
	/// costumeData.
	/// </summary>
	private InventoryCreatureData invenCreatureData;

	private CreatureData creatureData;

	private CostumeData costumeData;

	/// <summary>
	/// Active soul gear tables of the inventory item; null for a creature shown from bare data.
	/// </summary>
	private SoulGearTable[] soulGearTable;

	/// <summary>
	/// Created lazily by the first UpdateCreatureIllust, reused afterwards, and destroyed in
	/// OnDestroy.
	/// </summary>
	private PortraitIconAsPlayerInven portraitIcon;

	/// <summary>
	/// Menu reopened by OpenMenu on the next selection; each open handler sets it, and
	/// OpenHeroInventoryBeforeMenu resets it to DetailStat.
	/// </summary>
	private HeroMenuType curMenuType;

	/// <summary>
	/// Destination used by the back button; written through SetBackMenu and reset to None after
	/// each handled return in OnEventHeroInfoMenuBack.
	/// </summary>
	private HeroInfoMenuTrasnferType backMenuType;

	private Vector3 originalPotentialButtonPosition;

	/// <summary>
	/// True only for an inventory creature outside visit mode; when false, OpenMenu forces the
	/// detail view and OnOffAsCanCompose hides the navigation buttons.
	/// </summary>
	private bool canComposeMenu = true;

	/// <summary>
	/// Subscriptions made here to the level-up and rebirth windows are removed only in OnDestroy,
	/// so they stay live while this window is disabled.
	/// </summary>
	protected override void Awake()
	{
		this.uiMenuDetailInfo = (GUIManager.instance.GetWindow(WindowType.HeroInfoDetailInfo) as HeroInfoDetailInfoGUI);
		this.uiMenuSkillInfo = (GUIManager.instance.GetWindow(WindowType.HeroInfoCretureSkill) as HeroInfoCreatureSkillGUI);
		this.uiMenuPotentailUP = (GUIManager.instance.GetWindow(WindowType.HeroInfoPotentailUP) as HeroInfoPotentialUPGUI);
		this.uiMenuLevelUp = (GUIManager.instance.GetWindow(WindowType.HeroInfoLevelUp) as HeroInfoLevelUpGUI);
		this.uiMenuRebirth = (GUIManager.instance.GetWindow(WindowType.HeroInfoRebirth) as HeroInfoRebirthGUI);
		this.uiMenuEquipment = (GUIManager.instance.GetWindow(WindowType.HeroInfoEquipment) as HeroInfoEquipmentGUI);
		this.uiDetailButton.titleText = StringTableManager.GetString(UIText.CommonInfo);
		this.uiSkillButton.titleText = StringTableManager.GetString(UIText.CommonSkill);
		this.uiMenuButtonPotentail.titleText = StringTableManager.GetString(UIText.CommonPotential);
		this.uiMenuButtonLevelUp.titleText = StringTableManager.GetString(UIText.ComposeEXP);
		this.uiMenuButtonRebirth.titleText = StringTableManager.GetString(UIText.CommonRebirth);
		this.uiMenuButtonEquip.titleText = StringTableManager.GetString(UIText.CommonEquip);
		UIEventListener.Get(this.uiLeftIndexButton.gameObject).onClick += new UIEventListener.VoidDelegate(this.OnLeftIndexButton);
		UIEventListener.Get(this.uiRightIndexButton.gameObject).onClick += new UIEventListener.VoidDelegate(this.OnRightIndexButton);
		UIEventListener.Get(this.uiDetailButton.gameObject).onClick += new UIEventListener.VoidDelegate(this.OnOpenInfoBaseData);
		UIEventListener.Get(this.uiSkillButton.gameObject).onClick += new UIEventListener.VoidDelegate(this.OnOpenSkillInfo);
		UIEventListener.Get(this.uiMenuButtonPotentail.gameObject).onClick += new UIEventListener.VoidDelegate(this.OnOpenPotential);
		UIEventListener.Get(this.uiMenuButtonLevelUp.gameObject).onClick += new UIEventListener.VoidDelegate(this.OnOpenLevelUp);
		UIEventListener.Get(this.uiMenuButtonRebirth.gameObject).onClick += new UIEventListener.VoidDelegate(this.OnOpenRebirth);
		UIEventListener.Get(this.uiMenuButtonEquip.gameObject).onClick += new UIEventListener.VoidDelegate(this.OnOpenEquipment);
		// Records the potential button's starting local position once, before any later layout
		// changes.
		this.originalPotentialButtonPosition = this.uiMenuButtonPotentail.gameObject.transform.localPosition;
		// A compose start plays a portrait tween, a level-up result writes the new level, and
		// inventory changes from level-up or rebirth refetch the item; all three keep the portrait
		// current.
		this.uiMenuLevelUp.OnStartComposeEvent += new HeroInfoLevelUpGUI.OnStartComposeHandler(this.OnStartCompose);
		this.uiMenuLevelUp.uiComposeResultLevelUP.OnLevelUPEvent += new ComposeResultPopupLevelUP.OnLevelUPHandler(this.OnLevelUP);
		this.uiMenuLevelUp.OnUpdateCreatureInventoryEvent += new HeroInfoLevelUpGUI.OnUpdateCreatureInventoryHandler(this.OnGameInventory);
		this.uiMenuRebirth.OnUpdateCreatureInventoryEvent += new HeroInfoRebirthGUI.OnUpdateCreatureInventoryHandler(this.OnGameInventory);
	}

	/// <summary>
	/// Each enable opens the lord-info bar in hero-menu mode and hooks its back and home buttons;
	/// OnDisable reverses every one of these steps.
	/// </summary>
	protected override void OnEnable()
	{
		EventGenerator.instance.OnHeroInfoMenuEvent += new EventGenerator.DelegateHeroInfoMenuBack(this.OnEventHeroInfoMenuBack);
		LordInfoGUI lordInfoGUI = GUIManager.instance.GetWindow(WindowType.LordInfo) as LordInfoGUI;
		lordInfoGUI.OpenWindow();
		lordInfoGUI.InitAsMenu(MenuType.HeroMenu);
		lordInfoGUI.AddOnCloseButtonInLordInfoEvent(new LordInfoGUI.OnCloseButtonInLordInfoHandler(this.OnBackButtonAtMenu));
		lordInfoGUI.OnHomeButtonInLordInfoEvent += new LordInfoGUI.OnHomeButtonInLordInfoHandler(this.OnHomeButtonAtMenu);
		// The portrait exists only after a first selection, so before that there is nothing to
		// redraw.
		if (null != this.portraitIcon)
		{
			this.UpdateCreatureIllust();
		}
	}

	protected override void OnDisable()
	{
		// Guards against the EventGenerator instance already being gone when this object is
		// disabled, so unsubscribing does not dereference null.
		if (null != EventGenerator.instance)
		{
			EventGenerator.instance.OnHeroInfoMenuEvent -= new EventGenerator.DelegateHeroInfoMenuBack(this.OnEventHeroInfoMenuBack);
		}
		if (null != this.portraitIcon)
		{
			// The illustration is cleared while hidden; OnEnable redraws it through
			// UpdateCreatureIllust.
			this.portraitIcon.ClearIllust();
		}
		LordInfoGUI lordInfoGUI = GUIManager.instance.GetWindow(WindowType.LordInfo) as LordInfoGUI;
		if (null != lordInfoGUI)
		{
			lordInfoGUI.CloseWindow();
			lordInfoGUI.SubOnCloseButtonInLordInfoEvent(new LordInfoGUI.OnCloseButtonInLordInfoHandler(this.OnBackButtonAtMenu));
			lordInfoGUI.OnHomeButtonInLordInfoEvent -= new LordInfoGUI.OnHomeButtonInLordInfoHandler(this.OnHomeButtonAtMenu);
		}
	}

	protected override void Start()
	{
		base.Start();
	}

	/// <summary>
	/// Each removal is null-checked because the referenced buttons or windows may already be
	/// destroyed; the portrait icon was instantiated by this class, so this class destroys it.
	/// </summary>
	protected override void OnDestroy()
	{
		if (this.uiLeftIndexButton != null)
		{
			UIEventListener.Get(this.uiLeftIndexButton.gameObject).onClick -= new UIEventListener.VoidDelegate(this.OnLeftIndexButton);
		}
		if (this.uiRightIndexButton != null)
		{
			UIEventListener.Get(this.uiRightIndexButton.gameObject).onClick -= new UIEventListener.VoidDelegate(this.OnRightIndexButton);
		}
		if (this.uiDetailButton != null)
		{
			UIEventListener.Get(this.uiDetailButton.gameObject).onClick -= new UIEventListener.VoidDelegate(this.OnOpenInfoBaseData);
		}
		if (this.uiSkillButton != null)
		{
			UIEventListener.Get(this.uiSkillButton.gameObject).onClick -= new UIEventListener.VoidDelegate(this.OnOpenSkillInfo);
		}
		if (this.uiMenuButtonPotentail != null)
		{
			UIEventListener.Get(this.uiMenuButtonPotentail.gameObject).onClick -= new UIEventListener.VoidDelegate(this.OnOpenPotential);
		}
		if (this.uiMenuButtonLevelUp != null)
		{
			UIEventListener.Get(this.uiMenuButtonLevelUp.gameObject).onClick -= new UIEventListener.VoidDelegate(this.OnOpenLevelUp);
		}
		if (this.uiMenuButtonRebirth != null)
		{
			UIEventListener.Get(this.uiMenuButtonRebirth.gameObject).onClick -= new UIEventListener.VoidDelegate(this.OnOpenRebirth);
		}
		if (this.uiMenuButtonEquip != null)
		{
			UIEventListener.Get(this.uiMenuButtonEquip.gameObject).onClick -= new UIEventListener.VoidDelegate(this.OnOpenEquipment);
		}
		if (this.portraitIcon != null)
		{
			UnityEngine.Object.Destroy(this.portraitIcon.gameObject);
		}
		if (this.uiMenuLevelUp != null)
		{
			this.uiMenuLevelUp.OnStartComposeEvent -= new HeroInfoLevelUpGUI.OnStartComposeHandler(this.OnStartCompose);
			this.uiMenuLevelUp.uiComposeResultLevelUP.OnLevelUPEvent -= new ComposeResultPopupLevelUP.OnLevelUPHandler(this.OnLevelUP);
			this.uiMenuLevelUp.OnUpdateCreatureInventoryEvent -= new HeroInfoLevelUpGUI.OnUpdateCreatureInventoryHandler(this.OnGameInventory);
		}
		if (this.uiMenuRebirth != null)
		{
			this.uiMenuRebirth.OnUpdateCreatureInventoryEvent -= new HeroInfoRebirthGUI.OnUpdateCreatureInventoryHandler(this.OnGameInventory);
		}
	}

	/// <summary>
	/// Inventory lookup and lock visuals are prepared before the base class shows the window.
	/// </summary>
	public override bool OpenWindow()
	{
		this.OpenHeroInventoryBeforeMenu();
		return base.OpenWindow();
	}

	/// <summary>
	/// Sub-windows are closed first so none stays open after this window closes.
	/// </summary>
	public override bool CloseWindow()
	{
		this.CloseMenus();
		return base.CloseWindow();
	}

	/// <summary>
	/// Each fresh opening resets to the detail view, asks EventGenerator to create the creature
	/// inventory window, then fetches that window.
	/// </summary>
	private void OpenHeroInventoryBeforeMenu()
	{
		this.CloseMenus();
		this.curMenuType = HeroMenuType.DetailStat;
		EventGenerator.instance.UpdateGUI(GUIEventType.Create, WindowType.InventoryCreature);
		this.uiInventory = (GUIManager.instance.GetWindow(WindowType.InventoryCreature) as InventoryCreatureGUI);
		// Init(Player, 1) runs when IsInit() reports true; OnEventHeroInfoMenuBack applies the
		// same check.
		if (this.uiInventory.IsInit())
		{
			this.uiInventory.Init(InventoryKind.Player, 1);
		}
		// In visit mode the potential and equipment buttons are drawn unlocked whatever the
		// dungeon progress; level-up and rebirth follow dungeon clear alone.
		bool flag = GUIManager.instance.visitMode != VisitMode.None;
		// Only buttons left active by OnOffAsCanCompose are restyled. For example, in visit mode
		// with EquipSet still locked, the equip title shows and its prevent overlay is hidden.
		if (this.uiMenuButtonPotentail.gameObject.activeSelf)
		{
			if (flag || GameRule.CanOpenMenuByDungeonClear(MenuLockType.PotentailGradeUP))
			{
				this.uiMenuButtonPotentail.ShowOnOffTitleText(true);
				this.uiMenuPreventButtonPotentail.gameObject.SetActive(false);
			}
			else
			{
				this.uiMenuButtonPotentail.ShowOnOffTitleText(false);
				this.uiMenuPreventButtonPotentail.gameObject.SetActive(true);
			}
		}
		if (GameRule.CanOpenMenuByDungeonClear(MenuLockType.EXPCompose))
		{
			this.uiMenuButtonLevelUp.ShowOnOffTitleText(true);
			this.uiMenuPreventButtonLevelUp.gameObject.SetActive(false);
		}
		else
		{
			this.uiMenuButtonLevelUp.ShowOnOffTitleText(false);
			this.uiMenuPreventButtonLevelUp.gameObject.SetActive(true);
		}
		if (this.uiMenuButtonEquip.gameObject.activeSelf)
		{
			if (flag || GameRule.CanOpenMenuByDungeonClear(MenuLockType.EquipSet))
			{
				this.uiMenuButtonEquip.ShowOnOffTitleText(true);
				this.uiMenuPreventButtonEquipment.gameObject.SetActive(false);
			}
			else
			{
				this.uiMenuButtonEquip.ShowOnOffTitleText(false);
				this.uiMenuPreventButtonEquipment.gameObject.SetActive(true);
			}
		}
		if (GameRule.CanOpenMenuByDungeonClear(MenuLockType.Rebirth))
		{
			this.uiMenuButtonRebirth.ShowOnOffTitleText(true);
			this.uiMenuPreventButtonRebirth.gameObject.SetActive(false);
		}
		else
		{
			this.uiMenuButtonRebirth.ShowOnOffTitleText(false);
			this.uiMenuPreventButtonRebirth.gameObject.SetActive(true);
		}
	}

	/// <summary>
	/// Each window is null-checked, so this can run even when a lookup in Awake found no window.
	/// </summary>
	private void CloseMenus()
	{
		if (null != this.uiMenuDetailInfo)
		{
			this.uiMenuDetailInfo.CloseWindow();
		}
		if (null != this.uiMenuSkillInfo)
		{
			this.uiMenuSkillInfo.CloseWindow();
		}
		if (null != this.uiMenuPotentailUP)
		{
			this.uiMenuPotentailUP.CloseWindow();
		}
		if (null != this.uiMenuLevelUp)
		{
			this.uiMenuLevelUp.CloseWindow();
		}
		if (null != this.uiMenuRebirth)
		{
			this.uiMenuRebirth.CloseWindow();
		}
		if (null != this.uiMenuEquipment)
		{
			this.uiMenuEquipment.CloseWindow();
		}
	}

	/// <summary>
	/// Outside visit mode, the first non-None destination sticks: later non-None calls are ignored
	/// until it returns to None. For example, with AttackTeamInventory stored, a call with
	/// CreatureInventory keeps AttackTeamInventory. Passing None, or any call in visit mode, always
	/// overwrites it.
	/// </summary>
	public void SetBackMenu(HeroInfoMenuTrasnferType type)
	{
		if (GUIManager.instance.visitMode == VisitMode.None)
		{
			if (type != HeroInfoMenuTrasnferType.None)
			{
				if (this.backMenuType != HeroInfoMenuTrasnferType.None)
				{
					return;
				}
			}
		}
		this.backMenuType = type;
	}

	/// <summary>
	/// A null item leaves the current creature shown. Passing None keeps the menu that is currently
	/// open.
	/// </summary>
	private void OpenOtherIndexHero(int index)
	{
		InventoryCreatureData itemHadAtIndexLoop = this.uiInventory.GetItemHadAtIndexLoop(index);
		if (itemHadAtIndexLoop != null)
		{
			this.OnSelectItemAtInvenData(itemHadAtIndexLoop, HeroMenuType.None);
		}
	}

	/// <summary>
	/// The null argument marks a call that is not a click, so the handlers skip the touch sound.
	/// Forcing DetailStat also makes OnOpenInfoBaseData overwrite curMenuType. A None value opens
	/// nothing.
	/// </summary>
	public void OpenMenu()
	{
		HeroMenuType heroMenuType = this.curMenuType;
		if (!this.canComposeMenu)
		{
			heroMenuType = HeroMenuType.DetailStat;
		}
		switch (heroMenuType)
		{
		case HeroMenuType.DetailStat:
			this.OnOpenInfoBaseData(null);
			break;
		case HeroMenuType.SkillInfo:
			this.OnOpenSkillInfo(null);
			break;
		case HeroMenuType.Potential:
			this.OnOpenPotential(null);
			break;
		case HeroMenuType.LevelUP:
			this.OnOpenLevelUp(null);
			break;
		case HeroMenuType.Rebirth:
			this.OnOpenRebirth(null);
			break;
		case HeroMenuType.Equipment:
			this.OnOpenEquipment(null);
			break;
		}
	}

	/// <summary>
	/// When compose is off, the menu button group and arrows are hidden, and the potential and
	/// equip buttons stay visible only in visit mode. OpenHeroInventoryBeforeMenu reads these
	/// active states later.
	/// </summary>
	private void OnOffAsCanCompose()
	{
		if (this.canComposeMenu)
		{
			this.uiMenuButtonParent.SetActive(true);
			this.uiLeftIndexButton.gameObject.SetActive(true);
			this.uiRightIndexButton.gameObject.SetActive(true);
			this.uiMenuButtonPotentail.gameObject.SetActive(true);
			this.uiMenuButtonEquip.gameObject.SetActive(true);
		}
		else
		{
			this.uiMenuButtonParent.SetActive(false);
			this.uiLeftIndexButton.gameObject.SetActive(false);
			this.uiRightIndexButton.gameObject.SetActive(false);
			if (GUIManager.instance.visitMode == VisitMode.None)
			{
				this.uiMenuButtonPotentail.gameObject.SetActive(false);
				this.uiMenuButtonEquip.gameObject.SetActive(false);
			}
			else
			{
				this.uiMenuButtonPotentail.gameObject.SetActive(true);
				this.uiMenuButtonEquip.gameObject.SetActive(true);
			}
		}
	}

	/// <summary>
	/// The item must be non-null because its data is read at once. The fields are set before
	/// UpdateCreatureIllust and OpenMenu because both read them. A menuType of None keeps the
	/// remembered menu.
	/// </summary>
	public void OnSelectItemAtInvenData(InventoryCreatureData item, [Optional, DefaultParameterValue(HeroMenuType.None)] HeroMenuType menuType)
	{
		this.invenCreatureData = item;
		this.creatureData = this.invenCreatureData.data;
		this.costumeData = ((this.invenCreatureData.costume != null) ? this.invenCreatureData.costume.data : null);
		this.soulGearTable = this.invenCreatureData.GetActiveSoulGearTables();
		if (GUIManager.instance.visitMode == VisitMode.None)
		{
			this.canComposeMenu = true;
		}
		else
		{
			this.canComposeMenu = false;
		}
		this.OnOffAsCanCompose();
		this.UpdateCreatureIllust();
		if (menuType != HeroMenuType.None)
		{
			this.curMenuType = menuType;
		}
		this.OpenMenu();
	}

	/// <summary>
	/// Bare data has no inventory item or soul gear, and compose is off, so OpenMenu always lands
	/// on the detail view here.
	/// </summary>
	public void OnSelectItemAtCreatureData(CreatureData item, CostumeData costumeData, [Optional, DefaultParameterValue(HeroMenuType.None)] HeroMenuType menuType)
	{
		this.invenCreatureData = null;
		this.creatureData = item;
		this.costumeData = costumeData;
		this.soulGearTable = null;
		this.canComposeMenu = false;
		this.OnOffAsCanCompose();
		this.UpdateCreatureIllust();
		if (menuType != HeroMenuType.None)
		{
			this.curMenuType = menuType;
		}
		this.OpenMenu();
	}

	/// <summary>
	/// On first use this instantiates the portrait under its parent, removes any UIPanel on it, and
	/// hooks a tap to the big illustration. If both data fields are null, the portrait is left as
	/// it is.
	/// </summary>
	private void UpdateCreatureIllust()
	{
		if (null == this.portraitIcon)
		{
			WidgetGUIPrefabs widgetGUIPrefabs = GUIManager.instance.GetWindow(WindowType.WidgetGUIPrefabs) as WidgetGUIPrefabs;
			this.portraitIcon = (UnityEngine.Object.Instantiate(widgetGUIPrefabs.playerInvenIconPrefab) as PortraitIconAsPlayerInven);
			UtilFunc.SetTransform(this.portraitIcon.gameObject, this.uiPortraitIconParent.transform, widgetGUIPrefabs.playerInvenIconPrefab.transform);
			this.portraitIcon.transform.localPosition = Vector3.zero;
			this.portraitIcon.OnSelectPortraitEvent += new PortraitIconBase.OnSelectPortraitHandler(this.OnSelectPortraitAsBigIllust);
			UIPanel component = this.portraitIcon.GetComponent<UIPanel>();
			if (null != component)
			{
				UnityEngine.Object.Destroy(component);
			}
			this.portraitIcon.gameObject.SetActive(true);
		}
		if (this.invenCreatureData != null)
		{
			this.portraitIcon.UpdateDisplay(this.invenCreatureData);
			this.portraitIcon.HideGene();
			string text = string.Empty;
			// The rebirth-eligibility flag drives the portrait's rebirth marker; bare data below
			// always shows it off and is drawn at level 1.
			bool flag = GameRule.CanRebirthCreature(this.invenCreatureData.instanceId, false, out text);
			this.portraitIcon.UpdateDisplayAtPossibleRebirth(flag, true);
		}
		else
		{
			if (this.creatureData != null)
			{
				this.portraitIcon.UpdateDisplay(this.creatureData, 1);
				this.portraitIcon.UpdateDisplayAtPossibleRebirth(false, false);
			}
		}
	}

	/// <summary>
	/// Called only on the returns to creature inventory, equipment menu and lobby; the attack-team
	/// returns leave 3D models as they are.
	/// </summary>
	private void Destroy3DObject()
	{
		GUIManager.instance.RemoveNotMemeber();
		GUIManager.instance.HideModelAsAttackTeam(null);
	}

	/// <summary>
	/// A null go means the call came from OpenMenu rather than a click, so no sound plays.
	/// </summary>
	public void OnOpenInfoBaseData(GameObject go)
	{
		if (null != go)
		{
			SoundManager.PlayTouchSound(UITouchSoundType.ButtonOK);
		}
		this.CloseMenus();
		this.curMenuType = HeroMenuType.DetailStat;
		if (this.invenCreatureData != null)
		{
			this.uiMenuDetailInfo.UpdateDisplay(this.invenCreatureData);
		}
		else
		{
			if (this.creatureData != null)
			{
				this.uiMenuDetailInfo.UpdateDisplay(this.creatureData, this.costumeData, this.soulGearTable);
			}
		}
		// creatureData is dereferenced here, so a creature must be selected first. When the soul
		// gear tutorial takes over for this creature, the window stays closed and OpenDetailMenu
		// opens it later.
		if (!TutorialManager.instance.EnableSoulGearTutorial(this.creatureData.creatureId))
		{
			this.uiMenuDetailInfo.OpenWindow();
		}
	}

	public void OpenDetailMenu()
	{
		this.uiMenuDetailInfo.OpenWindow();
	}

	private void OnOpenSkillInfo(GameObject go)
	{
		if (null != go)
		{
			SoundManager.PlayTouchSound(UITouchSoundType.ButtonOK);
		}
		this.CloseMenus();
		this.curMenuType = HeroMenuType.SkillInfo;
		if (this.invenCreatureData != null)
		{
			this.uiMenuSkillInfo.UpdateDisplay(this.invenCreatureData);
		}
		else
		{
			if (this.creatureData != null)
			{
				this.uiMenuSkillInfo.UpdateDisplay(this.creatureData);
			}
		}
		this.uiMenuSkillInfo.OpenWindow();
	}

	/// <summary>
	/// The lock is checked before anything else. When locked, the cancel sound and alarm play even
	/// for a call from OpenMenu with a null go.
	/// </summary>
	private void OnOpenPotential(GameObject go)
	{
		if (!GameRule.CanOpenMenuByDungeonClear(MenuLockType.PotentailGradeUP))
		{
			SoundManager.PlayTouchSound(UITouchSoundType.ButtonCancel);
			AlarmManager.instance.AlarmClientMessage(StringTableManager.GetString(MenuLockType.PotentailGradeUP), null, false);
			return;
		}
		if (null != go)
		{
			SoundManager.PlayTouchSound(UITouchSoundType.ButtonOK);
		}
		this.CloseMenus();
		this.curMenuType = HeroMenuType.Potential;
		this.uiMenuPotentailUP.UpdateDisplay(this.invenCreatureData);
		this.uiMenuPotentailUP.OpenWindow();
	}

	/// <summary>
	/// Same flow as potential, gated by EXPCompose, and it hands the inventory item to the level-up
	/// window.
	/// </summary>
	private void OnOpenLevelUp(GameObject go)
	{
		if (!GameRule.CanOpenMenuByDungeonClear(MenuLockType.EXPCompose))
		{
			SoundManager.PlayTouchSound(UITouchSoundType.ButtonCancel);
			AlarmManager.instance.AlarmClientMessage(StringTableManager.GetString(MenuLockType.EXPCompose), null, false);
			return;
		}
		if (null != go)
		{
			SoundManager.PlayTouchSound(UITouchSoundType.ButtonOK);
		}
		this.CloseMenus();
		this.curMenuType = HeroMenuType.LevelUP;
		this.uiMenuLevelUp.UpdateDisplay(this.invenCreatureData);
		this.uiMenuLevelUp.OpenWindow();
	}

	/// <summary>
	/// Same flow, gated by the Rebirth lock.
	/// </summary>
	private void OnOpenRebirth(GameObject go)
	{
		if (!GameRule.CanOpenMenuByDungeonClear(MenuLockType.Rebirth))
		{
			SoundManager.PlayTouchSound(UITouchSoundType.ButtonCancel);
			AlarmManager.instance.AlarmClientMessage(StringTableManager.GetString(MenuLockType.Rebirth), null, false);
			return;
		}
		if (null != go)
		{
			SoundManager.PlayTouchSound(UITouchSoundType.ButtonOK);
		}
		this.CloseMenus();
		this.curMenuType = HeroMenuType.Rebirth;
		this.uiMenuRebirth.UpdateDisplay(this.invenCreatureData);
		this.uiMenuRebirth.OpenWindow();
	}

	/// <summary>
	/// Returns silently when the creature is not an inventory item, then checks the EquipSet lock
	/// before closing the other menus.
	/// </summary>
	public void OnOpenEquipment(GameObject go)
	{
		if (this.invenCreatureData == null)
		{
			return;
		}
		if (!GameRule.CanOpenMenuByDungeonClear(MenuLockType.EquipSet))
		{
			AlarmManager.instance.AlarmClientMessage(StringTableManager.GetString(MenuLockType.EquipSet), null, false);
			return;
		}
		if (null != go)
		{
			SoundManager.PlayTouchSound(UITouchSoundType.ButtonOK);
		}
		this.CloseMenus();
		this.curMenuType = HeroMenuType.Equipment;
		this.uiMenuEquipment.UpdateDisplay(this.invenCreatureData);
		this.uiMenuEquipment.OpenWindow();
	}

	/// <summary>
	/// Finds the current item's index; an invalid value means it was not found and nothing happens.
	/// From index 3 this asks for index 2.
	/// </summary>
	private void OnLeftIndexButton(GameObject go)
	{
		int indexAtItem = this.uiInventory.GetIndexAtItem(this.invenCreatureData);
		if (Global.IsInvalidValue(indexAtItem))
		{
			return;
		}
		SoundManager.PlayTouchSound(UITouchSoundType.ButtonOK);
		this.OpenOtherIndexHero(indexAtItem - 1);
	}

	/// <summary>
	/// Mirror of the left button: from index 3 it asks for index 4.
	/// </summary>
	private void OnRightIndexButton(GameObject go)
	{
		int indexAtItem = this.uiInventory.GetIndexAtItem(this.invenCreatureData);
		if (Global.IsInvalidValue(indexAtItem))
		{
			return;
		}
		SoundManager.PlayTouchSound(UITouchSoundType.ButtonOK);
		this.OpenOtherIndexHero(indexAtItem + 1);
	}

	/// <summary>
	/// Raises the back event that this class subscribed to in OnEnable, so the request comes back
	/// to OnEventHeroInfoMenuBack.
	/// </summary>
	private void OnBackButtonAtMenu()
	{
		EventGenerator.instance.UpdateHeroInfoMenuBack(this.backMenuType);
	}

	public void OnHomeButtonAtMenu()
	{
		EventGenerator.instance.UpdateHeroInfoMenuBack(HeroInfoMenuTrasnferType.HeroInfoMenuToLobby);
	}

	/// <summary>
	/// Each handled branch closes this window and resets backMenuType to None so that SetBackMenu
	/// accepts a new destination; None or any other type does nothing.
	/// </summary>
	private void OnEventHeroInfoMenuBack(HeroInfoMenuTrasnferType type)
	{
		if (type == HeroInfoMenuTrasnferType.HeroInfoMenuToCretureInventory)
		{
			this.backMenuType = HeroInfoMenuTrasnferType.None;
			this.Destroy3DObject();
			this.CloseWindow();
			// Either re-initialises the inventory or marks it as opened from the hero menu, then
			// shows it.
			if (this.uiInventory.IsInit())
			{
				this.uiInventory.Init(InventoryKind.Player, 1);
			}
			else
			{
				this.uiInventory.SetOpenAsHeroMenu();
			}
			this.uiInventory.OpenInventory();
		}
		else
		{
			// The attack-team returns hand control back through UpdateAttackTeamBack and keep 3D
			// models.
			if (type == HeroInfoMenuTrasnferType.HeroInfoMenuToAttackTeamInventory)
			{
				this.CloseWindow();
				EventGenerator.instance.UpdateAttackTeamBack(AttackTeamTransferMenuType.HeroMenuToAttackTeam);
				this.backMenuType = HeroInfoMenuTrasnferType.None;
			}
			else
			{
				if (type == HeroInfoMenuTrasnferType.HeroInfoMenuToArcadeAttackTeamInventory)
				{
					this.CloseWindow();
					EventGenerator.instance.UpdateAttackTeamBack(AttackTeamTransferMenuType.HeroMenuToArcadeAttackTeam);
					this.backMenuType = HeroInfoMenuTrasnferType.None;
				}
				else
				{
					if (type == HeroInfoMenuTrasnferType.HeroInfoMenuToWorldBossRaidTeamInventory)
					{
						this.CloseWindow();
						EventGenerator.instance.UpdateAttackTeamBack(AttackTeamTransferMenuType.HeroMenuToWorldbossAttackTeamMenu);
						this.backMenuType = HeroInfoMenuTrasnferType.None;
					}
					else
					{
						// The equipment menu is refreshed with its own stored back destination.
						if (type == HeroInfoMenuTrasnferType.HeroInfoMenuToEquipmentMenu)
						{
							this.Destroy3DObject();
							this.CloseWindow();
							EquipmentMenuGUI equipmentMenuGUI = GUIManager.instance.GetWindow(WindowType.EquipmentMenu) as EquipmentMenuGUI;
							equipmentMenuGUI.UpdateDisplay(equipmentMenuGUI.backMenuType);
							this.backMenuType = HeroInfoMenuTrasnferType.None;
						}
						else
						{
							// The inventory's illustration atlas is reset before the main lobby
							// opens.
							if (type == HeroInfoMenuTrasnferType.HeroInfoMenuToLobby)
							{
								this.Destroy3DObject();
								this.CloseWindow();
								this.uiInventory.InitIllustAtlas();
								this.backMenuType = HeroInfoMenuTrasnferType.None;
								GUIManager.instance.OpenWindow(WindowType.MainLobby);
							}
						}
					}
				}
			}
		}
	}

	/// <summary>
	/// Refetches the item by instance id so the portrait shows its changed state; an unknown id is
	/// ignored. Only the portrait is redrawn here.
	/// </summary>
	private void OnGameInventory(long instanceID)
	{
		InventoryCreatureData item = InventoryCreatureManager.instance.GetItem(instanceID);
		if (item == null)
		{
			return;
		}
		this.invenCreatureData = item;
		this.UpdateCreatureIllust();
	}

	/// <summary>
	/// Requires an inventory item. The byte cast keeps only the low 8 bits, so 300 becomes 44.
	/// </summary>
	private void OnLevelUP(int level)
	{
		this.invenCreatureData.level = (int)((byte)level);
		this.UpdateCreatureIllust();
	}

	/// <summary>
	/// Only level-up compose plays a tween; the result type's integer value selects the tween group
	/// on the portrait parent, and when no tween is found, nothing plays.
	/// </summary>
	private void OnStartCompose(HeroMenuType menuType, ResultType resultType)
	{
		if (menuType == HeroMenuType.LevelUP)
		{
			UITweener tweenAtGroupIDInThisObject = AnimationUtil.GetTweenAtGroupIDInThisObject(this.uiPortraitIconParent.gameObject, (int)resultType);
			if (null == tweenAtGroupIDInThisObject)
			{
				return;
			}
			AnimationUtil.PlayTween(tweenAtGroupIDInThisObject, true, true);
		}
	}

	/// <summary>
	/// Tapping the portrait opens the large illustration for the current creature's id.
	/// </summary>
	private void OnSelectPortraitAsBigIllust(PortraitIconBase item)
	{
		SoundManager.PlayTouchSound(UITouchSoundType.ButtonOK);
		this.uiBigIllustPopup.OpenIllust(this.creatureData.creatureId);
	}
}
