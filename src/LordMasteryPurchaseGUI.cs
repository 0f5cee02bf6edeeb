/*
 * Runs a window for buying extra battle and utility mastery points. It fills price and count
 * labels from the lord data and game rules, and turns each purchase button On only while its count
 * is below 50. A click passes shop checks, then a confirmation box, then a network buy request.
 * isBuyingBattlePoint, set on confirmation, tells the shared buy-complete handler which shop entry
 * to name. Click and buy-complete handlers live from OnEnable to OnDisable and the lord-info
 * handler from Start to OnDestroy, while OpenWindow and CloseWindow pair the popup back action
 * with the background click.
 */
using UnityEngine;

public class LordMasteryPurchaseGUI : WindowGUI
{
    [SerializeField]
    UIButton exitButton;
    [SerializeField]
    SpriteOnOff purchaseBattleMasteryButton;
    [SerializeField]
    SpriteOnOff purchaseUtilMasteryButton;
    [SerializeField]
    UILabel titleLabel;
    [SerializeField]
    UILabel explainLabel;

    [SerializeField]
    UILabel[] battleMasteryPriceLabel;
    [SerializeField]
    UILabel[] utilMasteryPriceLabel;
    [SerializeField]
    UILabel[] battlePurchaseCountLabel;
    [SerializeField]
    UILabel[] utilPurchaseCountLabel;
    
    [SerializeField]
    UISprite	uiBackground;

    /// <summary>
    /// Filled through out parameters by UpdateMasteryPointInfo; while one is null, its click
    /// handler refuses to start a purchase.
    /// </summary>
    ShopData		shopBattlePointData;
    ShopData		shopUtilPointData;

    /// <summary>
    /// Set by the confirmation callbacks just before SendShopBuy so OnShopBuyComplete knows which
    /// entry to name: true for battle points, false for utility points.
    /// </summary>
    bool isBuyingBattlePoint;

    protected override void Start()
    {
        titleLabel.text = StringTableManager.GetString(UIText.LordMasteryPurchaseTitle);
        explainLabel.text = StringTableManager.GetString(UIText.LordMasteryPurchaseExplain);

        purchaseBattleMasteryButton.SetLabel(StringTableManager.GetString(UIText.LordMenuBattleMastery));
        purchaseUtilMasteryButton.SetLabel(StringTableManager.GetString(UIText.LordMenuSupportMastery));

        // Subscribed here and removed only in OnDestroy, so point refreshes keep arriving while
        // the window is disabled, unlike the click and buy-complete handlers.
        EventGenerator.instance.OnLordInfo += OnUpdateLordInfo;
    }

    protected override void OnEnable()
    {
        // Hides the lord model while this window is up; OnDisable shows it again only when the
        // config is in model view.
        LordUserManager.instance.lordModel.gameObject.SetActive(false);

        UIEventListener.Get(exitButton.gameObject).onClick += OnClickExit;
        UIEventListener.Get(purchaseBattleMasteryButton.gameObject).onClick += OnClickPurchaseBattleMasteryButton;
        UIEventListener.Get(purchaseUtilMasteryButton.gameObject).onClick += OnClickPurchaseUtilMasteryButton;

        EventGenerator.instance.OnShopBuyComplete			+= OnShopBuyComplete;
    }

    protected override void OnDisable()
    {
        // The null checks cover teardown, when the manager or its model may already be gone.
        if (LordUserManager.instance != null && LordUserManager.instance.lordModel != null)
        {
            if (GameConfig.instance.ModelView == CreaturePortraitMode.ModelView)
            {
                LordUserManager.instance.lordModel.gameObject.SetActive(true);
            }
        }
        if (exitButton != null)
        {
            UIEventListener.Get(exitButton.gameObject).onClick -= OnClickExit;
        }
        if (purchaseBattleMasteryButton != null)
        {
            UIEventListener.Get(purchaseBattleMasteryButton.gameObject).onClick -= OnClickPurchaseBattleMasteryButton;
        }
        if (purchaseUtilMasteryButton != null)
        {
            UIEventListener.Get(purchaseUtilMasteryButton.gameObject).onClick -= OnClickPurchaseUtilMasteryButton;
        }

        EventGenerator.instance.OnShopBuyComplete			-= OnShopBuyComplete;
    }

    protected override void OnDestroy()
    {
        if (EventGenerator.instance != null)
        {
            EventGenerator.instance.OnLordInfo -= OnUpdateLordInfo;
        }
    }

