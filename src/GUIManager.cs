using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Holds the windows under the "GUI" root: each is created from its class the first time it is
/// asked for (or when EventGenerator.UpdateGUI asks to create it), in a GameObject named after that
/// class, and kept for the next time until UpdateGUI asks to destroy it. Also keeps what the
/// windows share: the visit mode, the 3D models of the heroes, and the managers of the dungeon
/// screens, the reward and compose directions, the tutorial overlay, the menu notices and the
/// touch effects.
/// </summary>
public class GUIManager : MonoBehaviour
{
    public static GUIManager instance;

    /// <summary>
    /// The class of each window, by name: a window whose file is not built yet is simply not
    /// found (GetWindow logs it and returns null). Windows of a later part add their entry here.
    /// </summary>
    private static readonly Dictionary<WindowType, string> windowClasses = new Dictionary<WindowType, string>
    {
        { WindowType.Achievement, "AchievementGUI" },
        { WindowType.AchievementAllReward, "AchievementAllRewardGUI" },
        { WindowType.ActionButtonGUI, "ActionButtonGUI" },
        { WindowType.AttendanceCheckPopupGUI, "AttendanceCheckPopupGUI" },
        { WindowType.BattleInfoGUI, "BattleInfoGUI" },
        { WindowType.BingoGUI, "BingoGUI" },
        { WindowType.BossHUD, "BossHUDGUI" },
        { WindowType.CharacterDetailPopupGUI, "CharacterDetailPopupGUI" },
        { WindowType.CheckAgeLimit, "CheckAgeLimit" },
        { WindowType.ContributeActivityResultPopup, "ContributeActivityResultPopup" },
        { WindowType.ContentsShop, "ContentsShopGUI" },
        { WindowType.CoopPlayDirectionGUI, "CoopPlayDirectionGUI" },
        { WindowType.CostumeGUI, "CostumeGUI" },
        { WindowType.CreateAccount, "LoginCreateGUI" },
        { WindowType.CrystalSkillGUI, "CrystalSkillGUI" },
        { WindowType.DefenseDetailInfoGUI, "DefenseDungeonDetailInfoGUI" },
        { WindowType.DimensionBreakDirectionPopup, "DimensionBreakDirectionPopup" },
        { WindowType.DungeonDaily, "DailyDungeonPopupGUI" },
        { WindowType.DungeonInfo, "DungeonDetailInfoGUI" },
        { WindowType.DungeonInfoDimension, "DimensionDungeonDetailInfoGUI" },
        { WindowType.DungeonInfoGuildRaid, "GuildRaidDungeonDetailInfoGUI" },
        { WindowType.DungeonInfoNormal, "DungeonDetailNormalInfoGUI" },
        { WindowType.DungeonInfoScenario, "DungeonDetailScenarioGUI" },
        { WindowType.DungeonList, "DungeonListMenuGUI" },
        { WindowType.EquipmenInfoPopup, "EquipmentInfoPopupGUI" },
        { WindowType.EquipmentAlchemyExpect, "EquipmentAlchemyExpectGUI" },
        { WindowType.EquipmentDictionary, "EquipmentDictionaryUI" },
        { WindowType.EquipmentDisAssembly, "EquipmentDisAssemblyGUI" },
        { WindowType.EquipmentDivert, "EquipmentDivertGUI" },
        { WindowType.EquipmentGradeUp, "EquipmentGradeUpPopup" },
        { WindowType.EquipmentMenu, "EquipmentMenuGUI" },
        { WindowType.EquipmentOptionChange, "EquipmentOptionChangeGUI" },
        { WindowType.EquipmentSmelt, "EquipmentSmeltPopup" },
        { WindowType.EquipmentTranscend, "EquipmentTranscendPopupGUI" },
        { WindowType.EventAttendancePopupGUI, "EventAttendancePopupGUI" },
        { WindowType.EventCoinShop, "EventCoinShopGUI" },
        { WindowType.EventCoinShopBuyAllCheckPopup, "EventCoinShopBuyAllCheckPopup" },
        { WindowType.EventDailyAchievePopupGUI, "EventDailyAchievePopupGUI" },
        { WindowType.Expedetion, "ExpeditionGUI" },
        { WindowType.FriendChangeGUI, "FriendChangeGUI" },
        { WindowType.GachaShop, "GachaShopGUI" },
        { WindowType.GameGUI, "GameGUI" },
        { WindowType.GameOver, "GameOverGUI" },
        { WindowType.GameStartGUI, "GameStartGUI" },
        { WindowType.GoldShop, "GoldShopGUI" },
        { WindowType.GuideQuestInfoPopupGUI, "GuideQuestInfoGUI" },
        { WindowType.GuideQuestPopupGUI, "GuideQuestGUI" },
        { WindowType.GuildRaidScroeGUI, "GuildRaidScoreGUI" },
        { WindowType.GuildShop, "GuildShopGUI" },
        { WindowType.HeroInfo, "HeroInfoMenuGUISeason2" },
        { WindowType.HeroInfoAwakeningPopupGUI, "HeroInfoAwakeningPopupGUI" },
        { WindowType.HeroInfoCretureSkill, "HeroInfoCreatureSkillGUI" },
        { WindowType.HeroInfoDetailInfo, "HeroInfoDetailInfoGUISeason2" },
        { WindowType.HeroInfoEquipment, "HeroInfoEquipmentGUI" },
        { WindowType.HeroInfoLevelUp, "HeroInfoLevelUpGUISeason2" },
        { WindowType.HeroInfoLimitBreakPopupGUI, "HeroInfoLimitBreakPopupGUI" },
        { WindowType.HeroInfoPortrait, "HeroInfoPortraitSeason2" },
        { WindowType.HeroInfoPotentailUP, "HeroInfoPotentialUPGUI" },
        { WindowType.HeroInfoRebirth, "HeroInfoRebirthGUI" },
        { WindowType.HeroInfoRebirthPopupGUI, "HeroInfoRebirthPopupGUI" },
        { WindowType.HeroInfoRune, "HeroInfoRuneGUI" },
        { WindowType.InputBreaker, "InputBreakerGUI" },
        { WindowType.IntegratedShop, "IntegratedShopGUI" },
        { WindowType.InventoryArcadeAttackTeam, "InventoryArcadeAttackTeamGUI" },
        { WindowType.InventoryArenaAttackTeam, "InventoryArenaAttackTeamGUI" },
        { WindowType.InventoryAttackTeam, "InventoryAttackTeamGUI" },
        { WindowType.InventoryCreature, "InventoryCreatureGUI" },
        { WindowType.InventoryCreatureSmall, "InventoryCreatureSmallGUI" },
        { WindowType.InventoryWorldBossRaidTeam, "InventoryWorldBossRaidTeamGUI" },
        { WindowType.ItemDetailPopup, "ItemDetailPopup" },
        { WindowType.Login, "LoginGUI" },
        { WindowType.LordInfo, "LordInfoGUI" },
        { WindowType.LordMasteryPurchase, "LordMasteryPurchaseGUI" },
        { WindowType.LordMenu, "LordMenuGUI" },
        { WindowType.LordSkillGUI, "LordSkillGUI" },
        { WindowType.LordSkillTitleGUI, "LordSkillTitleGUI" },
        { WindowType.MainLobby, "MainLobbyGUI" },
        { WindowType.MenuButtonGUI, "MenuButtonGUI" },
        { WindowType.MessageBoxGUIIcon, "MessageBoxGUIIcon" },
        { WindowType.MessageBoxGUIResultAlram, "MessageBoxGUIResultAlram" },
        { WindowType.MileageRewardDetailPopup, "MileageRewardDetailPopup" },
        { WindowType.MonsterDetailPopup, "MonsterDetailPopup" },
        { WindowType.NewGachaShop, "NewGachaShopGUI" },
        { WindowType.NightmareCheckPopup, "NightmareCheckPopup" },
        { WindowType.NightmareDungeonList, "NightmareDungeonListMenuGUI" },
        { WindowType.NightmareLobby, "NightmareLobbyGUI" },
        { WindowType.NormalShop, "NormalShopGUI" },
        { WindowType.NPCDialogGUI, "NPCDialogGUI" },
        { WindowType.PackageShop, "NewPackageShopGUI" },
        { WindowType.PauseInGameGUI, "PauseInGameGUI" },
        { WindowType.PVPGetReward, "PVPGetRewardGUI" },
        { WindowType.PVPGradeChangeInfoPopup, "PVPGradeChangeInfoPopup" },
        { WindowType.PVPGradeRewardInfoPopup, "PVPGradeRewardInfoPopup" },
        { WindowType.PVPVSInfoGUI, "PVPVSInfoGUI" },
        { WindowType.RescueActivityResultPopup, "RescueActivityResultPopup" },
        { WindowType.RuneDisAssembly, "RuneDisAssemblyGUI" },
        { WindowType.RuneGradeUp, "RuneGradeUpPopup" },
        { WindowType.RuneTakeOffPopup, "RuneTakeOffPopup" },
        { WindowType.ScoreTableGUI, "ScoreTableGUI" },
        { WindowType.SelectEquipRewardPopupGUI, "SelectEquipRewardPopupGUI" },
        { WindowType.ShopTopMenu, "ShopTopInfoGUI" },
        { WindowType.ShopNickNamePopup, "ShopNickNamePopup" },
        { WindowType.ShorTermAttendancePopupGUI, "ShortTermAttendaceCheckPopupGUI" },
        { WindowType.ShortTermDormantAttendancePopupGUI, "ShortTermDormantAttendancePopupGUI" },
        { WindowType.SkillInfoGUI, "SkillInfoGUI" },
        { WindowType.SkillTileOccupyGUI, "SkillTileOccupyGUI" },
        { WindowType.SortOptionSettingPopup, "SortOptionSettingPopup" },
        { WindowType.SoulGearGUI, "SoulGearGUI" },
        { WindowType.StageTableGUI, "StageTableGUI" },
        { WindowType.StrategyInfoGUI, "StrategyInfoGUI" },
        { WindowType.TicketDungeonDetailInfo, "TicketDungeonDetailInfoGUI" },
        { WindowType.TicketDungeonListMenuGUI, "TicketDungeonListMenuGUI" },
        { WindowType.Title, "TitleGUI_CN" },
        { WindowType.TOGEventDungeonListMenuGUI, "DungeonEventTowerListGUI" },
        { WindowType.TurnNoticeGUI, "TurnNoticeGUI" },
        { WindowType.TurnTableGUI, "TurnTableGUI" },
        { WindowType.UnderAttackNoticeGUI, "UnderAttackNoticeGUI" },
        { WindowType.WidgetGUIPrefabs, "WidgetGUIPrefabs" },
        { WindowType.WorldBossDungeonDetailInfo, "WorldBossDungeonDetailInfoGUI" },
        { WindowType.WorldBossLeaderBoardGUI, "WorldBossLeaderBoardGUI" },
        { WindowType.WorldBossLobby, "WorldBossLobbyGUI" },
        { WindowType.WorldBossLobbyRepairGUI, "WorldBossLobbyRepairGUI" },
        { WindowType.WorldBossMiniMapPopup, "WorldBossMiniMapPopup" },
        { WindowType.WorldBossPracticeModePopup, "WorldBossPracticeModePopupGUI" },
        { WindowType.WorldBossRaidRewardGUI, "DungeonResultWorldBossGUI" },
        { WindowType.WorldBossRaidScoreGUI, "WorldBossRaidScoreGUI" },
        { WindowType.WorldBossRewardInfoPopup, "WorldBossRewardInfoPopup" },
        { WindowType.WorldBossRewardResultPopup, "WorldBossRewardResultPopup" },
        { WindowType.WorldChoiceLobby, "WorldChoiceLobbyGUI" },
        { WindowType.WorldLobby, "WorldLobbyGUI" },
    };

