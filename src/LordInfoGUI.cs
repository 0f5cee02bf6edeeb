/*
 * Runs the lord-info top bar shown over menus: title, close and home buttons, chat button,
 * guide-quest button and a row of inherited cost elements. InitAsMenu records the menu, fills the
 * cost row through Refresh and decides which groups are visible. EventGenerator notifications
 * (lord info, inventory, item updates) re-render matching slots while the window is open. Button
 * clicks are forwarded as events or open other windows, and subscriptions are paired:
 * Awake/OnDestroy for buttons, Start/OnDestroy for data events, OnEnable/OnDisable for the chat
 * alarm.
 */
using UnityEngine;
using System;
using System.Diagnostics;

public class LordInfoGUI : LordInfoLobbyGUI
{
	//-----------------------------------------------------------------------
	// Expose To Editor
	//-----------------------------------------------------------------------
	[SerializeField] private UILabel		uiMenuTitle;				// 타이틀 메뉴
	[SerializeField] public UIButton		uiCloseButton;
	[SerializeField] public UIButton		uiHomeButton;				// 상단의 홈 버튼
	[SerializeField] public GameObject		uiInfoGroup;				// 패음 방지
	[SerializeField] public GameObject		uiBackground;				// RewardType.Stamina 정보를 올바로 제시 하지 못하는 컨텐츠들에서 배경을 비활성화 시킬 때
	[SerializeField] public UIButton		uiShowGuideQuestButton;
	[SerializeField] public GameObject		uiShowGuideQuestNew;
	[SerializeField] public UISprite		uiSpriteZoomParent;




	//-----------------------------------------------------------------------
	// Delegate
	//-----------------------------------------------------------------------
	public delegate void OnCloseButtonInLordInfoHandler();
	public delegate void OnHomeButtonInLordInfoHandler();

	public event OnCloseButtonInLordInfoHandler OnCloseButtonInLordInfoEvent;
	public event OnHomeButtonInLordInfoHandler OnHomeButtonInLordInfoEvent;

    //-----------------------------------------------------------------------
    // public methods
    //-----------------------------------------------------------------------
    public void AddOnCloseButtonInLordInfoEvent(OnCloseButtonInLordInfoHandler handler)
    {
        var st = new StackTrace();
        var sf = st.GetFrames();

        // Public add/remove wrappers let other windows subscribe to the close event, which the
        // event keyword alone would not allow from outside.
        OnCloseButtonInLordInfoEvent += handler;
    }

    public void SubOnCloseButtonInLordInfoEvent(OnCloseButtonInLordInfoHandler handler)
    {
        OnCloseButtonInLordInfoEvent -= handler;
    }

	//-----------------------------------------------------------------------
	// Built-in Unity methods
	//-----------------------------------------------------------------------
	protected override void Awake()
	{
		// Each cost element's buy event is routed to OnShopBuyButton, so a purchase request
		// carries the clicked slot's reward type.
		UIEventListener.Get(uiCloseButton.gameObject).onClick += OnCloseButtonPressed;
		UIEventListener.Get(uiHomeButton.gameObject).onClick += OnHomeButtonPressed;
		UIEventListener.Get(uiChattingButton.gameObject).onClick += OnChattingButtonClick;

		for(int i = 0; i < uiCostElements.Length; i++)
			uiCostElements[i].OnShopRewardBuyEvent += OnShopBuyButton;

		UIEventListener.Get(uiShowGuideQuestButton.gameObject).onClick += OnShowGuideQuestButtonClicked;
	}

	/// <summary>
	/// The chat alarm subscription lives only while enabled, and the zoom anchor is reapplied on
	/// each enable.
	/// </summary>
	protected override void OnEnable()
	{
		if(EventGenerator.instance != null)
		{
			EventGenerator.instance.OnChattingGuildNewAlram += OnChattingGuildNewAlram;
		}

		WindowInit();
	}

	protected override void OnDisable()
	{
		if(EventGenerator.instance != null)
		{
			EventGenerator.instance.OnChattingGuildNewAlram -= OnChattingGuildNewAlram;
		}
	}

