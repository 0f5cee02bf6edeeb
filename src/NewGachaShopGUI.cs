/*
 * Runs the capsule gacha shop window: it builds one banner page per shop list entry, then shows
 * the free, single, set and guide-quest free purchase buttons for the selected page, along with
 * the mileage gauge and a probability info panel. SetData rebuilds the banners and calls UpdateUI,
 * which picks the page's ShopData entries and decides which buttons and labels are visible. A
 * button click stores the chosen entry in selectShopData and opens a confirmation popup.
 * Confirming runs the purchase checks and sends the buy request. The buy-complete event starts the
 * gacha presentation, which can repeat the same purchase through OnReShopBuyItem.
 */
using UnityEngine;
using System.Collections.Generic;

public class NewGachaShopGUI : WindowGUI
{
    /// <summary>
    /// Guide quest sub id compared in both Update and UpdateUI; while that sub-quest is in
    /// progress, the guide-quest free button takes the place of the normal free button.
    /// </summary>
    private const int GachaLobbyQuestId = 211;
    [SerializeField]
    private SpriteOnOff uiMileageButton;

    [SerializeField]
    private UISprite npcSprite;
    [SerializeField]
    private UILabel npcLabel;

    [SerializeField]
    private UISlider mileageGaugeSlider;
    [SerializeField]
    private List<GameObject> mileageMarkList = new List<GameObject>();
    [SerializeField]
    private CustomWrapContent wrapContent;
    [SerializeField]
    private SpriteOnOffGroup pagenation;

    [SerializeField]
    private UILabel explain10TimesCapsume;
    [SerializeField]
    private UILabel repurchaseLeftTimeLabel;
    [SerializeField]
    protected UILabel oneCapsulePriceLabel;
    [SerializeField]
    protected UILabel setCapsulePriceLabel;
    [SerializeField]
    protected UILabel setSaleCapsulePriceLabel;
    [SerializeField]
    protected UIButton freeCapsuleButton;
    [SerializeField]
    protected UIButton oneCapsuleButton;
    [SerializeField]
    protected UIButton setCapsuleButton;
    [SerializeField]
    protected UIButton guideQuestFreeCapsuleButton;
    [SerializeField]
    protected SpriteOnOff guideQuestSetCapsuleButton;
    /// <summary>
    /// Optional; WindowZoomInit skips anchoring when nothing is assigned.
    /// </summary>
    [SerializeField]
    protected UISprite _uiSpriteZoomParent;
    protected UISprite uiSpriteZoomParent {
        get {return _uiSpriteZoomParent;}
    }

    [SerializeField]
    private UIButton probabilityInfoButton;
    [SerializeField]
    protected GameObject probabilityInfoPanel;
    [SerializeField]
    protected UILabel probabilityTitle;
    /// <summary>
    /// Filled in order from the comma-separated probability description in OnEnable.
    /// </summary>
    [SerializeField]
    protected UILabel[] probabilityLabs;
    [SerializeField]
    protected UIButton setProbabilityCloseButton;   //X
    [SerializeField]
    protected UIButton setProbabilityOkButton;

    /// <summary>
    /// Set by UpdateUI from the current page's shop entries; each stays null when the page has no
    /// matching entry.
    /// </summary>
    private ShopData freeCapsuleShopData;
    private ShopData oneCapsuleShopData;
    private ShopData setCapsuleShopData;
    private ShopData guideQuestFreeCapsuleShopData;
    /// <summary>
    /// Entry chosen by the last AskUseCapsule call; OnShopBuyItem buys it, and OnShopBuyComplete
    /// only reacts to results for its shopId.
    /// </summary>
    private ShopData selectShopData;

    private List<GachaShopBannerItem> listItems = new List<GachaShopBannerItem>();
    private List<ShopListTable> dataList = new List<ShopListTable>();

    /// <summary>
    /// Capsule key icon name set in OnEnable; passed to the confirmation popup and copied into
    /// ShopManager before a tutorial or gacha presentation.
    /// </summary>
    protected string priceSpriteName;

