/*
 * Shows the achievement menu: tab pages indexed by AchievementType, the achievement point total
 * and a claim-all button. Opening initializes the tabs and sends either a daily reset request or a
 * full fetch request. The reply arrives through EventGenerator handlers, which refresh the tab
 * marks and, on the first reply, pick a starting tab. defaultTabIndex, selectedTabIndex and
 * tabDataList are shared across these steps; disabling resets them and unsubscribes the handlers.
 * The LordInfo window supplies the close and home buttons, which lead back to the lobby or to hero
 * info.
 */
using System.Collections.Generic;
using UnityEngine;

public class AchievementGUI : WindowGUI
{
    [SerializeField]
    private SpriteOnOff[] uiTabButton = new SpriteOnOff[6];
    [SerializeField]
    private GameObject[] uiTabNewMark = new GameObject[6];
    
    [SerializeField]
    private UILabel uiAchievementPointLabel;
    [SerializeField]
    private UILabel uiAchievementPoint;
    [SerializeField]
    private AchievementTabPage[] uiTabPages = new AchievementTabPage[6];
    [SerializeField]
    private AchievementRewardPopup uiRewardPopup;
    [SerializeField]
    private UIDragScrollView uiBackGround;
    
    [SerializeField]
    private BaseTabGroup baseTabGroup;
    [SerializeField]
    private UIButton allRewardButton;

    /// <summary>
    /// -1 means no tab was requested; OpenWindow(int) sets it, and the first successful fetch
    /// replaces -1 with a computed tab.
    /// </summary>
    private int defaultTabIndex = -1;
    /// <summary>
    /// Where the exit buttons lead, with None meaning the main lobby; it also decides whether
    /// OnDisable closes LordInfo.
    /// </summary>
    private WindowType _reservedReturnMenu = WindowType.None;

    #region Public properties.

    public WindowType reservedReturnMenu
    {
        get { return _reservedReturnMenu; }
        set { _reservedReturnMenu = value; }
    }

    #endregion Public properties.
    
    private List<BaseTabData> tabDataList = new List<BaseTabData>();

    /// <summary>
    /// Stays -1 until a tab is selected; InitTabs resets it so the first fetch reply can pick the
    /// starting tab.
    /// </summary>
    private int selectedTabIndex = -1;

    #region Mono & Virtual methods.
    
    protected override void Awake()
    {
        LocalizeDisplayText();

        for (int index = 0; index < uiTabPages.Length; index++)
        {
            // The page at index i shows AchievementType i, so page order must match the enum and
            // the tab name order in InitTabs.
            uiTabPages[index].SetViewType((AchievementType)index);
        }

        UIEventListener.Get(allRewardButton.gameObject).onClick += OnClickAllRewardButton;
    }

    protected override void OnEnable()
    {
        InitTabs();
        // Tab marks are skipped here; the reply handlers refresh them by calling this with true.
        UpdateAchievementInfo(false);

        if (AchievementManager.instance.isDailyAchieveReset == true)
        {
            // 일일 업적 리셋 요청 필요한 경우에는 그 쪽 응답을 기다린다.
            NetworkManager.instance.SendUpdateDailyAchievements();
        }
        else
        {
            NetworkManager.instance.SendGetAllAchievements();
        }
        LordInfoGUI lordInfoWindow = GUIManager.instance.GetWindow(WindowType.LordInfo) as LordInfoGUI;
        lordInfoWindow.OpenWindow();
        lordInfoWindow.InitAsMenu(MenuType.AchievementMenu);
		lordInfoWindow.AddOnCloseButtonInLordInfoEvent(OnExitButtonPressed);
        // Both the close and home buttons lead to OnExitButtonPressed, and OnDisable removes both.
        lordInfoWindow.OnHomeButtonInLordInfoEvent += OnExitButtonPressed;

        // Two handlers share OnAchievementNetworkEvent, and each ignores the event types it does
        // not handle.
        EventGenerator.instance.OnAchievementNetworkEvent += OnEventGetAchievements;
        EventGenerator.instance.OnAchievementNetworkEvent += OnEventGetAchievementReward;
        EventGenerator.instance.OnAchievementRewardEvent += OnEventShowAchievementReward;

    }

