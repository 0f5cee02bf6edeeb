using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The package shop's sale panel: the package group on sale (its title and the time left until the
/// offer ends) and the packages chosen in the list, one NewPackageShopListItem entry each. The buy
/// button shows the price of the first package that can still be bought and asks whether to buy
/// it; once every package is bought out, the sold-out cover shows instead. A purchase coming back
/// draws the packages again.
/// </summary>
public class PackageShopBaseGUI : MonoBehaviour
{
    private const float PeriodUpdateTime = 0.2f;

    [SerializeField]
    private UILabel titleLabel;

    [SerializeField]
    private UILabel periodLabel;

    [SerializeField]
    private UITable productTable;

    [SerializeField]
    private NewPackageShopListItem productItemTemplate;

    [SerializeField]
    private UIButton buyButton;

    [SerializeField]
    private UILabel priceLabel;

    [SerializeField]
    private UISprite priceSprite;

    [SerializeField]
    private UILabel limitCountLabel;

    [SerializeField]
    private GameObject soldOutObject;

    [SerializeField]
    private UILabel soldOutLabel;

    private PackageShopManager.PackageSaleData saleData;
    private List<PackageProductData> productDatas = new List<PackageProductData>();
    private readonly List<GameObject> productItems = new List<GameObject>();

    /// <summary>
    /// The package the buy button buys; null when none can be bought.
    /// </summary>
    private ShopData buyShopData;

    private float periodElapsedTime;

    private void Awake()
    {
        productItemTemplate.gameObject.SetActive(false);
        soldOutLabel.text = StringTableManager.GetString(UIText.ShopSoldOut);
        buyButton.titleText = StringTableManager.GetString(UIText.ShopBuyButton);
    }

    private void OnEnable()
    {
        UIEventListener.Get(buyButton.gameObject).onClick += OnClickBuy;
        EventGenerator.instance.OnShopBuyComplete += OnShopBuyComplete;
    }

    private void OnDisable()
    {
        if (buyButton != null)
            UIEventListener.Get(buyButton.gameObject).onClick -= OnClickBuy;
        if (EventGenerator.instance != null)
            EventGenerator.instance.OnShopBuyComplete -= OnShopBuyComplete;
    }

    private void Update()
    {
        if (saleData == null || saleData.endTime == DateTime.MaxValue)
            return;

        // The time left is written again every 0.2 s.
        periodElapsedTime += Time.deltaTime;
        if (periodElapsedTime < PeriodUpdateTime)
            return;
        periodElapsedTime = 0f;
        UpdatePeriod();
    }

    /// <summary>
    /// The package group on sale: its title, and the time left when its offer ends (none shows for
    /// an offer without an end).
    /// </summary>
    public void SetPackageSaleData(PackageShopManager.PackageSaleData packageSaleData)
    {
        saleData = packageSaleData;
        periodElapsedTime = 0f;

        titleLabel.text = (saleData != null && saleData.popupTable != null) ? saleData.popupTable.popupTite : string.Empty;
        bool hasEnd = saleData != null && saleData.endTime != DateTime.MaxValue;
        periodLabel.gameObject.SetActive(hasEnd);
        if (hasEnd)
            UpdatePeriod();
    }

    private void UpdatePeriod()
    {
        bool lessThanOneSecond;
        string leftTime = GameRule.instance.GetLeftTimeString(saleData.endTime, out lessThanOneSecond);
        periodLabel.text = string.Format(StringTableManager.GetString(UIText.PackageShopEndTime), leftTime);
    }

    /// <summary>
    /// The packages to show, one entry each, and the buy button for the first that can still be
    /// bought.
    /// </summary>
    public void SetPackageProductDatas(List<PackageProductData> packageProductDatas)
    {
        productDatas = packageProductDatas != null ? new List<PackageProductData>(packageProductDatas) : new List<PackageProductData>();

        foreach (GameObject productItem in productItems)
        {
            if (productItem != null)
            {
                // Hidden at once: the table lays out again before the copy is destroyed.
                productItem.SetActive(false);
                UnityEngine.Object.Destroy(productItem);
            }
        }
        productItems.Clear();

        for (int i = 0; i < productDatas.Count; i++)
        {
            PackageProductData productData = productDatas[i];
            GameObject child = NGUITools.AddChild(productTable.gameObject, productItemTemplate.gameObject);
            // Zero-padded so the table's name order is the display order.
            child.name = "product " + i.ToString("D3");
            child.GetComponent<NewPackageShopListItem>().SetData(productData.packageShopData, productData);
            child.SetActive(true);
            productItems.Add(child);
        }
        productTable.sorting = UITable.Sorting.Alphabetic;
        productTable.Reposition();

        UpdateBuyButton();
    }

    private void UpdateBuyButton()
    {
        buyShopData = null;
        foreach (PackageProductData productData in productDatas)
        {
            if (ShopManager.instance.IsEnableDailyPurchase(productData.packageShopData.shopId, false))
            {
                buyShopData = productData.packageShopData;
                break;
            }
        }

        bool isSoldOut = productDatas.Count > 0 && buyShopData == null;
        soldOutObject.SetActive(isSoldOut);
        buyButton.gameObject.SetActive(buyShopData != null);
        limitCountLabel.gameObject.SetActive(false);
        priceLabel.gameObject.SetActive(buyShopData != null);
        priceSprite.gameObject.SetActive(false);
        if (buyShopData == null)
            return;

        RewardType priceType;
        int price = ShopManager.GetPrice(buyShopData, out priceType);
        priceLabel.text = ShopListItem.GetPriceText(priceType, price);
        priceSprite.atlas = AtlasManager.GetAtlasRewardType(priceType);
        priceSprite.spriteName = SpriteManager.GetShopMoneyIconName(priceType);
        priceSprite.gameObject.SetActive(priceType != RewardType.RealCash && priceType != RewardType.None);

        // A package with a purchase limit tells how many were bought in its period.
        if ((LimitCountPeriodType)buyShopData.purchaselimittype != LimitCountPeriodType.None && buyShopData.purchasecountperlimit >= 0)
        {
            int purchaseCount = LimitCountManager.instance.GetLimitCount(LimitCountType.ShopPurchaseCount, buyShopData.shopId);
            limitCountLabel.text = string.Format(StringTableManager.GetString(UIText.ShopPurchaseLimitCount), purchaseCount, buyShopData.purchasecountperlimit);
            limitCountLabel.gameObject.SetActive(true);
        }
    }

    private void OnClickBuy(GameObject go)
    {
        if (buyShopData == null)
        {
            SoundManager.PlayTouchSound(UITouchSoundType.ButtonCancel);
            return;
        }

        SoundManager.PlayTouchSound(UITouchSoundType.ButtonOK);
        ShopListItem.AskPurchase(buyShopData, OnConfirmPurchase);
    }

    private void OnConfirmPurchase(MessageBoxResult result)
    {
        if (result.resultType != MessageBoxResultType.OK)
            return;

        ShopListItem.SendPurchase(buyShopData);
    }

    private void OnShopBuyComplete(int shopID, Result_SHOP_BUY buyResult)
    {
        if (productDatas.Exists(productData => productData.packageShopData.shopId == shopID))
        {
            SetPackageProductDatas(productDatas);
        }
    }
}
