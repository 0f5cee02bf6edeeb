/*
 * Gold shop window with two tabs, each backed by a GoldShopListGUI that loads shop content 5 with
 * tab id index + 1. Enabling the window opens the LordInfo header as GoldShopTab1, hooks its close
 * and home buttons, plays the Defense background music, selects tab 0 and wires the tab buttons to
 * OnClickTab. Disabling removes those hooks and closes the header.
 */
using UnityEngine;

public class GoldShopGUI : WindowGUI
{
    [SerializeField]
    private SpriteOnOff[] tabButton;

    [SerializeField]
    private GoldShopListGUI[] shopListGUI;

    [SerializeField]
    private UILabel coocooScript;

    /// <summary>
    /// Stays -1 until SelectTab runs; OnClickTab ignores clicks on the tab stored here.
    /// </summary>
    private int selectedTabIndex = -1;

    protected override void Awake()
    {
        tabButton[0].SetLabel(StringTableManager.GetString(UIText.GoldShopTabName1));
        tabButton[1].SetLabel(StringTableManager.GetString(UIText.GoldShopTabName2));
        coocooScript.text = StringTableManager.GetString(UIText.GoldShopCharacterScript);
    }

    protected override void OnEnable()
    {
        LordInfoGUI lordInfoGUI = GUIManager.instance.GetWindow(WindowType.LordInfo) as LordInfoGUI;
        lordInfoGUI.OpenWindow();
        lordInfoGUI.InitAsMenu(MenuType.GoldShopTab1);
        lordInfoGUI.AddOnCloseButtonInLordInfoEvent(OnExitButtonPressed);
        lordInfoGUI.OnHomeButtonInLordInfoEvent += OnHomeButtonPressed;
        SoundManager.PlayBGM(SoundSceneType.Defense);
        bool result = base.OpenWindow();
        SelectTab(0);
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
        StopAllCoroutines();
        for (int i = 0; i < tabButton.Length; i++)
        {
            if (tabButton[i] != null)
            {
                UIEventListener.Get(tabButton[i].gameObject).onClick -= OnClickTab;
            }
        }
    }

    /// <summary>
    /// The loop runs over tabButton and indexes shopListGUI with the same i, so shopListGUI needs
    /// at least as many entries. startItemID is not read.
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
                shopListGUI[i].InitShop(5, selectedTabIndex + 1);
            }
            else
            {
                shopListGUI[i].gameObject.SetActive(false);
                tabButton[i].state = ButtonState.Off;
            }
        }
    }

    /// <summary>
    /// The header's close and home buttons are hooked to these empty handlers, so they trigger
    /// nothing in this window.
    /// </summary>
    private void OnExitButtonPressed()
    {
    }

    private void OnHomeButtonPressed()
    {
    }

    /// <summary>
    /// Finds the clicked tab by its GameObject, and reselecting the current tab does nothing. Any
    /// other tab plays the OK sound, rebuilds the list and sets the header menu: GoldShopTab1 for
    /// tab 0, GoldShopTab2 for any other index.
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
                LordInfoGUI lordInfoGUI = GUIManager.instance.GetWindow(WindowType.LordInfo) as LordInfoGUI;
                if (i == 0)
                {
                    lordInfoGUI.InitAsMenu(MenuType.GoldShopTab1);
                }
                else
                {
                    lordInfoGUI.InitAsMenu(MenuType.GoldShopTab2);
                }
                break;
            }
        }
    }
}
