using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The normal shop: one shop list of the integrated shop (ShopManager.ShopListTableID, set before
/// the shop list request whose reply opens this window), with a tab for each of the list's tabs and
/// the list's NPC and words. The list id may also name one of the tabs: the shop then opens at that
/// tab. The shop header (ShopTopInfoGUI) opens with it and holds the close and home buttons; the
/// back key closes the way its close button does.
/// </summary>
public class NormalShopGUI : WindowGUI
{
    [SerializeField]
    private SpriteOnOff[] tabButton;

    [SerializeField]
    private ShopListGUI shopListGUI;

    [SerializeField]
    private UILabel titleLabel;

    [SerializeField]
    private UISprite npcSprite;

    [SerializeField]
    private UILabel npcLabel;

    [SerializeField]
    protected UISprite _uiSpriteZoomParent;

    protected UISprite uiSpriteZoomParent
    {
        get { return _uiSpriteZoomParent; }
    }

    /// <summary>
    /// The shop list shown, and its tabs in display order (at most one per tab button).
    /// </summary>
    private ShopListTable currentShopList;
    private readonly List<ShopListTable> tabs = new List<ShopListTable>();
    private int selectedTabIndex = -1;

    protected override WindowType windowType
    {
        get { return WindowType.NormalShop; }
    }

    protected override void OnEnable()
    {
        if (InputController.instance != null)
            InputController.instance.PushPopup(OnBackKeyPressed);

        for (int i = 0; i < tabButton.Length; i++)
        {
            UIEventListener.Get(tabButton[i].gameObject).onClick += OnClickTab;
        }
        EventGenerator.instance.OnGUIEvent += OnGUIEvent;

        WindowZoomInit();
    }

    protected override void OnDisable()
    {
        if (InputController.instance != null)
            InputController.instance.RemoveAtPopupAction(OnBackKeyPressed);

        for (int i = 0; i < tabButton.Length; i++)
        {
            if (tabButton[i] != null)
                UIEventListener.Get(tabButton[i].gameObject).onClick -= OnClickTab;
        }
        if (EventGenerator.instance != null)
            EventGenerator.instance.OnGUIEvent -= OnGUIEvent;
    }

    /// <summary>
    /// Opens (or, already open, shows again) at ShopManager.ShopListTableID, with the shop header.
    /// </summary>
    public override bool OpenWindow()
    {
        bool result = base.OpenWindow();
        SetShopList(ShopManager.instance.ShopListTableID);

        if (isPreparingWindow == false)
        {
            ShopTopInfoGUI shopTopInfoGUI = GUIManager.instance.GetWindow(WindowType.ShopTopMenu) as ShopTopInfoGUI;
            if (shopTopInfoGUI != null)
            {
                shopTopInfoGUI.OpenWindowInShop(MenuType.NormalShop);
            }
            EventGenerator.instance.UpdateShopOpenComplete();
        }
        return result;
    }

    /// <summary>
    /// Shows a shop list: its tabs, or for an id that names a tab, its parent list at that tab; a
    /// list without tabs sells its own products.
    /// </summary>
    public void SetShopList(int shopListID)
    {
        ShopListTable shopList = ShopListTableManager.instance.GetDataByShopListID(shopListID);
        List<ShopListTable> tabLists = GetTabs(shopListID);
        int startTabIndex = 0;

        if (tabLists.Count == 0 && shopList != null)
        {
            ShopListTable parentList = ShopListTableManager.instance.GetDataByShopListID(shopList.shoplistType);
            if (parentList != null)
            {
                tabLists = GetTabs(parentList.shoplistId);
                startTabIndex = Mathf.Max(0, tabLists.FindIndex(element => element.shoplistId == shopListID));
                shopList = parentList;
            }
        }
        if (tabLists.Count == 0 && shopList != null)
        {
            tabLists.Add(shopList);
        }

        currentShopList = shopList;
        tabs.Clear();
        for (int i = 0; i < tabLists.Count && i < tabButton.Length; i++)
        {
            tabs.Add(tabLists[i]);
        }
        startTabIndex = Mathf.Min(startTabIndex, tabs.Count - 1);

        titleLabel.text = shopList != null ? shopList.title : string.Empty;
        for (int i = 0; i < tabButton.Length; i++)
        {
            bool hasTab = i < tabs.Count;
            tabButton[i].gameObject.SetActive(hasTab);
            if (hasTab)
                tabButton[i].SetLabel(tabs[i].title);
        }

        selectedTabIndex = -1;
        if (tabs.Count > 0)
        {
            SelectTab(startTabIndex);
        }
        else
        {
            // An unknown list shows no products.
            shopListGUI.gameObject.SetActive(false);
            ShowNpc(null);
        }
    }

    private static List<ShopListTable> GetTabs(int shopListID)
    {
        List<ShopListTable> tabLists = new List<ShopListTable>(ShopListTableManager.instance.GetDataByShopListType(shopListID));
        // List.Sort is not stable; the table order breaks ties.
        List<ShopListTable> tableOrder = new List<ShopListTable>(tabLists);
        tabLists.Sort((a, b) =>
        {
            int order = a.displayNum.CompareTo(b.displayNum);
            return order != 0 ? order : tableOrder.IndexOf(a).CompareTo(tableOrder.IndexOf(b));
        });
        return tabLists;
    }

    private void SelectTab(int index)
    {
        selectedTabIndex = index;
        for (int i = 0; i < tabButton.Length; i++)
        {
            tabButton[i].state = (i == index) ? ButtonState.On : ButtonState.Off;
        }

        ShopListTable tab = tabs[index];
        shopListGUI.gameObject.SetActive(true);
        shopListGUI.InitShopList(tab.shoplistId);
        ShowNpc(tab);
    }

    /// <summary>
    /// The NPC and its words: the tab's own when it has them, else the shop list's.
    /// </summary>
    private void ShowNpc(ShopListTable tab)
    {
        string npcImage = (tab != null && Global.IsValidValue(tab.npcImage)) ? tab.npcImage : (currentShopList != null ? currentShopList.npcImage : string.Empty);
        string desText = (tab != null && string.IsNullOrEmpty(tab.desText) == false) ? tab.desText : (currentShopList != null ? currentShopList.desText : string.Empty);

        npcSprite.atlas = AtlasManager.GetAtlasAsAtalsTableSprite(npcImage, string.Empty);
        npcSprite.spriteName = SpriteManager.GetSpriteAsAtlasTableDisplay(npcImage, string.Empty);
        npcSprite.gameObject.SetActive(Global.IsValidValue(npcImage));
        npcLabel.text = desText ?? string.Empty;
    }

    public void OnClickTab(GameObject go)
    {
        for (int i = 0; i < tabButton.Length; i++)
        {
            if (tabButton[i].gameObject != go)
                continue;

            // The tab shown already keeps its list and scroll position.
            if (selectedTabIndex == i || i >= tabs.Count)
                return;

            SoundManager.PlayTouchSound(UITouchSoundType.ButtonOK);
            SelectTab(i);
            return;
        }
    }

    private void OnGUIEvent(GUIEventType guiEvent, WindowType windowType)
    {
        if (guiEvent == GUIEventType.UpdateShopList && isOpened && selectedTabIndex >= 0)
        {
            shopListGUI.RefreshList();
        }
    }

    /// <summary>
    /// The back key closes as the shop header's close button does, so the window opened before the
    /// shop comes back.
    /// </summary>
    private void OnBackKeyPressed(GameObject go)
    {
        ShopTopInfoGUI shopTopInfoGUI = GUIManager.instance.GetWindow(WindowType.ShopTopMenu) as ShopTopInfoGUI;
        if (shopTopInfoGUI != null && shopTopInfoGUI.isOpened)
        {
            shopTopInfoGUI.OnClickClose();
        }
        else
        {
            CloseWindow();
        }
    }

    public void WindowZoomInit()
    {
        if (uiSpriteZoomParent != null)
        {
            uiSpriteZoomParent.SetAnchor(GameObject.Find("GUI/GameGUI/Camera"), 0, 0, 0, 0);
        }
    }
}