    protected System.DateTime repurchaseLeftTime;
    /// <summary>
    /// True only while the free capsule has used up its purchase count and a repurchase countdown
    /// is shown; Update does nothing otherwise.
    /// </summary>
    private bool isUpdateTime;
    /// <summary>
    /// Millisecond accumulator that Update uses to refresh the countdown label only every so often
    /// instead of every frame.
    /// </summary>
    private double elpasedMilliSencondTime;

    public delegate void OnRemoveGachaGUIHandler();
    public OnRemoveGachaGUIHandler OnRemoveGachaGUIEvent;

    /// <summary>
    /// These subscriptions last for the object's whole life, unlike the click handlers, so buy
    /// results and item use are still received while the window is disabled; OnDestroy removes
    /// them.
    /// </summary>
    protected override void Awake()
    {
        EventGenerator.instance.OnUseInvenItemEvent += OnUseInvenItemEvent;

        EventGenerator.instance.OnShopBuyComplete += OnShopBuyComplete;
    }

    protected override void OnEnable()
    {
        // Runs before SetData, so the shop's event state is processed before the page data is
        // read.
        ShopManager.instance.ProcessEventOpen();
        SetData();

        LordInfoGUI lordInfoGUI = GUIManager.instance.GetWindow(WindowType.LordInfo) as LordInfoGUI;
        lordInfoGUI.OpenWindow();
        lordInfoGUI.InitAsMenu(MenuType.GachaShop);
        // Ties the lord info bar's close and home buttons to this window; OnDisable detaches them,
        // so handlers do not pile up across repeated enables.
        lordInfoGUI.AddOnCloseButtonInLordInfoEvent(OnExitButtonPressed);
        lordInfoGUI.OnHomeButtonInLordInfoEvent += OnHomeButtonPressed;

        UIEventListener.Get(uiMileageButton.gameObject).onClick += OnClickMileageButton;
        uiMileageButton.SetLabel(StringTableManager.GetString(UIText.GachaShopMaileage));

        priceSpriteName = SpriteManager.GetShopMoneyIconName(RewardType.CapsuleKey);
        freeCapsuleButton.titleText = StringTableManager.GetString(UIText.GachaShopFreeButton);
        guideQuestFreeCapsuleButton.titleText = StringTableManager.GetString(UIText.GachaShopFreeButton);

        // probability info panel
        if (probabilityInfoPanel != null)
        {
            probabilityInfoPanel.SetActive(false);
        }
        if (probabilityInfoButton != null)
        {
            probabilityInfoButton.titleText = StringTableManager.GetString(UIText.GachaProbabilityInfo);
        }
        if (setProbabilityOkButton != null)
        {
            setProbabilityOkButton.titleText = StringTableManager.GetString(UIText.OK);
        }
        // set probability labs
        probabilityTitle.text = StringTableManager.GetString(UIText.GachaProbabilityTitle);

        string probabilityDesc = StringTableManager.GetString(UIText.GachaProbabilityDesc);
        // Each comma-separated piece goes to the label with the same index; e.g. "A,B,C" with two
        // labels fills only the first two and drops "C", and labels with no piece keep their
        // existing text.
        string[] splitString = probabilityDesc.Split(',');
        for (int i = 0; i < splitString.Length; i++)
        {
            if (i + 1 <= probabilityLabs.Length)
            {
                probabilityLabs[i].text = splitString[i];
            }
        }

        // Click handlers are added on every enable and removed in OnDisable, so each button keeps
        // exactly one copy of its handler.
        UIEventListener.Get(freeCapsuleButton.gameObject).onClick += OnClickFreeCapsuleButton;
        UIEventListener.Get(oneCapsuleButton.gameObject).onClick += OnClickOneCapsuleButton;
        UIEventListener.Get(setCapsuleButton.gameObject).onClick += OnClickSetCapsuleButton;
        UIEventListener.Get(guideQuestFreeCapsuleButton.gameObject).onClick += OnClickGuideQuestFreeCapsuleButton;
        if (probabilityInfoButton != null)
        {
            UIEventListener.Get(probabilityInfoButton.gameObject).onClick += OnClickProbabilityInfo;
        }
        if (setProbabilityOkButton != null)
        {
            UIEventListener.Get(setProbabilityOkButton.gameObject).onClick += OnClickCloseProbabilityInfo;
        }
        if (setProbabilityCloseButton != null)
        {
            UIEventListener.Get(setProbabilityCloseButton.gameObject).onClick += OnClickCloseProbabilityInfo;
        }

        // Anchoring happens after the rest of the setup and again on every enable.
        WindowZoomInit();
    }