    private readonly Dictionary<WindowType, WindowGUI> windows = new Dictionary<WindowType, WindowGUI>();

    /// <summary>
    /// The windows open now, in the order they were opened.
    /// </summary>
    private readonly List<WindowGUI> openedWindows = new List<WindowGUI>();

    /// <summary>
    /// The windows SetActiveForDirect(false) turned off, to be turned on again.
    /// </summary>
    private readonly List<WindowGUI> windowsOffForDirect = new List<WindowGUI>();

    private bool isDestroying;

    /// <summary>
    /// The EventGenerator whose OnGUIEvent this listens to (a new login may make a new one).
    /// </summary>
    private EventGenerator subscribedGenerator;

    #region Shared state
    /// <summary>
    /// Whose data the windows show: None for the player's own, else the lord being visited (the
    /// stores then answer with that lord's data).
    /// </summary>
    [NonSerialized]
    public VisitMode visitMode = VisitMode.None;

    /// <summary>
    /// The visit a request is on its way for; the reply starts it with SetVisitMode.
    /// </summary>
    [NonSerialized]
    public VisitMode visitReserveMode = VisitMode.None;

    /// <summary>
    /// The lord visited, -1 outside a visit.
    /// </summary>
    [NonSerialized]
    public long visitUserId = -1;

