using UnityEngine;

/// <summary>
/// The main lobby the game enters after login. Its lord info bar shows the lord (nickname, level,
/// currencies); its menu buttons lead to the menus: a menu screen takes the lobby's place (the
/// lobby closes, and the menu opens the lobby again when left), a popup (the guide quest) opens
/// over it. The buttons show the menus' new marks.
/// The first time the lobby opens after a login it shows the login popups one after another: the
/// attendance book, then the short-term, returning-player and new-player attendance books the
/// server runs for the lord, then the monthly delivery notice. Each attendance popup, when closed,
/// raises the post-attendance event that moves on to the next.
/// </summary>
public class MainLobbyGUI : WindowGUI
{
    /// <summary>
    /// The login popups, in the order they show.
    /// </summary>
    public enum EntryStep
    {
        None,
        Attendance,
        ShortTermAttendance,
        DormantAttendance,
        NewUserAttendance,
        MonthlyDelivery,
        Done,
    }

    public LordInfoLobbyGUI uiLordInfo;

    public MenuButton uiShopButton;
    public MenuButton uiGachaShopButton;
    public MenuButton uiHeroButton;
    public MenuButton uiAttackTeamButton;
    public MenuButton uiEquipmentButton;
    public MenuButton uiDungeonButton;
    public MenuButton uiAchievementButton;
    public MenuButton uiLordButton;
    public MenuButton uiGuideQuestButton;
    public MenuButton uiExpeditionButton;

    /// <summary>
    /// The login popup shown (or asked for) last.
    /// </summary>
    [System.NonSerialized]
    public EntryStep entryStep = EntryStep.None;

    /// <summary>
    /// The lord store of the login the popups were shown for: a new login (a new store) shows them
    /// again.
    /// </summary>
    private LordUserManager entryLogin;

    /// <summary>
    /// A popup was closed while the lobby was not open: the next one waits for the lobby.
    /// </summary>
    private bool isEntryStepWaiting;

    protected override void Awake()
    {
        uiShopButton.SetLabel(StringTableManager.GetString(MenuType.Shop));
        uiGachaShopButton.SetLabel(StringTableManager.GetString(MenuType.GachaShop));
        uiHeroButton.SetLabel(StringTableManager.GetString(MenuType.HeroMenu));
        uiAttackTeamButton.SetLabel(StringTableManager.GetString(MenuType.InventoryAttackTeam));
        uiEquipmentButton.SetLabel(StringTableManager.GetString(MenuType.EquipmentMenu));
        uiDungeonButton.SetLabel(StringTableManager.GetString(MenuType.DungeonList));
        uiAchievementButton.SetLabel(StringTableManager.GetString(MenuType.AchievementMenu));
        uiLordButton.SetLabel(StringTableManager.GetString(MenuType.LordMenu));
        uiGuideQuestButton.SetLabel(StringTableManager.GetString(UIText.GuideQuestInfoName));
        uiExpeditionButton.SetLabel(StringTableManager.GetString(MenuType.ExpeditionMain));

        UIEventListener.Get(uiShopButton.gameObject).onClick += OnShopButtonPressed;
        UIEventListener.Get(uiGachaShopButton.gameObject).onClick += OnGachaShopButtonPressed;
        UIEventListener.Get(uiHeroButton.gameObject).onClick += OnHeroButtonPressed;
        UIEventListener.Get(uiAttackTeamButton.gameObject).onClick += OnAttackTeamButtonPressed;
        UIEventListener.Get(uiEquipmentButton.gameObject).onClick += OnEquipmentButtonPressed;
        UIEventListener.Get(uiDungeonButton.gameObject).onClick += OnDungeonButtonPressed;
        UIEventListener.Get(uiAchievementButton.gameObject).onClick += OnAchievementButtonPressed;
        UIEventListener.Get(uiLordButton.gameObject).onClick += OnLordButtonPressed;
        UIEventListener.Get(uiGuideQuestButton.gameObject).onClick += OnGuideQuestButtonPressed;
        UIEventListener.Get(uiExpeditionButton.gameObject).onClick += OnExpeditionButtonPressed;
    }

