/*
 * Shows the nightmare dungeon list for one region, along with the hero or merchant NPC tied to
 * that region; tab buttons filter the region's routes. The lobby calls SetNightmareDungeonHeroInfo
 * to choose the creature and region, then OpenWindow resets the tabs, selects a tab and fills the
 * hero panel. Every tab change goes through SelectTab, which stores the tab, rebuilds
 * routeDataList and drives the recycled scroll view, whose callback binds one route per row. The
 * creature ID and tab are mirrored into DungeonNightmareManager through their property setters, so
 * a later OpenWindow can restore the last tab.
 */
using System.Collections.Generic;
using UnityEngine;

public class NightmareDungeonListMenuGUI : WindowGUI
{
	[SerializeField]	public UILabel uiRegionName;
	/// <summary>
	/// A tab's index is compared with DungeonData.miNo to pick its routes; Awake labels the first
	/// four entries, so the array needs at least four.
	/// </summary>
	[SerializeField]   private SpriteOnOff[] uiTabButton;
	[SerializeField]	protected UIScrollView2 uiScrollView;

	[SerializeField]	private UILabel uiNightmareLamp;
	[SerializeField]	private UILabel uiNightmareLampTitle;
	[SerializeField]	private UIButton uiLampBtn;

	[SerializeField]	private HeroInfoCreature3D uiCreature3dModel;
	[SerializeField]	private GameObject uiNightmareNPCparent;

	[SerializeField]	private UILabel uiName;
	[SerializeField]	private UILabel uiTitle;
	[SerializeField]	private GradesGroupGUI uiGrades;
	[SerializeField]	private UISprite uiJobType;
	[SerializeField]	private UISprite uiCombatType;

	/// <summary>
	/// Entry 0 is shown while nightmare stamina is below its maximum, otherwise the entry at the
	/// selected tab index plus one, so this array needs one more element than the highest tab index
	/// used.
	/// </summary>
	[SerializeField]	private GameObject[] uiBgEffectGroup;
	/// <summary>
	/// Element 0 steps to the previous available region; any other element steps to the next one.
	/// </summary>
	[SerializeField]	private UIButton[] uiHeroChangeBtn;

	/// <summary>
	/// Created on first need for the merchant NPC display, then reused until OnDestroy destroys it.
	/// </summary>
	private GameObject uiNightmareNPCModel;
	[SerializeField]	private GameObject uiNightmareNPCTouchBox;

	/// <summary>
	/// Regions the hero change buttons cycle through, built by SetNightmareDungeonHeroInfo; null
	/// until that method runs.
	/// </summary>
	private List<RegionData> listAvailableRegions;

	/// <summary>
	/// Setting the tab also records it in DungeonNightmareManager, where OpenWindow reads it back
	/// through SelectedRouteTab.
	/// </summary>
	public int SelectedTabIndex
	{
		get { return selectedTabIndex; }
		set
		{
			selectedTabIndex = value;
			DungeonNightmareManager.instance.SetSelectedRouteTab(selectedTabIndex);
		}
	}

	/// <summary>
	/// -1 means no tab is selected; Init writes this field directly, so that reset is not sent to
	/// the manager.
	/// </summary>
	private int selectedTabIndex = -1;
	/// <summary>
	/// A position in listAvailableRegions, not a region ID.
	/// </summary>
	private int selectedRegionIndex = -1;
	/// <summary>
	/// Pooled rows the scroll callback has bound at least once; searched by
	/// GetRecommendedDungeonElement and destroyed in OnDestroy.
	/// </summary>
	protected List<UIListItem> scrollItems = new List<UIListItem>();

	/// <summary>
	/// Setting the ID also records it in DungeonNightmareManager; while it is invalid, OpenWindow
	/// starts on tab 0.
	/// </summary>
	public int NightmareCreatureID
	{
		get { return nightmareCreatureID;  }
		set
		{
			nightmareCreatureID = value;
			DungeonNightmareManager.instance.SetSelectedCreatureId(value);
		}
	}