    /// <summary>
    /// True while a new content notice is showing in the lobby (other lobby popups wait for it).
    /// </summary>
    [NonSerialized]
    public bool isContentAlram;

    /// <summary>
    /// Set by a screen opened from the hero details, so that leaving it goes back to them once.
    /// </summary>
    [NonSerialized]
    public bool isNeedBackHeroDetail;

    /// <summary>
    /// True while SetActiveForDirect has turned the open windows off for a direction: windows
    /// being turned off then keep what they would undo on a real close.
    /// </summary>
    [NonSerialized]
    public bool isActiveOffDirect;
    #endregion

    #region Sub-managers
    // The dungeon, reward, compose and tutorial managers are components of this GameObject; what
    // they show (effects, labels, overlays) sits under the GUI root, hidden until it plays.
    [NonSerialized]
    public DungeonGUIManager dungeonGUIManager;
    [NonSerialized]
    public RewardDirectGUIManager rewardManager;
    [NonSerialized]
    public ComposeDirectManager composeDirectManager;
    [NonSerialized]
    public TutorialGUIManager tutorialGUIManager;
    [NonSerialized]
    public MenuNotifyManager menuNotifyManager = new MenuNotifyManager();
    [NonSerialized]
    public TouchEffectManager touchEffectManager = new TouchEffectManager();