    // The lobby is the bottom screen: the back key does not close it.
    protected override void OnEnable()
    {
        EventGenerator.instance.OnUpdateMenuNotify += OnUpdateMenuNotify;
    }

    protected override void OnDisable()
    {
        if (EventGenerator.instance != null)
            EventGenerator.instance.OnUpdateMenuNotify -= OnUpdateMenuNotify;
    }

    protected override void OnDestroy()
    {
        if (EventGenerator.instance != null)
            EventGenerator.instance.OnUpdatePostAttendanceEvent -= OnPostAttendance;
    }

    public override bool OpenWindow()
    {
        bool result = base.OpenWindow();

        // Kept while the lobby is closed too: an attendance popup may close while a menu hides the
        // lobby (the generator of a new login is taken up at the next opening).
        EventGenerator.instance.OnUpdatePostAttendanceEvent -= OnPostAttendance;
        EventGenerator.instance.OnUpdatePostAttendanceEvent += OnPostAttendance;

        uiLordInfo.currentMenuType = MenuType.None;
        uiLordInfo.OpenWindow();
        UpdateMenuNotify();

        if (isPreparingWindow == false)
        {
            SoundManager.PlayBGM(SoundSceneType.Lobby);
            ContinueEntryPopups();
        }
        return result;
    }

    public override bool CloseWindow()
    {
        if (uiLordInfo != null)
            uiLordInfo.CloseWindow();
        return base.CloseWindow();
    }

    /// <summary>
    /// The monthly delivery reply came while the lobby is open: each delivery whose mail came
    /// today is told in a toast, with the deliveries still to come.
    /// </summary>
    public void OnRequestMonthlyDeliveryToastMessage()
    {
        foreach (LordUser.CoocooGiftData gift in LordUserManager.instance.lordUser.coocooGifts.Values)
        {
            if (gift.isReceivedMail == false)
                continue;

            string message = string.Format(StringTableManager.GetString(UIText.MonthlyDeliveryArrived), gift.remainCount);
            MessageBoxManager.instance.toastMessageBox.OpenWindow(message);
        }
    }

    #region Menu notices
    private void UpdateMenuNotify()
    {
        MenuNotifyManager notify = GUIManager.instance.menuNotifyManager;

        uiHeroButton.SetNew(notify.IsShow(MenuNotifyType.ShowNewHero));
        uiEquipmentButton.SetNew(notify.IsShow(MenuNotifyType.ShowNewEquipment));
        uiAchievementButton.SetNew(notify.IsShow(MenuNotifyType.ShowNewAchieve));
        uiGuideQuestButton.SetNew(notify.IsShow(MenuNotifyType.ShowNewGuideQuest));

        // The guide quest button shows while there is a step to follow.
        uiGuideQuestButton.gameObject.SetActive(GuideQuestManager.instance.CurrentQuestSub != null);
    }

    /// <summary>
    /// The notice manager hears the change too; the marks are read back from it.
    /// </summary>
    private void OnUpdateMenuNotify(MenuNotifyType notifyType, bool isShow)
    {
        if (isOpened)
            UpdateMenuNotify();
    }
    #endregion

    #region Login popups
    /// <summary>
    /// Starts the login popups for a new login, or goes on with the one waiting. Nothing shows
    /// while visiting, during a tutorial or a guide process (the lobby opens again after them).
    /// </summary>
    private void ContinueEntryPopups()
    {
        if (GUIManager.instance.visitMode != VisitMode.None
            || TutorialManager.instance.curTutorialState != TutorialNumbering.None
            || GuideProcessManager.instance.isPlayingGuideProcess)
        {
            return;
        }

        if (entryLogin != LordUserManager.instance)
        {
            entryLogin = LordUserManager.instance;
            entryStep = EntryStep.None;
            isEntryStepWaiting = false;
            NextEntryStep();
        }
        else if (isEntryStepWaiting)
        {
            isEntryStepWaiting = false;
            NextEntryStep();
        }
    }