    protected override void OnDisable()
    {
        LordInfoGUI lordInfoGUI = GUIManager.instance.GetWindow(WindowType.LordInfo) as LordInfoGUI;
        lordInfoGUI.SubOnCloseButtonInLordInfoEvent(OnExitButtonPressed);
        lordInfoGUI.OnHomeButtonInLordInfoEvent -= OnHomeButtonPressed;
        lordInfoGUI.CloseWindow();

        UIEventListener.Get(uiMileageButton.gameObject).onClick -= OnClickMileageButton;
        UIEventListener.Get(freeCapsuleButton.gameObject).onClick -= OnClickFreeCapsuleButton;
        UIEventListener.Get(oneCapsuleButton.gameObject).onClick -= OnClickOneCapsuleButton;
        UIEventListener.Get(setCapsuleButton.gameObject).onClick -= OnClickSetCapsuleButton;
        UIEventListener.Get(guideQuestFreeCapsuleButton.gameObject).onClick -= OnClickGuideQuestFreeCapsuleButton;
        if (probabilityInfoButton != null)
        {
            UIEventListener.Get(probabilityInfoButton.gameObject).onClick -= OnClickProbabilityInfo;
        }
        if (setProbabilityOkButton != null)
        {
            UIEventListener.Get(setProbabilityOkButton.gameObject).onClick -= OnClickCloseProbabilityInfo;
        }
        if (setProbabilityCloseButton != null)
        {
            UIEventListener.Get(setProbabilityCloseButton.gameObject).onClick -= OnClickCloseProbabilityInfo;
        }
    }

    protected override void OnDestroy()
    {
        EventGenerator.instance.OnUseInvenItemEvent -= OnUseInvenItemEvent;

        EventGenerator.instance.OnShopBuyComplete -= OnShopBuyComplete;
    }

    /// <summary>
    /// Drives the repurchase countdown shown after the free capsule is used up, and calls UpdateUI
    /// once the wait is almost over so the free button can reappear.
    /// </summary>
    protected override void Update()
    {
        if (isUpdateTime == false)
        {
            return;
        }

        bool lessThanOneSec = false;
        System.TimeSpan elapsedTime = repurchaseLeftTime - UtilFunc.GetUtcNow();
        // Adds the current remaining time, in milliseconds, to the accumulator; the label refresh
        // below only runs once the sum reaches 200.
        elpasedMilliSencondTime += elapsedTime.TotalMilliseconds;
        if (elpasedMilliSencondTime < 200)
        {
            return;
        }
        elpasedMilliSencondTime = 0;

        if (repurchaseLeftTimeLabel != null)
        {
            // GetLeftTimeString also reports through lessThanOneSec whether under a second
            // remains, which decides the UpdateUI call at the end.
            string leftTime = GameRule.instance.GetLeftTimeString(repurchaseLeftTime, out lessThanOneSec);
            repurchaseLeftTimeLabel.text = string.Format(StringTableManager.GetString(UIText.LeftTimeUntilFreeGacha), leftTime);

            GuideQuestSub currentQuestSub = GuideQuestManager.instance.CurrentQuestSub;
            // During the gacha guide sub-quest, the countdown text is replaced by a fixed
            // string-table entry, matching what UpdateUI shows in the same case.
            if (currentQuestSub != null && currentQuestSub.questSubId == GachaLobbyQuestId && currentQuestSub.state == GuideQuestManager.State.Progress)
            {
                repurchaseLeftTimeLabel.text = StringTableManager.GetStringAtValue(103945);
            }
        }

        // Re-evaluates the buttons only when a free capsule exists, its countdown has nearly run
        // out and its button is still hidden; UpdateUI shows the button again if the purchase
        // count allows it.
        if (freeCapsuleShopData != null && lessThanOneSec && freeCapsuleButton.gameObject.activeSelf == false)
        {
            UpdateUI();
        }
    }

