/*
 * Shows the dungeon list for the region in DungeonManager.curRegionId, using one of four list
 * panels picked by the region's stage type. OpenWindow calls Init, which hides every panel, picks
 * the current one, points the region toggles and the LordInfo window at the matching menu, fills
 * the event coin banner and activates the panel. Init must run before the panel-dependent
 * handlers, because they act on the panel it caches. OnEnable and OnDisable pair every
 * EventGenerator and LordInfo subscription and also open and close the LordInfo window alongside
 * this one. The arrow buttons reopen the list on a neighbouring region. A started dimension break
 * restarts the dimension panel through a direction popup and a delayed restart button.
 */
using System.Text;
using UnityEngine;

public class DungeonListMenuGUI : WindowGUI
{
    // -----------------------------------------------------
    // Member Variable
    // -----------------------------------------------------       
    [SerializeField]
    private TypesOnOff uiDungeonListType;
    [SerializeField]
    private DungeonListGUI uiNormalDungeonList;
    [SerializeField]
    private DimensionDungeonListGUI uiDimensionDungeonList;
    [SerializeField]
    private DungeonInfinityListGUI uiInfinityDungeonList;
    [SerializeField]
    private DungeonGuildRaidListGUI uiGuildRaidDungeonList;

    [SerializeField]
    private TypesOnOff uiRgionInfoType;
    [SerializeField]
    public	UILabel[]   uiRegionName;    
    [SerializeField]
    public	UISlider[]  uiPercent;    
    [SerializeField]
    public	UILabel[]   uiPercentLabel;
    [SerializeField]
    private UIButton uiLeftArrowButton;
    [SerializeField]
    private UIButton uiRightArrowButton;
    [SerializeField]
    public  EventRegionInfoUI   uiEventInfo;
    [SerializeField]
    public	UILabel     uiCoinEventTitle;
    [SerializeField]
    public	UISprite    uiCoinEventSprite;

    /// <summary>
    /// Start fills every entry once with the same achieve-percent title string.
    /// </summary>
    [SerializeField]
    private UILabel[] uiPercentTitle;

    /// <summary>
    /// Holds the panel Init picked, or null before the first OpenWindow. OnDisable,
    /// OnEventStartDimensionBreak and OnRegisterEventButton act on it.
    /// </summary>
    private DungeonListGUI uiDungeonList;

    // 일단 DungeonList가 가진다.
    private WindowType _reservedReturnMenu;
    public WindowType reservedReturnMenu {
        get { return _reservedReturnMenu; }
        set { _reservedReturnMenu = value; }
    }

    // -----------------------------------------------------
    // Unity Function
    // -----------------------------------------------------    
    protected override void Awake()
    {
        // The arrow subscriptions live for the whole object: they are added once here and removed
        // in OnDestroy, not on each enable.
        UIEventListener.Get(uiLeftArrowButton.gameObject).onClick += OnLeftArrowButtonPressed;
        UIEventListener.Get(uiRightArrowButton.gameObject).onClick += OnRightArrowButtonPressed;
    }

    protected override void OnEnable()
    {
        // Each handler added here is removed in OnDisable, so an enable/disable cycle never leaves
        // a duplicate subscription behind.
        EventGenerator.instance.OnDimensionBreakNetworkEvent += OnEventStartDimensionBreak;
        LordInfoGUI lordInfoGUI = GUIManager.instance.GetWindow(WindowType.LordInfo) as LordInfoGUI;
        lordInfoGUI.AddOnCloseButtonInLordInfoEvent(OnCloseButtonPressed);
        lordInfoGUI.OnHomeButtonInLordInfoEvent += OnHomeButtonPressed;
        lordInfoGUI.OpenWindow();
        // 이벤트 있으면 갱신
        EventGenerator.instance.OnChangeEventCoin += OnChangeEventCoin;
    }