	public override bool OpenWindow()
	{	
		UpdateMasteryPointInfo();

		// Registers OnClickExit as the popup back action; CloseWindow removes the same delegate,
		// so the two must stay paired.
		InputController.instance.PushPopup(OnClickExit);
		
		if( uiBackground != null )
		{
			UIEventListener.Get(uiBackground.gameObject).onClick 				+= OnClickExit;
		}

		return base.OpenWindow();
	}
	
	public override bool CloseWindow()
	{
		InputController.instance.RemoveAtPopupAction(OnClickExit);

		if( uiBackground != null )
		{
			UIEventListener.Get(uiBackground.gameObject).onClick 				-= OnClickExit;
		}

		return base.CloseWindow();
	}

    void UpdateMasteryPointInfo()
    {
        LordData lordData = LordUserManager.instance.lordData;
        // Example: an enablePurchaseBattlePoint of 12 gives battlePoint 38, shown as the first
        // format argument with 50 as the second, and the button is On; at 0 the value is 50 and
        // the button is Off.
        int battlePoint = 50 - lordData.enablePurchaseBattlePoint;
        int utilPoint = 50 - lordData.enablePurchaseUtilPoint;

        // 利用できる最大数に達したらボタンをキャンセルさせる

        string price = GameRule.instance.GetBattlePointPurchasePrice(out shopBattlePointData).ToString();
		// The price string from the call above goes to every battle price label; the same call
		// stored the shop entry in shopBattlePointData.
		for (int i= 0; i < battleMasteryPriceLabel.Length; i++)
		{
			battleMasteryPriceLabel[i].text = price;
		}
       
        // One format string serves both count label groups.
        string pointInfo = StringTableManager.GetString(UIText.LordMasteryPurchasePoint);
		for (int i = 0; i < battlePurchaseCountLabel.Length; i++)
		{
			battlePurchaseCountLabel[i].text = string.Format(pointInfo, battlePoint, 50);
		}

		// Reuses price for the utility entry, and the call stores that entry in shopUtilPointData.
		price = GameRule.instance.GetUtilPointPurchasePrice(out shopUtilPointData).ToString();
		for (int i= 0; i < utilMasteryPriceLabel.Length; i++)
		{
			utilMasteryPriceLabel[i].text = price;
		}
		for (int i = 0; i < utilPurchaseCountLabel.Length; i++)
		{
			utilPurchaseCountLabel[i].text = string.Format(pointInfo, utilPoint, 50);
		}
		

        // Only a count below 50 turns a button On, that is, only while its enable value is above
        // zero; an enable value of zero or less turns it Off.
        if (battlePoint < 50) purchaseBattleMasteryButton.state = ButtonState.On;
        else                                                purchaseBattleMasteryButton.state = ButtonState.Off;

        if (utilPoint < 50) purchaseUtilMasteryButton.state = ButtonState.On;
        else                                                purchaseUtilMasteryButton.state = ButtonState.Off;
    }

    /// <summary>
    /// Shared by the exit button, the background click and the popup back action; closing runs
    /// CloseWindow, which unhooks the last two.
    /// </summary>
    public void OnClickExit(GameObject go)
    {
        SoundManager.PlayTouchSound(UITouchSoundType.ButtonCancel);
        CloseWindow();
    }

    /// <summary>
    /// Three gates run in order: no shop entry, button not On, or price not payable, and only the
    /// last one also closes the window. Sounds play only when go is non-null, so a call with null
    /// runs the same checks silently.
    /// </summary>
    public void OnClickPurchaseBattleMasteryButton(GameObject go)
    {
        if (shopBattlePointData == null)
        {
            if (go != null)
            {
                SoundManager.PlayTouchSound(UITouchSoundType.ButtonCancel);
            }
            return;
        }

        if (purchaseBattleMasteryButton.state != ButtonState.On)
        {
            if (go != null)
            {
                SoundManager.PlayTouchSound(UITouchSoundType.ButtonCancel);
            }
            return;
        }

        // A price that cannot be paid closes this window through GUIManager instead of showing a
        // prompt.
        if (!ShopManager.instance.IsEnablePurchasePrice(shopBattlePointData, null))
        {
            if (go != null)
            {
                SoundManager.PlayTouchSound(UITouchSoundType.ButtonCancel);
            }
            GUIManager.instance.CloseWindow(WindowType.LordMasteryPurchase);
            return;
        }

        if (go != null)
        {
            SoundManager.PlayTouchSound(UITouchSoundType.ButtonOK);
        }

        string question = string.Format(StringTableManager.GetString(ShopPopupMessage.BuyItem), shopBattlePointData.name);
        // OnShopBuyBattlePoint receives the confirmation result; the box shows the entry's
        // gamecashPrice with the red ruby icon.
        ShopManager.instance.OpenShopMessageBox(OpenMessageBoxType.SubWindow, OnShopBuyBattlePoint, question, shopBattlePointData.gamecashPrice.ToString(), string.Empty, SpriteManager.GetShopMoneyIconName(RewardType.RedRuby));
    }