	private int nightmareCreatureID = -1;
	private int regionID = -1;
	/// <summary>
	/// Routes of the current region for the selected tab, in DungeonManager.routeDatas order, so a
	/// scroll index is also an index into this list.
	/// </summary>
	private List<RouteData> routeDataList = new List<RouteData>();

	protected override void Awake()
	{
		uiNightmareLampTitle.text = StringTableManager.GetString(UIText.NightmareLamp);

		// Tab order here fixes which miNo value each tab index selects.
		uiTabButton[0].SetLabel(StringTableManager.GetString(UIText.Normal));
		uiTabButton[1].SetLabel(StringTableManager.GetString(UIText.Hard));
		uiTabButton[2].SetLabel(StringTableManager.GetString(UIText.Hell));
		uiTabButton[3].SetLabel(StringTableManager.GetString(UIText.Chaos));
	}
	protected override void OnEnable()
	{
		LordInfoGUI lordInfo = GUIManager.instance.GetWindow(WindowType.LordInfo) as LordInfoGUI;
		lordInfo.AddOnCloseButtonInLordInfoEvent(OnCloseButtonPressed);
		lordInfo.OnHomeButtonInLordInfoEvent += OnHomeButtonPressed;
		lordInfo.OpenWindow();

		WidgetGUIPrefabs widget = GUIManager.instance.GetWindow(WindowType.WidgetGUIPrefabs) as WidgetGUIPrefabs;
		// The scroll view starts with zero items; DungeonListActivate supplies the real count once
		// a tab is selected.
		uiScrollView.Init(0, UpdateItemsAsDraggable, widget.worldDungeonListItemPrefab.gameObject);

		if (gameObject.activeSelf)
		{
			uiScrollView.UpdateItemCallback();
		}

		// Every handler added below is removed in OnDisable, so repeated enable and disable cycles
		// do not stack duplicate subscriptions.
		UIEventListener.Get(uiLampBtn.gameObject).onClick += OnShowNightmareCheckPopup;

		for (int i = 0; i < uiTabButton.Length; i++)
		{
			UIEventListener.Get(uiTabButton[i].gameObject).onClick += OnTabPressed;
		}

		for (int i = 0; i < uiHeroChangeBtn.Length; i++)
		{
			UIEventListener.Get(uiHeroChangeBtn[i].gameObject).onClick += OnHeroChangeBtnPressed;
		}

		UIEventListener.Get(uiNightmareNPCTouchBox.gameObject).onDrag += OnDragNPCModel;
		UIEventListener.Get(uiNightmareNPCTouchBox.gameObject).onClick += OnTouchNPCModel;
	}
	protected override void OnDisable()
	{
		LordInfoGUI lordInfo = GUIManager.instance.GetWindow(WindowType.LordInfo) as LordInfoGUI;
		if (lordInfo != null)
		{
			lordInfo.SubOnCloseButtonInLordInfoEvent(OnCloseButtonPressed);
			lordInfo.OnHomeButtonInLordInfoEvent -= OnHomeButtonPressed;
			lordInfo.CloseWindow();
		}

		// With the routes dropped, any row callback before the next SelectTab finds an empty list
		// and hides its row.
		routeDataList.Clear();

		if (uiLampBtn != null)
		{
			UIEventListener.Get(uiLampBtn.gameObject).onClick -= OnShowNightmareCheckPopup;
		}

		for (int i = 0; i < uiTabButton.Length; i++)
		{
			if (uiTabButton[i] != null)
			{
				UIEventListener.Get(uiTabButton[i].gameObject).onClick -= OnTabPressed;
			}
		}

		for (int i = 0; i < uiHeroChangeBtn.Length; i++)
		{
			if (uiHeroChangeBtn[i] != null)
			{
				UIEventListener.Get(uiHeroChangeBtn[i].gameObject).onClick -= OnHeroChangeBtnPressed;
			}
		}

		if (uiCreature3dModel != null)
		{
			uiCreature3dModel.SetVisibleCreature(false);
		}

		if (uiNightmareNPCTouchBox != null)
		{
			UIEventListener.Get(uiNightmareNPCTouchBox.gameObject).onDrag -= OnDragNPCModel;
			UIEventListener.Get(uiNightmareNPCTouchBox.gameObject).onClick -= OnTouchNPCModel;
		}
	}
	protected override void Start()
	{
	}
	protected override void OnDestroy()
	{
		// Only rows recorded by the scroll callback are destroyed by this loop.
		for (int i = 0; i < scrollItems.Count; i++)
		{
			if (scrollItems[i] != null)
			{
				scrollItems[i].Target.Destroy();
			}
		}

		if (listAvailableRegions != null)
		{
			listAvailableRegions.Clear();
		}
		routeDataList.Clear();

		if (uiNightmareNPCModel != null)
		{
			uiNightmareNPCModel.Destroy();
		}

		if (uiNightmareNPCTouchBox != null)
		{
			uiNightmareNPCTouchBox.Destroy();
		}
	}

