/*
 * Shows the detail window for the current dungeon. When it opens, it reads the dungeon from
 * DungeonManager, picks background music from the region, and opens one sub-panel chosen by game
 * stage type and by whether the dungeon type is a scenario type. Each sub-panel is created on
 * first property access: a create event is raised, the window is fetched from GUIManager, and it
 * is reparented under this window at local origin. OpenWindow subscribes to the shared LordInfo
 * header's back and home events and pushes a phone back action, and CloseWindow removes them. The
 * back handler then routes to a list, lobby or arena by current region type.
 */
using UnityEngine;
using System;

public class DungeonDetailInfoGUI : WindowGUI
{
    /// <summary>
    /// Stays null until the property below is first read. OnDisable and OpenWindow test this field
    /// rather than the property, so closing panels never creates one that was not used.
    /// </summary>
    private DungeonDetailNormalInfoGUI _uiNormalDungeonInfo = null;
    [HideInInspector]
    public DungeonDetailNormalInfoGUI uiNormalDungeonInfo
    {
        get
        {
            // The first read creates the panel. Every later read returns the cached instance until
            // OnDestroy clears the field.
            if (_uiNormalDungeonInfo == null)
            {
                // The create event is raised before GUIManager is asked for the window, so the
                // lookup follows the creation request.
                EventGenerator.instance.UpdateGUI(GUIEventType.Create, WindowType.DungeonInfoNormal);
                _uiNormalDungeonInfo = GUIManager.instance.GetWindow(WindowType.DungeonInfoNormal) as DungeonDetailNormalInfoGUI;
                // Setting Transform.parent keeps the world position in Unity, so the next line
                // resets the local position to place the panel at this window's origin.
                _uiNormalDungeonInfo.transform.parent = base.transform;
                _uiNormalDungeonInfo.transform.localPosition = Vector3.zero;
            }
            return _uiNormalDungeonInfo;
        }
    }

    private DungeonDetailScenarioGUI _uiScenarioGUI = null;
    /// <summary>
    /// The scenario panel is shared by every stage-type branch in InitDungeonInfo except
    /// DimensionBreak and TicketDungeon, whenever the dungeon type counts as a scenario type.
    /// </summary>
    [HideInInspector]
    private DungeonDetailScenarioGUI uiScenarioGUI
    {
        get
        {
            if (_uiScenarioGUI == null)
            {
                EventGenerator.instance.UpdateGUI(GUIEventType.Create, WindowType.DungeonInfoScenario);
                _uiScenarioGUI = GUIManager.instance.GetWindow(WindowType.DungeonInfoScenario) as DungeonDetailScenarioGUI;
                _uiScenarioGUI.transform.parent = base.transform;
                _uiScenarioGUI.transform.localPosition = Vector3.zero;
            }
            return _uiScenarioGUI;
        }
    }

    /// <summary>
    /// Used only by the DimensionBreak branch of InitDungeonInfo, which never checks for the
    /// scenario type.
    /// </summary>
    private DimensionDungeonDetailInfoGUI _uiDimensionDungeonDetailInfo = null;
    private DimensionDungeonDetailInfoGUI uiDimensionDungeonDetailInfo
    {
        get
        {
            if (_uiDimensionDungeonDetailInfo == null)
            {
                EventGenerator.instance.UpdateGUI(GUIEventType.Create, WindowType.DungeonInfoDimension);
                _uiDimensionDungeonDetailInfo = GUIManager.instance.GetWindow(WindowType.DungeonInfoDimension) as DimensionDungeonDetailInfoGUI;
                _uiDimensionDungeonDetailInfo.transform.parent = base.transform;
                _uiDimensionDungeonDetailInfo.transform.localPosition = Vector3.zero;
            }
            return _uiDimensionDungeonDetailInfo;
        }
    }

    /// <summary>
    /// Used for GuildRaidDungeon stage types whose dungeon type is not a scenario type.
    /// </summary>
    private GuildRaidDungeonDetailInfoGUI _uiGuildRaidDungeonDetailInfo = null;
    private GuildRaidDungeonDetailInfoGUI uiGuildRaidDungeonDetailInfo
    {
        get
        {
            if (_uiGuildRaidDungeonDetailInfo == null)
            {
                EventGenerator.instance.UpdateGUI(GUIEventType.Create, WindowType.DungeonInfoGuildRaid);
                _uiGuildRaidDungeonDetailInfo = GUIManager.instance.GetWindow(WindowType.DungeonInfoGuildRaid) as GuildRaidDungeonDetailInfoGUI;
                _uiGuildRaidDungeonDetailInfo.transform.parent = base.transform;
                _uiGuildRaidDungeonDetailInfo.transform.localPosition = Vector3.zero;
            }
            return _uiGuildRaidDungeonDetailInfo;
        }
    }