    /// <summary>
    /// Where screens made outside the window table (the loading screen) are placed: the GUI root.
    /// </summary>
    public GameObject uiAnchor
    {
        get { return gameObject; }
    }
    #endregion

    #region Hero models
    /// <summary>
    /// Scale of a 3D model shown in a menu, before the menu's multiplier (GameDefs.modelScaleMulti…).
    /// </summary>
    public float modelScaleInMenu = 60f;

    /// <summary>
    /// The 3D model of each hero that has one, by the hero's instance id. A model is kept hidden
    /// under the model root until a screen puts it under its own model anchor.
    /// </summary>
    [NonSerialized]
    public Dictionary<long, GameObject> creatureModels = new Dictionary<long, GameObject>();

    /// <summary>
    /// Inactive root the kept models wait under (outside the GUI, as a model is not a window).
    /// </summary>
    private GameObject modelRoot;
    #endregion

    private void Awake()
    {
        instance = this;

        modelRoot = new GameObject("CreatureModels");
        modelRoot.SetActive(false);

        dungeonGUIManager = gameObject.AddComponent<DungeonGUIManager>();
        rewardManager = gameObject.AddComponent<RewardDirectGUIManager>();
        composeDirectManager = gameObject.AddComponent<ComposeDirectManager>();
        tutorialGUIManager = gameObject.AddComponent<TutorialGUIManager>();

        SubscribeGUIEvent();
    }