	/// <summary>
	/// Data events are subscribed once in Start and removed in OnDestroy, so they stay hooked while
	/// the object is disabled.
	/// </summary>
	protected override void Start()
	{
		EventGenerator.instance.OnLordInfo       += OnUpdateLordInfo;
		EventGenerator.instance.OnItemInventory  += OnItemInventory;
		EventGenerator.instance.OnUpdateItem	 += OnUpdateItem;
	}

	protected override void OnDestroy()
	{
		EventGenerator.instance.OnLordInfo       -= OnUpdateLordInfo;
		EventGenerator.instance.OnItemInventory  -= OnItemInventory;
		EventGenerator.instance.OnUpdateItem	 -= OnUpdateItem;

		if(uiCloseButton != null)
			UIEventListener.Get(uiCloseButton.gameObject).onClick -= OnCloseButtonPressed;

		if(uiHomeButton != null)
			UIEventListener.Get(uiHomeButton.gameObject).onClick -= OnHomeButtonPressed;

		if(uiChattingButton != null)
			UIEventListener.Get(uiChattingButton.gameObject).onClick -= OnChattingButtonClick;

		for(int i = 0; i < uiCostElements.Length; i++)
		{
			if(uiCostElements[i] != null)
				uiCostElements[i].OnShopRewardBuyEvent -= OnShopBuyButton;
		}

		if(uiShowGuideQuestButton != null)
			UIEventListener.Get(uiShowGuideQuestButton.gameObject).onClick -= OnShowGuideQuestButtonClicked;
	}


	//-----------------------------------------------------------------------
	// Public methods
	//-----------------------------------------------------------------------
	public override bool OpenWindow()
	{
		// Syncs the chat button state to the stored guild alarm flag before the base class opens
		// the window.
		if (uiChattingButton != null)
		{
			if (GameConfig.instance.chattingGuildAlarm == true)
			{
				uiChattingButton.state = ButtonState.On;
			}
			else
			{
				uiChattingButton.state = ButtonState.Off;
			}
		}

		return base.OpenWindow();
	}

	public override bool CloseWindow()
	{
		return base.CloseWindow();
	}


	//-----------------------------------------------------------------------
	// Public methods
	//-----------------------------------------------------------------------

	public void InitAsMenu(MenuType menuType)
	{
		// The stamina indices are looked up from the menuType argument, so they are correct even
		// before currentMenuType is updated.
		staminaIndex = GetIndexAsCostType(menuType, RewardType.Stamina);		// Dungeon과 월드맵에서의 체력 표현이 서로 다르기 때문에 인덱스를 갱신
		pvpStaminaIndex = GetIndexAsCostType(menuType, RewardType.PVPStaminaPotion);

		// Must be set before Refresh, which reads currentMenuType to choose each slot's type.
		currentMenuType = menuType;
		
		uiHomeButton.gameObject.SetActive(true);
		uiChattingButton.gameObject.SetActive(false);

		// set menu title
		uiMenuTitle.text = StringTableManager.GetString(menuType);
		uiBackground.SetActive(true);

		// Refresh returns how many cost slots it showed, used below to decide whether the info
		// group appears.
		int numOfRefreshCost = Refresh();

		// NightmareDungeon은 소탕티켓을 표시하고 어쩌구 저쩌구... 하기 귀찮아서 그냥 표시하게 했어옹 - 0-
		if (menuType == MenuType.NightmareDungeon || menuType == MenuType.NightmareDungeonList)
		{
			uiInfoGroup.gameObject.SetActive(true);
		}
		else
		{
			// For non-nightmare menus the info group is hidden when no slot was shown, e.g. a menu
			// with zero cost types gives numOfRefreshCost 0.
			if (numOfRefreshCost == 0)
			{
				uiInfoGroup.gameObject.SetActive(false);
			}
			else
			{
				uiInfoGroup.gameObject.SetActive(true);
			}
		}

		// The background is enabled above and then switched off for these detail menus, so the
		// final state depends on this switch.
		switch (menuType)
		{
			case MenuType.DungeonNormalDetailInfo:
			case MenuType.DungeonScenarioDetailInfo:
			case MenuType.DimensionDetailInfo:
			case MenuType.GuildRaidDetailInfo:
			case MenuType.DefenseDetailInfo:
			case MenuType.NightmareDungeon:
			case MenuType.TicketDungeonDetailInfo:
				uiBackground.SetActive(false);
				break;
		}

		// The guide-quest button appears only outside visit mode and only while the current sub
		// quest is in Start state; its "new" badge shows until the quest is marked checked.
		if(GUIManager.instance.visitMode == VisitMode.None)
		{
			// 예약 퀘스트 있으면 버튼 표시
			if(GuideQuestManager.instance.CurrentQuestSub != null && 
				GuideQuestManager.instance.CurrentQuestSub.state == GuideQuestState.Start)
			{
				uiShowGuideQuestButton.gameObject.SetActive(true);
				uiShowGuideQuestNew.gameObject.SetActive(!GuideQuestManager.instance.CurrentQuestSub.IsChecked);
			}
			else
			{
				uiShowGuideQuestButton.gameObject.SetActive(false);
			}
		}
		else
		{
			uiShowGuideQuestButton.gameObject.SetActive(false);
		}
	}
	public void SetTitle(string title)			// 타이틀 메뉴 이름 설정
	{
		uiMenuTitle.text = title;
	}