    protected override void OnDisable()
    {
        LordInfoGUI lordInfoGUI = GUIManager.instance.GetWindow(WindowType.LordInfo) as LordInfoGUI;
        // The null checks let OnDisable finish even when the LordInfo window or EventGenerator is
        // not available.
        if (lordInfoGUI != null)
        {
            lordInfoGUI.SubOnCloseButtonInLordInfoEvent(OnCloseButtonPressed);
            lordInfoGUI.OnHomeButtonInLordInfoEvent -= OnHomeButtonPressed;
            lordInfoGUI.CloseWindow();
        }

        // Deactivates only the panel Init chose; the other three were already hidden by Init.
        if (uiDungeonList != null)
            uiDungeonList.Deactivate();

        if (EventGenerator.instance != null)
        {
            EventGenerator.instance.OnChangeEventCoin -= OnChangeEventCoin;
            EventGenerator.instance.OnDimensionBreakNetworkEvent -= OnEventStartDimensionBreak;
        }
    }

    protected override void Start()
    {
        for( int i = 0; i < uiPercentTitle.Length; ++i )
        {
            uiPercentTitle[i].text = StringTableManager.GetString(UIText.CommonAchievePercentTitle);
        }
    }   

    protected override void OnDestroy()
    {
        if (uiLeftArrowButton != null)
            UIEventListener.Get(uiLeftArrowButton.gameObject).onClick -= OnLeftArrowButtonPressed;
        if (uiRightArrowButton != null)
            UIEventListener.Get(uiRightArrowButton.gameObject).onClick -= OnRightArrowButtonPressed;
    }


    // -----------------------------------------------------
    // Base Function
    // -----------------------------------------------------    
    public override bool OpenWindow()
    {
        // The base window opens first, then Init fills it. The base result is returned unchanged
        // whatever Init or the BGM choice does.
        bool result = base.OpenWindow();

        Init();

        // 배경음악 선택
        int selectRegionId = DungeonManager.instance.curRegionId;
        // The checks run in order and the first match wins. Infinity regions are tested first,
        // then the literal region id 1024 gets the GuildRaid track, then defense regions and TOG
        // event regions. Everything else falls back to the world map track.
        if (GameRule.instance.IsInfinityDungeon(selectRegionId) == true)
            SoundManager.PlayBGM(SoundSceneType.WorldMapInfinity);
        else if (selectRegionId == 1024)
            SoundManager.PlayBGM(SoundSceneType.GuildRaid);
        else if (GameRule.instance.IsDefenseDungeon(selectRegionId) == true)
            SoundManager.PlayBGM(SoundSceneType.Defense);
        else if (GameRule.instance.IsTOGEventRegion(selectRegionId) == true)
            SoundManager.PlayBGM(SoundSceneType.WorldMapInfinity);
        else
            SoundManager.PlayBGM(SoundSceneType.WorldMap);

        return result;
    }