	public override bool OpenWindow()
	{
		bool isOpen = base.OpenWindow();

		// Init turns every tab and background effect off before a tab is chosen below.
		Init();
		
		// 보여지는 던전리스트 초기화
		if (Global.IsInvalidValue(NightmareCreatureID))
		{
			// No creature has been chosen, so the list starts on the first tab.
			SelectTab(0);
		}
		else
		{
			// Restores the tab saved through the SelectedTabIndex setter on the previous
			// selection.
			SelectTab(DungeonNightmareManager.instance.SelectedRouteTab);
		}

		// The hero panel is filled after SelectTab; for the merchant it hides every tab except the
		// first, and for a hero it shows them all again.
		InitNightmareHeroInfo();

		return isOpen;
	}
	private void Init()
	{
		LordInfoGUI lordInfo = GUIManager.instance.GetWindow(WindowType.LordInfo) as LordInfoGUI;
		lordInfo.InitAsMenu(MenuType.NightmareDungeonList);

		LordUser lordUser = LordUserManager.instance.lordUser;
		string lampString = DungeonNightmareManager.instance.GetNightmareLampString();
		uiNightmareLamp.text = string.Format(StringTableManager.GetString(UIText.NightmareLampNumber), lampString, lordUser.maxNightmareStamina);
		
		// Full stamina switches to the nightmare lobby music; anything less keeps the regular
		// lobby music.
		if (lordUser.nightmareStamina >= lordUser.maxNightmareStamina)
		{
			SoundManager.PlayBGM(SoundSceneType.NightmareLobby);
		}
		else
		{
			SoundManager.PlayBGM(SoundSceneType.Lobby);
		}		

		selectedTabIndex = -1;
		// Relies on uiBgEffectGroup having at least as many entries as uiTabButton.
		for (int i = 0; i < uiTabButton.Length; i++)
		{
			uiTabButton[i].state = ButtonState.Off;
			uiBgEffectGroup[i].SetActive(false);
		}
	}
	private void InitNightmareHeroInfo()
	{
		uiCreature3dModel.gameObject.SetActive(false);
		uiNightmareNPCparent.SetActive(false);
		// When the user owns no creature matching NightmareCreatureID, the merchant NPC is shown
		// instead of a hero model.
		InventoryCreatureData ICD = InventoryCreatureManager.instance.GetItemAsSameCreature(NightmareCreatureID);

		if (ICD == null)
		{
			// npc
			uiNightmareNPCparent.SetActive(true);
			// Only the first tab stays visible for the merchant.
			for (int i = 1; i < uiTabButton.Length; i++)
			{
				uiTabButton[i].gameObject.SetActive(false);
			}
			uiCreature3dModel.SetVisibleCreature(false);
			if (uiNightmareNPCModel == null)
			{
				uiNightmareNPCModel = ResourceManager.CreateNightmareNPCGameObject();
			}
			GUIManager.instance.SetModelScale(uiNightmareNPCModel, uiNightmareNPCparent.transform, GameDefs.modelScaleMultiInCostume);
			// Assigned after SetModelScale, so this fixed value is the model's final local scale.
			uiNightmareNPCModel.transform.localScale = new Vector3(62f, 62f, 62f);
			uiNightmareNPCModel.SetActive(true);

			// A grade of -1 is passed because there is no creature to take a grade from.
			uiGrades.UpdateDisplay(-1);
			uiJobType.gameObject.SetActive(false);
			uiCombatType.gameObject.SetActive(false);
			uiName.text = StringTableManager.GetStringAtValue(91175); // 1175 이리스
			uiTitle.text = StringTableManager.GetStringAtValue(91174); // 1174 몽환의상인
		}
		else
		{
			// creature
			uiCreature3dModel.gameObject.SetActive(true);
			for (int i = 1; i < uiTabButton.Length; i++)
			{
				uiTabButton[i].gameObject.SetActive(true);
			}
			uiCreature3dModel.UpdateDisplay(ICD);
			uiCreature3dModel.SetVisibleCreature(true);
			if (uiNightmareNPCModel != null)
			{
				uiNightmareNPCModel.SetActive(false);
			}
			uiGrades.UpdateDisplay(ICD.grade);
			CreatureData CD = ICD.data;
			// The job type is derived from the creature ID's numbering, while the combat type is
			// read straight from the creature data.
			GameRule.CreatureNumberingInfo creatureNumberingInfo = GameRule.GetCreatureNumbering(CD.creatureId);
			uiJobType.spriteName = SpriteManager.GetJobType(creatureNumberingInfo.jobType);
			uiCombatType.spriteName = SpriteManager.GetCombatType((CombatType)CD.combatType);
			uiJobType.gameObject.SetActive(true);
			uiCombatType.gameObject.SetActive(true);
			uiName.text = CD.name;
			uiTitle.text = CD.title;
		}
	}