    /// <summary>
    /// Shared by the Defense and ArcadeDungeon stage types. Both also use the same
    /// DefenseDetailInfo header menu.
    /// </summary>
    private DefenseDungeonDetailInfoGUI _uiDefenseDetailInfo = null;
    private DefenseDungeonDetailInfoGUI uiDefenseDetailInfo
    {
        get
        {
            if (_uiDefenseDetailInfo == null)
            {
                EventGenerator.instance.UpdateGUI(GUIEventType.Create, WindowType.DefenseDetailInfoGUI);
                _uiDefenseDetailInfo = GUIManager.instance.GetWindow(WindowType.DefenseDetailInfoGUI) as DefenseDungeonDetailInfoGUI;
                _uiDefenseDetailInfo.transform.parent = base.transform;
                _uiDefenseDetailInfo.transform.localPosition = Vector3.zero;
            }
            return _uiDefenseDetailInfo;
        }
    }

    /// <summary>
    /// Used for WorldBoss stage types whose dungeon type is not a scenario type.
    /// </summary>
    private WorldBossDungeonDetailInfoGUI _uiWorldBossDungeonDetailInfo = null;
    private WorldBossDungeonDetailInfoGUI uiWorldBossDungeonDetailInfo
    {
        get
        {
            if (_uiWorldBossDungeonDetailInfo == null)
            {
                EventGenerator.instance.UpdateGUI(GUIEventType.Create, WindowType.WorldBossDungeonDetailInfo);
                _uiWorldBossDungeonDetailInfo = GUIManager.instance.GetWindow(WindowType.WorldBossDungeonDetailInfo) as WorldBossDungeonDetailInfoGUI;
                _uiWorldBossDungeonDetailInfo.transform.parent = base.transform;
                _uiWorldBossDungeonDetailInfo.transform.localPosition = Vector3.zero;
            }
            return _uiWorldBossDungeonDetailInfo;
        }
    }

    /// <summary>
    /// Public like the normal panel. The TicketDungeon branch opens it without any scenario check.
    /// </summary>
    private TicketDungeonDetailInfoGUI _uiTicketDungeonInfo = null;
    [HideInInspector]
    public TicketDungeonDetailInfoGUI uiTicketDungeonInfo
    {
        get
        {
            if (_uiTicketDungeonInfo == null)
            {
                EventGenerator.instance.UpdateGUI(GUIEventType.Create, WindowType.TicketDungeonDetailInfo);
                _uiTicketDungeonInfo = GUIManager.instance.GetWindow(WindowType.TicketDungeonDetailInfo) as TicketDungeonDetailInfoGUI;
                _uiTicketDungeonInfo.transform.parent = base.transform;
                _uiTicketDungeonInfo.transform.localPosition = Vector3.zero;
            }
            return _uiTicketDungeonInfo;
        }
    }

    /// <summary>
    /// Set at the start of InitDungeonInfo and passed to the normal, world boss and ticket panels.
    /// </summary>
    private DungeonData curDungeonData;

    /// <summary>
    /// The start-game handler is added here and removed in OnDestroy, not in OnEnable and
    /// OnDisable, so it still closes this window while the window is disabled.
    /// </summary>
    protected override void Awake()
    {
        EventGenerator.instance.OnNormalStartGameCompletedEvent += new EventGenerator.DelegateNormalStartGameCompleted(OnEventNormalStartGameCompleted);
    }

    /// <summary>
    /// Clears the dungeon GUI manager's direct-open dungeon id to -1 and its pending touch target
    /// each time this window becomes active.
    /// </summary>
    protected override void OnEnable()
    {
        DungeonGUIManager dgManager = GUIManager.instance.dungeonGUIManager;
        dgManager.openDirectDungeonID = -1;
        dgManager.waitForTouchGameObject = null;
    }