    /// <summary>
    /// Asks for the next login popup the lord has (its reply opens it); the steps the lord has
    /// nothing for are passed.
    /// </summary>
    private void NextEntryStep()
    {
        LordUser lordUser = LordUserManager.instance.lordUser;
        while (entryStep != EntryStep.Done)
        {
            entryStep++;
            switch (entryStep)
            {
                case EntryStep.Attendance:
                    if (NetworkManager.instance.SendRequestAttendanceList(AttendanceDataManager.LoadVersion()))
                        return;
                    break;

                case EntryStep.ShortTermAttendance:
                    if (HasShortAttendancePopup(lordUser, LordUser.ShortAttendanceRelay)
                        && NetworkManager.instance.SendRequestShortTermAttendanceEvent(ShortAttendDataManager.LoadVersion()))
                        return;
                    break;

                case EntryStep.DormantAttendance:
                    if (HasShortAttendancePopup(lordUser, LordUser.ShortAttendanceDormantRelay)
                        && NetworkManager.instance.SendRequestShortTermDormantAttendanceEvent(ShortAttendDataManager.LoadVersion()))
                        return;
                    break;

                case EntryStep.NewUserAttendance:
                    // The reply opens the popup only for a check list the server filled.
                    if (lordUser.isNeedShowNewUserAttendance
                        && lordUser.newUserAttendanceData != null
                        && lordUser.newUserAttendanceData.check_list != null
                        && NetworkManager.instance.SendRequstNewUserAttendance(ShortAttendDataManager.LoadVersion(), true))
                        return;
                    break;

                case EntryStep.MonthlyDelivery:
                    // The reply tells the deliveries in toasts; nothing waits for it.
                    if (lordUser.coocooGifts.Count > 0)
                        NetworkManager.instance.SendRequestMonthlyDelivery();
                    break;
            }
        }
    }

    private static bool HasShortAttendancePopup(LordUser lordUser, int shortType)
    {
        return lordUser.shortAttendances.Exists(a => a != null && a.short_type == shortType && a.is_popup);
    }

    /// <summary>
    /// An attendance popup was closed (or its list could not be had): the next login popup.
    /// </summary>
    private void OnPostAttendance()
    {
        if (entryStep == EntryStep.None || entryStep == EntryStep.Done)
            return;

        if (isOpened == false || gameObject.activeInHierarchy == false)
        {
            isEntryStepWaiting = true;
            return;
        }

        NextEntryStep();
    }
    #endregion

    #region Menu buttons
    /// <summary>
    /// The lobby gives its place to a menu screen (the menu opens the lobby again when left).
    /// </summary>
    private void LeaveTo(WindowType windowType)
    {
        CloseWindow();
        GUIManager.instance.OpenWindow(windowType);
    }

    private void OnShopButtonPressed(GameObject go)
    {
        if (GameRule.CanOpenMenuByDungeonClear(MenuLockType.Shop, true, true) == false)
        {
            SoundManager.PlayTouchSound(UITouchSoundType.ButtonCancel);
            return;
        }

        SoundManager.PlayTouchSound(UITouchSoundType.ButtonOK);
        LeaveTo(WindowType.IntegratedShop);
    }

    private void OnGachaShopButtonPressed(GameObject go)
    {
        if (GameRule.CanOpenMenuByDungeonClear(MenuLockType.Shop, true, true) == false)
        {
            SoundManager.PlayTouchSound(UITouchSoundType.ButtonCancel);
            return;
        }

        SoundManager.PlayTouchSound(UITouchSoundType.ButtonOK);
        LeaveTo(WindowType.GachaShop);
    }