	public void DungeonListActivate()
	{
		// 지정된 타입에 해당하는 던전을 리스트에 갱신
		RegionData regionData = DungeonManager.instance.CurRegion;
		regionID = regionData.regionId;			// 지역ID

		uiRegionName.text = regionData.regionName;		// 지역명

		// 탭에 해당하는 던전리스트만 초기화
		InitRouteDataList(SelectedTabIndex);

		// 업데이트 할 대상 아이템 초기화
		scrollItems.Clear();

		// The new total is set before the position reset, so the rows bound afterwards index into
		// the rebuilt routeDataList.
		uiScrollView.UpdateTotalCount(routeDataList.Count);

		// 위치를 리셋
		bool needToUpdate = uiScrollView.ResetPosition();

		// Posistion 이 바뀌지 않으면 업데이트
		if(!needToUpdate)
		{
			uiScrollView.UpdateItemCallback();
		}

		// -1 when the recommended dungeon is not in this tab's list, in which case the list stays
		// at its reset position.
		int weekStageIndex = GetRecommendedDungeonIndex();

		if (Global.IsValidValue(weekStageIndex))
		{
			uiScrollView.ScrollMoveMiddleAtIndex(weekStageIndex);
		}
	}

	/// <summary>
	/// Rebuilds routeDataList for one tab. A dungeon with dgType 4 is skipped while its predgId
	/// dungeon is not cleared, whatever its miNo. Every other route is kept only when its miNo
	/// equals the tab index. For example, routes with miNo 0, 1 and 0 and tab 0 give a two-item
	/// list.
	/// </summary>
	protected void InitRouteDataList(int selectedTabIndex)
	{
		routeDataList.Clear();
		int count = DungeonManager.instance.routeDatas.Count;

		WidgetGUIPrefabs widget = GUIManager.instance.GetWindow(WindowType.WidgetGUIPrefabs) as WidgetGUIPrefabs;
		
		for (int i = 0; i < count; i++)
		{
			RouteData RD = DungeonManager.instance.routeDatas[i];

			DungeonData DD = DungeonDataManager.GetData(RD.dgId);

			// 던전이 빠른 달성으로 아직 막혀 있고,
			if (DD.dgType == 4 &&
				 !DungeonManager.instance.isClearDungeon(RD.predgId, false))
			{
				continue;
			}

			// 탭 넘버에 해당하는 던전만(스토리/어비스/빠른/위클리 등) 던전아이템을 만든다
			if (DD.miNo == selectedTabIndex)
			{
				// 대상에 추가
				routeDataList.Add(RD);
			}
		}
	}