	/// <summary>
	/// Walks every cost element and asks GameRule for the menu's type at that index. None hides the
	/// slot; any other type shows and fills it. For types [Stamina, None, Diamond] slots 0 and 2
	/// show, slot 1 hides, and 2 is returned.
	/// </summary>
	public int Refresh()		// 타이머 정보 갱신
	{
		int n = 0;

		for(int i = 0; i < uiCostElements.Length; i++)
		{
			RewardType type = GameRule.GetCostTypeInMenuAtIndex(currentMenuType, i);

			if(type == RewardType.None)
			{
				// no data
				uiCostElements[i].gameObject.SetActive(false);
			}
			else
			{
				uiCostElements[i].gameObject.SetActive(true);

				SetCostType(uiCostElements[i], type);
				++n;
			}
		}

		return n;
	}

	/// <summary>
	/// Overrides a single slot outside the menu table; an index at or beyond the element count is
	/// ignored.
	/// </summary>
	public void setInfoGroup(RewardType rewardType, int index)
	{
		if(index >= uiCostElements.Length)
		{
			return;
		}

		// Hidden first, then re-shown below if any slot remains active, so an all-hidden row hides
		// the group.
		uiInfoGroup.gameObject.SetActive( false );

		if (rewardType == RewardType.None)
		{
			uiCostElements[index].gameObject.SetActive(false);
		}
		else
		{
			uiCostElements[index].gameObject.SetActive(true);
			SetCostType(uiCostElements[index], rewardType);
		}

		for(int i = 0; i < uiCostElements.Length; ++i)
		{
			if(uiCostElements[i].gameObject.activeSelf == true)
			{
				uiInfoGroup.gameObject.SetActive(true);
				break;
			}
		}

		// Recomputed because the slot just changed may now hold or lose stamina.
		staminaIndex = GetIndexAsCostType(currentMenuType, RewardType.Stamina);		// Dungeon과 월드맵에서의 체력 표현이 서로 다르기 때문에 인덱스를 갱신
		pvpStaminaIndex = GetIndexAsCostType(currentMenuType, RewardType.PVPStaminaPotion);
	}

	public void HideHomeButton()		// 로비에서는 홈버튼 필요 없음
	{
		uiHomeButton.gameObject.SetActive( false );
	}

	public void HideBackground()
	{
	}