    // -----------------------------------------------------
    // Local Function
    // -----------------------------------------------------    
    private void Init()
    {
        // All panels are hidden first so that only the one chosen below becomes visible. The guild
        // raid panel is optional and is skipped when unassigned.
        uiNormalDungeonList.gameObject.SetActive(false);
        uiDimensionDungeonList.gameObject.SetActive(false);
        uiInfinityDungeonList.gameObject.SetActive(false);
        if (uiGuildRaidDungeonList != null)
            uiGuildRaidDungeonList.gameObject.SetActive(false);

        LordInfoGUI lordInfoGUI = GUIManager.instance.GetWindow(WindowType.LordInfo) as LordInfoGUI;
        GameStageType curStageType = GameRule.GetGameStageTypeFromRegionId(DungeonManager.instance.curRegionId);
        // For example, a DimensionBreak stage turns on only the toggle at index
        // (byte)GameStageType.DimensionBreak.
        uiRgionInfoType.OnOnlyAtIndex((byte)curStageType);

        if (curStageType == GameStageType.DimensionBreak)
        {
            uiDungeonList = uiDimensionDungeonList;
            uiDungeonListType.OnOnlyAtIndex(1);
            lordInfoGUI.InitAsMenu(MenuType.DimensionList);
        }
        else if (curStageType == GameStageType.InfinityDungeon)
        {
            uiDungeonList = uiInfinityDungeonList;
            uiDungeonListType.OnOnlyAtIndex(2);
            lordInfoGUI.InitAsMenu(MenuType.InfinityDungeon);
        }
        else if (curStageType == GameStageType.GuildRaidDungeon)
        {
            uiDungeonList = uiGuildRaidDungeonList;
            uiDungeonListType.OnOnlyAtIndex(3);
            lordInfoGUI.InitAsMenu(MenuType.GuildRaid);
            // Only this branch sends a network request while opening.
            NetworkManager.instance.SendGuildRaidList();                 // 월드보스는 그냥 던전리스트에서 매번 요청을 하도록 한다. ( 낚시성 이벤트를 방지 )
        }
        else
        {
            uiDungeonList = uiNormalDungeonList;
            uiDungeonListType.OnOnlyAtIndex(0);
            lordInfoGUI.InitAsMenu(MenuType.DungeonList);
        }

        RegionData regionData = DungeonManager.instance.CurRegion;
        if (regionData == null)
            DebugUI.SendLogAndStackToServer("regionData == null", false, false);
        // Cached for UpdateRegionEvent, which OnChangeEventCoin can call again later without
        // re-reading DungeonManager.
        regionID = regionData.regionId;

        // 리전로고 스프라이트 바꾸기 
        uiDungeonList.UpdateRegionInfo();

        // 핸들러 붙이고 
        UpdateRegionEvent();
        // The panel is activated only after its region info and the event banner are updated, so
        // it comes up with current data.
        uiDungeonList.Activate();

        GUIManager.instance.dungeonGUIManager.DoRegionClearDirection(false, (RegionType)regionData.regionType);

        // Only the dimension panel needs the route direction refreshed on open.
        if (uiDungeonList == uiDimensionDungeonList)
            EventGenerator.instance.UpdateDimensionBreakRouteDirection();
    }

    /// <summary>
    /// Stays -1 until Init has run once.
    /// </summary>
    private int regionID = -1;
    /// <summary>
    /// Refreshes the event banner for the cached regionID. The coin lookup asks for dungeon coin
    /// rewards with -1 as its last argument. When no coin event exists, the title is hidden;
    /// otherwise it is shown with the tooltip formatted in, and the sprite gets its atlas and name
    /// from the same coinSpriteName.
    /// </summary>
    private void UpdateRegionEvent()
    {
        // 이벤트 리전 UI 갱신
        uiEventInfo.SetEventRegion(regionID);
        // 이벤트 코인의 경우
        EventCoinEventInfo eventCoinInfo =  EventManager.instance.GetCoinEventInfo(CoinEventGetType.CoinRewardInDungeon, regionID, -1);
        if(eventCoinInfo == null)
              uiCoinEventTitle.gameObject.SetActive(false);
        else
        {   
            uiCoinEventTitle.gameObject.SetActive(true); 
            uiCoinEventTitle.text = string.Format(StringTableManager.GetString(UIText.EventCoinDescInDungeonList), EventManager.instance.coinEventTooltip); 
            uiCoinEventSprite.atlas = AtlasManager.GetAtlasAsAtalsTableSprite(eventCoinInfo.coinSpriteName);
            uiCoinEventSprite.spriteName = SpriteManager.GetSpriteAsAtlasTableDisplay(eventCoinInfo.coinSpriteName);
        }
    }
    