    /// <summary>
    /// Rebuilds all banner pages from shop list type 1 and resets the pagination to the first page.
    /// It runs on enable and after a matching inventory item is used.
    /// </summary>
    public void SetData()
    {
        listItems.Clear();
        // Old banners are destroyed before new ones are made, so listItems and the wrap content's
        // children stay in step with dataList.
        wrapContent.DestroyAllChildObject();

        dataList = new List<ShopListTable>(ShopListTableManager.instance.GetDataByShopListType(1));
        for (int i = 0; i < dataList.Count; i++)
        {
            MakeBanner(dataList[i]);
        }

        wrapContent.isLoop = false;
        wrapContent.updatePageDelegate = UpdatePage;
        // The sort relies on the padded element_ names set in MakeBanner.
        wrapContent.SortAlphabetically();
        wrapContent.WrapContent();
        // Starts on page 0, and UpdateUI reads pagenation.selectedIndex to choose the dataList
        // entry, so dataList must not be empty here.
        pagenation.SetGroup(dataList.Count, 0);
        // With a single page the page dots are hidden.
        pagenation.gameObject.SetActive(dataList.Count > 1);

        UpdateUI();
    }

    /// <summary>
    /// Refreshes everything that depends on the selected page: NPC art and text, the four shop
    /// entries, button visibility, the free-capsule countdown and the mileage gauge. The steps run
    /// in a fixed order, because later visibility checks read the state that earlier steps left on
    /// the buttons.
    /// </summary>
    private void UpdateUI()
    {
        npcSprite.atlas = AtlasManager.GetAtlasAsAtalsTableSprite(dataList[pagenation.selectedIndex].npcImage, string.Empty);
        npcSprite.spriteName = SpriteManager.GetSpriteAsAtlasTableDisplay(dataList[pagenation.selectedIndex].npcImage, string.Empty);
        npcLabel.text = dataList[pagenation.selectedIndex].desText;

        // Keeps the ShopData whose tabId equals the shoplistId of the first entry returned for the
        // selected page's shoplistId.
        List<ShopData> curShopDatas = new List<ShopData>(System.Array.FindAll<ShopData>
            (ShopDataManager.instance.data, element =>
            element.tabId == ShopListTableManager.instance.GetDataByShopListType(
                dataList[pagenation.selectedIndex].shoplistId)[0].shoplistId));

        // Each List.Find returns the first match or null. Price 0 with limit type 3 is the
        // guide-quest free capsule, price 0 with type 1 is the normal free capsule, a paid count
        // of 1 is the single capsule and a paid count above 1 is the set. Because the free entries
        // have price 0, they never match the single-capsule search.
        guideQuestFreeCapsuleShopData = curShopDatas.Find(element => element.count == 1 && element.itemPrice == 0 && element.purchaselimittype == 3);
        freeCapsuleShopData = curShopDatas.Find(element => element.count == 1 && element.itemPrice == 0 && element.purchaselimittype == 1);
        oneCapsuleShopData = curShopDatas.Find(element => element.count == 1 && element.itemPrice > 0);
        setCapsuleShopData = curShopDatas.Find(element => element.count > 1 && element.itemPrice > 0);

        if (oneCapsuleShopData != null)
        {
            oneCapsulePriceLabel.text = string.Format(StringTableManager.GetString(UIText.StatInteger), oneCapsuleShopData.itemPrice);
            string tempString = string.Format(StringTableManager.GetString(UIText.StatInteger), oneCapsuleShopData.count);
            oneCapsuleButton.titleText = string.Format("X {0}", tempString);
            Transform trans = oneCapsuleButton.transform;
            // The child path is specific to the button prefab; the single and set buttons use
            // different paths for their price icon.
            UISprite sprite = trans.FindChild("Label Cash/Sprite Cash").GetComponent<UISprite>();
            sprite.atlas = AtlasManager.GetAtlasRewardType(RewardType.CapsuleKey);
            sprite.spriteName = SpriteManager.GetShopMoneyIconName(RewardType.CapsuleKey);
        }

        if (setCapsuleShopData != null)
        {
            // A set price of exactly 1200 goes to the regular price label; any other price shows
            // only the sale price label.
            if (setCapsuleShopData.itemPrice == 1200)
            {
                setCapsulePriceLabel.gameObject.SetActive(true);
                setSaleCapsulePriceLabel.gameObject.SetActive(false);

                // 1200
                setCapsulePriceLabel.text = string.Format(StringTableManager.GetString(UIText.StatInteger), setCapsuleShopData.itemPrice);
            }
            else
            {
                setCapsulePriceLabel.gameObject.SetActive(false);
                setSaleCapsulePriceLabel.gameObject.SetActive(true);

                setSaleCapsulePriceLabel.text = string.Format(StringTableManager.GetString(UIText.StatInteger), setCapsuleShopData.itemPrice);
            }

            string tempString = string.Format(StringTableManager.GetString(UIText.StatInteger), setCapsuleShopData.count);
            setCapsuleButton.titleText = string.Format("X {0}", tempString);

            explain10TimesCapsume.text = setCapsuleShopData.desc;
            Transform trans = setCapsuleButton.transform;
            UISprite sprite = trans.FindChild("Sprite Cash").GetComponent<UISprite>();
            sprite.atlas = AtlasManager.GetAtlasRewardType(RewardType.CapsuleKey);
            sprite.spriteName = SpriteManager.GetShopMoneyIconName(RewardType.CapsuleKey);
        }

        // Hide the countdown first; it turns on again below only if the free capsule is used up.
        isUpdateTime = false;
        if (repurchaseLeftTimeLabel != null)
        {
            repurchaseLeftTimeLabel.gameObject.SetActive(false);
        }

        freeCapsuleButton.gameObject.SetActive(false);
        if (freeCapsuleShopData != null)
        {
            // Compares purchases already counted for this shop id with its allowed count; e.g. 1
            // used out of 1 hides the free button and starts the countdown.
            int totalCurCount = LimitCountManager.instance.GetLimitCount(LimitCountType.ShopPurchaseCount, freeCapsuleShopData.shopId);
            int totalMaxCount = freeCapsuleShopData.purchasecountperlimit;

            if (totalCurCount < totalMaxCount)
            {
                freeCapsuleButton.gameObject.SetActive(true);
            }
            else if(freeCapsuleShopData.purchaselimittype != 3)
            {
                if (repurchaseLeftTimeLabel != null)
                {
                    repurchaseLeftTimeLabel.gameObject.SetActive(true);
                }
                isUpdateTime = true;
                elpasedMilliSencondTime = 0;

                // The purchase limit type is cast straight to a period type to get the time when
                // the count resets, and Update counts down to that time.
                LimitCountPeriodType limitCountPeriodType =
                    (LimitCountPeriodType)(freeCapsuleShopData.purchaselimittype);
                repurchaseLeftTime = GameRule.instance.GetLimitTime(limitCountPeriodType);
            }
        }
        setCapsuleButton.gameObject.SetActive(setCapsuleShopData != null);
        explain10TimesCapsume.gameObject.SetActive(setCapsuleShopData != null);

        // Both free buttons start hidden, so a page without that entry never keeps a button from a
        // previous page.
        guideQuestFreeCapsuleButton.gameObject.SetActive(false);
        if (guideQuestFreeCapsuleShopData != null)
        {
            GuideQuestSub currentQuestSub = GuideQuestManager.instance.CurrentQuestSub;
            // While the gacha guide sub-quest is in progress, the guide-quest free button replaces
            // the normal free button and the set button is switched Off, which makes
            // OnClickSetCapsuleButton ignore clicks.
            if (currentQuestSub != null && currentQuestSub.questSubId == GachaLobbyQuestId && currentQuestSub.state == GuideQuestManager.State.Progress)
            {
                freeCapsuleButton.gameObject.SetActive(false);
                repurchaseLeftTimeLabel.gameObject.SetActive(true);
                repurchaseLeftTimeLabel.text = StringTableManager.GetStringAtValue(103945);
                explain10TimesCapsume.gameObject.SetActive(false);
                guideQuestFreeCapsuleButton.gameObject.SetActive(true);
                guideQuestSetCapsuleButton.state = ButtonState.Off;
            }
            else
            {
                guideQuestSetCapsuleButton.state = ButtonState.On;
            }
        }

        // Has to run after both free buttons are decided: the paid single button shows only when
        // neither free button is visible.
        oneCapsuleButton.gameObject.SetActive(oneCapsuleShopData != null && freeCapsuleButton.gameObject.activeSelf == false && guideQuestFreeCapsuleButton.gameObject.activeSelf == false);

        for (int i = 0; i < MileageRewardManager.instance.data.Length; i++)
        {
            // Places each mark by its threshold as a share of the last threshold; e.g. thresholds
            // 100, 300 and 500 on a 400-wide gauge put marks at x = 80, 240 and 400.
            // mileageMarkList needs at least as many entries as the mileage data.
            float percent = MileageRewardManager.instance.GetMaxMileage(i) / (float)MileageRewardManager.instance.GetMaxMileage(MileageRewardManager.instance.data.Length - 1);
            mileageMarkList[i].transform.localPosition = new Vector3(mileageGaugeSlider.GetComponent<UISprite>().width * percent, mileageMarkList[i].transform.localPosition.y, mileageMarkList[i].transform.localPosition.z);
        }

        // Fill uses the same scale as the marks; e.g. 250 current mileage against a last threshold
        // of 500 gives 0.5.
        mileageGaugeSlider.value = MileageRewardManager.instance.currentMileage / (float)MileageRewardManager.instance.GetMaxMileage(MileageRewardManager.instance.data.Length - 1);

        if (probabilityInfoButton != null)
        {
            probabilityInfoButton.gameObject.SetActive(true);
        }
    }