	/// <summary>
	/// Ignored while the window is closed, so no slot is refreshed until it is opened again.
	/// </summary>
	protected void OnUpdateItem(int itemID)
	{
		if(!isOpened)
			return;

		// Maps the changed item to its reward type and re-renders that slot only if the current
		// menu shows that type.
		switch(itemID)
		{
		case (int)ItemID.Diamond:
			{
				RewardType type = RewardType.Diamond;
				int		   index = GetIndexAsCostType(currentMenuType, type);

				if(Global.IsValidValue(index) == true)
				{
					SetCostType(uiCostElements[index], type);
				}
			}
			break;

		case (int)ItemID.PerpectOfDivert:
			{
				RewardType type = RewardType.PerpectDivert;
				int		   index = GetIndexAsCostType(currentMenuType, type);

				if(Global.IsValidValue(index) == true)
				{
					SetCostType(uiCostElements[index], type);
				}
			}
			break;

		case (int)ItemID.Divert_Grade1:
			{
				RewardType type = RewardType.Divert1Grade;
				int		   index = GetIndexAsCostType(currentMenuType, type);

				if(Global.IsValidValue(index) == true)
				{
					SetCostType(uiCostElements[index], type);
				}
			}
			break;
		case (int)ItemID.Divert_Grade2:
			{
				RewardType type = RewardType.Divert2Grade;
				int		   index = GetIndexAsCostType(currentMenuType, type);

				if(Global.IsValidValue(index) == true)
				{
					SetCostType(uiCostElements[index], type);
				}
			}
			break;

		case (int)ItemID.Divert_Grade3:
			{
				RewardType type = RewardType.Divert3Grade;
				int		   index = GetIndexAsCostType(currentMenuType, type);

				if(Global.IsValidValue(index) == true)
				{
					SetCostType(uiCostElements[index], type);
				}
			}
			break;

		case (int)ItemID.Divert_Grade4:
			{
				RewardType type = RewardType.Divert4Grade;
				int		   index = GetIndexAsCostType(currentMenuType, type);

				if(Global.IsValidValue(index) == true)
				{
					SetCostType(uiCostElements[index], type);
				}
			}
			break;

		case (int)ItemID.Divert_Grade5:
			{
				RewardType type = RewardType.Divert5Grade;
				int		   index = GetIndexAsCostType(currentMenuType, type);

				if(Global.IsValidValue(index) == true)
				{
					SetCostType(uiCostElements[index], type);
				}
			}
			break;

		case (int)ItemID.SoulStone: 
			{
				RewardType type = RewardType.SoulStone;
				int		   index = GetIndexAsCostType(currentMenuType, type);

				if(Global.IsValidValue(index) == true)
				{
					SetCostType(uiCostElements[index], type);
				}
			}
			break;

		case (int)ItemID.GearChangePieceMark: 
			{
				RewardType type = RewardType.SoulGearChangePiece;
				int		   index = GetIndexAsCostType(currentMenuType, type);

				if(Global.IsValidValue(index) == true)
				{
					SetCostType(uiCostElements[index], type);
				}
			}
			break;

		case (int)ItemID.GearChange: 
			{
				RewardType type = RewardType.SoulGearChange;
				int		   index = GetIndexAsCostType(currentMenuType, type);

				if(Global.IsValidValue(index) == true)
				{
					SetCostType(uiCostElements[index], type);
				}
			}
			break;

		// This literal id updates the SoulGearChangeForMark slot.
		case 2555905: 
			{
				RewardType type = RewardType.SoulGearChangeForMark;
				int		   index = GetIndexAsCostType(currentMenuType, type);

				if(Global.IsValidValue(index) == true)
				{
					SetCostType(uiCostElements[index], type);
				}
			}
			break;

		case (int)ItemID.DefenseCoinTier1: 
			{
				RewardType type = RewardType.DefenseCoin1;
				int		   index = GetIndexAsCostType(currentMenuType, type);

				if(Global.IsValidValue(index) == true)
				{
					SetCostType(uiCostElements[index], type);
				}
			}
			break;

		case (int)ItemID.DefenseCoinTier2: 
			{
				RewardType type = RewardType.DefenseCoin2;
				int		   index = GetIndexAsCostType(currentMenuType, type);

				if(Global.IsValidValue(index) == true)
				{
					SetCostType(uiCostElements[index], type);
				}
			}
			break;

		case (int)ItemID.DefenseCoinTier3: 
			{
				RewardType type = RewardType.DefenseCoin3;
				int		   index = GetIndexAsCostType(currentMenuType, type);

				if(Global.IsValidValue(index) == true)
				{
					SetCostType(uiCostElements[index], type);
				}
			}
			break;

		case (int)ItemID.WorldBossCoin:
			{
				RewardType type = RewardType.WorldBossCoin;
				int		   index = GetIndexAsCostType(currentMenuType, type);

				if(Global.IsValidValue(index) == true)
				{
					SetCostType(uiCostElements[index], type);
				}
			}
			break;
		}

		{
			// Runs after every item update whatever the id, so the sweep slot is refreshed on any
			// item change.
			RewardType type = RewardType.SweepItem;
			int		   index = GetIndexAsCostType(currentMenuType, type);

			if(Global.IsValidValue(index) == true)
			{
				SetCostType(uiCostElements[index], type);
			}
		}
	}