    /// <summary>
    /// The target material dungeon is cleared first, then the exit route is chosen by the current
    /// region. The literal ids 1280 and 1024 are tested before the comparison against
    /// BridgeRegionId, so they take their lobby routes even if they are larger than the bridge id.
    /// Any other region above the bridge goes to the S2 world map, the bridge itself to the bridge
    /// map, and lower ids to the first world map.
    /// </summary>
    private void OnCloseButtonPressed()
    {
        DungeonManager.instance.targetMaterialDungeonID = -1;
        if( DungeonManager.instance.curRegionId == 1280 )
        {
            GUIManager.instance.CloseWindow(WindowType.DungeonList);
            GUIManager.instance.OpenWindow(WindowType.PVPLobby);
        }
        else if( DungeonManager.instance.curRegionId == 1024 )
        {
            GUIManager.instance.CloseWindow(WindowType.DungeonList);
            if( _reservedReturnMenu == WindowType.PVPLobby )
                GUIManager.instance.OpenWindow(WindowType.PVPLobby);
            else
                GUIManager.instance.OpenWindow(WindowType.GuildLobbyGUI);
            // Clearing the reservation makes it apply to a single close only.
            _reservedReturnMenu = WindowType.None;
        }
        // 2015-02-27 무한던전을 끝내고 나가면, 월드 로비로 갈 수 있도록 한다.
        else if (GameRule.instance.IsInfinityDungeon(DungeonManager.instance.curRegionId) == true)
        {
            GUIManager.instance.CloseWindow(WindowType.DungeonList);
            GUIManager.instance.OpenWindow(WindowType.WorldLobby);
        }
        else if (DungeonManager.instance.curRegionId > DungeonGUIManager.BridgeRegionId)
        {
            GUIManager.instance.dungeonGUIManager.OnEnterWorldMapS2();
        }
        else if (DungeonManager.instance.curRegionId == DungeonGUIManager.BridgeRegionId)
        {
            GUIManager.instance.dungeonGUIManager.OnEnterWorldMapBridge();
        }
        else
        {
            GUIManager.instance.dungeonGUIManager.OnEnterWorldMap();
        }

    }
    /// <summary>
    /// Like the close button, it clears the target material dungeon before leaving, so the next
    /// entry starts without a preselected dungeon.
    /// </summary>
    private void OnHomeButtonPressed()
    {
        DungeonManager.instance.targetMaterialDungeonID = -1;
        GUIManager.instance.dungeonGUIManager.ReturnMainLobby();
    }

    /// <summary>
    /// Asks DungeonManager for the region before the current one. If the player cannot enter it,
    /// only the cancel sound plays and the window stays; otherwise the dungeon list is reopened on
    /// that region through dungeonGUIManager.
    /// </summary>
    private void OnLeftArrowButtonPressed(GameObject go)
    {
        int prevRegionId = DungeonManager.instance.PreviousRegionAtRegionID(DungeonManager.instance.curRegionId);
        if (GameRule.PossibleEnterRegion(prevRegionId) == false)
        {
            SoundManager.PlayTouchSound(UITouchSoundType.ButtonCancel);
            return;
        }
        SoundManager.PlayTouchSound(UITouchSoundType.ButtonOK);
        GUIManager.instance.dungeonGUIManager.OnEnterDungeonList(prevRegionId);
    }
    /// <summary>
    /// Mirrors the left arrow, using the next region instead of the previous one.
    /// </summary>
    private void OnRightArrowButtonPressed(GameObject go)
    {
        int nextRegionId = DungeonManager.instance.NextRegionAtRegionID(DungeonManager.instance.curRegionId);
        if (GameRule.PossibleEnterRegion(nextRegionId) == false)
        {
            SoundManager.PlayTouchSound(UITouchSoundType.ButtonCancel);
            return;
        }
        SoundManager.PlayTouchSound(UITouchSoundType.ButtonOK);
        GUIManager.instance.dungeonGUIManager.OnEnterDungeonList(nextRegionId);
    }