    public override bool OpenWindow()
    {
        // Notifies listeners before the base class opens the window.
        EventGenerator.instance.UpdateShopOpenComplete();

        return base.OpenWindow();
    }

    public override bool CloseWindow()
    {
        // Closes any purchase popups this shop may have opened, so they do not stay on screen
        // after the shop.
        GUIManager.instance.CloseWindow(WindowType.MessageBoxGUIIcon);
        GUIManager.instance.CloseWindow(WindowType.MessageBoxGUICount);
        GUIManager.instance.CloseWindow(WindowType.MessageBoxGUIComplete);

        return base.CloseWindow();
    }

    /// <summary>
    /// Passing the delegate as both arguments to Delegate.RemoveAll leaves OnRemoveGachaGUIEvent
    /// with no handlers. In the equipment gacha tutorial state, the shop event state is processed
    /// again first.
    /// </summary>
    public void RemoveGachGUIEvnet()
    {
        if (TutorialManager.instance.curTutorialState == TutorialNumbering.FreeShopEquipGacha)
        {
            ShopManager.instance.ProcessEventOpen();
        }

        OnRemoveGachaGUIEvent = (OnRemoveGachaGUIHandler)System.Delegate.RemoveAll(OnRemoveGachaGUIEvent, OnRemoveGachaGUIEvent);
    }