    /// <summary>
    /// Closes every sub-panel that has been created, then runs the base disable. Panels never
    /// accessed stay uncreated.
    /// </summary>
    protected override void OnDisable()
    {
        if (_uiNormalDungeonInfo != null)
        {
            _uiNormalDungeonInfo.CloseWindow();
        }
        if (_uiScenarioGUI != null)
        {
            _uiScenarioGUI.CloseWindow();
        }
        if (_uiDimensionDungeonDetailInfo != null)
        {
            _uiDimensionDungeonDetailInfo.CloseWindow();
        }
        if (_uiGuildRaidDungeonDetailInfo != null)
        {
            _uiGuildRaidDungeonDetailInfo.CloseWindow();
        }
        if (_uiDefenseDetailInfo != null)
        {
            _uiDefenseDetailInfo.CloseWindow();
        }
        if (_uiWorldBossDungeonDetailInfo != null)
        {
            _uiWorldBossDungeonDetailInfo.CloseWindow();
        }
        if (_uiTicketDungeonInfo != null)
        {
            _uiTicketDungeonInfo.CloseWindow();
        }
        base.OnDisable();
    }

    /// <summary>
    /// Drops the cached panels so a later property read would create them again.
    /// </summary>
    protected override void OnDestroy()
    {
        _uiNormalDungeonInfo = null;
        _uiScenarioGUI = null;
        _uiDimensionDungeonDetailInfo = null;
        _uiGuildRaidDungeonDetailInfo = null;
        _uiDefenseDetailInfo = null;
        _uiWorldBossDungeonDetailInfo = null;
        _uiTicketDungeonInfo = null;

        // EventGenerator.instance is checked here, unlike in Awake, because it can be null during
        // teardown. Without the check the unsubscribe would throw.
        if (EventGenerator.instance != null)
            EventGenerator.instance.OnNormalStartGameCompletedEvent -= new EventGenerator.DelegateNormalStartGameCompleted(OnEventNormalStartGameCompleted);
    }

    /// <summary>
    /// The base window opens first. Then the LordInfo header is wired and opened, panels left from
    /// an earlier dungeon are closed, and only the panel that InitDungeonInfo chooses is reopened.
    /// </summary>
    public override bool OpenWindow()
    {
        bool ret = base.OpenWindow();

        LordInfoGUI lordInfoGUI = GUIManager.instance.GetWindow(WindowType.LordInfo) as LordInfoGUI;
        // These subscriptions are paired with the removals in CloseWindow. The home event uses +=,
        // so opening twice without closing would call OnHomeButtonPressed twice per press.
        lordInfoGUI.AddOnCloseButtonInLordInfoEvent(new LordInfoGUI.OnCloseButtonInLordInfoHandler(OnBackButtonPressed));
        lordInfoGUI.OnHomeButtonInLordInfoEvent += OnHomeButtonPressed;
        lordInfoGUI.OpenWindow();

        if (_uiNormalDungeonInfo != null)
        {
            _uiNormalDungeonInfo.CloseWindow();
        }
        if (_uiScenarioGUI != null)
        {
            _uiScenarioGUI.CloseWindow();
        }
        if (_uiDimensionDungeonDetailInfo != null)
        {
            _uiDimensionDungeonDetailInfo.CloseWindow();
        }
        if (_uiGuildRaidDungeonDetailInfo != null)
        {
            _uiGuildRaidDungeonDetailInfo.CloseWindow();
        }
        if (_uiDefenseDetailInfo != null)
        {
            _uiDefenseDetailInfo.CloseWindow();
        }
        if (_uiWorldBossDungeonDetailInfo != null)
        {
            _uiWorldBossDungeonDetailInfo.CloseWindow();
        }
        if (_uiTicketDungeonInfo != null)
        {
            _uiTicketDungeonInfo.CloseWindow();
        }

        // DungeonManager.curDungeon must already hold the selected dungeon before this window is
        // opened.
        InitDungeonInfo(DungeonManager.instance.curDungeon);


        // During repeat play no phone back action is pushed. CloseWindow still asks
        // InputController to remove it.
        if (InputController.instance != null && !RepeatPlayManager.instance.isRepeating)
        {
            InputController.instance.PushPopup(OnBackButtonPressedOnPhone);
        }

        return ret;
    }