	/// <summary>
	/// Scroll callback for one row. An invalid index, or one past routeDataList, hides the row. A
	/// cleared dungeon is drawn on but not marked current. An uncleared one is drawn on and marked
	/// current when CheckDungeonClearOrRoute allows it, and drawn off otherwise.
	/// </summary>
	protected void UpdateItemsAsDraggable(UIListItem item, int index)
	{
		if (Global.IsInvalidValue(index))
		{
			item.Target.SetActive(false);
			return;
		}
		if (index >= routeDataList.Count)
		{
			item.Target.SetActive(false);
			return;
		}

		WorldDungeonListItem dungeonItem = item.Target.GetComponent<WorldDungeonListItem>();

		int routeDataCount = routeDataList.Count;
		RegionData regionData = DungeonManager.instance.CurRegion;
		GameStageType gameStageType = GameRule.GetGameStageTypeFromRegionId(regionData.regionId);

		RouteData RD = routeDataList[index];
		DungeonData DD = DungeonDataManager.GetData(RD.dgId);

		if (DungeonManager.instance.isClearDungeon(DD.dgId, false))
		{
			// 클리어한 던전은 무조건 처음부터 할 수 있다.
			dungeonItem.UpdateDungeonElement(DD, gameStageType, RD.routeId, ButtonState.On);
			dungeonItem.SetCurrentDungeon(false);
		}
		else
		{
			// 클리어하지 못한 던전은 다음번 기회가 주어진다.
			bool bCheck = GameRule.CheckDungeonClearOrRoute(DD.dgId);
			if (bCheck)
			{
				dungeonItem.UpdateDungeonElement(DD, gameStageType, RD.routeId, ButtonState.On);
				dungeonItem.SetCurrentDungeon(true);
			} 
			else
			{
				dungeonItem.UpdateDungeonElement(DD, gameStageType, RD.routeId, ButtonState.Off);
				dungeonItem.SetCurrentDungeon(false);
			}
		}

		item.Target.SetActive(true);

		// Each pooled item is recorded once, however often it is rebound to another route.
		if (!scrollItems.Contains(item))
		{
			scrollItems.Add(item);
		}
	}

	/// <summary>
	/// Picks the dungeon to scroll to: the region's last possible dungeon first, then
	/// recentDungeonDetail, and -1 when both are invalid.
	/// </summary>
	protected virtual int GetRecommendedDungeonID()
	{
		// 지역의 마지막 던전을 가리킨다
		int regionLastDungeon = DungeonManager.instance.GetLastPossibleDungeonInRegion(DungeonManager.instance.curRegionId, true);
		if (Global.IsValidValue(regionLastDungeon))
		{
			return regionLastDungeon;
		}
		else
		{
			// 최근 던전으로 이동
			// 예를들어, 유저가 이미 가장 최신 던전까지 갔다면 그 다음 던전이 없으므로 최근 던전으로 이동한다.
			int recentNextDungeon = DungeonManager.instance.recentDungeonDetail;
			if (Global.IsValidValue(recentNextDungeon))
			{
				return recentNextDungeon;
			}
			else
			{
				// 없다면 지정 안함
				return -1;
			}
		}
	}


	/// <summary>
	/// Compares only rows in scrollItems, by the dungeonId each one last displayed, so it returns
	/// null when no bound row shows the recommended dungeon.
	/// </summary>
	protected virtual UIListItem GetRecommendedDungeonElement()
	{
		int stageIndex = GetRecommendedDungeonID();

		for (int i = 0; i < scrollItems.Count; i++)
		{
			WorldDungeonListItem worldDungeonListItem = scrollItems[i].Target.GetComponent<WorldDungeonListItem>();
			if (worldDungeonListItem.dungeonId == stageIndex)
			{
				return scrollItems[i];
			}
		}

		return null;
	}

