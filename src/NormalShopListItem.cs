using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// One product row of the event coin shop (a ShopContentsData): the shop table's product of the
/// same shop id, its count, its price in event coins, and how many of its limit were bought, with a
/// sold-out cover once the limit is reached. The buy button asks whether to buy one and sends the
/// contents shop purchase; the row draws itself again when the purchase (alone or in a buy-all)
/// comes back.
/// </summary>
public class NormalShopListItem : BaseShopListItem
{
    [SerializeField]
    private UILabel titleLabel;

    [SerializeField]
    private UISprite itemSprite;

    [SerializeField]
    private UILabel itemCountLabel;

    [SerializeField]
    private UILabel priceLabel;

    [SerializeField]
    private UISprite priceSprite;

    [SerializeField]
    private UILabel limitCountLabel;

    [SerializeField]
    private GameObject newObject;

    [SerializeField]
    private GameObject hotObject;

    [SerializeField]
    private GameObject soldOutObject;

    [SerializeField]
    private UILabel soldOutLabel;

    [SerializeField]
    private UIButton buyButton;

    [System.NonSerialized]
    public ShopContentsData currentContentsData;

    /// <summary>
    /// The event coin shop sells for the running coin event's coin.
    /// </summary>
    private const RewardType PriceType = RewardType.CoinEvent;

    protected virtual void Awake()
    {
        soldOutLabel.text = StringTableManager.GetString(UIText.ShopSoldOut);
        buyButton.titleText = StringTableManager.GetString(UIText.ShopBuyButton);
    }

    protected virtual void OnEnable()
    {
        UIEventListener.Get(buyButton.gameObject).onClick += OnClickBuy;
        EventGenerator.instance.OnContentsShopEvent += OnContentsShopEvent;
        EventGenerator.instance.OnContentsShopBuyAllEvent += OnContentsShopBuyAllEvent;
    }

    protected virtual void OnDisable()
    {
        if (buyButton != null)
            UIEventListener.Get(buyButton.gameObject).onClick -= OnClickBuy;
        if (EventGenerator.instance != null)
        {
            EventGenerator.instance.OnContentsShopEvent -= OnContentsShopEvent;
            EventGenerator.instance.OnContentsShopBuyAllEvent -= OnContentsShopBuyAllEvent;
        }
    }

    public override void SetData(ShopContentsData data)
    {
        currentContentsData = data;
        UpdateItem();
    }

    public override void UpdateItem()
    {
        ShopContentsData data = currentContentsData;
        ShopData product = data != null ? ShopDataManager.GetData(data.shopId) : null;

        titleLabel.text = product != null ? product.name : string.Empty;
        itemSprite.atlas = AtlasManager.GetAtlasAsShopData(product);
        itemSprite.spriteName = SpriteManager.GetSpriteAsShopData(product);
        itemSprite.gameObject.SetActive(product != null);
        itemCountLabel.text = product != null ? string.Format(StringTableManager.GetString(UIText.StatInteger), product.count) : string.Empty;
        itemCountLabel.gameObject.SetActive(product != null && product.count > 1);

        ShopIconTag tag = product != null ? (ShopIconTag)(byte)product.iconTag : ShopIconTag.None;
        newObject.SetActive(tag == ShopIconTag.New);
        hotObject.SetActive(tag == ShopIconTag.Hot);

        if (data == null)
        {
            priceLabel.text = string.Empty;
            limitCountLabel.gameObject.SetActive(false);
            soldOutObject.SetActive(false);
            buyButton.isEnabled = false;
            return;
        }

        priceLabel.text = ShopListItem.GetPriceText(PriceType, data.purchaseNum);
        priceSprite.atlas = AtlasManager.GetAtlasRewardType(PriceType);
        priceSprite.spriteName = SpriteManager.GetShopMoneyIconName(PriceType);

        // A negative limit is no limit.
        int purchaseCount = LimitCountManager.instance.GetLimitCount(LimitCountType.ShopPurchaseCount, data.shopId);
        bool hasLimit = data.purchasecountperlimit >= 0;
        bool isSoldOut = hasLimit && purchaseCount >= data.purchasecountperlimit;
        limitCountLabel.text = hasLimit ? string.Format(StringTableManager.GetString(UIText.ShopPurchaseLimitCount), purchaseCount, data.purchasecountperlimit) : string.Empty;
        limitCountLabel.gameObject.SetActive(hasLimit);
        soldOutObject.SetActive(isSoldOut);
        buyButton.isEnabled = isSoldOut == false;
    }

    private void OnClickBuy(GameObject go)
    {
        if (currentContentsData == null)
            return;

        if (ShopCoinListItem.CheckContentsPurchase(currentContentsData, PriceType) == false)
        {
            SoundManager.PlayTouchSound(UITouchSoundType.ButtonCancel);
            return;
        }

        SoundManager.PlayTouchSound(UITouchSoundType.ButtonOK);
        ShopCoinListItem.AskContentsPurchase(currentContentsData, PriceType, OnConfirmPurchase);
    }

    private void OnConfirmPurchase(MessageBoxResult result)
    {
        if (result.resultType != MessageBoxResultType.OK)
            return;

        ShopCoinListItem.SendContentsPurchase(currentContentsData, PriceType);
    }

    private void OnContentsShopEvent(ContentsShopEvent contentsShopEvent, int shopID, int itemID)
    {
        if (currentContentsData == null)
            return;

        // A purchase of this product changes its count; a shop update may change the coin.
        if ((contentsShopEvent == ContentsShopEvent.ResponseBuyContentShopItem && currentContentsData.shopId == shopID)
            || contentsShopEvent == ContentsShopEvent.RequstUpdateShopItem)
        {
            UpdateItem();
        }
    }

    private void OnContentsShopBuyAllEvent(ContentsShopEvent contentsShopEvent, List<int> shopIDList)
    {
        if (currentContentsData != null && shopIDList != null && shopIDList.Contains(currentContentsData.shopId))
        {
            UpdateItem();
        }
    }
}