    private void Update()
    {
        SubscribeGUIEvent();
    }

    private void OnDestroy()
    {
        isDestroying = true;

        if (subscribedGenerator != null)
            subscribedGenerator.OnGUIEvent -= OnGUIEvent;
        subscribedGenerator = null;

        if (modelRoot != null)
            Destroy(modelRoot);

        if (instance == this)
            instance = null;
    }

    #region Windows
    /// <summary>
    /// The window of a type, created (awake, then hidden) the first time it is asked for; null
    /// for a type without a window class.
    /// </summary>
    public WindowGUI GetWindow(WindowType windowType)
    {
        WindowGUI window;
        if (windows.TryGetValue(windowType, out window) && window != null)
        {
            return window;
        }

        // While the GUI is torn down, windows closing ask for others: nothing new is made then.
        if (isDestroying)
        {
            return null;
        }

        Type windowClass = GetWindowClass(windowType);
        if (windowClass == null || typeof(WindowGUI).IsAssignableFrom(windowClass) == false)
        {
            Debug.LogError("GUIManager has no window for " + windowType);
            return null;
        }

        // The window is made as its prefab would be instantiated: awake, then hidden until opened;
        // its OnEnable comes once, when it opens. It is known under its type before it wakes, so
        // that its Awake and OnEnable find it.
        GameObject go = new GameObject(windowClass.Name);
        go.SetActive(false);
        go.transform.SetParent(transform, false);
        window = (WindowGUI)go.AddComponent(windowClass);
        window.registeredWindowType = windowType;
        windows[windowType] = window;

        window.enabled = false;
        go.SetActive(true);
        if (window != null && window.isOpened == false)
        {
            go.SetActive(false);
        }
        if (window != null)
        {
            window.enabled = true;
        }
        return window;
    }

    public T GetWindow<T>(WindowType windowType) where T : WindowGUI
    {
        return GetWindow(windowType) as T;
    }

    public void OpenWindow(WindowType windowType)
    {
        OpenAndReturnWindow(windowType);
    }

    public WindowGUI OpenAndReturnWindow(WindowType windowType)
    {
        WindowGUI window = GetWindow(windowType);
        if (window != null)
        {
            window.OpenWindow();
        }
        return window;
    }

    /// <summary>
    /// Closes the window of a type if it exists; a window never made is not made for this.
    /// </summary>
    public void CloseWindow(WindowType windowType)
    {
        WindowGUI window;
        if (windows.TryGetValue(windowType, out window) && window != null)
        {
            window.CloseWindow();
        }
    }

    public bool IsOpen(WindowType windowType)
    {
        WindowGUI window;
        return windows.TryGetValue(windowType, out window) && window != null && window.isOpened;
    }

    /// <summary>
    /// A new GUI of a type placed under parent (a part another window shows, as the boss HUD in
    /// the game window), not kept as a window: each call makes another. Made from the type's
    /// window class when that is a T, else from T itself; null when neither can be made.
    /// </summary>
    public T CreateGUI<T>(WindowType windowType, Transform parent) where T : Component
    {
        Type guiClass = GetWindowClass(windowType);
        if (guiClass == null || typeof(T).IsAssignableFrom(guiClass) == false)
        {
            guiClass = typeof(T);
        }
        if (guiClass.IsAbstract)
        {
            Debug.LogError("GUIManager cannot create " + guiClass.Name + " for " + windowType);
            return null;
        }

        GameObject go = new GameObject(guiClass.Name);
        go.SetActive(false);
        go.transform.SetParent(parent != null ? parent : transform, false);
        T gui = (T)go.AddComponent(guiClass);
        WindowGUI window = gui as WindowGUI;
        if (window != null)
        {
            window.registeredWindowType = windowType;
        }
        go.SetActive(true);
        return gui;
    }

    /// <summary>
    /// The windows open now, in the order they were opened.
    /// </summary>
    public List<WindowGUI> GetOpenedWindows()
    {
        openedWindows.RemoveAll(window => window == null);
        return new List<WindowGUI>(openedWindows);
    }