	/// <summary>
	/// Maps the recommended dungeon ID to its position in routeDataList, which is the scroll index;
	/// if it is the third route of the tab, the result is 2.
	/// </summary>
	protected int GetRecommendedDungeonIndex()
	{
		int stageIndex = GetRecommendedDungeonID();

		for (int i = 0; i < routeDataList.Count; i++)
		{
			RouteData RD = routeDataList[i];
			DungeonData DD = DungeonDataManager.GetData(RD.dgId);
			if (DD.dgId == stageIndex)
			{
				return i;
			}
		}

		return -1;
	}

	/// <summary>
	/// Called before OpenWindow to choose the hero. It collects the nightmare regions whose target
	/// creature the user owns, plus any region whose converted target is -1 (the merchant), keeping
	/// the manager's order. It then makes the first collected region matching the creature current
	/// and remembers its position for the hero change buttons.
	/// </summary>
	public void SetNightmareDungeonHeroInfo(int creatureID)
	{
		NightmareCreatureID = creatureID;

		// targetCreature에 마스터 캐릭터 ID가 들어있음
		listAvailableRegions = new List<RegionData>();
		foreach (RegionData RD in DungeonNightmareManager.instance.ListNightmareRegions)
		{
			// The stored target is passed to ConvertHexU32 as its decimal string, and the result
			// is compared with creature IDs.
			int Hex = DataFunc.ConvertHexU32(RD.targetCreature.ToString());
			var Item = InventoryCreatureManager.instance.GetItemAsSameCreature(Hex);
			if (Item != null)
			{
				// 보유 반지에 대한 던전만 보여준다
				listAvailableRegions.Add(RD);
			}
			else if (Hex == -1)
			{
				// 상인은 추가한다
				listAvailableRegions.Add(RD);
			}
		}

		int nightmareRegionId = -1;
		foreach (RegionData RD in listAvailableRegions)
		{
			if (GameRule.IsSameCreature(DataFunc.ConvertHexU32(RD.targetCreature.ToString()), NightmareCreatureID))
			{
				nightmareRegionId = RD.regionId;
				break;
			}
		}

		// With no matching region, the current region and selectedRegionIndex are left as they
		// were.
		if (Global.IsInvalidValue(nightmareRegionId))
		{
			return;
		}
		else
		{
			DungeonManager.instance.SetCurrentRegion(nightmareRegionId);

			for (int i = 0; i < listAvailableRegions.Count; i++)
			{
				if (listAvailableRegions[i].regionId == nightmareRegionId)
				{
					selectedRegionIndex = i;
					break;
				}
			}
		}
	}

	/// <summary>
	/// Needs listAvailableRegions from SetNightmareDungeonHeroInfo. The index wraps both ways: with
	/// 3 regions, previous from 0 gives 2 and next from 2 gives 0. A selectedRegionIndex still at
	/// -1 goes to 0 on next and to the last region on previous.
	/// </summary>
	private void OnHeroChangeBtnPressed(GameObject go)
	{
		// 유저가 가지고 있는 캐릭터로 지역을 이동한다.
		SoundManager.PlayTouchSound(UITouchSoundType.ButtonOK);
		if (go == uiHeroChangeBtn[0].gameObject)
		{
			if ((selectedRegionIndex - 1) < 0)
			{
				selectedRegionIndex = listAvailableRegions.Count - 1;
			}
			else
			{
				selectedRegionIndex--;
			}
		}
		else
		{
			if ((selectedRegionIndex + 1) >= listAvailableRegions.Count)
			{
				selectedRegionIndex = 0;
			}
			else
			{
				selectedRegionIndex++;
			}
		}

		RegionData RD = listAvailableRegions[selectedRegionIndex];
		// The region must be set before SelectTab, since DungeonListActivate reads
		// DungeonManager.CurRegion.
		DungeonManager.instance.SetCurrentRegion(RD.regionId);		
		NightmareCreatureID = DataFunc.ConvertHexU32(RD.targetCreature.ToString());
		// Changing hero always returns to the first tab, which is the only one the merchant shows.
		SelectTab(0);		
		InitNightmareHeroInfo();
	}

