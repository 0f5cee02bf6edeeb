/*
 * Drives the event coin shop window. It builds two tabs, or three when the nightmare system config
 * flag is set, and shows the ContentsShopListGUI at the selected tab's index. A buy-all button
 * group is visible only on tab 0. OpenWindow hooks the LordInfo header's close and home buttons,
 * picks the starting tab from ShopManager.selectedEventTab, and starts a coroutine that refreshes
 * the remaining-time label; CloseWindow removes the hooks and stops the coroutine. OnEnable
 * subscribes to EventGenerator coin and shop events, which refresh the buy-all price and button
 * state, and OnDisable removes those subscriptions. A buy-all click checks the button state and
 * coin total before it opens a confirmation popup.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class EventCoinShopGUI : WindowGUI
{
    /// <summary>
    /// Seconds between refreshes of the remaining-time label in OnLeftTimeUpdate.
    /// </summary>
    private const float LeftTimeUpdateTime = 0.2f;

    [SerializeField]
    private SpriteOnOff[] tabButton;

    [SerializeField]
    private BaseTabGroup baseTabGroup;

    [SerializeField]
    private ContentsShopListGUI[] shopListGUI;

    [SerializeField]
    private UILabel uiEventCoinTime;

    [SerializeField]
    private TweenScale coocooTalkTweenScale;

    [SerializeField]
    private UILabel coocooScript;

    [SerializeField]
    private UISprite evenCointImage;

    [SerializeField]
    private UISprite coocooImage;

    [SerializeField]
    protected UISprite _uiSpriteZoomParent;

    [SerializeField]
    private GameObject uiBuyAllBtnGroup;

    [SerializeField]
    private SpriteOnOff uiBuyAllBtn;

    [SerializeField]
    private SpriteOnOff uiBuyAllCoinLabel;

    [SerializeField]
    private UILabel uiBuyAllCoinTextLabel;

    [SerializeField]
    private UISprite uiBuyAllCoinSprite;

    /// <summary>
    /// Header menu type seen when the window was opened. It is stored only when it was None or
    /// Shop; otherwise the previous value stays. OnExitButtonPressed uses it to return to the main
    /// lobby (None) or the integrated shop.
    /// </summary>
    private MenuType preWindowType = MenuType.None;

    protected UISprite uiSpriteZoomParent
    {
        get
        {
            return _uiSpriteZoomParent;
        }
    }

    /// <summary>
    /// Both tab layouts start on tab 0 and route tab changes to SelectTab. SelectTab shows the
    /// shopListGUI entry whose index matches the tab. The third tab is only offered when the
    /// nightmare system is open.
    /// </summary>
    protected override void Awake()
    {
        if (GameConfig.instance.openNightmareSystem)
        {
            baseTabGroup.SetBaseTabs(new string[3]
            {
                StringTableManager.GetString(UIText.EventCoinShopTab1),
                StringTableManager.GetString(UIText.EventCoinShopTab2),
                StringTableManager.GetString(UIText.EventCoinShopTab3)
            }, 0, SelectTab);
        }
        else
        {
            baseTabGroup.SetBaseTabs(new string[2]
            {
                StringTableManager.GetString(UIText.EventCoinShopTab1),
                StringTableManager.GetString(UIText.EventCoinShopTab2)
            }, 0, SelectTab);
        }
        // The buy-all texts are looked up in the string table by numeric key.
        uiBuyAllCoinTextLabel.text = StringTableManager.GetStringAtValue(159746);
        uiBuyAllBtn.SetLabel(StringTableManager.GetStringAtValue(159745));
    }

    protected override void OnEnable()
    {
        // Each enable resets the tab group to tab 0; OpenWindow may then move it to a stored tab.
        baseTabGroup.SetOn(0);
        EventGenerator.instance.OnChangeEventCoin += OnChangeVentCoin;
        WindowZoomInit();
        EventGenerator.instance.OnContentsShopEvent += OnContentsShopEvent;
        EventGenerator.instance.OnContentsShopBuyAllEvent += OnContentsShopBuyAllEvent;
        UIEventListener.Get(uiBuyAllBtn.gameObject).onClick += OnClickBuyAllBtn;
    }

    protected override void OnDisable()
    {
        // Guarded so that disabling never dereferences a null EventGenerator instance.
        if (EventGenerator.instance != null)
        {
            EventGenerator.instance.OnChangeEventCoin -= OnChangeVentCoin;
            EventGenerator.instance.OnContentsShopBuyAllEvent -= OnContentsShopBuyAllEvent;
            EventGenerator.instance.OnContentsShopEvent -= OnContentsShopEvent;
        }
        if (uiBuyAllBtn != null)
        {
            UIEventListener.Get(uiBuyAllBtn.gameObject).onClick -= OnClickBuyAllBtn;
        }
    }

    public override bool OpenWindow()
    {
        LordInfoGUI lordInfoGUI = GUIManager.instance.GetWindow(WindowType.LordInfo) as LordInfoGUI;
        // Read before InitAsMenu below sets the header to CoinEventShop.
        if (lordInfoGUI.currentMenuType == MenuType.None || lordInfoGUI.currentMenuType == MenuType.Shop)
        {
            preWindowType = lordInfoGUI.currentMenuType;
        }
        lordInfoGUI.OpenWindow();
        lordInfoGUI.InitAsMenu(MenuType.CoinEventShop);
        // These header handlers are removed again in CloseWindow.
        lordInfoGUI.AddOnCloseButtonInLordInfoEvent(OnExitButtonPressed);
        lordInfoGUI.OnHomeButtonInLordInfoEvent += OnHomeButtonPressed;
        bool result = base.OpenWindow();
        // A valid selectedEventTab set elsewhere selects that tab once. It is then consumed by
        // setting it to -1, so later openings fall back to tab 0.
        if (Global.IsValidValue(ShopManager.instance.selectedEventTab))
        {
            SelectTab(ShopManager.instance.selectedEventTab);
            baseTabGroup.SetOn(ShopManager.instance.selectedEventTab);
            ShopManager.instance.selectedEventTab = -1;
        }
        else
        {
            SelectTab(0);
        }
        ContentsShopManager.instance.SetOpenUITab();
        // Keeps running until CloseWindow calls StopAllCoroutines.
        StartCoroutine(OnLeftTimeUpdate());
        EventGenerator.instance.UpdateShopOpenComplete();
        return result;
    }

    public override bool CloseWindow()
    {
        LordInfoGUI lordInfoGUI = GUIManager.instance.GetWindow(WindowType.LordInfo) as LordInfoGUI;
        if (lordInfoGUI != null)
        {
            lordInfoGUI.SubOnCloseButtonInLordInfoEvent(OnExitButtonPressed);
            lordInfoGUI.OnHomeButtonInLordInfoEvent -= OnHomeButtonPressed;
            lordInfoGUI.CloseWindow();
        }
        StopAllCoroutines();
        return base.CloseWindow();
    }

    /// <summary>
    /// Activates only the list at index and deactivates every other one. The active list is
    /// initialised with shop content 2 and tab id index + 1, so tab 0 loads tab id 1. Index 0 and
    /// index 2 each have their own character script, and any other index uses the Tab2 text; all
    /// three are formatted with the event name. The character and coin sprites come from the shop's
    /// coin event info.
    /// </summary>
    public void SelectTab(int index)
    {
        for (int i = 0; i < shopListGUI.Length; i++)
        {
            if (index == i)
            {
                shopListGUI[i].gameObject.SetActive(true);
                shopListGUI[i].InitShop(2, index + 1);
                string str = null;
                EventCoinEventInfo coinEventInfo = EventManager.instance.GetCoinEventInfo(CoinEventUseType.CoinEventUseShop);
                if (index == 0)
                {
                    str = string.Format(StringTableManager.GetString(UIText.EventCoinCoocooScriptTab1), EventManager.instance.coinEventName);
                }
                else if (index == 2)
                {
                    str = string.Format(StringTableManager.GetString(UIText.EventCoinCoocooScriptTab3), EventManager.instance.coinEventName);
                }
                else
                {
                    str = string.Format(StringTableManager.GetString(UIText.EventCoinCoocooScriptTab2), EventManager.instance.coinEventName);
                }
                coocooImage.atlas = AtlasManager.GetAtlasAsAtalsTableSprite(coinEventInfo.coocooSprite);
                coocooImage.spriteName = SpriteManager.GetSpriteAsAtlasTableDisplay(coinEventInfo.coocooSprite);
                evenCointImage.atlas = AtlasManager.GetAtlasAsAtalsTableSprite(coinEventInfo.coinSpriteName);
                evenCointImage.spriteName = SpriteManager.GetSpriteAsAtlasTableDisplay(coinEventInfo.coinSpriteName);
                coocooScript.text = str;
            }
            else
            {
                shopListGUI[i].gameObject.SetActive(false);
            }
        }
        // The buy-all group applies only to tab 0, because the buy-all helpers read
        // shopListGUI[0].
        if (index == 0)
        {
            uiBuyAllBtnGroup.SetActive(true);
            UpdateBuyAllBtnGroupSprite();
            UpdateBuyAllBtnGroupCoinLabel();
        }
        else
        {
            uiBuyAllBtnGroup.SetActive(false);
        }
    }

    /// <summary>
    /// Puts the event coin sprite next to the buy-all price. It is left unchanged when there is no
    /// shop coin event info.
    /// </summary>
    private void UpdateBuyAllBtnGroupSprite()
    {
        EventCoinEventInfo coinEventInfo = EventManager.instance.GetCoinEventInfo(CoinEventUseType.CoinEventUseShop);
        if (coinEventInfo != null)
        {
            uiBuyAllCoinSprite.atlas = AtlasManager.GetAtlasAsAtalsTableSprite(coinEventInfo.coinSpriteName);
            uiBuyAllCoinSprite.spriteName = SpriteManager.GetSpriteAsAtlasTableDisplay(coinEventInfo.coinSpriteName);
        }
    }

    /// <summary>
    /// Shows the coin cost of buying every remaining item in the tab-0 list. Once the list reports
    /// buy-all finished, both the button and its price label are switched Off; otherwise both are
    /// On. shopListGUI[0] must be a ContentsShopCoinEventListGUI, or the as cast yields null.
    /// </summary>
    private void UpdateBuyAllBtnGroupCoinLabel()
    {
        ContentsShopCoinEventListGUI contentsShopCoinEventListGUI = shopListGUI[0] as ContentsShopCoinEventListGUI;
        int coinToBuyAllShopItems = contentsShopCoinEventListGUI.GetCoinToBuyAllShopItems();
        uiBuyAllCoinLabel.SetLabel(coinToBuyAllShopItems.ToString());
        ButtonState state;
        if (contentsShopCoinEventListGUI.isBuyAllShopItemsFinished())
        {
            SpriteOnOff spriteOnOff = uiBuyAllCoinLabel;
            // The chained assignment sets the button state first and then copies the same value to
            // the price label.
            state = (uiBuyAllBtn.state = ButtonState.Off);
            spriteOnOff.state = state;
        }
        else
        {
            SpriteOnOff spriteOnOff2 = uiBuyAllCoinLabel;
            state = (uiBuyAllBtn.state = ButtonState.On);
            spriteOnOff2.state = state;
        }
    }

    /// <summary>
    /// Waits before the first update, so the label keeps its old text for the first 0.2 seconds
    /// after opening.
    /// </summary>
    private IEnumerator OnLeftTimeUpdate()
    {
        while (true)
        {
            yield return new WaitForSeconds(LeftTimeUpdateTime);
            uiEventCoinTime.text = EventManager.instance.GetCoinEventFuncTime();
        }
    }

    /// <summary>
    /// Closes this shop and opens the main lobby when preWindowType is None, or the integrated shop
    /// otherwise.
    /// </summary>
    private void OnExitButtonPressed()
    {
        GUIManager.instance.CloseWindow(WindowType.EventCoinShop);
        if (preWindowType == MenuType.None)
        {
            GUIManager.instance.OpenWindow(WindowType.MainLobby);
        }
        else
        {
            GUIManager.instance.OpenWindow(WindowType.IntegratedShop);
        }
    }

    /// <summary>
    /// The home button always leads to the main lobby, whatever preWindowType holds.
    /// </summary>
    private void OnHomeButtonPressed()
    {
        GUIManager.instance.CloseWindow(WindowType.EventCoinShop);
        GUIManager.instance.OpenWindow(WindowType.MainLobby);
    }

    /// <summary>
    /// Every coin event state change shows a message box. A server error shows the event-not-found
    /// error, and any other state shows the menu-moved message. Either box closes the shop through
    /// OnCloseEvenCoinShop when the player responds.
    /// </summary>
    private void OnChangeVentCoin(CoinEventStateType stateType)
    {
        if (stateType == CoinEventStateType.ServerError)
        {
            AlarmManager.instance.AlarmClientMessage(ErrorCodes.ERROR_ECOIN_NOT_FOUND_EVENT, OnCloseEvenCoinShop, false);
        }
        else
        {
            AlarmManager.instance.AlarmClientMessage(ClientMessage.ChangeCoinEventMoveMenuFromShop, OnCloseEvenCoinShop, false);
        }
    }

    /// <summary>
    /// The message box result is ignored; every response exits the same way.
    /// </summary>
    private void OnCloseEvenCoinShop(MessageBoxResult result)
    {
        OnExitButtonPressed();
    }

    /// <summary>
    /// Anchors the zoom parent sprite to the object found at GUI/GameGUI/Camera with zero offsets.
    /// Skipped when no zoom parent is assigned.
    /// </summary>
    public void WindowZoomInit()
    {
        if (uiSpriteZoomParent != null)
        {
            GameObject anchor = GameObject.Find("GUI/GameGUI/Camera");
            uiSpriteZoomParent.SetAnchor(anchor, 0, 0, 0, 0);
        }
    }

    /// <summary>
    /// A purchase response refreshes only the price and button state, while a shop item update also
    /// refreshes the coin sprite. Both require the tab-0 list component to be enabled, and other
    /// event types are ignored.
    /// </summary>
    private void OnContentsShopEvent(ContentsShopEvent contentsShopEvent, int shopID, int itemID)
    {
        switch (contentsShopEvent)
        {
        case ContentsShopEvent.ResponseBuyContentShopItem:
            if (shopListGUI[0].enabled)
            {
                UpdateBuyAllBtnGroupCoinLabel();
            }
            break;
        case ContentsShopEvent.RequstUpdateShopItem:
            if (shopListGUI[0].enabled)
            {
                UpdateBuyAllBtnGroupSprite();
                UpdateBuyAllBtnGroupCoinLabel();
            }
            break;
        }
    }

    /// <summary>
    /// A buy-all response refreshes the price label under the same tab-0 condition; the shop id
    /// list is not read.
    /// </summary>
    private void OnContentsShopBuyAllEvent(ContentsShopEvent contentsShopEvent, List<int> shopIDList)
    {
        if (contentsShopEvent == ContentsShopEvent.ResponseBuyContentShopItem && shopListGUI[0].enabled)
        {
            UpdateBuyAllBtnGroupCoinLabel();
        }
    }

    /// <summary>
    /// With the button Off, a click only plays the cancel sound. With it On but a total from
    /// GetCoinToBuyShopItems of zero or less, a not-enough-coin box naming the event is shown.
    /// Otherwise the confirmation popup is created through EventGenerator, fetched, and filled with
    /// that total, the item list and the per-item counts before it opens. Nothing opens when the
    /// popup lookup returns null.
    /// </summary>
    private void OnClickBuyAllBtn(GameObject go)
    {
        ContentsShopCoinEventListGUI contentsShopCoinEventListGUI = shopListGUI[0] as ContentsShopCoinEventListGUI;
        int coinToBuyShopItems = contentsShopCoinEventListGUI.GetCoinToBuyShopItems();
        if (uiBuyAllBtn.state == ButtonState.Off)
        {
            SoundManager.PlayTouchSound(UITouchSoundType.ButtonCancel);
        }
        else if (coinToBuyShopItems <= 0)
        {
            SoundManager.PlayTouchSound(UITouchSoundType.ButtonCancel);
            MessageBoxData messageBoxData = new MessageBoxData();
            messageBoxData.messageText = string.Format(StringTableManager.GetString(ClientMessage.NotEnoughEventCoin), EventManager.instance.coinEventName);
            messageBoxData.messageBoxButtonType = MessageBoxShowType.OK;
            MessageBoxManager.instance.RequestOpen(ref messageBoxData);
        }
        else
        {
            SoundManager.PlayTouchSound(UITouchSoundType.ButtonOK);
            EventGenerator.instance.UpdateGUI(GUIEventType.Create, WindowType.EventCoinShopBuyAllCheckPopup);
            EventCoinShopBuyAllCheckPopup window = GUIManager.instance.GetWindow<EventCoinShopBuyAllCheckPopup>(WindowType.EventCoinShopBuyAllCheckPopup);
            if (window != null)
            {
                window.SetEventCoinShopBuyAllCheckPopup(coinToBuyShopItems, contentsShopCoinEventListGUI.GetAllShopItems(), contentsShopCoinEventListGUI.GetBuyShopItemsCountArray());
                window.OpenWindow();
            }
        }
    }
}