    /// <summary>
    /// Opens the main lobby and detaches itself from OnFriendBackEvent, so each subscription runs
    /// only once.
    /// </summary>
    public void OnMoveLobbyPage(FriendMenuTransferType transferType)
    {
        GUIManager.instance.OpenWindow(WindowType.MainLobby);
        EventGenerator.instance.OnFriendBackEvent -= new EventGenerator.DelegateFriendBack(OnMoveLobbyPage);
    }

    private void MakeBanner(ShopListTable data)
    {
        WidgetGUIPrefabs widgetPrefabs = GUIManager.instance.GetWindow(WindowType.WidgetGUIPrefabs) as WidgetGUIPrefabs;
        // Each banner is a new child of the wrap content, created from the shared widget prefab.
        listItems.Add(NGUITools.AddChild(wrapContent.gameObject, widgetPrefabs.gachaShopBannerItem00.gameObject).GetComponent<GachaShopBannerItem>());

        // Pads the index to width three, e.g. index 7 becomes "element_  7", so names up to 999
        // have the same length for the alphabetical sort in SetData.
        listItems[listItems.Count - 1].name = string.Format("element_{0,3}", listItems.Count - 1);
        listItems[listItems.Count - 1].SetData(ShopListTableManager.instance.GetDataByShopListType(data.shoplistId)[0]);
    }