    public void OnShopBuyBattlePoint(MessageBoxResult result)
    {

        // Any result other than OK ends here and leaves isBuyingBattlePoint unchanged.
        if (result.resultType != MessageBoxResult.RESULT.OK)
        {
            return;
        }

        isBuyingBattlePoint = true;
        // The shop id is sent in uppercase hexadecimal with quantity 1; the flag set above lets
        // OnShopBuyComplete name this entry.
        NetworkManager.instance.SendShopBuy(shopBattlePointData.shopId.ToString("X"), 1, -1);
    }

    /// <summary>
    /// Mirrors the battle handler, using the utility entry and button.
    /// </summary>
    public void OnClickPurchaseUtilMasteryButton(GameObject go)
    {
        if(shopUtilPointData == null)
        {
            if (go != null)
            {
                SoundManager.PlayTouchSound(UITouchSoundType.ButtonCancel);
            }
            return;
        }

        if (purchaseUtilMasteryButton.state != ButtonState.On)
        {
            if (go != null)
            {
                SoundManager.PlayTouchSound(UITouchSoundType.ButtonCancel);
            }
            return;
        }

        if( !ShopManager.instance.IsEnablePurchasePrice(shopUtilPointData, null) )
		{
            if (go != null)
            {
                SoundManager.PlayTouchSound(UITouchSoundType.ButtonCancel);
            }
            GUIManager.instance.CloseWindow(WindowType.LordMasteryPurchase);
            return;
		}

        if (go != null)
        {
            SoundManager.PlayTouchSound(UITouchSoundType.ButtonOK);
        }

        string question = string.Format(StringTableManager.GetString(ShopPopupMessage.BuyItem), shopUtilPointData.name);
		ShopManager.instance.OpenShopMessageBox(OpenMessageBoxType.SubWindow, OnShopBuyUtilPoint, question, shopUtilPointData.gamecashPrice.ToString(), string.Empty, SpriteManager.GetShopMoneyIconName(RewardType.RedRuby));
    }

    public void OnShopBuyUtilPoint(MessageBoxResult result)
    {
        if (result.resultType != MessageBoxResult.RESULT.OK)
        {
            return;
        }

        // false marks the utility entry for OnShopBuyComplete.
        isBuyingBattlePoint = false;
        NetworkManager.instance.SendShopBuy(shopUtilPointData.shopId.ToString("X"), 1, -1);
    }
    
    /// <summary>
    /// Refreshes labels and button states only when flag contains Lordpoint.
    /// </summary>
    void OnUpdateLordInfo(LordFlag flag, LordFlagParameter parameter)
    {
        if (UtilFunc.HasFlag(flag, LordFlag.Lordpoint))
        {
            UpdateMasteryPointInfo();
        }
    }

    void OnShopBuyComplete(int shopID, Result_SHOP_BUY buyResult)
	{
        // Picks the entry by isBuyingBattlePoint and shows a completion popup naming it.
        ShopData boughtShop = shopBattlePointData;
        if (!isBuyingBattlePoint)
        {
            boughtShop = shopUtilPointData;
        }
		string message = string.Format(StringTableManager.GetString(ShopPopupMessage.CompletedItemBuy), boughtShop.name);
        ShopManager.instance.OpenShopMessageBox(OpenMessageBoxType.CompletedPopupGUI, null, message, string.Empty, string.Empty, SpriteManager.GetShopMoneyIconName(RewardType.RedRuby));

		// LordMenuGUI listens on OnUpdateMasteryController and recomputes its point labels from
		// this event.
		EventGenerator.instance.UpdateMasteryController(LordSkillMsteryEventType.MasteryPurchase);
	}
}