	//-----------------------------------------------------------------------
	// Event Handler
	//-----------------------------------------------------------------------
	public void OnCloseButtonPressed(GameObject go)
	{
		// The cancel sound plays only when someone is subscribed; with no handler the click is
		// silent.
		if(OnCloseButtonInLordInfoEvent != null)
		{
			SoundManager.PlayTouchSound(UITouchSoundType.ButtonCancel);
			OnCloseButtonInLordInfoEvent();
		}
	}

	void OnHomeButtonPressed(GameObject go)
	{
		if(OnHomeButtonInLordInfoEvent != null)
		{
			SoundManager.PlayTouchSound(UITouchSoundType.ButtonCancel);
			OnHomeButtonInLordInfoEvent();
		}
	}

	void OnChattingButtonClick(GameObject go)
	{
		SoundManager.PlayTouchSound(UITouchSoundType.ButtonOK);

		GUIManager.instance.OpenWindow(WindowType.Chatting);
	}

	void OnShowGuideQuestButtonClicked(GameObject go)
	{
		SoundManager.PlayTouchSound(UITouchSoundType.ButtonOK);

		// 퀘스트 창을 연다
		GUIManager.instance.OpenWindow(WindowType.GuideQuestPopupGUI);

		// 퀘스트창을 열었으므로 아이콘 신 표시를 끈다
		if(uiShowGuideQuestNew != null)
			uiShowGuideQuestNew.gameObject.SetActive(false);

		if(GuideQuestManager.instance.CurrentQuestSub != null)
			GuideQuestManager.instance.CurrentQuestSub.IsChecked = true;
	}

	/// <summary>
	/// Mirrors OnOpenWindow's state logic for live alarm changes pushed while enabled.
	/// </summary>
	void OnChattingGuildNewAlram(bool isNew)
	{
		if (uiChattingButton != null)
		{
			if (isNew == true)
			{
				uiChattingButton.state = ButtonState.On;
			}
			else
			{
				uiChattingButton.state = ButtonState.Off;
			}
		}
	}

	public void WindowInit()
	{
		// Anchors the zoom sprite to the camera object found by path, with zero offsets on all
		// sides.
		uiSpriteZoomParent.SetAnchor(UnityEngine.GameObject.Find("GUI/GameGUI/Camera"), 0, 0, 0, 0);
	}

	public void UpdateDataGUI(int amount, RewardType rewardtype)
	{					
		// The reward type must be present in the current menu for this index to address a real
		// slot.
		int		   index = GetIndexAsCostType(currentMenuType, rewardtype);
		// Reads the current displayed amount (commas stripped) and adds the delta. For example
		// "1,200" with amount -200 gives 1000, which is re-rendered through the integer SetCost.
		int		   curvalue = int.Parse(uiCostElements[index].value);
		curvalue += amount;

		uiCostElements[index].SetCost(rewardtype, curvalue);

	}

	public void OnRegisterEventButton(TutorialEventButton evnetbtn, Transform tutorialPanelTrans, TutorialUIBtnPhase uiType)
	{
		GameObject button = null;

		// All three tutorial phases point at the close button.
		switch(uiType)
		{
		case TutorialUIBtnPhase.WorldMapBackButton:
		case TutorialUIBtnPhase.RegionExit:
			{
				button = this.uiCloseButton.gameObject;
			}
			break;

		case TutorialUIBtnPhase.LaboratoryExitButton:
			{
				button = this.uiCloseButton.gameObject;
			}
			break;
		}

		// Registers with the tutorial only when the close button is active itself, so a hidden
		// button is not highlighted.
		if(button != null && button.activeSelf == true)
			evnetbtn.SetEventGameObject(button, button.transform.parent, -1, true, true);		// 이벤트
	}
}