    /// <summary>
    /// Page-change callback from the wrap content: it moves the page dot, then redraws the page's
    /// shop entries.
    /// </summary>
    protected void UpdatePage(int index)
    {
        pagenation.SetOn(index);
        UpdateUI();
    }

    /// <summary>
    /// Remembers the entry for the purchase flow, stores the price text and icon atlas in
    /// ShopManager, and opens a confirmation popup whose result goes to OnShopBuyItem.
    /// </summary>
    protected void AskUseCapsule(ShopData shopData, string priceText)
    {
        selectShopData = shopData;
        string msg = string.Format(StringTableManager.GetString(ShopPopupMessage.BuyItem), selectShopData.name);
        string msg2 = string.Empty;
        int gradeId = ShopManager.instance.GetEquipGradeFromShopData(selectShopData.shopId);

        ShopManager.instance.temporyPriceText = priceText;
        // Entries with price zero or more use the capsule key atlas; only a negative price
        // switches to the red ruby atlas.
        if (shopData.itemPrice >= 0)
        {
            ShopManager.instance.temporyItemAtlas = AtlasManager.GetAtlasRewardType(RewardType.CapsuleKey);
        }
        else
        {
            ShopManager.instance.temporyItemAtlas = AtlasManager.GetAtlasRewardType(RewardType.RedRuby);
        }

        ShopManager.instance.OpenShopMessageBox(
            OpenMessageBoxType.NormalPopupGUI,
            OnShopBuyItem, msg, priceText, msg2, priceSpriteName, 0, string.Empty, MessageBoxShowType.OK, string.Empty, string.Empty, null, ShopManager.instance.temporyItemAtlas);
    }

    /// <summary>
    /// Handles the popup result, and is also called directly by OnReShopBuyItem to buy the same
    /// entry again.
    /// </summary>
    protected void OnShopBuyItem(MessageBoxResult resoultType)
    {
        // In the equipment gacha tutorial, the popup result is not checked and no request is sent;
        // the tutorial plays its own presentation for the selected entry instead.
        if (TutorialManager.instance.curTutorialState == TutorialNumbering.FreeShopEquipGacha)
        {
            GUIManager.instance.CloseWindow(WindowType.ShopEquipPopupJewerly);
            ShopManager.instance.temporyItemSprietName = priceSpriteName;
            TutorialManager.instance.DirectionGetEquipmentGacha(selectShopData);
            return;
        }

        if (resoultType.resultType != MessageBoxResultType.OK)
        {
            return;
        }

        // Stops if the price check fails; OnCompletePurchaseCash is passed as its callback and
        // closes this window.
        if (ShopManager.instance.IsEnablePurchasePrice(selectShopData,OnCompletePurchaseCash) == false)
        {
            return;
        }

        if (ShopManager.instance.IsCanPurchaseEquipment(true, 100) == false)
        {
            return;
        }

        // The shop id is sent as an uppercase hex string, e.g. 4660 becomes "1234".
        NetworkManager.instance.SendShopBuy(selectShopData.shopId.ToString("X"), -1, ShopManager.instance.currentEventNumber);
    }

    /// <summary>
    /// Callback from the price check in OnShopBuyItem.
    /// </summary>
    protected void OnCompletePurchaseCash()
    {
        CloseWindow();
    }

    /// <summary>
    /// Ignores clicks whose source is not the mileage button itself.
    /// </summary>
    private void OnClickMileageButton(GameObject go)
    {
        if (uiMileageButton.gameObject != go)
        {
            return;
        }

        SoundManager.PlayTouchSound(UITouchSoundType.Popup);
        GUIManager.instance.OpenWindow(WindowType.GachaMileagePopupGUI);
    }

    private void OnExitButtonPressed()
    {
        CloseWindow();
        GUIManager.instance.OpenWindow(WindowType.MainLobby);
    }