    /// <summary>
    /// Told by WindowGUI.OpenWindow: the window goes to the end of the open windows.
    /// </summary>
    public void OnOpenWindow(WindowGUI window)
    {
        openedWindows.Remove(window);
        openedWindows.Add(window);
    }

    /// <summary>
    /// Told by WindowGUI.CloseWindow.
    /// </summary>
    public void OnCloseWindow(WindowGUI window)
    {
        openedWindows.Remove(window);
        windowsOffForDirect.Remove(window);
    }

    /// <summary>
    /// Turns the open windows off while a direction (a gacha draw) plays over the screen, and on
    /// again afterwards. The windows stay open meanwhile: isActiveOffDirect tells them it is not
    /// a close.
    /// </summary>
    public void SetActiveForDirect(bool isActive)
    {
        if (isActive == false)
        {
            if (isActiveOffDirect)
                return;

            isActiveOffDirect = true;
            windowsOffForDirect.Clear();
            foreach (WindowGUI window in GetOpenedWindows())
            {
                if (window.gameObject.activeSelf)
                {
                    windowsOffForDirect.Add(window);
                    window.gameObject.SetActive(false);
                }
            }
        }
        else
        {
            if (isActiveOffDirect == false)
                return;

            foreach (WindowGUI window in windowsOffForDirect)
            {
                if (window != null && window.isOpened)
                    window.gameObject.SetActive(true);
            }
            windowsOffForDirect.Clear();
            isActiveOffDirect = false;
        }
    }

    /// <summary>
    /// EventGenerator.UpdateGUI: Create makes the window (hidden, as GetWindow does), Destory
    /// closes and destroys it. The other events are for the windows themselves.
    /// </summary>
    private void OnGUIEvent(GUIEventType guiEvent, WindowType windowType)
    {
        switch (guiEvent)
        {
            case GUIEventType.Create:
                GetWindow(windowType);
                break;
            case GUIEventType.Destory:
                DestroyWindow(windowType);
                break;
        }
    }

    /// <summary>
    /// Listens to the current EventGenerator, leaving the one renewed away.
    /// </summary>
    private void SubscribeGUIEvent()
    {
        if (subscribedGenerator == EventGenerator.instance)
            return;

        if (subscribedGenerator != null)
            subscribedGenerator.OnGUIEvent -= OnGUIEvent;
        subscribedGenerator = EventGenerator.instance;
        if (subscribedGenerator != null)
            subscribedGenerator.OnGUIEvent += OnGUIEvent;
    }

    private void DestroyWindow(WindowType windowType)
    {
        WindowGUI window;
        if (windows.TryGetValue(windowType, out window) == false)
            return;

        windows.Remove(windowType);
        if (window == null)
            return;

        window.CloseWindow();
        openedWindows.Remove(window);
        windowsOffForDirect.Remove(window);
        Destroy(window.gameObject);
    }

    private static Type GetWindowClass(WindowType windowType)
    {
        string className;
        if (windowClasses.TryGetValue(windowType, out className) == false)
            return null;
        return typeof(GUIManager).Assembly.GetType(className);
    }
    #endregion

    #region Visit
    /// <summary>
    /// Starts showing the lord userId (visitMode), or back to the player's own with
    /// VisitMode.None; then the models made for the visited lord's heroes are dropped.
    /// </summary>
    public void SetVisitMode(VisitMode mode, long userId)
    {
        visitMode = mode;
        visitUserId = mode == VisitMode.None ? -1 : userId;

        if (mode == VisitMode.None)
        {
            // A visited lord's heroes have negative instance ids (-2 and down).
            List<long> visitModels = new List<long>();
            foreach (long instanceId in creatureModels.Keys)
            {
                if (instanceId < -1)
                    visitModels.Add(instanceId);
            }
            foreach (long instanceId in visitModels)
                RemoveMemberModel(instanceId);
        }
    }
    #endregion

