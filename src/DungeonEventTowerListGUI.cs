/*
 * Shows the event tower's dungeon list for one difficulty level (curLevel) and keeps it in step
 * with the player's clear state. OpenWindow picks the starting level, hooks the shared LordInfo
 * bar and scroll events, then calls UpdateDisplay. UpdateDisplay sets the title, the progress bar
 * and the reset time. It then rebuilds the pooled dungeon elements from the routes of regions 1176
 * and 1177 and scrolls to a recommended dungeon. SetEventTowerListLevel and the TOG dungeon event
 * both change curLevel and rerun UpdateDisplay. CloseWindow and OnDestroy undo the subscriptions
 * made by OpenWindow and Awake.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class DungeonEventTowerListGUI : WindowGUI
{
	[SerializeField]
	private UILabel uiTitle;

	[SerializeField]
	public UILabel uiPercentTitle;

	[SerializeField]
	public UISlider uiPercent;

	[SerializeField]
	public UILabel uiPercentLabel;

	[SerializeField]
	protected UIScrollView uiScrollView;

	[SerializeField]
	protected TweenAlpha uiScrollArrowBottom;

	[SerializeField]
	protected TweenAlpha uiScrollArrowTop;

	[SerializeField]
	private UILabel uiInitTime;

	[SerializeField]
	private TypesOnOff uiLevelBackgrounds;

	[SerializeField]
	private SpriteOnOff uiLevelType;

	[SerializeField]
	private UILabel[] uiLevelTitle;

	[SerializeField]
	private DungeonEventTowerLevelPopupUI uiEventTowerLevelPopup;

	[SerializeField]
	private UIButton uiButtonTip;

	[SerializeField]
	private SpriteOnOff uiEventMissionBtn;

	[SerializeField]
	private SpriteOnOff uiWebviewEventBtn;

	[SerializeField]
	private SpriteOnOff uiEventShopBtn;

	[SerializeField]
	private UILabel uiInitTimeTitle;

	/// <summary>
	/// Difficulty level being shown; every route filter, the title, the background index and the
	/// recommended dungeon depend on it.
	/// </summary>
	private DungeonTOGEventLevelType curLevel;

	/// <summary>
	/// Inset from each edge of the clip region; an element must lie at least this far past the top
	/// or bottom edge before that scroll arrow is shown.
	/// </summary>
	[HideInInspector]
	protected float uiScrollArrowRevisionValue = 50f;

	/// <summary>
	/// Pool of list elements, reused by index on every rebuild; entries past the current count stay
	/// in the list but are deactivated.
	/// </summary>
	private List<DungeonEventTowerElement> dungeonEventTowerElements = new List<DungeonEventTowerElement>();

	/// <summary>
	/// Stays -1 until UpdateDisplayElement marks an element On; it then holds the pool index of the
	/// last element marked On.
	/// </summary>
	private int lastDungeonIndex = -1;

	/// <summary>
	/// Sets the fixed labels and attaches the button and TOG dungeon event handlers; OnDestroy
	/// detaches exactly these.
	/// </summary>
	protected override void Awake()
	{
		this.uiInitTimeTitle.text = StringTableManager.GetString(UIText.InfinityDungeonInitTimeTitle);
		this.uiLevelType.SetLabel(StringTableManager.GetString(UIText.InfinityDungeonLevelTitle));
		this.uiEventMissionBtn.SetLabel(StringTableManager.GetStringAtValue(10050));
		this.uiWebviewEventBtn.SetLabel(StringTableManager.GetStringAtValue(10051));
		this.uiEventShopBtn.SetLabel(StringTableManager.GetStringAtValue(10052));
		this.uiInitTimeTitle.text = StringTableManager.GetStringAtValue(10049);
		this.uiPercentTitle.text = StringTableManager.GetString(UIText.CommonAchievePercentTitle);
		this.uiLevelType.state = ButtonState.On;
		UIEventListener.Get(this.uiEventMissionBtn.gameObject).onClick += new UIEventListener.VoidDelegate(this.OnEventMissionBtnPressed);
		UIEventListener.Get(this.uiWebviewEventBtn.gameObject).onClick += new UIEventListener.VoidDelegate(this.OnWebviewEventBtnPressed);
		UIEventListener.Get(this.uiEventShopBtn.gameObject).onClick += new UIEventListener.VoidDelegate(this.OnEventShopBtnPressed);
		UIEventListener.Get(this.uiLevelType.gameObject).onClick += new UIEventListener.VoidDelegate(this.OnEventTowerLevelButtonPressed);
		UIEventListener.Get(this.uiButtonTip.gameObject).onClick += new UIEventListener.VoidDelegate(this.OnTipButtonPressed);
		EventGenerator.instance.OnTOGDungeonEvent += new EventGenerator.DelegateTOGDungeonEvent(this.OnTOGDungeonEvent);
	}

	/// <summary>
	/// Each button is null-checked before its GameObject is read, because Unity objects may already
	/// be destroyed at teardown.
	/// </summary>
	protected override void OnDestroy()
	{
		if (this.uiEventMissionBtn != null)
		{
			UIEventListener.Get(this.uiEventMissionBtn.gameObject).onClick -= new UIEventListener.VoidDelegate(this.OnEventMissionBtnPressed);
		}
		if (this.uiWebviewEventBtn != null)
		{
			UIEventListener.Get(this.uiWebviewEventBtn.gameObject).onClick -= new UIEventListener.VoidDelegate(this.OnWebviewEventBtnPressed);
		}
		if (this.uiEventShopBtn != null)
		{
			UIEventListener.Get(this.uiEventShopBtn.gameObject).onClick -= new UIEventListener.VoidDelegate(this.OnEventShopBtnPressed);
		}
		if (this.uiLevelType != null)
		{
			UIEventListener.Get(this.uiLevelType.gameObject).onClick -= new UIEventListener.VoidDelegate(this.OnEventTowerLevelButtonPressed);
		}
		if (this.uiButtonTip != null)
		{
			UIEventListener.Get(this.uiButtonTip.gameObject).onClick -= new UIEventListener.VoidDelegate(this.OnTipButtonPressed);
		}
		EventGenerator.instance.OnTOGDungeonEvent -= new EventGenerator.DelegateTOGDungeonEvent(this.OnTOGDungeonEvent);
	}

	/// <summary>
	/// Besides the base open, this plays the background music, shows the LordInfo bar with this
	/// window's close and home handlers, and starts tracking scroll drags for the arrows.
	/// CloseWindow removes these hookups.
	/// </summary>
	public override bool OpenWindow()
	{
		bool result = base.OpenWindow();
		SoundManager.PlayBGM(SoundSceneType.WorldMapInfinity, null);
		LordInfoGUI lordInfoGUI = GUIManager.instance.GetWindow(WindowType.LordInfo) as LordInfoGUI;
		lordInfoGUI.InitAsMenu(MenuType.TOGEventDungeonList);
		lordInfoGUI.AddOnCloseButtonInLordInfoEvent(new LordInfoGUI.OnCloseButtonInLordInfoHandler(this.OnCloseButtonPressed));
		lordInfoGUI.OnHomeButtonInLordInfoEvent += new LordInfoGUI.OnHomeButtonInLordInfoHandler(this.OnHomeButtonPressed);
		lordInfoGUI.OpenWindow();
		this.uiScrollView.OnScrollDragEvent += new UIScrollView.OnScrollDragHandler(this.OnScrollDrag);
		// Starting level: the level of the last seen event tower dungeon, with Max mapped to
		// Normal. With no valid last-seen dungeon, it is Hard once dungeon 4817040 is cleared, and
		// Normal otherwise.
		if (Global.IsValidValue(DungeonManager.instance.lastSeenEventTowerDungeon))
		{
			this.curLevel = GameRule.instance.GetDungeonTOGEventLevelType(DungeonManager.instance.lastSeenEventTowerDungeon);
			if (this.curLevel == DungeonTOGEventLevelType.Max)
			{
				this.curLevel = DungeonTOGEventLevelType.Normal;
			}
		}
		else if (DungeonManager.instance.isClearDungeon(4817040, false))
		{
			this.curLevel = DungeonTOGEventLevelType.Hard;
		}
		else
		{
			this.curLevel = DungeonTOGEventLevelType.Normal;
		}
		// Runs after curLevel is chosen, because every part of the display reads it.
		this.UpdateDisplay();
		// A saved flag under this key marks that the entry popup was shown; since it is saved
		// right after the popup opens, the popup appears only while that flag is missing.
		string text = UtilFunc.SFWSaveFilePath(SFWSaveDataType.SFWUserData, "haveSeenTOGEnterEffect");
		bool flag = ES2.Exists(text);
		if (!flag)
		{
			EventGenerator.instance.OnDimensionBreakDirectionPopupCompletedEvent += new EventGenerator.DelegateDimensionBreakDirectionPopupCompleted(this.OnTOGEnterEffectCompleted);
			EventGenerator.instance.UpdateGUI(GUIEventType.Create, WindowType.DimensionBreakDirectionPopup);
			DimensionBreakDirectionPopup dimensionBreakDirectionPopup = GUIManager.instance.GetWindow(WindowType.DimensionBreakDirectionPopup) as DimensionBreakDirectionPopup;
			dimensionBreakDirectionPopup.OpenWindowForTOGLobby();
			ES2.Save<bool>(true, text);
		}
		else
		{
			// Without the popup, the region clear direction runs at once; with it,
			// OnTOGEnterEffectCompleted runs the same call when the popup finishes.
			GUIManager.instance.dungeonGUIManager.DoRegionClearDirection(false, (RegionType)DungeonManager.instance.CurRegion.regionType);
		}
		return result;
	}

	/// <summary>
	/// Mirrors OpenWindow. Each object is null-checked, so closing still works while parts of the
	/// scene are being torn down.
	/// </summary>
	public override bool CloseWindow()
	{
		LordInfoGUI lordInfoGUI = GUIManager.instance.GetWindow(WindowType.LordInfo) as LordInfoGUI;
		if (lordInfoGUI != null)
		{
			lordInfoGUI.SubOnCloseButtonInLordInfoEvent(new LordInfoGUI.OnCloseButtonInLordInfoHandler(this.OnCloseButtonPressed));
			lordInfoGUI.OnHomeButtonInLordInfoEvent -= new LordInfoGUI.OnHomeButtonInLordInfoHandler(this.OnHomeButtonPressed);
			lordInfoGUI.CloseWindow();
		}
		if (this.uiScrollView != null)
		{
			this.uiScrollView.OnScrollDragEvent -= new UIScrollView.OnScrollDragHandler(this.OnScrollDrag);
		}
		return base.CloseWindow();
	}

	/// <summary>
	/// Redraws everything that depends on curLevel. The element rebuild, the position reset and the
	/// scroll must run in this order: the relative scroll is measured from the reset position and
	/// needs the rebuilt elements to find the target.
	/// </summary>
	private void UpdateDisplay()
	{
		if (this.uiTitle != null)
		{
			if (this.curLevel == DungeonTOGEventLevelType.Normal)
			{
				this.uiTitle.text = StringTableManager.GetStringAtValue(10041);
			}
			else if (this.curLevel == DungeonTOGEventLevelType.Hard)
			{
				this.uiTitle.text = StringTableManager.GetStringAtValue(10048);
			}
			else
			{
				this.uiTitle.text = string.Empty;
			}
		}
		// Any level other than Normal gets the Hard label text.
		string @string = (this.curLevel != DungeonTOGEventLevelType.Normal) ? StringTableManager.GetString(UIText.InfinityDungeonLevelHard) : StringTableManager.GetString(UIText.InfinityDungeonLevelNormal);
		for (int i = 0; i < this.uiLevelTitle.Length; i++)
		{
			if (this.uiLevelTitle[i] != null)
			{
				this.uiLevelTitle[i].text = @string;
			}
		}
		// Worked case: with 3 of 4 current-level dungeons cleared, the rate is 0.75, the slider
		// shows 0.75 and the label reads 75%.
		float clearProgressRate = this.GetClearProgressRate();
		this.uiPercent.value = clearProgressRate;
		// The # digit pattern prints no digit for zero, so zero is given its own "0%" text.
		this.uiPercentLabel.text = ((clearProgressRate != 0f) ? string.Format("{0:#%}", clearProgressRate) : "0%");
		// The background chosen is the one at the level's integer value, so the enum order must
		// match the order of the backgrounds.
		this.uiLevelBackgrounds.OnOnlyAtIndex((int)this.curLevel);
		EventTimeLineType eventTimeLineType;
		// The reset time comes from the nearest event for region 1176, and only when that event
		// applies to region 1176; otherwise the label is cleared.
		GameEventInfo nearEvent = EventManager.instance.GetNearEvent(1176, out eventTimeLineType);
		if (nearEvent != null && nearEvent.IsValidEventRegion(1176))
		{
			this.uiInitTime.text = UtilFunc.GetInfinityGMTTimeString(nearEvent.displayEndEventTerm, 0);
		}
		else
		{
			this.uiInitTime.text = string.Empty;
		}
		// Rebuilds the elements before the scroll, because GetRecommendedDungeonElement searches
		// the pool by dungeon id.
		this.InitDungeonElements();
		this.uiScrollView.ResetPosition();
		this.ScrollToRecommendedDungeonElement();
	}

	/// <summary>
	/// Lays out one element per route of the current level, first from region 1176 and then from
	/// region 1177. The shared counter num makes the pool indexes continuous across both regions.
	/// If either route list is null, nothing is touched and the old elements stay as they were.
	/// </summary>
	protected void InitDungeonElements()
	{
		List<RouteData> routesInRegion = RouteDataManager.GetRoutesInRegion(1176, false, true);
		List<RouteData> routesInRegion2 = RouteDataManager.GetRoutesInRegion(1177, false, true);
		if (routesInRegion == null || routesInRegion2 == null)
		{
			return;
		}
		RouteData routeData = null;
		DungeonData data = null;
		GameStageType gStageType = GameStageType.TowerOfGodEventDungeon;
		int num = 0;
		// Routes of other levels are skipped without using up a pool index, so the shown elements
		// are packed from index 0.
		for (int i = 0; i < routesInRegion.Count; i++)
		{
			routeData = routesInRegion[i];
			if (this.curLevel != GameRule.instance.GetDungeonTOGEventLevelType(routeData.dgId))
			{
				continue;
			}
			data = DungeonDataManager.GetData(routeData.dgId);
			this.UpdateDisplayElement(routeData, data, num, gStageType);
			num++;
		}
		for (int j = 0; j < routesInRegion2.Count; j++)
		{
			routeData = routesInRegion2[j];
			if (this.curLevel != GameRule.instance.GetDungeonTOGEventLevelType(routeData.dgId))
			{
				continue;
			}
			data = DungeonDataManager.GetData(routeData.dgId);
			this.UpdateDisplayElement(routeData, data, num, gStageType);
			num++;
		}
		// Hides pooled elements left over from an earlier, longer list, for example after
		// switching to a level with fewer dungeons.
		for (int k = num; k < this.dungeonEventTowerElements.Count; k++)
		{
			this.dungeonEventTowerElements[k].gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// Fetches or creates the pooled element at index, names it after the dungeon, places it at the
	/// route's map position and activates it. It then sets its button state. Cleared dungeons are
	/// On and not current. An uncleared one that is reachable is On and current. Any other is Off.
	/// </summary>
	private void UpdateDisplayElement(RouteData routeData, DungeonData dungeonData, int index, GameStageType gameStageType)
	{
		DungeonElement dungeonElementAtIndex = this.GetDungeonElementAtIndex(index);
		DungeonEventTowerElement dungeonEventTowerElement = dungeonElementAtIndex as DungeonEventTowerElement;
		dungeonElementAtIndex.name = string.Format("{0} : {1}", dungeonData.dgNo, dungeonData.dgName);
		dungeonElementAtIndex.transform.localPosition = new Vector3(routeData.dgX, routeData.dgY, 0f);
		dungeonElementAtIndex.gameObject.SetActive(true);
		// Both On branches record index in lastDungeonIndex; the Off branch leaves it unchanged.
		if (DungeonManager.instance.isClearDungeon(dungeonData.dgId, false))
		{
			dungeonElementAtIndex.UpdateDungeonElement(dungeonData, gameStageType, routeData.routeId, ButtonState.On);
			dungeonElementAtIndex.SetCurrentDungeon(false);
			dungeonEventTowerElement.UpdateDungeonNumberByDungeonID(routeData.routeId);
			this.lastDungeonIndex = index;
		}
		else
		{
			// Default unlock rule for an uncleared dungeon, replaced below for dungeons of type 2.
			bool flag = GameRule.CheckDungeonClearOrRoute(dungeonData.dgId);
			// A type 2 dungeon is unlocked only when every test room listed for the current level
			// is cleared; a single uncleared room makes it Off.
			if (dungeonData.dgType == 2)
			{
				int[] eventTowerTestroomByLevel = GameRule.instance.GetEventTowerTestroomByLevel(this.curLevel);
				// With no test room list the method returns here, so the element stays active and
				// positioned but its state is not updated.
				if (eventTowerTestroomByLevel == null)
				{
					return;
				}
				flag = true;
				for (int i = 0; i < eventTowerTestroomByLevel.Length; i++)
				{
					if (!DungeonManager.instance.isClearDungeon(eventTowerTestroomByLevel[i], false))
					{
						flag = false;
						break;
					}
				}
			}
			// Reachable but not cleared is shown as the current dungeon, so at most the first such
			// route per pass is normally highlighted.
			if (flag)
			{
				dungeonElementAtIndex.UpdateDungeonElement(dungeonData, gameStageType, routeData.routeId, ButtonState.On);
				dungeonElementAtIndex.SetCurrentDungeon(true);
				dungeonEventTowerElement.UpdateDungeonNumberByDungeonID(routeData.routeId);
				this.lastDungeonIndex = index;
			}
			else
			{
				dungeonElementAtIndex.UpdateDungeonElement(dungeonData, gameStageType, routeData.routeId, ButtonState.Off);
				dungeonElementAtIndex.SetCurrentDungeon(false);
				dungeonEventTowerElement.UpdateDungeonNumberByDungeonID(routeData.routeId);
			}
		}
	}

	/// <summary>
	/// Returns the pooled element at index, or creates and appends one. Callers ask for indexes in
	/// order from 0, so a new element always lands at the requested index.
	/// </summary>
	protected DungeonElement GetDungeonElementAtIndex(int index)
	{
		DungeonEventTowerElement dungeonEventTowerElement = null;
		// A new element is created from the event tower element prefab and placed under the scroll
		// view, with the plain dungeon element prefab's transform passed to SetTransform.
		if (this.dungeonEventTowerElements.Count > index)
		{
			dungeonEventTowerElement = this.dungeonEventTowerElements[index];
		}
		else
		{
			WidgetGUIPrefabs widgetGUIPrefabs = GUIManager.instance.GetWindow(WindowType.WidgetGUIPrefabs) as WidgetGUIPrefabs;
			dungeonEventTowerElement = (UnityEngine.Object.Instantiate(widgetGUIPrefabs.dungeonEventTowerElementPrefab) as DungeonEventTowerElement);
			UtilFunc.SetTransform(dungeonEventTowerElement.gameObject, this.uiScrollView.transform, widgetGUIPrefabs.dungeonElementPrefab.transform);
			this.dungeonEventTowerElements.Add(dungeonEventTowerElement);
		}
		return dungeonEventTowerElement;
	}

	/// <summary>
	/// Linear search of the whole pool, including deactivated elements; the first match wins and
	/// null means no element has that id.
	/// </summary>
	private DungeonElement GetElementAtDungeonID(int dungeonID)
	{
		for (int i = 0; i < this.dungeonEventTowerElements.Count; i++)
		{
			if (this.dungeonEventTowerElements[i].dungeonId == dungeonID)
			{
				return this.dungeonEventTowerElements[i];
			}
		}
		return null;
	}

	/// <summary>
	/// Scrolls so the recommended element comes into view. The scroll view moves down by that
	/// element's y, clamped between 0 and the y of a fixed reference dungeon for the level.
	/// Example: with the reference at y 1200 and the recommended element at y 800, the view moves
	/// by (0, -800, 0). An element at y 1500 moves it by -1200, and one below 0 does not move it.
	/// </summary>
	protected void ScrollToRecommendedDungeonElement()
	{
		Vector3 to = Vector3.zero;
		DungeonElement recommendedDungeonElement = this.GetRecommendedDungeonElement();
		if (recommendedDungeonElement != null)
		{
			Vector3 localPosition = this.uiScrollView.transform.localPosition;
			// Fixed reference dungeon per level; any level other than Normal or Hard leaves the
			// method without moving.
			int num = -1;
			if (this.curLevel == DungeonTOGEventLevelType.Normal)
			{
				num = 4821056;
			}
			else
			{
				if (this.curLevel != DungeonTOGEventLevelType.Hard)
				{
					return;
				}
				num = 4821120;
			}
			// The reference must exist in the pool, otherwise the method returns without moving.
			DungeonElement elementAtDungeonID = this.GetElementAtDungeonID(num);
			if (elementAtDungeonID == null)
			{
				return;
			}
			float y = elementAtDungeonID.transform.localPosition.y;
			float y2 = recommendedDungeonElement.transform.localPosition.y;
			// The offset is computed on a copy of the position, and the difference becomes the
			// relative move; with no recommended element it stays zero.
			localPosition.y -= Mathf.Clamp(y2, 0f, y);
			to = localPosition - this.uiScrollView.transform.localPosition;
		}
		this.uiScrollView.MoveRelative(to);
	}

	/// <summary>
	/// Returns null when no valid recommended id exists or when no pooled element carries that id.
	/// </summary>
	protected DungeonElement GetRecommendedDungeonElement()
	{
		int recommendedDungeonID = this.GetRecommendedDungeonID();
		if (Global.IsInvalidValue(recommendedDungeonID))
		{
			return null;
		}
		return this.GetElementAtDungeonID(recommendedDungeonID);
	}

	/// <summary>
	/// Prefers the progress-based dungeon from region 1176, then the last seen event tower dungeon,
	/// and otherwise returns -1.
	/// </summary>
	protected int GetRecommendedDungeonID()
	{
		int lastPossibleDungeonInTOGRegion = this.GetLastPossibleDungeonInTOGRegion(this.curLevel);
		if (Global.IsValidValue(lastPossibleDungeonInTOGRegion))
		{
			return lastPossibleDungeonInTOGRegion;
		}
		lastPossibleDungeonInTOGRegion = DungeonManager.instance.lastSeenEventTowerDungeon;
		if (Global.IsValidValue(lastPossibleDungeonInTOGRegion))
		{
			return lastPossibleDungeonInTOGRegion;
		}
		return -1;
	}

	/// <summary>
	/// Walks region 1176 routes of the current level in route order and returns the first uncleared
	/// dungeon. If every one is cleared, or none match, it returns 4817280 for Hard and 4817040 for
	/// Normal. Example: routes A (cleared), B (cleared), C (not cleared) give C. The filter reads
	/// curLevel, not towerLevel.
	/// </summary>
	private int GetLastPossibleDungeonInTOGRegion(DungeonTOGEventLevelType towerLevel)
	{
		List<RouteData> routesInRegion = RouteDataManager.GetRoutesInRegion(1176, false, true);
		if (routesInRegion == null)
		{
			return -1;
		}
		int result = -1;
		bool flag = true;
		for (int i = 0; i < routesInRegion.Count; i++)
		{
			int dgId = routesInRegion[i].dgId;
			// Only routes of curLevel count, the same filter the list itself uses.
			if (this.curLevel != GameRule.instance.GetDungeonTOGEventLevelType(dgId))
			{
				continue;
			}
			// These two ids are left out of the walk and are only returned through the all-cleared
			// rule below.
			if (dgId == 4817280 || dgId == 4817040)
			{
				continue;
			}
			// A cleared dungeon becomes the candidate but the walk goes on; the first uncleared
			// one ends it.
			if (DungeonManager.instance.isClearDungeon(dgId, false))
			{
				result = dgId;
			}
			else
			{
				result = dgId;
				flag = false;
				break;
			}
		}
		// Still true when all counted routes were cleared or none matched; for a level that is
		// neither Hard nor Normal, result is returned instead.
		if (flag)
		{
			if (this.curLevel == DungeonTOGEventLevelType.Hard)
			{
				return 4817280;
			}
			if (this.curLevel == DungeonTOGEventLevelType.Normal)
			{
				return 4817040;
			}
		}
		return result;
	}

	/// <summary>
	/// Fraction of the current level's dungeons in regions 1176 and 1177 that are cleared,
	/// truncated to whole percent. It returns -1 when a route list is null or no route matches the
	/// level.
	/// </summary>
	public float GetClearProgressRate()
	{
		List<RouteData> routesInRegion = RouteDataManager.GetRoutesInRegion(1176, false, true);
		List<RouteData> routesInRegion2 = RouteDataManager.GetRoutesInRegion(1177, false, true);
		if (routesInRegion == null || routesInRegion2 == null)
		{
			return -1f;
		}
		int num = 0;
		int num2 = 0;
		RouteData routeData = null;
		for (int i = 0; i < routesInRegion.Count; i++)
		{
			routeData = routesInRegion[i];
			if (this.curLevel != GameRule.instance.GetDungeonTOGEventLevelType(routeData.dgId))
			{
				continue;
			}
			if (DungeonManager.instance.isClearDungeon(routeData.dgId, false))
			{
				num++;
			}
			num2++;
		}
		for (int j = 0; j < routesInRegion2.Count; j++)
		{
			routeData = routesInRegion2[j];
			if (this.curLevel != GameRule.instance.GetDungeonTOGEventLevelType(routeData.dgId))
			{
				continue;
			}
			if (DungeonManager.instance.isClearDungeon(routeData.dgId, false))
			{
				num++;
			}
			num2++;
		}
		// Guards the division below against a zero count.
		if (num2 <= 0)
		{
			return -1f;
		}
		// Truncates to whole percent: 2 of 3 cleared gives 0.6667, then 66.67, then 66 and finally
		// 0.66.
		float num3 = (float)num / (float)num2;
		num3 *= 100f;
		num3 = (float)((int)num3);
		return num3 * 0.01f;
	}

	/// <summary>
	/// Sets the level from outside, for example from the level popup, and redraws the whole list
	/// for it.
	/// </summary>
	public void SetEventTowerListLevel(DungeonTOGEventLevelType level)
	{
		this.curLevel = level;
		this.UpdateDisplay();
	}

	public DungeonTOGEventLevelType GetEventTowerListLevel()
	{
		return this.curLevel;
	}

	private void OnCloseButtonPressed()
	{
		GUIManager.instance.dungeonGUIManager.ReturnWorldLobby();
	}

	private void OnHomeButtonPressed()
	{
		GUIManager.instance.dungeonGUIManager.ReturnMainLobby();
	}

	/// <summary>
	/// Shows the top arrow when an active element lies at or above the top of the clip region less
	/// the inset, and the bottom arrow when one lies below the bottom plus the inset. Example: with
	/// a clip centre at y 0, height 400 and inset 50, the limits are 150 and -150, so an element at
	/// y 200 turns on the top arrow.
	/// </summary>
	protected void OnScrollDrag(float value)
	{
		bool flag = false;
		bool flag2 = false;
		UIPanel panel = this.uiScrollView.panel;
		// Centre of the visible area in panel space: the clip region's centre shifted by the
		// current clip offset.
		float num = panel.baseClipRegion.y + panel.clipOffset.y;
		float num2 = num - panel.baseClipRegion.w / 2f + this.uiScrollArrowRevisionValue;
		float num3 = num + panel.baseClipRegion.w / 2f - this.uiScrollArrowRevisionValue;
		for (int i = 0; i < this.dungeonEventTowerElements.Count; i++)
		{
			if (this.dungeonEventTowerElements[i].gameObject.activeSelf)
			{
				Vector3 localPosition = this.dungeonEventTowerElements[i].transform.localPosition;
				// One element sets at most one flag; the loop stops early once both arrows are
				// known to be needed.
				if (localPosition.y >= num3)
				{
					flag = true;
				}
				else if (localPosition.y < num2)
				{
					flag2 = true;
				}
				if (flag && flag2)
				{
					break;
				}
			}
		}
		// Both arrows are set on every drag, so an arrow turns off again once nothing lies beyond
		// its edge.
		this.uiScrollArrowTop.gameObject.SetActive(flag);
		this.uiScrollArrowBottom.gameObject.SetActive(flag2);
	}

	/// <summary>
	/// Opens the daily achievement popup only when achievement Misc 98 exists and at least one of
	/// the two coin-use events is valid; otherwise the press only plays the sound.
	/// </summary>
	private void OnEventMissionBtnPressed(GameObject go)
	{
		SoundManager.PlayTouchSound(UITouchSoundType.ButtonOK);
		bool flag = EventManager.instance.IsValidCoinUseEvent(CoinEventUseType.CoinEventUseShop);
		bool flag2 = EventManager.instance.IsValidCoinUseEvent(CoinEventUseType.CoinEventUseEquipGrade);
		bool flag3 = AchievementManager.instance.IsExistAchievement(AchievementType.Misc, 98);
		if (flag3 && (flag || flag2))
		{
			EventGenerator.instance.UpdateGUI(GUIEventType.Create, WindowType.EventDailyAchievePopupGUI);
			EventDailyAchievePopupGUI window = GUIManager.instance.GetWindow<EventDailyAchievePopupGUI>(WindowType.EventDailyAchievePopupGUI);
			window.OpenWindow();
		}
	}

	/// <summary>
	/// Opens the browser menu for the first side menu entry whose menuOrder is 101; if no entry
	/// matches, nothing opens.
	/// </summary>
	private void OnWebviewEventBtnPressed(GameObject go)
	{
		SoundManager.PlayTouchSound(UITouchSoundType.ButtonOK);
		for (int i = 0; i < SideMenuControlManager.instance.data.Length; i++)
		{
			SideMenuControl dataAtIndex = SideMenuControlManager.GetDataAtIndex(i);
			if (dataAtIndex.menuOrder == 101)
			{
				GameRule.MoveToMenuFromMainLobby(MoveToMenuType.Browser, go, dataAtIndex);
				break;
			}
		}
	}

	/// <summary>
	/// Sets the package shop as the target with no package popup id, then requests the shop list
	/// from the server. OnShopOpenComplete runs when the shop open completes.
	/// </summary>
	private void OnEventShopBtnPressed(GameObject go)
	{
		SoundManager.PlayTouchSound(UITouchSoundType.ButtonOK);
		// Removing the handler before adding it keeps repeated presses from subscribing it more
		// than once.
		EventGenerator.instance.OnShopOpenComplete -= new EventGenerator.DelegateShopOpenComplete(this.OnShopOpenComplete);
		EventGenerator.instance.OnShopOpenComplete += new EventGenerator.DelegateShopOpenComplete(this.OnShopOpenComplete);
		ShopSuggestionTableManager.instance.ShopType = ShopType.PackageShop;
		PackagePopUpTableManager.instance.PackagePopUpTableID = -1;
		NetworkManager.instance.SendShopDataList();
	}

	/// <summary>
	/// Detaches this window's close handler from the LordInfo bar and unsubscribes itself, so it
	/// runs once per shop request.
	/// </summary>
	private void OnShopOpenComplete()
	{
		LordInfoGUI lordInfoGUI = GUIManager.instance.GetWindow(WindowType.LordInfo) as LordInfoGUI;
		lordInfoGUI.OnCloseButtonInLordInfoEvent -= new LordInfoGUI.OnCloseButtonInLordInfoHandler(this.OnCloseButtonPressed);
		if (EventGenerator.instance != null)
		{
			EventGenerator.instance.OnShopOpenComplete -= new EventGenerator.DelegateShopOpenComplete(this.OnShopOpenComplete);
		}
	}

	/// <summary>
	/// Opens the level popup preset to the level shown now; with no popup assigned the press is
	/// ignored.
	/// </summary>
	private void OnEventTowerLevelButtonPressed(GameObject go)
	{
		if (this.uiEventTowerLevelPopup == null)
		{
			return;
		}
		SoundManager.PlayTouchSound(UITouchSoundType.Popup);
		this.uiEventTowerLevelPopup.SetEventTowerPopupLevel(this.curLevel);
		this.uiEventTowerLevelPopup.OpenWindow();
	}

	private void OnTipButtonPressed(GameObject go)
	{
		SoundManager.PlayTouchSound(UITouchSoundType.ButtonOK);
		TipURLManager.instance.OpenWebByTipURL(TipURLType.TowerOfDawn);
	}

	/// <summary>
	/// Unsubscribes first, so the region clear direction runs only once per popup.
	/// </summary>
	private void OnTOGEnterEffectCompleted()
	{
		EventGenerator.instance.OnDimensionBreakDirectionPopupCompletedEvent -= new EventGenerator.DelegateDimensionBreakDirectionPopupCompleted(this.OnTOGEnterEffectCompleted);
		GUIManager.instance.dungeonGUIManager.DoRegionClearDirection(false, (RegionType)DungeonManager.instance.CurRegion.regionType);
	}

	/// <summary>
	/// On a SendMailEvent while the level is below Max, Normal switches to Hard and the list is
	/// redrawn; any other level below Max keeps its level and is only redrawn.
	/// </summary>
	private void OnTOGDungeonEvent(TOGDungeonEvent dungeonEvent, bool isShowAlram)
	{
		if (dungeonEvent == TOGDungeonEvent.SendMailEvent && this.curLevel < DungeonTOGEventLevelType.Max)
		{
			if (this.curLevel == DungeonTOGEventLevelType.Normal)
			{
				this.curLevel = DungeonTOGEventLevelType.Hard;
			}
			this.UpdateDisplay();
		}
	}
}