    /// <summary>
    /// The header is unsubscribed and closed before the base close. The popup back action is also
    /// removed so the phone back key no longer reaches this window.
    /// </summary>
    public override bool CloseWindow()
    {
        LordInfoGUI lordInfoGUI = GUIManager.instance.GetWindow(WindowType.LordInfo) as LordInfoGUI;
        lordInfoGUI.SubOnCloseButtonInLordInfoEvent(new LordInfoGUI.OnCloseButtonInLordInfoHandler(OnBackButtonPressed));
        lordInfoGUI.OnHomeButtonInLordInfoEvent -= OnHomeButtonPressed;
        lordInfoGUI.CloseWindow();

        GUIManager.instance.AllMoveParentMemberModel();

        if (InputController.instance != null)
        {
            InputController.instance.RemoveAtPopupAction(OnBackButtonPressedOnPhone);
        }

        return base.CloseWindow();
    }

    /// <summary>
    /// Works in three stages: background music from region checks, the sub-panel and header menu
    /// from the stage type, and then clearing the new-dungeon mark for some regions.
    /// </summary>
    void InitDungeonInfo(DungeonData dungeon)
    {
        curDungeonData = dungeon;

        // wolrdmap bgm sound
        int regionId = curDungeonData.regionId;

        // The checks run in order and the first match wins. A region matching several predicates
        // gets the music of the earliest one.
        if (GameRule.instance.IsInfinityDungeon(regionId) == true)
        {
            SoundManager.PlayBGM(SoundSceneType.WorldMapInfinity);
        }
        else if (regionId == (int)RegionType.GuildRaid)
        {
            SoundManager.PlayBGM(SoundSceneType.GuildRaid);
        }
        else if (GameRule.instance.IsDefenseDungeon(regionId) == true)
        {
            SoundManager.PlayBGM(SoundSceneType.Defense);
        }
        else if (GameRule.instance.IsNightmareDungeon(regionId))
        {
            LordUser lordUser = LordUserManager.instance.lordUser;

            // Full stamina plays the nightmare lobby music. For example, 5 of 5 plays
            // NightmareLobby, while 4 of 5 falls back to Lobby.
            if (lordUser.nightmareStamina >= lordUser.maxNightmareStamina)
            {
                SoundManager.PlayBGM(SoundSceneType.NightmareLobby);
            }
            else
            {
                SoundManager.PlayBGM(SoundSceneType.Lobby);
            }            
        }
        else if (GameRule.IsWorldBossDungeon(regionId))
        {
            // World boss music follows the raid cycle state: Battle plays the battle theme, and
            // any other state plays the preparation theme.
            if (WorldBossRaidManager.instance.worldBossRaidInfo.cycleState == WorldBossCycleState.Battle)
            {
                SoundManager.PlayBGM(SoundSceneType.WorldBossLobbyBattle);
            }
            else
            {
                SoundManager.PlayBGM(SoundSceneType.WorldBossLobbyPreparation);
            }
        }
        else if (GameRule.instance.IsTOGEventRegion(regionId))
        {
            SoundManager.PlayBGM(SoundSceneType.WorldMapInfinity);
        }
        else
        {
            SoundManager.PlayBGM(SoundSceneType.WorldMap);
        }

        LordInfoGUI lordInfoGUI = GUIManager.instance.GetWindow(WindowType.LordInfo) as LordInfoGUI;
        // Panel selection uses the stage type derived from the region id, which is separate from
        // the region checks that chose the music above.
        GameStageType curGameStageType = GameRule.GetGameStageTypeFromRegionId(dungeon.regionId);
        // Uses an inclusive range over the GameStageType enum values from Basic to Advent.
        // Reordering that enum would change which stage types take this branch.
        if ((curGameStageType >= GameStageType.Basic && curGameStageType <= GameStageType.Advent) 
            || curGameStageType == GameStageType.TowerOfGodEventDungeon)
        {
            // A scenario dungeon type takes precedence over the stage-specific panel and always
            // opens the scenario panel with the current dungeon id.
            if (GameRule.instance.IsScenarioDungeonType((DungeonType)dungeon.dgType) == true)
            {
                uiScenarioGUI.UpdateDisplay(DungeonManager.instance.curDungeonId);
                uiScenarioGUI.OpenWindow();

                lordInfoGUI.InitAsMenu(MenuType.DungeonScenarioDetailInfo);
            }
            else
            {
                uiNormalDungeonInfo.InitDungeonDetailInfo(curDungeonData);
                uiNormalDungeonInfo.OpenWindow();

                lordInfoGUI.InitAsMenu(MenuType.DungeonNormalDetailInfo);
            }

        }
        else if (curGameStageType == GameStageType.GuildRaidDungeon)
        {
            if (GameRule.instance.IsScenarioDungeonType((DungeonType)dungeon.dgType) == true)
            {
                uiScenarioGUI.UpdateDisplay(DungeonManager.instance.curDungeonId);
                uiScenarioGUI.OpenWindow();

                lordInfoGUI.InitAsMenu(MenuType.DungeonScenarioDetailInfo);
            }
            else
            {
                // The guild raid panel receives the dungeon object itself rather than
                // curDungeonData, though both hold the same value here.
                uiGuildRaidDungeonDetailInfo.UpdateDisplay(dungeon);
                uiGuildRaidDungeonDetailInfo.OpenWindow();

                lordInfoGUI.InitAsMenu(MenuType.GuildRaidDetailInfo);
            }
        }
        else if (curGameStageType == GameStageType.DimensionBreak)
        {
            uiDimensionDungeonDetailInfo.InitDungeonInfo(dungeon);
            uiDimensionDungeonDetailInfo.OpenWindow();

            lordInfoGUI.InitAsMenu(MenuType.DimensionDetailInfo);
        }
        else if (curGameStageType == GameStageType.Defense)
        {
            if (GameRule.instance.IsScenarioDungeonType((DungeonType)dungeon.dgType) == true)
            {
                uiScenarioGUI.UpdateDisplay(DungeonManager.instance.curDungeonId);
                uiScenarioGUI.OpenWindow();

                lordInfoGUI.InitAsMenu(MenuType.DungeonScenarioDetailInfo);
            }
            else
            {
                uiDefenseDetailInfo.UpdateDisplay(dungeon);
                uiDefenseDetailInfo.OpenWindow();

                lordInfoGUI.InitAsMenu(MenuType.DefenseDetailInfo);
            }
        }
        else if (curGameStageType == GameStageType.ArcadeDungeon)
        {
            if (GameRule.instance.IsScenarioDungeonType((DungeonType)dungeon.dgType) == true)
            {
                uiScenarioGUI.UpdateDisplay(DungeonManager.instance.curDungeonId);
                uiScenarioGUI.OpenWindow();

                lordInfoGUI.InitAsMenu(MenuType.DungeonScenarioDetailInfo);
            }
            else
            {
                // ArcadeDungeon reuses the defense panel and defense header menu.
                uiDefenseDetailInfo.UpdateDisplay(dungeon);
                uiDefenseDetailInfo.OpenWindow();

                lordInfoGUI.InitAsMenu(MenuType.DefenseDetailInfo);
            }
        }
        else if (curGameStageType == GameStageType.DefenseNormal)
        {
            if (GameRule.instance.IsScenarioDungeonType((DungeonType)dungeon.dgType) == true)
            {
                uiScenarioGUI.UpdateDisplay(DungeonManager.instance.curDungeonId);
                uiScenarioGUI.OpenWindow();

                lordInfoGUI.InitAsMenu(MenuType.DungeonScenarioDetailInfo);
            }
            else
            {
                uiNormalDungeonInfo.InitDungeonDetailInfo(curDungeonData);
                uiNormalDungeonInfo.OpenWindow();

                lordInfoGUI.InitAsMenu(MenuType.DungeonNormalDetailInfo);
                // DefenseNormal shows the normal panel but sets its own header title after
                // InitAsMenu, so this title is the last one applied.
                lordInfoGUI.SetTitle(StringTableManager.GetString(UIText.BattleStatusLibraryInTheSky));
            }
        }
        else if (curGameStageType == GameStageType.NightMare)
        {
            if (GameRule.instance.IsScenarioDungeonType((DungeonType)dungeon.dgType) == true)
            {
                uiScenarioGUI.UpdateDisplay(DungeonManager.instance.curDungeonId);
                uiScenarioGUI.OpenWindow();

                lordInfoGUI.InitAsMenu(MenuType.DungeonScenarioDetailInfo);
            }
            else
            {
                uiNormalDungeonInfo.InitDungeonDetailInfo(curDungeonData);
                uiNormalDungeonInfo.OpenWindow();

                // Nightmare dungeons use the normal panel but a nightmare-specific header menu.
                lordInfoGUI.InitAsMenu(MenuType.NightmareDungeonDetailInfo);
            }
        }
        else if (curGameStageType == GameStageType.WorldBoss)
        {
            if (GameRule.instance.IsScenarioDungeonType((DungeonType)dungeon.dgType) == true)
            {
                uiScenarioGUI.UpdateDisplay(DungeonManager.instance.curDungeonId);
                uiScenarioGUI.OpenWindow();

                lordInfoGUI.InitAsMenu(MenuType.DungeonScenarioDetailInfo);
            }
            else
            {
                uiWorldBossDungeonDetailInfo.InitDungeonDetailInfo(curDungeonData);
                uiWorldBossDungeonDetailInfo.OpenWindow();

                lordInfoGUI.InitAsMenu(MenuType.WorldBossDungeonDetailInfo);
            }
        }
        else if (curGameStageType == GameStageType.TicketDungeon)
        {
            // Ticket dungeons always use the ticket panel. A scenario dungeon type is not checked
            // here.
            uiTicketDungeonInfo.InitDungeonDetailInfo(curDungeonData);
            uiTicketDungeonInfo.OpenWindow();

            lordInfoGUI.InitAsMenu(MenuType.TicketDungeonDetailInfo);
        }

        // Runs for every stage type, including ones that match no branch above and so open no
        // panel.
        lordInfoGUI.HideBackground();

        // RegionType.Count stands for "no current region", so a null CurRegion never matches the
        // list below.
        RegionType curRegionType = DungeonManager.instance.CurRegion != null ? (RegionType)DungeonManager.instance.CurRegion.regionType : RegionType.Count;
        // Only LostIsland, DailyDungeon, TicketDungeon and Defense regions clear this dungeon's
        // new-dungeon mark, and the change is saved right away.
        if (curRegionType == RegionType.LostIsland || curRegionType == RegionType.DailyDungeon || curRegionType == RegionType.TicketDungeon || curRegionType == RegionType.Defense)
        {
            DungeonManager.instance.RemoveNewOpenDungeonList(dungeon.dgId);

            DungeonManager.instance.SaveNewDungeonCurrent();
        }


    }
    