    protected override void OnDisable()
    {
        for (int index = 0; index < uiTabPages.Length; index++)
        {
            if (uiTabPages[index] != null)
                uiTabPages[index].ClearViewData();
        }

        LordInfoGUI lordInfoWindow = GUIManager.instance.GetWindow(WindowType.LordInfo) as LordInfoGUI;
        if (lordInfoWindow != null)
        {
            lordInfoWindow.SubOnCloseButtonInLordInfoEvent(OnExitButtonPressed);
            lordInfoWindow.OnHomeButtonInLordInfoEvent -= OnExitButtonPressed;
            if (_reservedReturnMenu != WindowType.HeroInfo)     //주인님정보를 통해서 창이 열린게 아니면
            {
            lordInfoWindow.CloseWindow();
        }
        }
        // Reset so that the next plain OpenWindow picks its tab from the data and returns to the
        // lobby.
        defaultTabIndex = -1;
        _reservedReturnMenu = WindowType.None;

        if (EventGenerator.instance != null)
        {
            EventGenerator.instance.OnAchievementNetworkEvent -= OnEventGetAchievements;
            EventGenerator.instance.OnAchievementNetworkEvent -= OnEventGetAchievementReward;
            EventGenerator.instance.OnAchievementRewardEvent -= OnEventShowAchievementReward;
        }
    }

    protected override void OnDestroy()
    {
        if (allRewardButton != null)
        {
            UIEventListener.Get(allRewardButton.gameObject).onClick -= OnClickAllRewardButton;
        }
    }

    #endregion Mono & Virtual methods.

    private void LocalizeDisplayText()
    {
        uiAchievementPointLabel.text = StringTableManager.GetString(UIText.AchievementPoint);
        allRewardButton.titleText = StringTableManager.GetString(UIText.MailGetAllMail);
    }

    #region UI callback methods.

    public bool OpenWindow(int tabIndex)
    {
        defaultTabIndex = tabIndex;
        // defaultTabIndex is set before opening, so the fetch reply selects this tab instead of
        // searching for one.
        return OpenWindow();
    }

    #endregion UI callback methods.

    private void InitTabs()
    {
        selectedTabIndex = -1;
        for (int index = 0; index < uiTabPages.Length; index++)
        {
            uiTabPages[index].CloseWindow();
            uiTabPages[index].InitViewData();
        }

        // Order must follow the AchievementType values, since a tab's index is cast to that enum.
        string[] tabNames =
        {
            StringTableManager.GetString(UIText.AchievementDaily),
            StringTableManager.GetString(UIText.AchievementDungeon),
            StringTableManager.GetString(UIText.AchievementBattle),
            StringTableManager.GetString(UIText.AchievementHero),
            StringTableManager.GetString(UIText.AchievementEnchant),
            StringTableManager.GetString(UIText.AchievementMisc)
        };

        tabDataList.Clear();
        foreach (string eachName in tabNames)
        {
            BaseTabData data = new BaseTabData();
            data.name = eachName;
            // tags[0] is the claimable-reward mark; it starts off and UpdateAchievementInfo sets
            // it.
            data.tags[0] = false;
            tabDataList.Add(data);
        }
        // SelectTab is the callback run when a tab is chosen.
        baseTabGroup.SetBaseTabs(tabDataList.ToArray(), 0, SelectTab);
    }

    private void SelectTab(int index)
    {
        selectedTabIndex = index;
        for (int i = 0; i < uiTabPages.Length; ++i)
        {
            if (i == selectedTabIndex)
            {
                uiTabPages[i].OpenWindow();
                // The background drag area is rebound to the open page's scroll view, so dragging
                // anywhere scrolls that page.
                uiBackGround.scrollView = uiTabPages[i].uiAchievementScroll;
            }
            else
            {
                uiTabPages[i].CloseWindow();
            }
        }
    }

    private void UpdateAchievementInfo(bool isUpdateTabNewMark = true)
    {
        uiAchievementPoint.text = AchievementManager.instance.achievementPoint.ToString();

        if (isUpdateTabNewMark == true)
        {
            // tags[1] is an extra mark shown only on tab 0, when Misc achievement 98 exists and a
            // coin use event for the shop or for equip grade is valid.
            bool isExistAutoScrollShopUse = EventManager.instance.IsValidCoinUseEvent(CoinEventUseType.CoinEventUseShop);
            bool isExistAutoScrollEquipUse = EventManager.instance.IsValidCoinUseEvent(CoinEventUseType.CoinEventUseEquipGrade);
            bool isExistUsageContent = AchievementManager.instance.IsExistAchievement(AchievementType.Misc, 98);
            
            // Show new mark on achieve tab.
            for (int index = 0; index < tabDataList.Count; ++index)
            {
                if (AchievementManager.instance.IsExistRewardableAchievement((AchievementType)index) == true)
                {
                    tabDataList[index].tags[0] = true;
                }
                else
                {
                    tabDataList[index].tags[0] = false;
                }

                if (index == 0 && isExistUsageContent == true && (isExistAutoScrollShopUse == true || isExistAutoScrollEquipUse == true))
                {
                    tabDataList[index].tags[1] = true;
                }
                else
                {
                    tabDataList[index].tags[1] = false;
                }
            }
            // Pushes the changed tags to the tab buttons.
            baseTabGroup.UpdaetTab();
        }
    }
    #region UI Eventl Handler

