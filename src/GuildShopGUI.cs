/*
 * Guild shop window with two tabs, each backed by a ContentsShopListGUI that loads shop content 3
 * with tab id index + 1. Awake prices tab 0 in SoulStone and tab 1 in SoulGearChangePiece.
 * Enabling opens the LordInfo header as GuildShop, hooks its buttons, starts on
 * ContentsShopManager.startTabIndex and wires the tab clicks. Disabling removes the hooks and
 * closes the header.
 */
using UnityEngine;

public class GuildShopGUI : WindowGUI
{
    [SerializeField]
    private SpriteOnOff[] tabButton;

    [SerializeField]
    private ContentsShopListGUI[] shopListGUI;

    [SerializeField]
    private UILabel coocooScript;

    private int selectedTabIndex = -1;

    protected override void Awake()
    {
        tabButton[0].SetLabel(StringTableManager.GetString(UIText.GuildShopTabName1));
        tabButton[1].SetLabel(StringTableManager.GetString(UIText.GuildShopTabName2));
        coocooScript.text = StringTableManager.GetString(UIText.GuildShopCoocooScrip);
        shopListGUI[0].itemPriceType = RewardType.SoulStone;
        shopListGUI[1].itemPriceType = RewardType.SoulGearChangePiece;
    }

    protected override void OnEnable()
    {
        LordInfoGUI lordInfoGUI = GUIManager.instance.GetWindow(WindowType.LordInfo) as LordInfoGUI;
        lordInfoGUI.OpenWindow();
        lordInfoGUI.InitAsMenu(MenuType.GuildShop);
        lordInfoGUI.AddOnCloseButtonInLordInfoEvent(OnExitButtonPressed);
        lordInfoGUI.OnHomeButtonInLordInfoEvent += OnHomeButtonPressed;
        // startTabIndex is not range-checked. A value outside the tab range matches no tab, so
        // every tab ends Off and every list inactive.
        SelectTab(ContentsShopManager.instance.startTabIndex);
        ContentsShopManager.instance.SetOpenUITab();
        for (int i = 0; i < tabButton.Length; i++)
        {
            UIEventListener.Get(tabButton[i].gameObject).onClick += OnClickTab;
        }
    }

    protected override void OnDisable()
    {
        LordInfoGUI lordInfoGUI = GUIManager.instance.GetWindow(WindowType.LordInfo) as LordInfoGUI;
        if (lordInfoGUI != null)
        {
            lordInfoGUI.SubOnCloseButtonInLordInfoEvent(OnExitButtonPressed);
            lordInfoGUI.OnHomeButtonInLordInfoEvent -= OnHomeButtonPressed;
            lordInfoGUI.CloseWindow();
        }
        for (int i = 0; i < tabButton.Length; i++)
        {
            if (tabButton[i] != null)
            {
                UIEventListener.Get(tabButton[i].gameObject).onClick -= OnClickTab;
            }
        }
    }

    /// <summary>
    /// Loops over tabButton and activates and rebuilds only the list whose index matches; all
    /// others are deactivated. startItemID is not read.
    /// </summary>
    private void SelectTab(int index, int startItemID = -1)
    {
        selectedTabIndex = index;
        for (int i = 0; i < tabButton.Length; i++)
        {
            if (selectedTabIndex == i)
            {
                tabButton[i].state = ButtonState.On;
                shopListGUI[i].gameObject.SetActive(true);
                shopListGUI[i].InitShop(3, selectedTabIndex + 1);
            }
            else
            {
                tabButton[i].state = ButtonState.Off;
                shopListGUI[i].gameObject.SetActive(false);
            }
        }
    }

    /// <summary>
    /// When GUIManager.isNeedBackHeroDetail is set, the HeroInfo window is created and told to go
    /// back to the creature inventory. It is then opened with no menu, and the flag is cleared so
    /// later exits go to the guild lobby. Otherwise the guild lobby window is opened.
    /// </summary>
    private void OnExitButtonPressed()
    {
        if (GUIManager.instance.isNeedBackHeroDetail)
        {
            EventGenerator.instance.UpdateGUI(GUIEventType.Create, WindowType.HeroInfo);
            HeroInfoMenuGUISeason2 heroInfoMenuGUISeason = GUIManager.instance.GetWindow(WindowType.HeroInfo) as HeroInfoMenuGUISeason2;
            heroInfoMenuGUISeason.SetBackMenu(HeroInfoMenuTrasnferType.HeroInfoMenuToCretureInventory);
            heroInfoMenuGUISeason.OpenWindow();
            heroInfoMenuGUISeason.OpenMenu(HeroMenuType.None);
            GUIManager.instance.isNeedBackHeroDetail = false;
        }
        else
        {
            GUIManager.instance.OpenWindow(WindowType.GuildLobbyGUI);
        }
    }

    /// <summary>
    /// Hooked to the header's home button in OnEnable, but does nothing here.
    /// </summary>
    private void OnHomeButtonPressed()
    {
    }

    /// <summary>
    /// Reselecting the current tab is ignored. Any other tab plays the OK sound and rebuilds its
    /// list through SelectTab.
    /// </summary>
    public void OnClickTab(GameObject go)
    {
        for (int i = 0; i < tabButton.Length; i++)
        {
            if (tabButton[i].gameObject == go)
            {
                if (selectedTabIndex == i)
                {
                    break;
                }
                SoundManager.PlayTouchSound(UITouchSoundType.ButtonOK);
                SelectTab(i);
                break;
            }
        }
    }
}