    /// <summary>
    /// Clears world boss practice mode so the flag is not left set after returning to the main
    /// lobby.
    /// </summary>
    private void OnHomeButtonPressed()
    {
        CloseWindow();
        WorldBossRaidManager.instance.isPracticeMode = false;
        GUIManager.instance.dungeonGUIManager.ReturnMainLobby();
    }

    /// <summary>
    /// Closes this window first, then routes back by the current region type. RegionType.Count
    /// stands for no region.
    /// </summary>
    private void OnBackButtonPressed()
    {        
        CloseWindow();

        RegionType curRegionType = RegionType.Count;
        if (DungeonManager.instance.CurRegion != null)
        {
            curRegionType = (RegionType)DungeonManager.instance.CurRegion.regionType;
        }

        // Having no current region is handled the same as daily or lost island dungeons: the
        // dungeon window is closed and the world lobby opens.
        if (curRegionType == RegionType.Count)
        {
            GUIManager.instance.dungeonGUIManager.CloseDungeonWindow();

            GUIManager.instance.OpenWindow(WindowType.WorldLobby);
        }
        else if (curRegionType == RegionType.DailyDungeon || curRegionType == RegionType.LostIsland)
        {
            GUIManager.instance.dungeonGUIManager.CloseDungeonWindow();

            GUIManager.instance.OpenWindow(WindowType.WorldLobby);
        }
        else if (curRegionType == RegionType.GuildRaid)
        {
            // Guild raids return to the dungeon list with the fixed GuildRaid region id. Defense
            // and the default branch use DungeonManager's current region id instead.
            GUIManager.instance.dungeonGUIManager.OnEnterDungeonList((int)RegionType.GuildRaid);
        }
        else if(curRegionType == RegionType.Defense)
        {
            GUIManager.instance.dungeonGUIManager.OnEnterDungeonList(DungeonManager.instance.curRegionId);
        }
        else if (curRegionType == RegionType.ArcadeDungeon)
        {
            CloseWindow();

            // Arcade dungeons go back to the Arena window instead of a dungeon list.
            GUIManager.instance.OpenWindow(WindowType.Arena);
        }
        else if (curRegionType == RegionType.NightmareDungeon)
        {
            GUIManager.instance.dungeonGUIManager.CloseDungeonWindow();

            // The nightmare list is created and given the selected creature before it is opened,
            // so it shows that hero.
            EventGenerator.instance.UpdateGUI(GUIEventType.Create, WindowType.NightmareDungeonList);
            NightmareDungeonListMenuGUI ui = GUIManager.instance.GetWindow(WindowType.NightmareDungeonList) as NightmareDungeonListMenuGUI;
            ui.SetNightmareDungeonHeroInfo(DungeonNightmareManager.instance.SelectedCreatureId);

            GUIManager.instance.OpenWindow(WindowType.NightmareDungeonList);
        }
        else if (curRegionType == RegionType.WorldBossDungeon)
        {
            GUIManager.instance.dungeonGUIManager.CloseDungeonWindow();
            GUIManager.instance.OpenWindow(WindowType.WorldBossLobby);

            // If the player came from practice mode, the practice popup is reopened on top of the
            // world boss lobby. The flag is then cleared so this happens only once.
            if (WorldBossRaidManager.instance.isPracticeMode)
            {
                EventGenerator.instance.UpdateGUI(GUIEventType.Create, WindowType.WorldBossPracticeModePopup);
                WorldBossPracticeModePopupGUI automaticSetting = GUIManager.instance.GetWindow<WorldBossPracticeModePopupGUI>(WindowType.WorldBossPracticeModePopup);
                automaticSetting.OpenWindow();

                WorldBossRaidManager.instance.isPracticeMode = false;
            }
        }
        else if (curRegionType == RegionType.TicketDungeon)
        {
            GUIManager.instance.dungeonGUIManager.CloseDungeonWindow();

            GUIManager.instance.OpenWindow(WindowType.TicketDungeonListMenuGUI);
        }
        else
        {
            // Any other region returns to the dungeon list for DungeonManager's current region id.
            GUIManager.instance.dungeonGUIManager.OnEnterDungeonList(DungeonManager.instance.curRegionId);
        }        
    }