    /// <summary>
    /// Reacts only to the outcome of a dimension break start; every other network event type
    /// returns at once.
    /// </summary>
    private void OnEventStartDimensionBreak(DimensionBreakNetworkEventType eventType, ErrorCodes errorCode)
    {
        if (eventType != DimensionBreakNetworkEventType.CompleteStartDimensionBreak && eventType != DimensionBreakNetworkEventType.StartDimensionBreakFailed)
            return;

        if (eventType == DimensionBreakNetworkEventType.CompleteStartDimensionBreak)
        {
            // A completed start restarts the list only while the dimension panel is the one shown.
            if (uiDungeonList == uiDimensionDungeonList)
            {
                // Deactivating before ActivateForRestart resets the panel before it is rebuilt for
                // the new run.
                uiDimensionDungeonList.Deactivate();
                uiDimensionDungeonList.ActivateForRestart();
                uiDungeonList.UpdateRegionInfo();

                EventGenerator.instance.UpdateGUI(GUIEventType.Create, WindowType.DimensionBreakDirectionPopup);
                DimensionBreakDirectionPopup popUp = GUIManager.instance.GetWindow(WindowType.DimensionBreakDirectionPopup) as DimensionBreakDirectionPopup;
                // The completion handler is attached before the popup opens so its event cannot be
                // missed. OnRestartDirectionPopupCompleted removes it again, making it fire once
                // per restart.
                EventGenerator.instance.OnDimensionBreakDirectionPopupCompletedEvent += OnRestartDirectionPopupCompleted;
                popUp.OpenWindowForRestart();
            }
        }
        else
        {
            // A failed start is reported through the alarm manager together with the server's
            // error code.
            AlarmManager.instance.AlarmServerMessage("REQ_STAGE_MATCHING", errorCode);
        }
    }

    /// <summary>
    /// Runs after the restart popup finishes: it detaches itself, refreshes the route direction and
    /// enables the restart button after 0.6 seconds.
    /// </summary>
    private void OnRestartDirectionPopupCompleted()
    {
        EventGenerator.instance.OnDimensionBreakDirectionPopupCompletedEvent -= OnRestartDirectionPopupCompleted;
        EventGenerator.instance.UpdateDimensionBreakRouteDirection();
        uiDimensionDungeonList.ActivateRestartButtonWithDelay(0.6f);
    }
	/////////////////////////////////////////////////////////////////////////////
    // 이벤트 예약하기.
    private void OnChangeEventCoin(CoinEventStateType stateType)
    {
        UpdateRegionEvent();
    }
    /// <summary>
    /// Finds the on-screen object a tutorial step should point at. The back button comes from the
    /// LordInfo window, dungeon icons from the current panel, and dimension entry icons always from
    /// the dimension panel. Phases not listed leave the target null. The tutorial button is bound
    /// only when the target exists and is active, with the target's parent passed along.
    /// </summary>
    public void OnRegisterEventButton(TutorialEventButton evnetbtn, Transform tutorialPanelTrans, TutorialUIBtnPhase uiType, int dataID)
    {
        GameObject targetObj = null;
        switch( uiType )
        {
        case TutorialUIBtnPhase.RegionMapBackButton:
            {
                LordInfoGUI lordInfoGUI = GUIManager.instance.GetWindow(WindowType.LordInfo) as LordInfoGUI;
                targetObj = lordInfoGUI.uiCloseButton.gameObject;
            }
            break;

        case TutorialUIBtnPhase.Dungeon0001:
        case TutorialUIBtnPhase.Dungeon0003:
            targetObj = uiDungeonList.GetDungeonIconGo(uiType);
            break;

        case TutorialUIBtnPhase.DimensionIslandEntryButton:
        case TutorialUIBtnPhase.LostIslandEntryRegionButton:
            targetObj = uiDimensionDungeonList.GetDungeonIconGo(uiType);
            break;
        }
        if( targetObj != null  && targetObj.activeSelf )
        {
            evnetbtn.SetEventGameObject(targetObj, targetObj.transform.parent);
        }
    }


}