    private void OnExitButtonPressed()
    {
        // After opening the return target the window closes itself, which runs OnDisable; when the
        // target is HeroInfo, LordInfo is left open.
        if (_reservedReturnMenu == WindowType.None)
        {
            GUIManager.instance.OpenWindow(WindowType.MainLobby);
        }
        else if (_reservedReturnMenu == WindowType.HeroInfo)
        {
            HeroInfoMenuGUISeason2 window = GUIManager.instance.GetWindow(WindowType.HeroInfo) as HeroInfoMenuGUISeason2;
            window.SetBackMenu(HeroInfoMenuTrasnferType.HeroInfoMenuToCretureInventory);
            window.OpenWindow();
            window.OpenMenu(HeroMenuType.None);
        }

		CloseWindow();
    }

    private void OnTabPressed(GameObject go)
    {
        SoundManager.PlayTouchSound( UITouchSoundType.ButtonOK );

        for (int index = 0; index < uiTabButton.Length; ++index)
        {
            // Maps the pressed button back to its index in uiTabButton.
            if (uiTabButton[index].gameObject == go)
            {
                SelectTab(index);
                break;
            }
        }
    }


    void OnClickAllRewardButton( GameObject go )
    {
        // The list stays null until a rewardable achievement is found, so null and empty both mean
        // nothing to claim.
        List<string> achievementCodeList = null;
        AchievementType achievementType = (AchievementType)selectedTabIndex;
        int count = AchievementManager.instance.GetCount( achievementType );
        for( int index = 0; index < count; index++ )
        {
            Achievement achievement = AchievementManager.instance.GetAchievementAt( achievementType, index );
            if( achievement.isRewardable == false )
            {
                continue;
            }

            if( achievementCodeList == null )
            {
                achievementCodeList = new List<string>();
            }

            // Codes are sent as six-digit uppercase hex, for example managedId 4660 becomes
            // "001234"; at most 20 are collected per request, in list order.
            achievementCodeList.Add( achievement.managedId.ToString( "X6" ) );
            if( achievementCodeList.Count >= 20 )
            {
                break;
            }
        }

        if( achievementCodeList == null || achievementCodeList.Count <= 0 )
        {
            SoundManager.PlayTouchSound( UITouchSoundType.ButtonCancel );
            AlarmManager.instance.AlarmClientMessage( ClientMessage.AchiveNotHaveReward );
            return;
        }

        NetworkManager.instance.SendReqAchievementReward( achievementCodeList );
    }

    #endregion UI Eventl Handler

    #region Local Event Handler
    void OnEventGetAchievements(AchievementNetworkEventType eventType, ErrorCodes errorCode)
    {
        // Only fetch results are handled here; a failure passes this filter but changes nothing.
        if (eventType != AchievementNetworkEventType.GetAchievementsSucceed && eventType != AchievementNetworkEventType.GetAchievementsFailed)
            return;

        if(eventType == AchievementNetworkEventType.GetAchievementsSucceed)
        {
            UpdateAchievementInfo(true);

            // A tab is chosen only on the first reply after opening; later replies keep the user's
            // tab.
            if (selectedTabIndex == -1)
            {
                // NOTE: 첫 진입에 수령할 보상이 있는 경우 해당 탭을 자동으로 선택해준다.
                if (defaultTabIndex == -1)
                {
                    // NOTE: 수령할 업적이 없으면 일일미션 탭으로 활성화한다.
                    defaultTabIndex = 0;
                    // Scans the tabs in order and stops at the first one with a claimable reward.
                    for (int index = 0; index < uiTabButton.Length; index++)
                    {
                        if (AchievementManager.instance.IsExistRewardableAchievement((AchievementType)index))
                        {
                            defaultTabIndex = index;
                            break;
                        }
                    }
                }

                SelectTab(defaultTabIndex);
                // SetOn syncs the tab button highlight with the page SelectTab opened.
                baseTabGroup.SetOn(defaultTabIndex);
            }

        }
    }

    void OnEventGetAchievementReward(AchievementNetworkEventType eventType, ErrorCodes errorCode)
    {
        if( eventType != AchievementNetworkEventType.GetAchievementRewardSucceeded && eventType != AchievementNetworkEventType.GetAchievementRewardFailed )
            return;

        if( eventType == AchievementNetworkEventType.GetAchievementRewardSucceeded )
        {
            // After a claim, the point total and tab marks are refreshed and the open tab stays
            // selected.
            UpdateAchievementInfo();
        }
    }

    void OnEventShowAchievementReward(int managedAchievementId)
    {
        // The popup opens only if the id has table data.
        AchieveData achievementData = AchieveDataManager.instance.GetDataByManagedAchievementId(managedAchievementId);
        if (achievementData != null)
        {
            uiRewardPopup.OpenPopup(achievementData);
        }
    }
    #endregion Local Event Handler
}
