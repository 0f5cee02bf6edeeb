/*
 * Shows the dungeon list for the current region. The screen has a header with the region's name,
 * picture and clear progress, a row of event reward icons, a recycled scrolling list of dungeons,
 * and a row of gene portrait icons. OpenWindow calls Init, which reads DungeonManager.CurRegion,
 * picks the level type, refreshes the header and events, and then calls DungeonListActivate.
 * DungeonListActivate fills routeDataList, gives its count to the scroll view and scrolls to a
 * recommended dungeon. The scroll view then calls UpdateItemsAsDraggable for each visible slot,
 * with an index into routeDataList. The level button cycles dungeonLevelType through
 * UpdateDisplay, which saves the choice and rebuilds the list.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

public class WorldDungeonListMenuGUI : WindowGUI
{
	/// <summary>
	/// Horizontal step between gene icons in UpdateGene: icon n sits at x = 135 * n, so the third
	/// icon (n = 2) is at x = 270.
	/// </summary>
	const int gapPositionX = 135;

	// Header - region info
	[SerializeField] public UILabel uiRegionName;
	[SerializeField] UILabel uiRegionDesc;			// Description of this region
	[SerializeField] UISprite uiRegionImg;
	[SerializeField] public UISlider uiPercent;
	[SerializeField] public UILabel uiPercentLabel;
	[SerializeField] UILabel uiPercentTitle;

	/// <summary>
	/// These three arrays run in parallel by slot. UpdateRegionEvent fills slot setIndex in each of
	/// them together.
	/// </summary>
	[SerializeField] UIButton[] uiEventIconGroup;
	[SerializeField] UISprite[] uiEventIconSprite;
	[SerializeField] UILabel[] uiEventTooltipLabel;

	// Background
	[SerializeField] protected UISprite uiBackground;
	[SerializeField] protected UIScrollView2 uiScrollView;
	[SerializeField] GameObject uiIconParent;
	[SerializeField] UISprite uiIconGroupBg;
	[SerializeField] UIButton uiExplainBtn;

	[SerializeField] protected UISprite _uiSpriteZoomParent;

	private WindowType _reservedReturnMenu;
	public WindowType reservedReturnMenu
	{
		get { return _reservedReturnMenu; }
		set { _reservedReturnMenu = value; }
	}

	[SerializeField] SpriteOnOff uiLevelType;
	[SerializeField] UILabel uiLevelTitle;

	/// <summary>
	/// Level currently shown. It filters routeDataList and the gene icons by matching
	/// DungeonData.miNo, and it selects which clear data GetClearProgressRate reads.
	/// </summary>
	private DungeonInfinityLevelType dungeonLevelType;
	/// <summary>
	/// Highest level index for the region, taken from RegionData.miNo. A value of 0 makes Init hide
	/// the level button.
	/// </summary>
	private int maxDungeonLevelType;

	[HideInInspector]
	protected float uiScrollArrowRevisionValue = 50.0f;

	/// <summary>
	/// Cached from CurRegion in Init and UpdateDisplay, and used by UpdateRegionEvent for the event
	/// lookups.
	/// </summary>
	private int regionID = -1;
	/// <summary>
	/// Routes of the current region that are visible at the current level, kept in
	/// DungeonManager.routeDatas order. Scroll index i shows routeDataList[i].
	/// </summary>
	private List<RouteData> routeDataList = new List<RouteData>();
	/// <summary>
	/// Slots that UpdateItemsAsDraggable has filled since the last DungeonListActivate, in the
	/// order they were first filled, with no duplicates.
	/// </summary>
	protected List<UIListItem> scrollItems = new List<UIListItem>();

	/// <summary>
	/// Set by UpdateRegionInfo when the region names a valid target creature. OnExplainBtnPressed
	/// reads it.
	/// </summary>
	private int targetCreatureID = -1;

	protected UISprite uiSpriteZoomParent
	{
		get { return _uiSpriteZoomParent; }
	}

	protected override void Awake()
	{
		// Null entries are skipped, so slots left unassigned in the inspector are tolerated.
		for (int i = 0; i < uiEventIconGroup.Length; ++i)
		{
			if (uiEventIconGroup[i] != null)
			{
				uiEventIconGroup[i].titleText = "EVENT";
			}
		}
	}

	protected override void OnEnable()
	{
		// The lord info bar's close and home buttons are routed to this window while it is
		// enabled. OnDisable removes both handlers.
		LordInfoGUI guiLordInfo = GUIManager.instance.GetWindow(WindowType.LordInfo) as LordInfoGUI;
		guiLordInfo.AddOnCloseButtonInLordInfoEvent(OnCloseButtonPressed);
		guiLordInfo.OnHomeButtonInLordInfoEvent += this.OnHomeButtonPressed;
		guiLordInfo.OpenWindow();

		WidgetGUIPrefabs widgetWindow = GUIManager.instance.GetWindow(WindowType.WidgetGUIPrefabs) as WidgetGUIPrefabs;
		// The scroll view starts with zero items. DungeonListActivate sets the real count once
		// routeDataList is filled.
		uiScrollView.Init(0, this.UpdateItemsAsDraggable, widgetWindow.worldDungeonListItemPrefab.gameObject);

		for (int i = 0; i < uiEventTooltipLabel.Length; ++i)
		{
			uiEventTooltipLabel[i].gameObject.SetActive(false);
		}

		if (uiExplainBtn != null)
		{
			UIEventListener.Get(uiExplainBtn.gameObject).onClick += this.OnExplainBtnPressed;
		}

		// Paired with the removal in OnDisable, so a coin event state change re-runs
		// UpdateRegionEvent only while the window is enabled.
		EventGenerator.instance.OnChangeEventCoin += OnChangeEventCoin;

		WindowZoomInit();

		if (uiLevelType != null)
		{
			UIEventListener.Get(uiLevelType.gameObject).onClick += this.OnInfinityLevelButtonPressed;
		}
	}

	protected override void OnDisable()
	{
		// Unlike OnEnable, this checks the lord info window and EventGenerator for null, so
		// unhooking still proceeds when either is gone.
		LordInfoGUI guiLordInfo = GUIManager.instance.GetWindow(WindowType.LordInfo) as LordInfoGUI;
		if (guiLordInfo != null)
		{
			guiLordInfo.SubOnCloseButtonInLordInfoEvent(OnCloseButtonPressed);
			guiLordInfo.OnHomeButtonInLordInfoEvent -= this.OnHomeButtonPressed;
			if (uiLevelType != null)
			{
				UIEventListener.Get(uiLevelType.gameObject).onClick -= this.OnInfinityLevelButtonPressed;
			}
			guiLordInfo.CloseWindow();
		}

		// Clears routeDataList. InitRouteDataList only appends, so the next activation must start
		// from an empty list.
		DungeonListDeactivate();

		if (null != EventGenerator.instance)
			EventGenerator.instance.OnChangeEventCoin -= OnChangeEventCoin;

		// UpdateRegionEvent may have added either click handler to any icon, so both are removed
		// from every icon.
		for (int i = 0; i < uiEventIconGroup.Length; ++i)
		{
			if (uiEventIconGroup[i] != null)
			{
				UIEventListener.Get(uiEventIconGroup[i].gameObject).onClick -= this.OnEventTooltipIconPressed;
				UIEventListener.Get(uiEventIconGroup[i].gameObject).onClick -= this.OnEventShopIconPressed;
			}
		}

		if (uiExplainBtn != null)
		{
			UIEventListener.Get(uiExplainBtn.gameObject).onClick -= this.OnExplainBtnPressed;
		}
	}

	protected override void Start()
	{
		uiPercentTitle.text = StringTableManager.GetString(UIText.CommonAchievePercentTitle);
	}

	protected override void OnDestroy()
	{
		// Gene icons and list item objects are created at runtime, so they are destroyed together
		// with this window.
		for (int i = 0; i < iconList.Count; ++i)
		{
			if (iconList[i] != null)
			{
				UtilFunc.Destroy(iconList[i].gameObject);
			}
		}

		for (int i = 0; i < scrollItems.Count; ++i)
		{
			if (scrollItems[i] != null)
			{
				UtilFunc.Destroy(scrollItems[i].Target);
			}
		}

		if (uiLevelType != null)
		{
			UIEventListener.Get(uiLevelType.gameObject).onClick -= this.OnInfinityLevelButtonPressed;
		}
	}

	public override bool OpenWindow()
	{
		// Init and the BGM run whatever base.OpenWindow returns. The base flag is passed back
		// unchanged.
		bool openFlag = base.OpenWindow();

		Init();
		SoundManager.PlayBGM(SoundSceneType.WorldMap);

		return openFlag;
	}

	void Init()
	{
		GameConfig.instance.openDirectWorldRegionID = -1;

		LordInfoGUI guiLordInfo = GUIManager.instance.GetWindow(WindowType.LordInfo) as LordInfoGUI;
		guiLordInfo.InitAsMenu(MenuType.DungeonList);

		RegionData region = DungeonManager.instance.CurRegion;
		regionID = region.regionId;
		maxDungeonLevelType = region.miNo;

		// A region whose miNo is 0 has only one level, so the level switch button is hidden and
		// dungeonLevelType is set to Normal.
		if (maxDungeonLevelType == 0)
		{
			uiLevelType.gameObject.SetActive(false);
			dungeonLevelType = DungeonInfinityLevelType.Normal;
		}
		else
		{
			uiLevelType.gameObject.SetActive(true);
			uiLevelType.SetLabel(StringTableManager.GetString(UIText.InfinityDungeonLevelTitle));
			uiLevelType.state = ButtonState.On;

			// Restores the level saved by UpdateDisplay, so reopening the window shows the last
			// level chosen.
			dungeonLevelType = (DungeonInfinityLevelType)DungeonManager.instance.GetDungeonLevelData();
			uiLevelTitle.text = GetUITextAtDungeonInfinityLevelType(dungeonLevelType);
		}

		// Runs after dungeonLevelType is set, because the progress shown by UpdateRegionInfo
		// depends on the level.
		UpdateRegionInfo();
		UpdateRegionEvent();
		GUIManager.instance.dungeonGUIManager.DoRegionClearDirection(false, (RegionType)region.regionType);

		DungeonListActivate();
	}

	void UpdateDisplay()
	{
		// Steps one level per press and wraps. For example, with maxDungeonLevelType 2 the value
		// rises by one per press, and on reaching 3 it exceeds the maximum and resets to Normal.
		dungeonLevelType++;
		if ((int)dungeonLevelType > maxDungeonLevelType)
		{
			dungeonLevelType = DungeonInfinityLevelType.Normal;
		}

		// Saved first so that Init restores this level on the next open.
		DungeonManager.instance.SaveDungeonLevelData((int)dungeonLevelType);
		uiLevelTitle.text = GetUITextAtDungeonInfinityLevelType(dungeonLevelType);

		// Deactivate clears routeDataList before Activate refills it with the new level's routes.
		DungeonListDeactivate();
		DungeonListActivate();

		// When the predgId of preHideHighHumandRouteData is cleared and dungeon 1081696 is not,
		// the list jumps to its last region. DungeonListActivate repeats the same check.
		if (DungeonManager.instance.isClearDungeon(RouteDataManager.instance.preHideHighHumandRouteData.predgId) == true
			&& DungeonManager.instance.isClearDungeon(1081696) == false)
		{
			uiScrollView.ScrollMoveToLastRegion();
		}

		for (int i = 0; i < uiEventTooltipLabel.Length; ++i)
		{
			uiEventTooltipLabel[i].gameObject.SetActive(false);
		}

		// The handler is removed before it is added again, so a level switch never stacks it.
		EventGenerator.instance.OnChangeEventCoin -= OnChangeEventCoin;
		EventGenerator.instance.OnChangeEventCoin += OnChangeEventCoin;

		RegionData region = DungeonManager.instance.CurRegion;
		// Refreshed before UpdateRegionEvent, which looks events up by regionID.
		regionID = region.regionId;

		UpdateRegionInfo();
		UpdateRegionEvent();
		GUIManager.instance.dungeonGUIManager.DoRegionClearDirection(false, (RegionType)region.regionType);
	}

	void UpdateRegionEvent()
	{
		// Every icon is hidden and both handlers are removed first, so each refresh starts from no
		// icons and no handler is counted twice.
		for (int i = 0; i < uiEventIconGroup.Length; ++i)
		{
			if (uiEventIconGroup[i] != null)
			{
				uiEventIconGroup[i].gameObject.SetActive(false);

				UIEventListener.Get(uiEventIconGroup[i].gameObject).onClick -= this.OnEventTooltipIconPressed;
				UIEventListener.Get(uiEventIconGroup[i].gameObject).onClick -= this.OnEventShopIconPressed;
			}
		}

		// Next free icon slot. Region reward icons take slots from 0 upward, and the coin icon
		// takes the slot after them. For example, two reward types fill slots 0 and 1, and a coin
		// event then uses slot 2.
		int setIndex = 0;

		GameEventInfo eventInfo;

		// 이벤트 아이템 - 리젼 보상 타입
		if(EventManager.instance.IsValidEventRegion(regionID, out eventInfo) == true)
		{
			List<RewardType> rewardTypeList = EventManager.instance.GetEventRewardTypeList(eventInfo);
			for (int i = 0; i < rewardTypeList.Count; ++i)
			{
				RewardType curRewardType = rewardTypeList[i];

				uiEventIconSprite[setIndex].atlas = AtlasManager.GetAtlasRewardType(curRewardType);
				uiEventIconSprite[setIndex].spriteName = SpriteManager.GetRewardType(curRewardType);

				string regionName = DungeonManager.instance.CurRegion.regionName;
				// The event description is used as a format string with the region name as
				// argument {0}.
				uiEventTooltipLabel[setIndex].text = string.Format(StringTableManager.GetEventDescAsRewardType(curRewardType), regionName);

				uiEventIconGroup[setIndex].gameObject.SetActive(true);
				UIEventListener.Get(uiEventIconGroup[setIndex].gameObject).onClick += this.OnEventTooltipIconPressed;					
				++setIndex;
			}		
		}

		// 이벤트 아이템 - 코인 보상 타입(리전 내)
		EventCoinEventInfo evnetCoinInfo = EventManager.instance.GetCoinEventInfo(CoinEventGetType.CoinRewardInDungeon, regionID, -1);
		// The coin icon gets the shop handler instead of the tooltip handler, and no tooltip text
		// is set for it.
		if (evnetCoinInfo != null && uiEventIconGroup[setIndex] != null)
		{
			uiEventIconSprite[setIndex].atlas = AtlasManager.GetAtlasAsAtalsTableSprite(evnetCoinInfo.coinSpriteName);
			uiEventIconSprite[setIndex].spriteName = SpriteManager.GetSpriteAsAtlasTableDisplay(evnetCoinInfo.coinSpriteName);
			uiEventIconGroup[setIndex].gameObject.SetActive(true);
			UIEventListener.Get(uiEventIconGroup[setIndex].gameObject).onClick += this.OnEventShopIconPressed;
		}
	}

	/// <summary>
	/// 해금정보에 따라 던지 오브젝트 생성
	/// </summary>
	public virtual void DungeonListActivate()
	{
		// Fills routeDataList, so it relies on DungeonListDeactivate having emptied it.
		// scrollItems is cleared so that the item callbacks triggered below rebuild it.
		InitRouteDataList();
		scrollItems.Clear();
		
		uiScrollView.UpdateTotalCount(routeDataList.Count);

		// When ResetPosition reports false, the items are refreshed explicitly with
		// UpdateItemCallback so the slots still show the new routes.
		bool resetPosition = uiScrollView.ResetPosition();
		if(resetPosition == false) uiScrollView.UpdateItemCallback();
		
		SetBackground();		
		UpdateGene();
		
		// Centres the list on the recommended dungeon when it appears at the current level. A
		// result of -1 skips the move.
		int recommendedDungeonIndex = GetRecommendedDungeonIndex();
		if(Global.IsValidValue(recommendedDungeonIndex) == true)
		{
			uiScrollView.ScrollMoveMiddleAtIndex(recommendedDungeonIndex);
		}
		
		// This runs after the centring, so when its condition holds, the jump to the last region
		// wins.
		if (DungeonManager.instance.isClearDungeon(RouteDataManager.instance.preHideHighHumandRouteData.predgId) == true
			&& DungeonManager.instance.isClearDungeon(1081696) == false)
		{
			uiScrollView.ScrollMoveToLastRegion();
		}
		
		// For this one dungeon ID, only the matching filled slot is told to open directly, every
		// other filled slot is told not to, and scrolling is switched off. Any other ID switches
		// scrolling back on.
		int openDirectDungeonIDIndex = GUIManager.instance.dungeonGUIManager.openDirectDungeonID;
		if (openDirectDungeonIDIndex == 1081696)
		{
			foreach (UIListItem item in scrollItems)
			{
				WorldDungeonListItem listItem = item.Target.GetComponent<WorldDungeonListItem>();
				if (listItem.dungeonId == 1081696)
				{
					listItem.DirectOpenDungeon(true);
				}
				else
				{
					listItem.DirectOpenDungeon(false);
				}
			}
			uiScrollView.GetComponent<UIScrollView2>().enabled = false;
		}
		else
		{
			if(uiScrollView.GetComponent<UIScrollView2>().enabled == false)
			{
				uiScrollView.GetComponent<UIScrollView2>().enabled = true;
			}
		}
	}

	/// <summary>
	/// 해금되지 않은 던전 오브젝트 삭제.
	/// </summary>
	public virtual void DungeonListDeactivate()
	{
		// Besides clearing the routes, this re-enables the scroll view that DungeonListActivate
		// may have turned off and drops the background atlas. The null checks let OnDisable call
		// it during teardown.
		if(uiScrollView != null)
		{
			uiScrollView.enabled = true;
		}

		if(uiBackground != null)
		{
			uiBackground.atlas = null;
		}

		routeDataList.Clear();
	}

	/// <summary>
	/// 리젼 변경시 호출됨
	/// </summary>
	public void UpdateRegionInfo()
	{
		RegionData region = DungeonManager.instance.CurRegion;
		
		uiRegionName	.text	= region.regionName;
		uiRegionDesc	.text	= region.regionEpisode;
		uiRegionImg.atlas		= AtlasManager.GetAtlasAsAtalsTableSprite(region.regionSprite);
		uiRegionImg.spriteName	= SpriteManager.GetSpriteAsAtlasTableDisplay(region.regionSprite);
		
		float progress = GetClearProgressRate();
		uiPercent.value = progress;
		
		// {0:#%} multiplies by 100 and rounds, so a progress of 0.456 shows as "46%".
		uiPercentLabel.text = (progress == 0) ? "0%" : string.Format("{0:#%}", progress);	// 진행률 0%는 {0:#%} 형식을 지원하지 않음

		// The explain button appears only for regions with a valid target creature, and its press
		// depends on targetCreatureID.
		if (Global.IsValidValue(region.targetCreature))
		{
			targetCreatureID = region.targetCreature;
			uiExplainBtn.gameObject.SetActive(true);
		}
		else
		{
			uiExplainBtn.gameObject.SetActive(false);
		}
	}

	public virtual float GetClearProgressRate()
	{
		// Reads the clear data for the current region at the current level, so switching level
		// changes the bar.
		RegionClear nowRegionClear = DungeonManager.instance.UpdateRegionClearData(DungeonManager.instance.curRegionId, (int)dungeonLevelType);
		return nowRegionClear.progressRate;
	}

	#region 스크롤 관련 (아이템 정보 갱신.)

	protected virtual void InitRouteDataList()
	{
		// Also refreshes maxDungeonLevelType from the current region, so the level cycle follows
		// the region the list is built for.
		int totalRouteCount = DungeonManager.instance.routeDatas.Count;

		RegionData curRegion = DungeonManager.instance.CurRegion;
		maxDungeonLevelType = curRegion.miNo;

		// Walks every route in DungeonManager.routeDatas. An EventMission dungeon stays hidden
		// until its previous dungeon is cleared, and a route is kept only when its dungeon's miNo
		// equals the shown level.
		for (int i = 0; i < totalRouteCount; ++i)
		{
			RouteData routeData = DungeonManager.instance.routeDatas[i];
			DungeonData dungeonData = DungeonDataManager.GetData(routeData.dgId);
			
			if (dungeonData.dgType == (int)DungeonType.EventMission
				&& DungeonManager.instance.isClearDungeon(routeData.predgId) == false)
			{
				continue;
			}

			if (dungeonData.miNo == (int)dungeonLevelType)
			{
				routeDataList.Add(routeData);
			}
		}
	}
	
	/// <summary>
	/// Scroll view callback for one slot. Invalid indexes and indexes beyond routeDataList hide the
	/// slot. A cleared dungeon shows On without the current marker. An uncleared dungeon that
	/// GameRule.CheckDungeonClearOrRoute allows shows On with the marker. Any other dungeon shows
	/// Off.
	/// </summary>
	protected void UpdateItemsAsDraggable(UIListItem item, int index)
	{
		if(Global.IsInvalidValue(index))
		{
			item.Target.SetActive(false);
			return;
		}
		
		if (index >= routeDataList.Count)
		{
			item.Target.SetActive(false);
			return;
		}
		
		WorldDungeonListItem itemComponent = item.Target.GetComponent<WorldDungeonListItem>();

		if (GUIManager.instance.dungeonGUIManager.waitForTouchGameObject != null)
		{
			itemComponent.ShowPointDungeon(false, true);
		}
		else
		{
			itemComponent.ShowPointDungeon(false);
		}

		RegionData curRegion = DungeonManager.instance.CurRegion;
		GameStageType stageType 	= GameRule.GetGameStageTypeFromRegionId(curRegion.regionId);
	
		RouteData routeData = routeDataList[index];
		DungeonData dungeonData = DungeonDataManager.GetData(routeData.dgId);
		
		if (DungeonManager.instance.isClearDungeon(dungeonData.dgId))
		{
			itemComponent.UpdateDungeonElement(dungeonData, stageType, routeData.routeId, ButtonState.On);
			itemComponent.SetCurrentDungeon(false);
		}
		else
		{
			bool isPossibleExecutionDungeon = GameRule.CheckDungeonClearOrRoute(dungeonData.dgId);
		
			if (isPossibleExecutionDungeon)
			{
				itemComponent.UpdateDungeonElement(dungeonData, stageType, routeData.routeId, ButtonState.On);
				itemComponent.SetCurrentDungeon(true);
				if (dungeonData.dgId == 1081696)
					itemComponent.ShowPointDungeon(true, false);
			}
			else
			{
				itemComponent.UpdateDungeonElement(dungeonData, stageType, routeData.routeId, ButtonState.Off);
				itemComponent.SetCurrentDungeon(false);
			}
		}
		item.Target.SetActive(true);
		
		// Slots are recycled while scrolling, so Contains keeps each slot in scrollItems only
		// once.
		if (scrollItems.Contains(item) == false)
		{
			scrollItems.Add(item);
		}
	}

	protected virtual void SetBackground()
	{
		RegionData curRegion = DungeonManager.instance.CurRegion;
		uiBackground.atlas		= AtlasManager.GetAtlasAsAtalsTableSprite(curRegion.regionSprite2);
		uiBackground.spriteName	= SpriteManager.GetSpriteAsAtlasTableDisplay(curRegion.regionSprite2);
	}

	protected virtual int GetRecommendedDungeonID()
	{
		// The recommendation prefers the last playable dungeon in the region. It falls back to
		// recentDungeonDetail, and returns -1 when neither is valid.
		int recommendedDungeonID = DungeonManager.instance.GetLastPossibleDungeonInRegion(DungeonManager.instance.curRegionId, true);
		if(Global.IsValidValue(recommendedDungeonID))
		{
			return recommendedDungeonID;
		}

		recommendedDungeonID = DungeonManager.instance.recentDungeonDetail;
		if (Global.IsValidValue(recommendedDungeonID))
		{
			return recommendedDungeonID;
		}

		return -1;
	}

	protected virtual UIListItem GetRecommendedDungeonElement()
	{
		// Searches only filled slots, so it returns null when the recommended dungeon has no slot
		// yet.
		int recommendedDungeonID = GetRecommendedDungeonID();
		for (int i = 0; i < scrollItems.Count; ++i)
		{
			WorldDungeonListItem curItemComponenet = scrollItems[i].Target.GetComponent<WorldDungeonListItem>();
			if (curItemComponenet.dungeonId == recommendedDungeonID)
			{
				return scrollItems[i];
			}
		}

		return null;
	}

	protected int GetRecommendedDungeonIndex()
	{
		// Returns the position in routeDataList, which is also the scroll index. It returns -1
		// when the recommended dungeon belongs to another level or is filtered out.
		int recommendedDungeonID = GetRecommendedDungeonID();
		for (int i = 0; i < routeDataList.Count; ++i)
		{
			RouteData routeData = routeDataList[i];
			DungeonData dungeonData = DungeonDataManager.GetData(routeData.dgId);
			if (dungeonData.dgId == recommendedDungeonID)
			{
				return i;
			}
		}

		return -1;
	}
	#endregion

	#region 보유한 유전자 관련

	/// <summary>
	/// Pool of gene icons that grows and never shrinks. iconList[i] pairs with geneDungeonList[i]
	/// for the icons shown, and OnSelectGene and OnEnterDungeonWithTargetCreature rely on this
	/// pairing.
	/// </summary>
	List<PortraitIconAsPlayer> iconList = new List<PortraitIconAsPlayer>();
	/// 던전 번호를 보관
	List<int> geneDungeonList = new List<int>();
	/// <summary>
	/// Background width for n icons is n * 120 - (n - 1) * 25. Three icons give 360 - 50 = 310.
	/// </summary>
	const int iconBgWidth = 120;
	const int iconBgGap = 25;

	/// <summary> 보유한 유전자 표시 </summary>
	void UpdateGene()
	{
		// 일단 최대치를 다 꺼둔다.
		for (int i = 0; i < iconList.Count; i++)
		{
			iconList[i].gameObject.SetActive(false);
		}

		// Only the dungeon numbers are cleared. The icons stay pooled and are reused from index 0.
		geneDungeonList.Clear();

		// 리전 유전자 및 미션 유전자를 얻음.
		List<RouteData> iconDungeons = RouteDataManager.GetRoutesInRegion(DungeonManager.instance.CurRegion.regionId, true, true);

		int dungeonID = -1;
		int geneID = -1;
		int dungeonNumber = -1;
		Vector3 iconPos = Vector2.zero;
		int iconCount = 0;
		// iconCount counts only the icons shown, so skipped routes leave no gap. For example, if a
		// route at another level and a route with no gene come first, the next gene icon still
		// takes slot 0 at x = 0.
		for (int i = 0; i < iconDungeons.Count; i++)
		{
			dungeonID = iconDungeons[i].dgId;

			DungeonData dungeonData = DungeonDataManager.GetData(iconDungeons[i].dgId);
			if (dungeonData.miNo != (int)dungeonLevelType)
			{
				continue;
			}

			// The out parameter dungeonNumber, not dungeonID, is what a click on the icon later
			// opens.
			geneID = GameRule.GetGeneIDInDungeonAllMission(dungeonID, out dungeonNumber);
			if (Global.IsInvalidValue(geneID))
			{
				continue;
			}

			geneDungeonList.Add(dungeonNumber);

			// 기존 아이콘이 있으면 그걸 사용, 없으면 생성한다.
			PortraitIconAsPlayer icon = null;
			if (iconList.Count > iconCount)
			{
				icon = iconList[iconCount];
			}
			else
			{
				icon = CreateIcon();
				// The select handler is attached only when an icon is created, so reusing the icon
				// never stacks it.
				icon.OnSelectPortraitEvent += OnSelectGene;
				iconList.Add(icon);
			}

			CreatureData creatureData = CreatureDataManager.GetData(geneID);
			icon.UpdateDisplay(creatureData, 1);
			icon.HideStatOnOff(true);

			//콜로세움 하이랭커에선 보이면 안되니까
			icon.UpdateDisplayAtImpossible(false);

			InventoryCreatureData creatureInven = InventoryCreatureManager.instance.GetItemAsSameCreature(creatureData.creatureId);
			// A creature already in the inventory hides its gene mark.
			if(creatureInven != null)
			{
				icon.HideGene();
			}

			// 보상이 Gene 이면서, 한번도 누른 적 없다면 "NEW" 마크 표시.
			icon.UpdateDailyRewardEffect(false);
			// The daily reward effect is reset just above, so a reused icon drops a stale mark.
			// The limit count is looked up with the dungeon ID converted by
			// DataFunc.ConvertDecToHex.
			DungeonReward dungeonRewardData = DungeonRewardManager.GetData(dungeonID);
			bool isNewScout = Global.IsValidValue(dungeonRewardData.rewardDaily);
			if (isNewScout && (LimitCountManager.instance.GetLimitCount(LimitCountType.DailyReward, DataFunc.ConvertDecToHex(dungeonID)) <= 0))
			{
				icon.UpdateDailyRewardEffect(true);
			}

			icon.gameObject.SetActive(true);
			iconPos.x = gapPositionX * iconCount;
			icon.transform.localPosition = iconPos;
			iconCount++;

		}

		if (uiIconGroupBg != null)
		{
			if (iconCount > 0)
			{
				// Sized only when icons are shown. With none, the background is hidden instead.
				uiIconGroupBg.width = iconCount * iconBgWidth - (iconCount - 1) * iconBgGap;
				uiIconGroupBg.gameObject.SetActive(true);
			}
			else
			{
				uiIconGroupBg.gameObject.SetActive(false);
			}
		}
	}

	protected PortraitIconAsPlayer CreateIcon()
	{
		WidgetGUIPrefabs widgetWindow = GUIManager.instance.GetWindow(WindowType.WidgetGUIPrefabs) as WidgetGUIPrefabs;
		PortraitIconAsPlayer prefab = widgetWindow.playerIconPrefab;
		// The new icon is parented under uiIconParent with the prefab's transform. Its position is
		// zeroed here and set later by UpdateGene.
		PortraitIconAsPlayer icon = UnityEngine.Object.Instantiate(prefab) as PortraitIconAsPlayer;
		UtilFunc.SetTransform(icon.gameObject, uiIconParent.transform, prefab.transform);
		icon.transform.localPosition = Vector3.zero;

		return icon;
	}

	#endregion

	#region Menu Event Handling

	void OnCloseButtonPressed()
	{
		DungeonManager.instance.targetMaterialDungeonID = -1;

		// The return target depends on the region ID compared with BridgeRegionId: equal goes to
		// the world choice lobby, greater goes to the second world map, and smaller goes to the
		// first.
		if(DungeonManager.instance.CurRegion.regionId == DungeonGUIManager.BridgeRegionId)
			GUIManager.instance.dungeonGUIManager.ReturnWorldChoiceLobby();
		else if(DungeonManager.instance.CurRegion.regionId > DungeonGUIManager.BridgeRegionId)
			GUIManager.instance.dungeonGUIManager.OnEnterWorldMapS2();
		else
			GUIManager.instance.dungeonGUIManager.OnEnterWorldMap();
	}

	void OnHomeButtonPressed()
	{
		DungeonManager.instance.targetMaterialDungeonID = -1;
		GUIManager.instance.dungeonGUIManager.ReturnMainLobby();
	}

	protected virtual void OnEnterDungeonDetailButtonPressed(int no)
	{
		// Clears the material target before opening the detail, as the close and home handlers
		// also do.
		DungeonManager.instance.targetMaterialDungeonID = -1;

		GUIManager.instance.dungeonGUIManager.OnEnterDungeonDetail(no);
	}

	public virtual GameObject GetDungeonIconGo( TutorialUIBtnPhase phase )
	{
		GameObject go = null;

		// Reads fixed positions of scrollItems, which follow the order in which slots were first
		// filled. Other phases return null.
		switch (phase)
		{
			case TutorialUIBtnPhase.Dungeon0001:
				go = scrollItems[0].Target;
				break;
			case TutorialUIBtnPhase.Dungeon0003:
				go = scrollItems[2].Target;
				break;
		}

		return go;
	}

	void OnSelectGene( PortraitIconBase icon )
	{
		int targetIndex = -1;
		// Finds the pressed icon's pool index by GameObject. Hidden pooled icons beyond
		// geneDungeonList are rejected by the check below.
		for (int i = 0; i < iconList.Count; i++)
		{
			if (iconList[i].gameObject == icon.gameObject)
			{
				targetIndex = i;
				break;
			}
		}

		if(Global.IsInvalidValue(targetIndex) ||
			geneDungeonList.Count <= targetIndex)
		{
			return;
		}

		int dungeonNumber = geneDungeonList[targetIndex];

		// 해당 던젼으로 이동.
		GUIManager.instance.dungeonGUIManager.OnEnterDungeonDetail(dungeonNumber);
	}

	void OnEventTooltipIconPressed(GameObject go)
	{
		// The index of the pressed icon picks the tooltip label from the parallel array.
		for (int i = 0; i < uiEventIconGroup.Length; ++i)
		{
			if (uiEventIconGroup[i].gameObject == go)
			{
				StartCoroutine(OnTimeToDisable(i));
				
				return;
			}
		}
	}

	protected IEnumerator OnTimeToDisable(int index)
	{
		// Each press starts its own coroutine, which hides the label one second after that press.
		uiEventTooltipLabel[index].gameObject.SetActive(true);

		yield return new WaitForSeconds(1f);

		uiEventTooltipLabel[index].gameObject.SetActive(false);
	}


	void OnEventShopIconPressed(GameObject go)
	{
		// The shop must be unlocked and a coin-use shop event must be active. Only then does this
		// close the dungeon window, select the event shop tab and request shop data.
		if (!GameRule.CanOpenMenuByDungeonClear(MenuLockType.Shop))
		{
			AlarmManager.instance.AlarmClientMessage(StringTableManager.GetString(MenuLockType.NotShopOpen));
			return;
		}

		bool isEvnetCoinInfo = EventManager.instance.IsValidCoinUseEvent(CoinEventUseType.CoinEventUseShop);
		if (!isEvnetCoinInfo)
			return;

		GUIManager.instance.dungeonGUIManager.CloseDungeonWindow();
		GUIManager.instance.dungeonGUIManager.resetCurrentID();

		ShopSuggestionTableManager.instance.ShopType = ShopType.EventShop;
		ContentsShopManager.instance.SetOpenUITab(ShopContentMenuType.CoinEvent);		

		NetworkManager.instance.SendShopDataList();
	}

	void OnExplainBtnPressed(GameObject go)
	{
		if (Global.IsValidValue(targetCreatureID))
		{
			// The instanceID derived from targetCreatureID is used both as the creature shown in
			// the box and as the expand parameter that OnEnterDungeonWithTargetCreature reads
			// back.
			int instanceID = DataFunc.ConvertHexU32(targetCreatureID.ToString());

			MessageBoxData msgBoxData = new MessageBoxData();
			msgBoxData.messageText = StringTableManager.GetString(ClientMessage.DungeonEnterNoTargetCreature);
			msgBoxData.OKButtonText = StringTableManager.GetString(UIText.SoulGearMoveHeroList);
			msgBoxData.cancelButtonText = StringTableManager.GetString(UIText.Close);
			msgBoxData.messageBoxButtonType = MessageBoxShowType.OK_CANCEL;

			msgBoxData.messageBoxIconType = MessageBoxIconType.Creature;
			msgBoxData.creatureInstanceID = instanceID;

			msgBoxData.AddExpandParam(instanceID);
			msgBoxData.OnResultHandler += this.OnEnterDungeonWithTargetCreature;

			MessageBoxManager.instance.RequestOpen(ref msgBoxData);
		}
	}
	
	void OnEnterDungeonWithTargetCreature(MessageBoxResult result)
	{
		if (result.resultType != MessageBoxResultType.OK)
		{
			return;
		}

		// Matches each pooled icon's creatureId against the parameter, maps the hit through
		// geneDungeonList, and opens the dungeon only if it is already cleared.
		int targetIndex = -1;
		for (int i = 0; i < iconList.Count; i++)
		{
			if (iconList[i].creatureData.creatureId == (int)result.expandParams[0])
			{
				targetIndex = i;
				break;
			}
		}
		
		if(Global.IsInvalidValue(targetIndex) ||
		   geneDungeonList.Count <= targetIndex)
		{
			return;
		}
		
		int dungeonNumber = geneDungeonList[targetIndex];

		if (DungeonManager.instance.isClearDungeon(dungeonNumber) == false)
		{
			return;
		}

		// 해당 던젼으로 이동.
		GUIManager.instance.dungeonGUIManager.OnEnterDungeonDetail(dungeonNumber);
	}

	void OnChangeEventCoin(CoinEventStateType stateType)
	{
		// Rebuilds the event icons so that coin event changes show while the window is open.
		UpdateRegionEvent();
	}

	#endregion Menu Event Handling
	public void WindowZoomInit()
	{
		// The zoom parent is anchored to the GameObject found at this scene path, and the scroll
		// view is reset to its start.
		if(uiSpriteZoomParent != null) uiSpriteZoomParent.SetAnchor(GameObject.Find("GUI/GameGUI/Camera"));
		uiScrollView.ResetPosition();
	}

	public void OnInfinityLevelButtonPressed(GameObject o)
	{
		UpdateDisplay();
	}

	string GetUITextAtDungeonInfinityLevelType(DungeonInfinityLevelType dungeonInfinityLevelType)
	{
		switch (dungeonInfinityLevelType)
		{
			case DungeonInfinityLevelType.Normal:
				return StringTableManager.GetString(UIText.InfinityDungeonLevelNormal);
			case DungeonInfinityLevelType.Hard:
				return StringTableManager.GetString(UIText.InfinityDungeonLevelHard);
			case DungeonInfinityLevelType.Hell:
				return StringTableManager.GetString(UIText.InfinityDungeonLevelHell);
			// Any level without its own text falls back to the Normal label.
			default:
				return StringTableManager.GetString(UIText.InfinityDungeonLevelNormal);
		}
	}

	public void OnRegisterEventButton(TutorialEventButton evnetbtn, Transform tutorialPanelTrans, TutorialUIBtnPhase uiType, int dataID)
	{
		GameObject go = null;

		switch (uiType)
		{
			case TutorialUIBtnPhase.RegionMapBackButton:
				{
					LordInfoGUI guiLordInfo = GUIManager.instance.GetWindow(WindowType.LordInfo) as LordInfoGUI;
					go = guiLordInfo.uiCloseButton.gameObject;
				}
				break;
			case TutorialUIBtnPhase.Dungeon0001:
				{
					// Uses the scroll view's listItems rather than scrollItems, so it takes the
					// first slot the scroll view holds.
					WorldDungeonListItem listItem = uiScrollView.listItems[0].Target.GetComponent<WorldDungeonListItem>();
					if (listItem != null)
					{
						go = listItem.GetDungeonEnterButtonObj();
					}
				}
				break;
		}

		// A button is registered with the tutorial only when it was found and is active.
		if (go != null && go.activeSelf)
		{
			evnetbtn.SetEventGameObject(go, go.transform.parent, -1, true, true);
		}
	}
}