    private void OnClickGuideQuestFreeCapsuleButton(GameObject go)
    {
        SoundManager.PlayTouchSound(UITouchSoundType.ButtonOK);
        AskUseCapsule(guideQuestFreeCapsuleShopData, string.Format(StringTableManager.GetString(UIText.StatInteger), guideQuestFreeCapsuleShopData.itemPrice));
    }

    private void OnClickFreeCapsuleButton(GameObject go)
    {
        SoundManager.PlayTouchSound(UITouchSoundType.ButtonOK);
        AskUseCapsule(freeCapsuleShopData, string.Format(StringTableManager.GetString(UIText.StatInteger), freeCapsuleShopData.itemPrice));
    }

    private void OnClickOneCapsuleButton(GameObject go)
    {
        SoundManager.PlayTouchSound(UITouchSoundType.ButtonOK);
        AskUseCapsule(oneCapsuleShopData, string.Format(StringTableManager.GetString(UIText.StatInteger), oneCapsuleShopData.itemPrice));
    }

    /// <summary>
    /// While the guide sub-quest has the set button switched Off, clicks do nothing, not even the
    /// touch sound.
    /// </summary>
    private void OnClickSetCapsuleButton(GameObject go)
    {
        if (guideQuestSetCapsuleButton.state == ButtonState.Off)
        {
            return;
        }

        SoundManager.PlayTouchSound(UITouchSoundType.ButtonOK);
        AskUseCapsule(setCapsuleShopData, string.Format(StringTableManager.GetString(UIText.StatInteger), setCapsuleShopData.itemPrice));
    }

    /// <summary>
    /// Rebuilds the shop only when the used item's code, converted from hex, equals 2424833; every
    /// other item is ignored.
    /// </summary>
    private void OnUseInvenItemEvent(ItemInfo itemInfo)
    {
        if (DataFunc.ConvertHexU32(itemInfo.item_code) != 2424833)
        {
            return;
        }

        SetData();
    }

    /// <summary>
    /// Fires for every shop purchase, so results are matched against the selected entry's shopId
    /// before the GUI is hidden and the gacha presentation starts.
    /// </summary>
    protected void OnShopBuyComplete(int shopID, Result_SHOP_BUY buyResult)
    {
        if (selectShopData == null)
        {
            return;
        }

        if (selectShopData.shopId != shopID)
        {
            return;
        }

        GUIManager.instance.SetActiveForDirect(false);
        ShopManager.instance.temporyItemSprietName = priceSpriteName;
        // OnReShopBuyItem is handed to the presentation so that it can trigger another purchase of
        // the same entry.
        GachaManager.instance.StartDirection(selectShopData, OnReShopBuyItem, buyResult, WindowType.NormalShop);
    }

    /// <summary>
    /// Builds a synthetic OK result, so the repeat purchase goes through the same price and
    /// capacity checks as a confirmed popup.
    /// </summary>
    protected void OnReShopBuyItem()
    {
        MessageBoxResult messageBoxResult = new MessageBoxResult();
        messageBoxResult.resultType = MessageBoxResultType.OK;
        OnShopBuyItem(messageBoxResult);
    }

    private void OnHomeButtonPressed()
    {
        CloseWindow();
        GUIManager.instance.OpenWindow(WindowType.MainLobby);
    }

    private void OnClickProbabilityInfo(GameObject go)
    {
        SoundManager.PlayTouchSound(UITouchSoundType.ButtonOK);
        ShowProbabilityInfo(true);
    }
    private void OnClickCloseProbabilityInfo(GameObject go)
    {
        SoundManager.PlayTouchSound(UITouchSoundType.ButtonOK);
        ShowProbabilityInfo(false);
    }

    /// <summary>
    /// OnEnable hides the panel on each enable; these handlers are only hooked when the matching
    /// button is assigned.
    /// </summary>
    private void ShowProbabilityInfo(bool active)
    {
        probabilityInfoPanel.SetActive(active);
    }

    public void WindowZoomInit()
    {
        if (uiSpriteZoomParent != null)
        {
            // Anchors the zoom parent to the camera object found by hierarchy path, with all
            // offsets zero.
            uiSpriteZoomParent.SetAnchor(GameObject.Find("GUI/GameGUI/Camera"), 0, 0, 0, 0);
        }
    }
}