    /// <summary>
    /// The hero inventory, from its first page.
    /// </summary>
    private void OnHeroButtonPressed(GameObject go)
    {
        SoundManager.PlayTouchSound(UITouchSoundType.ButtonOK);
        CloseWindow();

        EventGenerator.instance.UpdateGUI(GUIEventType.Create, WindowType.InventoryCreature);
        InventoryBaseGUI inventory = GUIManager.instance.GetWindow(WindowType.InventoryCreature) as InventoryBaseGUI;
        inventory.Init(InventoryKind.Player, 1);
        inventory.OpenInventory();
    }

    /// <summary>
    /// The attack team, whose back button leads to the lobby again.
    /// </summary>
    private void OnAttackTeamButtonPressed(GameObject go)
    {
        if (GameRule.CanOpenMenuByDungeonClear(MenuLockType.AttackTeamSet, true, true) == false)
        {
            SoundManager.PlayTouchSound(UITouchSoundType.ButtonCancel);
            return;
        }

        SoundManager.PlaySFX(UISoundType.Button_MainMenu, gameObject);
        CloseWindow();

        EventGenerator.instance.UpdateGUI(GUIEventType.Create, WindowType.InventoryAttackTeam);
        InventoryAttackTeamGUI attackTeam = GUIManager.instance.GetWindow(WindowType.InventoryAttackTeam) as InventoryAttackTeamGUI;
        attackTeam.Init(InventoryKind.AttackTeam, AttackTeamManager.instance.maxSelectMemeberCount);
        attackTeam.SetBackMenu(AttackTeamTransferMenuType.AttackTeamToLobby);
        attackTeam.OpenInventory();
    }

    private void OnEquipmentButtonPressed(GameObject go)
    {
        if (GameRule.CanOpenMenuByDungeonClear(MenuLockType.EquipSet, true, true) == false)
        {
            SoundManager.PlayTouchSound(UITouchSoundType.ButtonCancel);
            return;
        }

        SoundManager.PlayTouchSound(UITouchSoundType.ButtonOK);
        CloseWindow();

        EventGenerator.instance.UpdateGUI(GUIEventType.Create, WindowType.EquipmentMenu);
        EquipmentMenuGUI equipmentMenu = GUIManager.instance.GetWindow(WindowType.EquipmentMenu) as EquipmentMenuGUI;
        equipmentMenu.UpdateDisplay(EquipmentMenuTransferType.FromLobbyToEquipMenu);
    }

    /// <summary>
    /// The world lobby: the dungeons of every kind.
    /// </summary>
    private void OnDungeonButtonPressed(GameObject go)
    {
        SoundManager.PlayTouchSound(UITouchSoundType.ButtonOK);
        GUIManager.instance.dungeonGUIManager.resetCurrentID();
        LeaveTo(WindowType.WorldLobby);
    }

    private void OnAchievementButtonPressed(GameObject go)
    {
        SoundManager.PlayTouchSound(UITouchSoundType.ButtonOK);
        EventGenerator.instance.UpdateGUI(GUIEventType.Create, WindowType.Achievement);
        LeaveTo(WindowType.Achievement);
    }

    private void OnLordButtonPressed(GameObject go)
    {
        SoundManager.PlayTouchSound(UITouchSoundType.ButtonOK);
        LeaveTo(WindowType.LordMenu);
    }

    /// <summary>
    /// The guide quest opens over the lobby.
    /// </summary>
    private void OnGuideQuestButtonPressed(GameObject go)
    {
        SoundManager.PlayTouchSound(UITouchSoundType.ButtonOK);
        GUIManager.instance.OpenWindow(WindowType.GuideQuestPopupGUI);
        if (GuideQuestManager.instance.CurrentQuestSub != null)
            GuideQuestManager.instance.CurrentQuestSub.IsChecked = true;
    }

    private void OnExpeditionButtonPressed(GameObject go)
    {
        if (GameRule.CanOpenMenuByDungeonClear(MenuLockType.Expedition, true, true) == false)
        {
            SoundManager.PlayTouchSound(UITouchSoundType.ButtonCancel);
            return;
        }

        SoundManager.PlayTouchSound(UITouchSoundType.ButtonOK);
        LeaveTo(WindowType.Expedetion);
    }
    #endregion
}