	private void OnTabPressed(GameObject go)
	{
		SoundManager.PlayTouchSound(UITouchSoundType.ButtonOK);
		for (int i = 0; i < uiTabButton.Length; i++)
		{
			if (uiTabButton[i].gameObject == go)
			{
				SelectTab(i);
				break;
			}
		}
	}

	/// <summary>
	/// Central tab switch: stores the tab, lights only that button, rebuilds the list, then picks
	/// the background effect; with full stamina, tab 2 shows effect entry 3.
	/// </summary>
	void SelectTab(int index)
	{
		SelectedTabIndex = index;
		for (int i = 0; i < uiTabButton.Length; i++)
		{
			if (i == SelectedTabIndex)
			{
				uiTabButton[i].state = ButtonState.On;
			}
			else
			{
				uiTabButton[i].state = ButtonState.Off;
			}
		}

		// Runs after the tab is stored, because InitRouteDataList is given SelectedTabIndex.
		DungeonListActivate();

		for (int i = 0; i < uiBgEffectGroup.Length; i++)
		{
			uiBgEffectGroup[i].SetActive(false);
		}

		LordUser lordUser = LordUserManager.instance.lordUser;
		if (lordUser.nightmareStamina < lordUser.maxNightmareStamina)
		{
			uiBgEffectGroup[0].SetActive(true);
		}
		else
		{
			uiBgEffectGroup[SelectedTabIndex + 1].SetActive(true);
		}
	}

	/// <summary>
	/// The popup is created through EventGenerator and then looked up; it opens, with a button
	/// sound, only if the lookup finds it.
	/// </summary>
	private void OnShowNightmareCheckPopup(GameObject go)
	{
		EventGenerator.instance.UpdateGUI(GUIEventType.Create, WindowType.NightmareCheckPopup);
		NightmareCheckPopup popup = GUIManager.instance.GetWindow<NightmareCheckPopup>(WindowType.NightmareCheckPopup);
		if (popup)
		{
			SoundManager.PlaySFX(UISoundType.Button_MainMenu, gameObject);
			popup.OpenWindow(); 
		}
	}

	private void OnCloseButtonPressed()
	{
		GUIManager.instance.dungeonGUIManager.ReturnNightmareLobby();
	}

	private void OnHomeButtonPressed()
	{
		GUIManager.instance.dungeonGUIManager.ReturnMainLobby();
	}

	private void OnDragNPCModel(GameObject go, Vector2 delta)
	{
		if (uiNightmareNPCModel == null)
		{
			return;
		}
		// A horizontal drag turns the model about the Y axis by half a degree per unit, opposite
		// to the drag; a delta.x of 20 turns it by -10 degrees.
		float force = -0.5f * delta.x;
		uiNightmareNPCModel.transform.Rotate(new Vector3(0, 1, 0), force);
	}

	/// <summary>
	/// A touch always restarts the animation, but a voice line is tried only if no animation was
	/// already playing; when the first PlayVoiceInLobby returns false, it is called once more.
	/// </summary>
	private void OnTouchNPCModel(GameObject go)
	{
		PrefabAnimationPlay anim = uiNightmareNPCModel.GetComponent<PrefabAnimationPlay>();
		if (anim == null)
		{
			Debug.LogError("No Nightmare NPC Animation");
			return;
		}
		bool isPlaying = anim.isAnimating;
		anim.PlayAnimation();

		if (isPlaying)
		{
			return;
		}

		bool result = anim.PlayVoiceInLobby();
		if (result)
		{
			return;
		}

		anim.PlayVoiceInLobby();
	}
}