    #region Hero models
    /// <summary>
    /// The hero's 3D model, made (hidden under the model root) when it has none yet or when the
    /// hero's look changed (isNeedUpdateModel).
    /// </summary>
    public GameObject CreateCreatureModel(InventoryCreatureData creature)
    {
        if (creature == null)
            return null;

        GameObject model;
        if (creatureModels.TryGetValue(creature.instanceId, out model) && model != null)
        {
            if (creature.isNeedUpdateModel == false)
                return model;
            RemoveMemberModel(creature.instanceId);
        }

        string name = "CreatureModel_" + creature.dataId;
        if (creature.costume != null)
            name += "_" + creature.costume.dataId;
        name += "_" + creature.instanceId;

        model = new GameObject(name);
        model.transform.SetParent(modelRoot.transform, false);
        model.SetActive(false);

        creature.isNeedUpdateModel = false;
        creatureModels[creature.instanceId] = model;
        return model;
    }

    /// <summary>
    /// Drops the hero's model (made again when next asked for).
    /// </summary>
    public void RemoveMemberModel(long instanceId)
    {
        GameObject model;
        if (creatureModels.TryGetValue(instanceId, out model) == false)
            return;

        creatureModels.Remove(instanceId);
        if (model != null)
            Destroy(model);
    }

    /// <summary>
    /// Drops the models of the heroes that are not attack team members (and of heroes gone from
    /// the store); the members keep theirs for the lobby.
    /// </summary>
    public void RemoveNotMemeber()
    {
        List<long> notMembers = new List<long>();
        foreach (KeyValuePair<long, GameObject> pair in creatureModels)
        {
            InventoryCreatureData creature = InventoryCreatureManager.instance.GetItem(pair.Key);
            if (creature == null || creature.IsAttackTeam() == false)
                notMembers.Add(pair.Key);
        }

        foreach (long instanceId in notMembers)
            RemoveMemberModel(instanceId);
    }

    /// <summary>
    /// Leaving a team screen: the models are set as the team stands now, all hidden under the
    /// model root until the next screen shows them. Each member of the team in use (of team, the
    /// attack team when null) has one made if it has none yet.
    /// </summary>
    public void HideModelAsAttackTeam(TeamManager team = null)
    {
        if (team == null)
            team = AttackTeamManager.instance;

        if (team != null)
        {
            for (int pos = 0; pos < team.maxTeamMemberCount; pos++)
            {
                long instanceId = team.GetMember(team.playedTeamIndex, pos);
                if (Global.IsInvalidValue(instanceId))
                    continue;

                InventoryCreatureData creature = InventoryCreatureManager.instance.GetItem(instanceId);
                if (creature != null)
                    CreateCreatureModel(creature);
            }
        }

        foreach (GameObject model in creatureModels.Values)
        {
            if (model == null)
                continue;

            model.SetActive(false);
            model.transform.SetParent(modelRoot.transform, false);
        }
    }

    /// <summary>
    /// Puts every kept model back under the model root (from the screen that showed it).
    /// </summary>
    public void AllMoveParentMemberModel()
    {
        foreach (GameObject model in creatureModels.Values)
        {
            if (model != null && model.transform.parent != modelRoot.transform)
                model.transform.SetParent(modelRoot.transform, false);
        }
    }

    /// <summary>
    /// Puts a model under a menu's model anchor at the menu scale (modelScaleInMenu times
    /// scaleMulti), whatever the scale of the anchor.
    /// </summary>
    public void SetModelScale(GameObject model, Transform parent, float scaleMulti)
    {
        if (model == null)
            return;

        Transform trans = model.transform;
        if (parent != null)
        {
            trans.SetParent(parent, false);
            trans.localPosition = Vector3.zero;
        }

        float scale = modelScaleInMenu * scaleMulti;
        Vector3 parentScale = parent != null ? parent.lossyScale : Vector3.one;
        trans.localScale = new Vector3(
            parentScale.x != 0f ? scale / parentScale.x : scale,
            parentScale.y != 0f ? scale / parentScale.y : scale,
            parentScale.z != 0f ? scale / parentScale.z : scale);
    }
    #endregion
}