    /// <summary>
    /// Adapts the GameObject-taking callback shape that InputController expects. The argument is
    /// ignored.
    /// </summary>
    void OnBackButtonPressedOnPhone(GameObject go)
    {
        OnBackButtonPressed();
    }

    /// <summary>
    /// Starting the game closes this window, which also unwires the header and the phone back
    /// action.
    /// </summary>
    void OnEventNormalStartGameCompleted()
    {
        CloseWindow();
    }

    /// <summary>
    /// Tutorial hook that finds the GameObject to highlight for a phase and hands it to the
    /// tutorial button. Reading the normal or scenario panel property here creates that panel if it
    /// does not exist yet.
    /// </summary>
    public void OnRegisterEventButton(TutorialEventButton evnetbtn, Transform tutorialPanelTrans, TutorialUIBtnPhase uiType, int dataID)
    {
        GameObject go = null;

        switch (uiType)
        {
            case TutorialUIBtnPhase.SetEnterAttackTeamMember:
                {
                    // This phase is delegated to the attack team panel. go stays null, so the
                    // registration at the end is skipped.
                    uiNormalDungeonInfo.uiAttackTeam.OnRegisterEventButton(evnetbtn, tutorialPanelTrans, uiType, dataID);
                    break;
                }
            case TutorialUIBtnPhase.EnterDungeon:
                {
                    // Picks the scenario or normal enter button from the current dungeon's type.
                    // The normal button is forced On first so it can take the tutorial press.
                    if (GameRule.instance.IsScenarioDungeonType((DungeonType)DungeonManager.instance.curDungeon.dgType) == true)
                    {
                        go = uiScenarioGUI.uiEnterButton.gameObject;
                    }
                    else
                    {
                        uiNormalDungeonInfo.uiEnterButton.state = ButtonState.On;
                        go = uiNormalDungeonInfo.uiEnterButton.gameObject;
                    }
                                
                    break;
                }
            case TutorialUIBtnPhase.ChallengeMission:
                {
                    // Hands over the first challenge mission button from the normal panel's
                    // mission info.
                    go = uiNormalDungeonInfo.uiMissionInfo.GetChallengeMissionFirstButton();
                    break;
                }
            case TutorialUIBtnPhase.HomeButtonToLobbyInResult:
                {
                    // Points the tutorial at the shared LordInfo header's home button.
                    LordInfoGUI lordInfoGUI = GUIManager.instance.GetWindow(WindowType.LordInfo) as LordInfoGUI;
                    go = lordInfoGUI.uiHomeButton.gameObject;
                    break;
                }
        }
        
        // Unlisted phases leave go null, and inactive objects are skipped. Only an active target
        // is registered, together with its parent transform.
        if (go != null && go.activeSelf)
        {
            evnetbtn.SetEventGameObject(go, go.transform.parent);
        }
    }
}
