/*
 * Drives a lobby window of dungeon-entry buttons. Awake sets labels and click handlers once.
 * OpenWindow then runs InitAtRegion, which sets each button's on/off state, clears its new badge,
 * sets the time-label flag and rebuilds the event-coin badges. Each click handler either plays a
 * cancel sound and shows an alarm, or closes this window and hands off to another window, popup or
 * dungeon list. Shared state is the daily-dungeon popup (created once), the isTimeLabelUpdate flag
 * read by OnEnable and OnDisable, and the EventGenerator subscriptions made in OnEnable and
 * removed in OnDisable.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class WorldLobbyGUI : WindowGUI
{	
	private const float coocooDungeonInfoUpdateTime = 10;
	
	[SerializeField] public MenuButton uiWorldMapButton;
	[SerializeField] private MenuButton uiNephthysButton;
	[SerializeField] private MenuButton uiInfinityButton;
	[SerializeField] private MenuButton uiDefenseButton;
	[SerializeField] private MenuButton uiLostIslandButton;

    [SerializeField]
    private MenuButton uiNightmareDgButton;
    [SerializeField]
    private MenuButton uiWorldBossDgButton;

    [SerializeField]
	private GameObject[] uiArrowNotifier = new GameObject[2];
	
	[SerializeField] private MenuButton uiEventTowerButton;
	[SerializeField] public UIScrollView uiScrollView;
	
	/// <summary>
	/// Each description has two labels, and Awake writes the same text into both. Arrays without
	/// guards in Awake must hold two non-null labels.
	/// </summary>
	[SerializeField] private UILabel[] uiWorldMapDesc = new UILabel[2];
	[SerializeField] private UILabel[] uiNephthysDesc = new UILabel[2];
	[SerializeField] private UILabel[] uiInfinityDesc = new UILabel[2];
	[SerializeField] private UILabel[] uiDefenseDesc = new UILabel[2];
	[SerializeField] private UILabel[] uiLostIslandDesc = new UILabel[2];
	[SerializeField] private UILabel[]	uiNightmareDgDesc = new UILabel[2];
    [SerializeField]
    private UILabel[] uiWorldBossDgDesc = new UILabel[2];
	[SerializeField] private UILabel[] uiTowerLobbyDesc = new UILabel[2];
	
	[SerializeField] private UISprite uiWorldMapEventSprite;
	[SerializeField] private UISprite uiNephthysEventSprite;
	[SerializeField] private UISprite uiInfinityEventSprite;
	[SerializeField] private UISprite uiDefenseEventSprite;
	[SerializeField] private UISprite uiLostIslandEventSprite;
	[SerializeField] private UISprite uiWorldBossDgEventSprite;
	[SerializeField] private UISprite uiTowerLobbyEventSprite;
	
	[SerializeField] protected UISprite _uiSpriteZoomParent;
	
	[SerializeField] private UILabel uiTOGEventTimeLabel;
	
	float			elapsedCoocooDungeonInfo = 0.0f;

    [SerializeField]
    List<GameObject> uiWorldBossDgIllustObjectList = new List<GameObject>();

	/// <summary>
	/// Created on the first OpenWindow and kept for later opens, so it can be null before the
	/// window has been opened.
	/// </summary>
	DailyDungeonPopupGUI 		dungeonListPopup;
	
	/// <summary>
	/// Set by InitAtRegion when the near event for the event-tower key is valid. OnEnable reads it
	/// to start the one-second label coroutine, and OnDisable reads it to stop coroutines.
	/// </summary>
	private bool isTimeLabelUpdate;
	public WorldLobbyGUI()
	{
	}
	
	protected UISprite uiSpriteZoomParent
    {
        get{ return _uiSpriteZoomParent; }
    }

	protected override void Awake()
	{
		uiWorldMapButton.SetLabel(StringTableManager.GetString(UIText.CommonEnterDungeon));		
		uiNephthysButton.SetLabel(StringTableManager.GetString(MenuType.DailyDungeon));
		uiInfinityButton.SetLabel(StringTableManager.GetString(UIText.BattleStatusInfinity));
		uiDefenseButton.SetLabel(StringTableManager.GetString(UIText.BattleStatusLibraryInTheSky));
		uiLostIslandButton.SetLabel(StringTableManager.GetString(UIText.LostIslandTitle));
        if (uiWorldBossDgButton != null)
        {
            uiWorldBossDgButton.SetLabel(StringTableManager.GetString(UIText.WorldBossTitle));
        }
		uiNightmareDgButton.SetLabel(StringTableManager.GetString(UIText.NightmareDungeonTitle));
		
		if(uiEventTowerButton != null)
		{
			uiEventTowerButton.SetLabel(StringTableManager.GetString(UIText.TowerOfGodTitle));
		}
		
		// The bound of 2 matches the two labels per description. Only the world boss and tower
		// arrays are checked for length and null.
		for (int i = 0; i < 2; i++)
		{
			uiWorldMapDesc[i].text = StringTableManager.GetStringAtValue(9251);
			
			uiNephthysDesc[i].text = StringTableManager.GetStringAtValue(9254);
			uiInfinityDesc[i].text = StringTableManager.GetStringAtValue(9253);
			uiDefenseDesc[i].text = StringTableManager.GetStringAtValue(9252);
			uiLostIslandDesc[i].text = StringTableManager.GetStringAtValue(9255);

			if (uiWorldBossDgDesc.Length > 0 && uiWorldBossDgDesc[i] != null)
            {
                uiWorldBossDgDesc[i].text = StringTableManager.GetString(UIText.WorldBossDesc);
            }

            uiNightmareDgDesc[i].text = StringTableManager.GetStringAtValue(91173);

			if( uiTowerLobbyDesc.Length > 0 && uiTowerLobbyDesc[i] != null)
			{
				uiTowerLobbyDesc[i].text = StringTableManager.GetStringAtValue(10024);
			}
		}

		UIEventListener.Get(uiWorldMapButton.gameObject).onClick += OnWorldMapButtonPressed;
		UIEventListener.Get(uiNephthysButton.gameObject).onClick += OnNephthysButtonPressed;
		UIEventListener.Get(uiInfinityButton.gameObject).onClick += OnInfinityButtonPressed;
		UIEventListener.Get(uiDefenseButton.gameObject).onClick += OnDefenseButtonPressed;
		UIEventListener.Get(uiLostIslandButton.gameObject).onClick += OnLostIslandButtonPressed;
        if (uiWorldBossDgButton != null)
        {
            UIEventListener.Get(uiWorldBossDgButton.gameObject).onClick += this.OnWorldBossDgButtonPressed;
        }
        UIEventListener.Get(uiNightmareDgButton.gameObject).onClick += this.OnNightmareDgButtonPressed;

		// The scroll-drag handler is attached only when the nightmare system is open. OnDestroy
		// checks the same flag before detaching it.
		if (GameConfig.instance.openNightmareSystem)
		{
            this.uiScrollView.OnScrollDragEvent += this.OnButtonScrollMove;
		}

		UIEventListener.Get(uiEventTowerButton.gameObject).onClick += OnEventTowerLobbyButtonPressed;
	}

	protected override void OnEnable()
	{
		// Infinity events drive entry into the infinity dungeon, and coin-event changes rebuild
		// the badges. Both are removed again in OnDisable.
		EventGenerator.instance.OnInfinityDungeonEvent += OnInfinityDungeonEvent;
		EventGenerator.instance.OnChangeEventCoin += OnChangeEventCoin;

		WindowZoomInit();

		// The flag holds whatever the last InitAtRegion set, so the timer runs only if the event
		// tower was active at that point.
		if ( isTimeLabelUpdate == true )
		{
			StartCoroutine(OnUpdate());
		}
	}
	
	protected override void OnDisable()
	{
		// Guarded because the generator instance can be null when this runs. Without the check,
		// the unsubscribe would throw.
		if (EventGenerator.instance != null)
		{
		    EventGenerator.instance.OnInfinityDungeonEvent -= OnInfinityDungeonEvent;
			EventGenerator.instance.OnChangeEventCoin -= OnChangeEventCoin;
		}

		if ( isTimeLabelUpdate == true )
		{
			StopAllCoroutines();
		}
	}
		
	protected override void Start()
	{}
		
	protected override void OnDestroy()
	{
		if (uiWorldMapButton != null)
			UIEventListener.Get(uiWorldMapButton.gameObject).onClick -= OnWorldMapButtonPressed;
		if (uiNephthysButton != null)
			UIEventListener.Get(uiNephthysButton.gameObject).onClick -= OnNephthysButtonPressed;
		if (uiInfinityButton != null)
			UIEventListener.Get(uiInfinityButton.gameObject).onClick -= OnInfinityButtonPressed;
		if (uiDefenseButton != null)
			UIEventListener.Get(uiDefenseButton.gameObject).onClick -= OnDefenseButtonPressed;
		if (uiLostIslandButton != null)
			UIEventListener.Get(uiLostIslandButton.gameObject).onClick -= OnLostIslandButtonPressed;
        if (uiWorldBossDgButton != null)
            UIEventListener.Get(uiWorldBossDgButton.gameObject).onClick -= this.OnWorldBossDgButtonPressed;
        if (uiNightmareDgButton != null)
            UIEventListener.Get(uiNightmareDgButton.gameObject).onClick -= this.OnNightmareDgButtonPressed;
		// Mirrors the condition in Awake, so the handler is removed only if it was added. The
		// extra null check covers a scroll view already destroyed.
		if (GameConfig.instance.openNightmareSystem && uiScrollView != null)
		{
            this.uiScrollView.OnScrollDragEvent -= this.OnButtonScrollMove;
		}
		if (uiEventTowerButton != null)
			UIEventListener.Get(uiEventTowerButton.gameObject).onClick -= OnEventTowerLobbyButtonPressed;
	}
		
	public override bool OpenWindow()
	{
		SoundManager.PlayBGM(SoundSceneType.Lobby);
		
		// The lord-info bar acts as this window's header. Its close and home buttons both route to
		// OnExitButtonPressed, and CloseWindow removes these handlers.
		LordInfoGUI info = GUIManager.instance.GetWindow(WindowType.LordInfo) as LordInfoGUI;
		info.OpenWindow();
		info.InitAsMenu(MenuType.WorldLobby);
		info.AddOnCloseButtonInLordInfoEvent (OnExitButtonPressed);
		info.OnHomeButtonInLordInfoEvent += OnExitButtonPressed;
		
		// Must run before the popup and tutorial steps, because it sets the button states and
		// isTimeLabelUpdate that later code and handlers read.
		InitAtRegion();

		// The daily dungeon popup is created once and then reused. Its close handler is attached
		// on every open, and CloseWindow detaches it.
		if(dungeonListPopup == null)
		{
			EventGenerator.instance.UpdateGUI(GUIEventType.Create, WindowType.DungeonDaily);
			dungeonListPopup = GUIManager.instance.GetWindow(WindowType.DungeonDaily) as DailyDungeonPopupGUI;
		}
		dungeonListPopup.OnCloseEvent += OnCloseDungeonListPopup;

		// When the current region belongs to a group that uses the dungeon list popup, the popup
		// opens straight onto that region instead of waiting for a click.
		if ( GameRule.IsPopupDungeonListRegiond( DungeonManager.instance.curRegionId ) == true )
		{
			RegionType type = (RegionType)DungeonManager.instance.CurRegion.regionType;
			dungeonListPopup.UpdateDisplay( type, DungeonManager.instance.curRegionId );
		}
		
		// The tutorials are tried in order, and the first one that reports it will play ends the
		// chain. Only when none plays does the lost island popup get a chance, so the two never
		// overlap.
		bool isPlayTutorial = TutorialManager.instance.SendServerRequestTutorial( TutorialFileList.NeptisTutorial );
		if (!isPlayTutorial)
		{
			isPlayTutorial = TutorialManager.instance.SendServerRequestTutorial( TutorialFileList.LibraryintheSky );
		}
		if (!isPlayTutorial)
		{
			isPlayTutorial = TutorialManager.instance.SendServerRequestTutorial( TutorialFileList.Towerofdawn );
		}
		if (!isPlayTutorial)
		{
			ShowLostIslandPopup(); //섬 공략 팝업
		}

		// 나이트메어 스와이프 애니메이션 초기화
		if (GameConfig.instance.openNightmareSystem)
		{
			// OnButtonScrollMove reads the panel's clip offset rather than its argument, so 0
			// simply forces the arrows to match the current scroll position.
			this.OnButtonScrollMove(0.0f);
		}

		// With the system closed, the nightmare button is hidden and scrolling is disabled,
		// leaving the button row fixed.
		if (GameConfig.instance.openNightmareSystem == false)
		{
			this.uiNightmareDgButton.gameObject.SetActive(false);
			this.uiScrollView.enabled = false;
		}

		// Base opening runs last, after all the button state above is prepared.
		return base.OpenWindow();
	}
	
	public override bool CloseWindow()
	{
		LordInfoGUI info = GUIManager.instance.GetWindow(WindowType.LordInfo) as LordInfoGUI;
		// Undoes the subscriptions made in OpenWindow. Without this, each reopen would stack
		// another exit handler on the shared lord-info window.
		info.SubOnCloseButtonInLordInfoEvent( OnExitButtonPressed );
		info.OnHomeButtonInLordInfoEvent -= OnExitButtonPressed;
		
		info.CloseWindow();
		
		if (dungeonListPopup != null)
		{
			dungeonListPopup.OnCloseEvent -= OnCloseDungeonListPopup;
		}
		
		return base.CloseWindow();
	}
	
	IEnumerator OnUpdate()
	{
		// Loops until coroutines are stopped in OnDisable or the object is deactivated. It
		// refreshes the event tower's remaining-time label once per second.
		while(true)
		{
			UpdateEventTowerButtonTime();
			
			yield return new WaitForSeconds(1);
		}
	}
	
	/// <summary>
	/// Recomputes every button's on/off state from unlock rules and region availability, and clears
	/// all new badges; UpdateDungeonNew can set them again later. Click handlers call it after
	/// finding no available regions, so the buttons match current data.
	/// </summary>
	private void InitAtRegion()
	{
		uiWorldMapButton.state = ButtonState.On;
		uiWorldMapButton.SetNew(false);
		
		if( GameRule.CanOpenMenuByDungeonClear( MenuLockType.DailyDungeon ) == true )
			uiNephthysButton.state = ButtonState.On;
		else
			uiNephthysButton.state = ButtonState.Off;			
		
		uiNephthysButton.SetNew(false);		
		
		if( GameRule.CanOpenMenuByDungeonClear(MenuLockType.LostIsland) == true )
		{			
			// The lost island button is on only if the menu is unlocked and at least one region in
			// that group is returned. Either failure turns it off.
			List<RegionData> regionlist = DungeonManager.instance.GetRegionAsRegionGroup(RegionType.LostIsland, true); 
				
			if ( regionlist.Count > 0 )
				uiLostIslandButton.state = ButtonState.On;
			else
				uiLostIslandButton.state = ButtonState.Off;				
		}
		else
			uiLostIslandButton.state = ButtonState.Off;
		
		uiLostIslandButton.SetNew(false);
		
		if( GameRule.CanOpenMenuByDungeonClear(MenuLockType.InfinityDungeon) == true )
				uiInfinityButton.state = ButtonState.On;
		else
			uiInfinityButton.state = ButtonState.Off;
		uiInfinityButton.SetNew(false);
		
		if( GameRule.CanOpenMenuByDungeonClear(MenuLockType.Defense) == true )
				uiDefenseButton.state = ButtonState.On;
		else
			uiDefenseButton.state = ButtonState.Off;
		uiDefenseButton.SetNew(false);

        if( GameRule.CanOpenMenuByDungeonClear(MenuLockType.WorldBossDungeon) == true )
        {
            if (WorldBossRaidManager.instance.isOpenWorldBoss() == true)
            {
                uiWorldBossDgButton.state = ButtonState.On;
                // Example: with two illustrations and the cycle in Battle, selectIndex is 1, so
                // entry 1 is shown and entry 0 hidden. Outside Battle, the reverse happens. Any
                // third entry would always stay hidden.
                for (int i = 0; i < uiWorldBossDgIllustObjectList.Count; i++)
                {
                    int selectIndex = 0;
                    if(WorldBossRaidManager.instance.worldBossRaidInfo.cycleState == WorldBossCycleState.Battle)
                    {
                        selectIndex = 1;
                    }

                    this.uiWorldBossDgIllustObjectList[i].SetActive(i == selectIndex);
                    
                }
            }
            else
            {
                uiWorldBossDgButton.state = ButtonState.Off;
            }
        }
        else
        {
            uiWorldBossDgButton.state = ButtonState.Off;
        }


        uiWorldBossDgButton.SetNew(false);

        if (GameRule.CanOpenMenuByDungeonClear(MenuLockType.NightmareDungeon) == true)
		{
			this.uiNightmareDgButton.state = ButtonState.On;
		}
		else
		{
            this.uiNightmareDgButton.state = ButtonState.Off;
		}
		
		EventTimeLineType eventType;
		// The same numeric key is used here, in UpdateEventTowerButtonTime and in
		// OnEnterDungeonList from the tower button. The button turns on only if a near event
		// exists and is valid for that key.
		GameEventInfo eventInfo = EventManager.instance.GetNearEvent(1176, out eventType);
		
		if(eventInfo != null && eventInfo.IsValidEventRegion(1176))
		{
			uiEventTowerButton.state = ButtonState.On;
			isTimeLabelUpdate = true;
		}
		else
		{
			uiEventTowerButton.state = ButtonState.Off;
			isTimeLabelUpdate = false;
		}
		
		UpdateDungeonEvent();
    }
	
	/// <summary>
	/// For each group, the new badge is on if any region returned for that group is new, and the
	/// loop stops at the first one found. Daily and defense reset the badge before searching. Lost
	/// island only turns it on here, so clearing it relies on InitAtRegion or the locked branch.
	/// </summary>
	public void UpdateDungeonNew()
	{
		if ( GameRule.CanOpenMenuByDungeonClear(MenuLockType.DailyDungeon) == true )
		{
			this.uiNephthysButton.SetNew(false);

			List<RegionData> regionlist = DungeonManager.instance.GetRegionAsRegionGroup(RegionType.DailyDungeon, true); 
			for ( int i = 0; i < regionlist.Count; i++ )
			{
				if ( GameRule.isNewRegion((RegionType)regionlist[i].regionType, regionlist[i].regionId) )
				{
					this.uiNephthysButton.SetNew(true);
					break;
				}
			}
		}
		else
		{
			this.uiNephthysButton.SetNew(false);
		}
		
		if ( GameRule.CanOpenMenuByDungeonClear(MenuLockType.LostIsland) == true )
		{
			List<RegionData> regionlist = DungeonManager.instance.GetRegionAsRegionGroup(RegionType.LostIsland, true); 
			for ( int i = 0; i < regionlist.Count; i++ )
			{
				if ( GameRule.isNewRegion((RegionType)regionlist[i].regionType, regionlist[i].regionId) )
				{
					this.uiLostIslandButton.SetNew(true);
					break;
				}
			}
		}
		else
		{
			this.uiLostIslandButton.SetNew(false);
		}

		if ( GameRule.CanOpenMenuByDungeonClear(MenuLockType.Defense) == true )
		{
			this.uiDefenseButton.SetNew(false);

			List<RegionData> regionlist = DungeonManager.instance.GetRegionAsRegionGroup(RegionType.Defense, true); 
			for ( int i = 0; i < regionlist.Count; i++ )
			{
				if ( GameRule.isNewRegion((RegionType)regionlist[i].regionType, regionlist[i].regionId) )
				{
					this.uiDefenseButton.SetNew(true);
					break;
				}
			}
		}
		else
		{
			this.uiDefenseButton.SetNew(false);
		}

		// The world boss badge is always cleared here and never set.
		this.uiWorldBossDgButton.SetNew(false);
    }
	
	/// <summary>
	/// Rebuilds the event-coin badges. For each group, the first region with a coin-reward event
	/// sets the badge, and that event's coin sprite and atlas go into the group's sprite. Later
	/// regions are ignored. World map and event tower are not gated by unlock rules here, while
	/// daily, lost island and defense are.
	/// </summary>
	public void UpdateDungeonEvent()
	{
		// Infinity is cleared and never set again by this method, so its badge is always off after
		// a rebuild.
		uiInfinityButton.SetEvent(false, string.Empty);
		uiWorldMapButton.SetEvent(false, string.Empty);
		
		List<RegionData> normalRegionList = DungeonManager.instance.GetRegionAsRegionGroup(RegionType.Normal, true);
		for(int i = 0; i < normalRegionList.Count; ++i)
		{
			EventCoinEventInfo infoClearFirst = EventManager.instance.GetCoinEventInfo( CoinEventGetType.CoinRewardInDungeon,  normalRegionList[i].regionId );
			if(infoClearFirst != null)
			{
				uiWorldMapButton.SetEvent(true, string.Empty);
				uiWorldMapEventSprite.atlas = AtlasManager.GetAtlasAsAtalsTableSprite(infoClearFirst.coinSpriteName);
				uiWorldMapEventSprite.spriteName = SpriteManager.GetSpriteAsAtlasTableDisplay( infoClearFirst.coinSpriteName );
				break;
			}
		}
		
		if( GameRule.CanOpenMenuByDungeonClear(MenuLockType.DailyDungeon) == true )
		{
			uiNephthysButton.SetEvent(false, string.Empty);
			List<RegionData> eventRegionList = DungeonManager.instance.GetRegionAsRegionGroup(RegionType.DailyDungeon, true);
			for(int i = 0; i < eventRegionList.Count; ++i)
			{
				EventCoinEventInfo infoRegion = EventManager.instance.GetCoinEventInfo( CoinEventGetType.CoinRewardInDungeon,  eventRegionList[i].regionId );
				if(infoRegion != null)
				{
					uiNephthysButton.SetEvent(true, string.Empty);
					uiNephthysEventSprite.atlas = AtlasManager.GetAtlasAsAtalsTableSprite(infoRegion.coinSpriteName);
					uiNephthysEventSprite.spriteName = SpriteManager.GetSpriteAsAtlasTableDisplay( infoRegion.coinSpriteName );
					break;
				}
			}
		}
		else
			uiNephthysButton.SetEvent(false, string.Empty);
		
		if( GameRule.CanOpenMenuByDungeonClear(MenuLockType.LostIsland) == true )
		{
			uiLostIslandButton.SetEvent(false, string.Empty);
			List<RegionData> islandRegionList = DungeonManager.instance.GetRegionAsRegionGroup(RegionType.LostIsland, true);
			for(int i = 0; i < islandRegionList.Count; ++i)
			{
				EventCoinEventInfo infoIsland = EventManager.instance.GetCoinEventInfo( CoinEventGetType.CoinRewardInDungeon,  islandRegionList[i].regionId );
				if(infoIsland != null)
				{
					uiLostIslandButton.SetEvent(true, string.Empty);
					uiLostIslandEventSprite.atlas = AtlasManager.GetAtlasAsAtalsTableSprite(infoIsland.coinSpriteName);
					uiLostIslandEventSprite.spriteName = SpriteManager.GetSpriteAsAtlasTableDisplay( infoIsland.coinSpriteName );
					break;
				}
			}
		}
		else
			uiLostIslandButton.SetEvent(false, string.Empty);
		
		if( GameRule.CanOpenMenuByDungeonClear(MenuLockType.Defense) == true )
		{
			uiDefenseButton.SetEvent(false, string.Empty);
			List<RegionData> defenseRegionList = DungeonManager.instance.GetRegionAsRegionGroup(RegionType.Defense, true);
			for(int i = 0; i < defenseRegionList.Count; ++i)
			{
				EventCoinEventInfo infoDefense = EventManager.instance.GetCoinEventInfo( CoinEventGetType.CoinRewardInDungeon,  defenseRegionList[i].regionId );
				if(infoDefense != null)
				{
					uiDefenseButton.SetEvent(true, string.Empty);
					uiDefenseEventSprite.atlas = AtlasManager.GetAtlasAsAtalsTableSprite(infoDefense.coinSpriteName);
					uiDefenseEventSprite.spriteName = SpriteManager.GetSpriteAsAtlasTableDisplay( infoDefense.coinSpriteName );
					break;
				}
			}
		}
		else
			uiDefenseButton.SetEvent(false, string.Empty);

        // The world boss badge is always off after a rebuild. It gets no region scan.
        uiWorldBossDgButton.SetEvent(false, string.Empty);
		uiEventTowerButton.SetEvent(false, string.Empty);
		List<RegionData> eventTowerLobbyRegionList = DungeonManager.instance.GetRegionAsRegionGroup(RegionType.TOGEventDungeon, true);
		for(int i = 0; i < eventTowerLobbyRegionList.Count; ++i)
		{
			EventCoinEventInfo infoTowerLobby = EventManager.instance.GetCoinEventInfo( CoinEventGetType.CoinRewardInDungeon,  eventTowerLobbyRegionList[i].regionId );
			if(infoTowerLobby != null)
			{
				uiEventTowerButton.SetEvent(true, string.Empty);
				uiTowerLobbyEventSprite.atlas = AtlasManager.GetAtlasAsAtalsTableSprite(infoTowerLobby.coinSpriteName);
				uiTowerLobbyEventSprite.spriteName = SpriteManager.GetSpriteAsAtlasTableDisplay( infoTowerLobby.coinSpriteName );
				break;
			}
		}
	}
	
	private void UpdateEventTowerButtonTime()
	{
		EventTimeLineType eventType;
		GameEventInfo eventInfo = EventManager.instance.GetNearEvent(1176, out eventType);
		
		if(eventInfo != null && eventInfo.IsValidEventRegion(1176))
		{
			// The label shows the time left until the event's display end. It is cleared when the
			// event ends or stops being valid for the key, so the label empties within about a
			// second.
			uiTOGEventTimeLabel.text = UtilFunc.GetTOGLeftTimeGMTString (eventInfo.displayEndEventTerm);
		}
		else
		{
			uiTOGEventTimeLabel.text = string.Empty;
		}
	}
	
	private void ShowLostIslandPopup()
	{
		UISprite fadeSprite = GUIManager.instance.tutorialGUIManager.fadeScreenSprite;
		TutorialFadeView fadeView = fadeSprite.gameObject.GetComponent<TutorialFadeView>();
		//튜토리얼을 플레이하고 있다면 눈 감았다가 뜰때 진입한 것이므로 팝업 상황과 겹치지 않게 무시
		if(fadeView != null && fadeView.gameObject.activeSelf)
		{
			return;
		}
		
		// The alarm popup opens only when no world-map direction is playing, no content alarm is
		// up, and no target material dungeon ID is set. Any one of these blocks it.
		if(GUIManager.instance.dungeonGUIManager.isPlayingWorldMapDirect == false && GUIManager.instance.isContentAlram == false && Global.IsInvalidValue(DungeonManager.instance.targetMaterialDungeonID) == true)
		{
			DungeonManager.instance.OpenLostIslandAlramPopup();
		}
	}

	/// <summary>
	/// Attached to the lord-info close and home buttons in OpenWindow. It closes this window first
	/// so those handlers are removed before the main lobby opens.
	/// </summary>
	private void OnExitButtonPressed()
	{
		CloseWindow();
		GUIManager.instance.OpenWindow(WindowType.MainLobby);
	}
	
	private void OnWorldMapButtonPressed(GameObject go)
	{
		// The window closes before routing, in every branch, because this button's state is never
		// checked.
		CloseWindow();
		
		// The first match wins. No recorded dungeon (-1), or the first world map dungeon still
		// uncleared, leads to the choice lobby. Otherwise the S2 threshold is tested before the
		// bridge threshold, so a value meeting both goes to S2. Anything below both enters the
		// base world map.
		if ( GameConfig.instance.lastPlayedDungeonID == -1 || DungeonManager.instance.isClearDungeon((int)DungeonID.WorldMap_S001_1E) == false )
		{
			SoundManager.PlaySFX(UISoundType.Button_MainMenu, gameObject);
			GUIManager.instance.OpenWindow(WindowType.WorldChoiceLobby);
		}
		else  if ( GameConfig.instance.lastPlayedDungeonID >= (int)DungeonID.WorldMap_S001_2S )
		{
			SoundManager.PlaySFX(UISoundType.Button_GoDungeon, gameObject);
			GUIManager.instance.dungeonGUIManager.OnEnterWorldMapS2();
		}
		else if ( GameConfig.instance.lastPlayedDungeonID >= (int)DungeonID.Bridge_S001_2M )
		{
			SoundManager.PlayTouchSound(UITouchSoundType.ButtonOK);
			GUIManager.instance.dungeonGUIManager.OnEnterWorldMapBridge();
			
		}
		else 
		{
			SoundManager.PlaySFX(UISoundType.Button_GoDungeon, gameObject);
			GUIManager.instance.dungeonGUIManager.OnEnterWorldMap();
		}
	}
	
	/// <summary>
	/// A null go means the call came from code rather than a click, so no touch sound plays. The
	/// same pattern holds in the handlers below.
	/// </summary>
	public void OnNephthysButtonPressed(GameObject go)
	{
		// The check uses the state InitAtRegion set rather than re-running the unlock rule, so a
		// stale state gives a stale answer until InitAtRegion runs again.
		if( uiNephthysButton.state != ButtonState.On )
		{
			if( go != null )
				SoundManager.PlayTouchSound(UITouchSoundType.ButtonCancel);
			AlarmManager.instance.AlarmClientMessage(StringTableManager.GetString(MenuLockType.DailyDungeon));
			return;
		}

		if( go != null )
			SoundManager.PlayTouchSound(UITouchSoundType.ButtonOK);

		//일일 던전
		dungeonListPopup.UpdateDisplay( RegionType.DailyDungeon, -1 );
	}

	/// <summary>
	/// Unlike defense or lost island, this does not close the window or enter a dungeon. Entry
	/// happens when EventGenerator raises EnterInfinityDungeonRegion, which OnInfinityDungeonEvent
	/// handles.
	/// </summary>
	public void OnInfinityButtonPressed(GameObject go)
	{
		if( GameRule.CanOpenMenuByDungeonClear(MenuLockType.InfinityDungeon) == false )
		{
			if( go != null )
				SoundManager.PlayTouchSound(UITouchSoundType.ButtonCancel);
			AlarmManager.instance.AlarmClientMessage(StringTableManager.GetString(MenuLockType.InfinityDungeon));
			return;
		}
		
		if( go != null )
			SoundManager.PlayTouchSound(UITouchSoundType.ButtonOK);
		
		//무한의 탑
		DungeonInfinityManager.instance.UpdateInfinityDungeonSchedule();
	}
	
	public void OnDefenseButtonPressed(GameObject go)
	{
		if( GameRule.CanOpenMenuByDungeonClear(MenuLockType.Defense) == false )
		{
			if( go != null )
				SoundManager.PlayTouchSound(UITouchSoundType.ButtonCancel);
			AlarmManager.instance.AlarmClientMessage(StringTableManager.GetString(MenuLockType.Defense));
			return;
		}

		// The unlock check alone is not enough; with zero available regions the handler shows a
		// message and refreshes the buttons instead of entering.
		List<RegionData> possibleRegion = DungeonManager.instance.GetRegionAsRegionGroup( RegionType.Defense, true );
		
		if( possibleRegion.Count == 0 )
		{
			if( go != null )
				SoundManager.PlayTouchSound(UITouchSoundType.ButtonCancel);
			AlarmManager.instance.AlarmClientMessage(ClientMessage.NonePossibleDungeonDefense);
			InitAtRegion();
		}
		else
		{
			if( go != null )
				SoundManager.PlayTouchSound(UITouchSoundType.ButtonOK);
			
			CloseWindow();
			// Closing comes first, then the dungeon list opens for the PvP dungeon ID.
			GUIManager.instance.dungeonGUIManager.OnEnterDungeonList( (int)DungeonID.PvP );
		}
	}
	
	public void OnLostIslandButtonPressed(GameObject go)
	{
		List<RegionData> possibleRegion = DungeonManager.instance.GetRegionAsRegionGroup( RegionType.LostIsland, true );
		
		if( GameRule.CanOpenMenuByDungeonClear(MenuLockType.LostIsland) == false )
		{
			if( go != null )
				SoundManager.PlayTouchSound(UITouchSoundType.ButtonCancel);
			AlarmManager.instance.AlarmClientMessage(StringTableManager.GetString(MenuLockType.LostIsland));
		}
		else if( possibleRegion.Count == 0 )
		{
			if( go != null )
				SoundManager.PlayTouchSound(UITouchSoundType.ButtonCancel);
			AlarmManager.instance.AlarmClientMessage(ClientMessage.NonePossibleDungeonInLostIsland);
			InitAtRegion();
		}
		else
		{
			// The count check always passes at this point. So when the button is On, the click
			// refreshes states and badges, tries the lost island popup and returns. The list popup
			// below opens only when the state is not On even though regions exist.
			if(uiLostIslandButton.state == ButtonState.On && possibleRegion.Count > 0)
			{
				InitAtRegion();
				UpdateDungeonNew();
				
				ShowLostIslandPopup(); //섬 공략 팝업
				
				return;
			}
			
			if( go != null )
				SoundManager.PlayTouchSound(UITouchSoundType.ButtonOK);
			
			dungeonListPopup.UpdateDisplay( RegionType.LostIsland, -1 );
		}
	}
	
	public void OnWorldBossDgButtonPressed(GameObject go)
	{
		// Both the unlock rule and the open check are evaluated fresh on each click, independent
		// of the button's stored state.
		if (GameRule.CanOpenMenuByDungeonClear(MenuLockType.WorldBossDungeon) == false || WorldBossRaidManager.instance.isOpenWorldBoss() == false)
		{
			if (go != null)
				SoundManager.PlayTouchSound(UITouchSoundType.ButtonCancel);
			AlarmManager.instance.AlarmClientMessage(StringTableManager.GetString(MenuLockType.WorldBossDungeon));
			return;
		}

		if (go != null)
			SoundManager.PlayTouchSound(UITouchSoundType.ButtonOK);

		WorldBossRaidManager.instance.EnterWorldBossLobby();
	}
	
	public void OnNightmareDgButtonPressed(GameObject go)
	{
		if (GameRule.CanOpenMenuByDungeonClear(MenuLockType.NightmareDungeon) == false)
		{
			if (go != null)
				SoundManager.PlayTouchSound(UITouchSoundType.ButtonCancel);
			AlarmManager.instance.AlarmClientMessage(StringTableManager.GetString(MenuLockType.NightmareDungeon));
			return;
		}

		if (go != null)
			SoundManager.PlayTouchSound(UITouchSoundType.ButtonOK);

		this.CloseWindow();
		GUIManager.instance.OpenWindow(WindowType.NightmareLobby);
	}
	
	/// <summary>
	/// Hides both arrows, then shows each one from the panel's clip offset. Example: offset 0 shows
	/// only index 1, offset 200 shows both, and offset 450 or more shows only index 0.
	/// </summary>
	private void OnButtonScrollMove(float value)
	{
		for (int i = 0; i < this.uiArrowNotifier.Length; i++)
		{
			this.uiArrowNotifier[i].SetActive(false);
		}

		int maxX = (int)this.uiScrollView.panel.GetViewSize().x;
		int currentX = (int)this.uiScrollView.panel.clipOffset.x;

		if (currentX > 5)
		{
			this.uiArrowNotifier[0].SetActive(true);
		}

		if (currentX < 450)
		{
			this.uiArrowNotifier[1].SetActive(true);
		}
	}

	public void OnEventTowerLobbyButtonPressed(GameObject go)
	{
		List<RegionData> possibleRegion = DungeonManager.instance.GetRegionAsRegionGroup( RegionType.TOGEventDungeon, true );
		
		if( possibleRegion.Count == 0 )
		{
			if( go != null )
				SoundManager.PlayTouchSound(UITouchSoundType.ButtonCancel);
			AlarmManager.instance.AlarmClientMessage(ClientMessage.NonePossibleDungeonInEventTower);
			InitAtRegion();
		}
		else
		{
			// The count check always passes here. When the button is On, states and badges are
			// refreshed before leaving. In every case with regions, the window then closes and the
			// dungeon list opens with the same key InitAtRegion checked.
			if(uiEventTowerButton.state == ButtonState.On && possibleRegion.Count > 0)
			{
				InitAtRegion();
				UpdateDungeonNew();
			}
			
			if( go != null )
				SoundManager.PlayTouchSound(UITouchSoundType.ButtonOK);
			
			CloseWindow();
			GUIManager.instance.dungeonGUIManager.OnEnterDungeonList( 1176 );
		}
	}

	void OnInfinityDungeonEvent(InfinityDungeonEvent dungeonEvent, bool isShowAlram)
	{
		if( dungeonEvent == InfinityDungeonEvent.EnterInfinityDungeonRegion )
		{
			EnterInfinityDungeon();
		}
		else if( dungeonEvent == InfinityDungeonEvent.EnterPreventByNotUpdate )
		{
			// The cannot-update message appears only when the event asks for an alarm; otherwise
			// entry is refused silently.
			if (isShowAlram == true)
				AlarmManager.instance.AlarmClientMessage(ClientMessage.DungeonInfinityCannotUpdate);
		}
	}
	
	public void EnterInfinityDungeon()
	{
		// Nothing happens while the infinity manager reports it cannot enter.
		if(!DungeonInfinityManager.instance.canEnter)
			return;
		
		List<RegionData> infinityList = DungeonManager.instance.GetRegionAsRegionGroup( (RegionType)RegionType.InfinityDungeon, true );
		
		// Enters the first region of the returned list, so at least one infinity region must be
		// available. An empty list would throw at the index.
		CloseWindow();
		GUIManager.instance.dungeonGUIManager.OnEnterDungeonList( infinityList[0].regionId);
	}
	
	/// <summary>
	/// Runs when the daily dungeon popup closes, because OpenWindow attaches it to that popup. It
	/// refreshes new badges, then plays the region-clear direction for the current region's type.
	/// When there is no current region, it falls back to the world map.
	/// </summary>
	void OnCloseDungeonListPopup()
	{
		UpdateDungeonNew();
		
		RegionType regionType = DungeonManager.instance.CurRegion != null ? (RegionType)DungeonManager.instance.CurRegion.regionType : RegionType.WorldMap;
		if( DungeonManager.instance.CurRegion != null && DungeonManager.instance.CurRegion.regionType == (int)RegionType.Tutorial )
		{
			regionType = RegionType.Tutorial;
		}
		GUIManager.instance.dungeonGUIManager.DoRegionClearDirection(true, regionType);
	}
	
	/// <summary>
	/// 상태 변화에 따른 월드맵 던전별 이벤트 표시 동적 변경
	/// </summary>
	/// <param name="stateType">상태 타입</param>
	void OnChangeEventCoin(CoinEventStateType stateType)
	{
		// The state type is not read; every coin-event change rebuilds all event badges.
		UpdateDungeonEvent();
	}
	
	public void WindowZoomInit()
	{
		if( uiSpriteZoomParent != null )
		{
			// Runs on every enable and re-anchors the zoom parent to the camera found at that
			// scene path, with zero offsets on all sides.
			uiSpriteZoomParent.SetAnchor(GameObject.Find("GUI/GameGUI/Camera"), 0, 0, 0, 0);
		}
	}
	
	public void OnRegisterEventButton( TutorialEventButton eventBtn, Transform tutorialPanelTrans, TutorialUIBtnPhase uiType )
	{
		GameObject go = null;
		// Phases not listed here leave go null, so nothing is registered for them.
		switch( uiType )
		{
		case TutorialUIBtnPhase.WorldConquerButton:	//월드 공략
			go = uiWorldMapButton.gameObject;
			break;
		case TutorialUIBtnPhase.TowerOfDawnButton:	//타워 오브 던날
			go = uiInfinityButton.gameObject;
			break;
		case TutorialUIBtnPhase.LibraryIntheSky:	//하늘의 서고
			go = uiDefenseButton.gameObject;
			break;
		case TutorialUIBtnPhase.NeptisEventDungeonButton:	//네프티스 일일 던전
			go = uiNephthysButton.gameObject;
			break;
		case TutorialUIBtnPhase.LostIslandButton:	//거짓의 섬
			go = uiLostIslandButton.gameObject;
			break;
		}
		// Only an active button is handed to the tutorial. A hidden button gets no event target.
		if( go != null && go.activeSelf == true )
		{
			eventBtn.SetEventGameObject( go, go.transform.parent, -1, true, true );
		}
	}
}
