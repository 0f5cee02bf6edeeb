using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The rainbow capsule's grade choice, opened over the capsule shop's rainbow button: one button per
/// grade (the rainbow capsule's lists, in display order) with the price of its paid capsule. A
/// grade asks whether to buy its capsule; the purchase is sent and, when it comes back, the capsule
/// direction plays, whose repeat buys the same grade again. Hidden until opened; the close button
/// hides it.
/// </summary>
public class GachaRankChoiseGUI : MonoBehaviour
{
    [SerializeField]
    private UILabel titleLabel;

    [SerializeField]
    private UIButton closeButton;

    [SerializeField]
    private UIButton[] rankButtons;

    [SerializeField]
    private UILabel[] rankPriceLabels;

    [SerializeField]
    private UISprite[] rankPriceSprites;

    /// <summary>
    /// The paid capsule of each grade button, null for a grade with none.
    /// </summary>
    private readonly List<ShopData> rankShopDatas = new List<ShopData>();

    private ShopData selectShopData;

    /// <summary>
    /// True from sending a purchase until its result came back, so only purchases made here play
    /// their direction from here.
    /// </summary>
    private bool isWaitingPurchase;

    private void Awake()
    {
        titleLabel.text = StringTableManager.GetString(UIText.GachaRankChoiseTitle);
        closeButton.titleText = StringTableManager.GetString(UIText.Close);

        // The listeners are on this popup's own buttons, so they are added once for its lifetime.
        UIEventListener.Get(closeButton.gameObject).onClick += OnClickClose;
        for (int i = 0; i < rankButtons.Length; i++)
        {
            UIEventListener.Get(rankButtons[i].gameObject).onClick += OnClickRank;
        }
        EventGenerator.instance.OnShopBuyComplete += OnShopBuyComplete;

        gameObject.SetActive(false);
    }

    private void OnDestroy()
    {
        if (EventGenerator.instance != null)
            EventGenerator.instance.OnShopBuyComplete -= OnShopBuyComplete;
    }

    public void Open()
    {
        ShopListTable[] ranks = ShopListTableManager.instance.GetDataByShopListType((int)GachaType.Rainbow);
        List<ShopListTable> tableOrder = new List<ShopListTable>(ranks);
        Array.Sort(ranks, (a, b) =>
        {
            int order = a.displayNum.CompareTo(b.displayNum);
            return order != 0 ? order : tableOrder.IndexOf(a).CompareTo(tableOrder.IndexOf(b));
        });

        rankShopDatas.Clear();
        for (int i = 0; i < rankButtons.Length; i++)
        {
            ShopData shopData = i < ranks.Length ? GetRankShopData(ranks[i].shoplistId) : null;
            rankShopDatas.Add(shopData);

            // Buttons past the last grade are hidden, with their prices.
            rankButtons[i].gameObject.SetActive(i < ranks.Length);
            if (i < ranks.Length)
            {
                rankButtons[i].titleText = ranks[i].title;
                rankButtons[i].isEnabled = shopData != null;
            }

            if (i < rankPriceLabels.Length)
            {
                rankPriceLabels[i].gameObject.SetActive(shopData != null);
            }
            if (i < rankPriceSprites.Length)
            {
                rankPriceSprites[i].gameObject.SetActive(shopData != null);
            }
            if (shopData == null)
                continue;

            RewardType priceType;
            int price = ShopManager.GetPrice(shopData, out priceType);
            if (i < rankPriceLabels.Length)
            {
                rankPriceLabels[i].text = ShopListItem.GetPriceText(priceType, price);
            }
            if (i < rankPriceSprites.Length)
            {
                rankPriceSprites[i].atlas = AtlasManager.GetAtlasRewardType(priceType);
                rankPriceSprites[i].spriteName = SpriteManager.GetShopMoneyIconName(priceType);
            }
        }

        gameObject.SetActive(true);
    }

    public void Close()
    {
        gameObject.SetActive(false);
    }

    /// <summary>
    /// The paid capsule of a grade's list: the single capsule when there is one, else the first
    /// paid product.
    /// </summary>
    private static ShopData GetRankShopData(int shopListId)
    {
        List<ShopData> shopDatas = new List<ShopData>(Array.FindAll(ShopDataManager.instance.data, element => element.tabId == shopListId));
        shopDatas.Sort(new ShopItemDisplaySort());

        ShopData single = shopDatas.Find(element => ShopManager.GetPrice(element, out _) > 0 && element.count == 1);
        if (single != null)
            return single;
        return shopDatas.Find(element => ShopManager.GetPrice(element, out _) > 0);
    }

    private void OnClickRank(GameObject go)
    {
        int index = Array.FindIndex(rankButtons, button => button.gameObject == go);
        ShopData shopData = (index >= 0 && index < rankShopDatas.Count) ? rankShopDatas[index] : null;
        if (shopData == null || ShopManager.instance.IsEnableDailyPurchase(shopData.shopId, true) == false)
        {
            SoundManager.PlayTouchSound(UITouchSoundType.ButtonCancel);
            return;
        }

        SoundManager.PlayTouchSound(UITouchSoundType.ButtonOK);
        selectShopData = shopData;
        ShopListItem.AskPurchase(selectShopData, OnConfirmPurchase);
    }

    private void OnConfirmPurchase(MessageBoxResult result)
    {
        if (result.resultType != MessageBoxResultType.OK)
            return;

        TryPurchase();
    }

    /// <summary>
    /// Sends the purchase of the chosen grade's capsule when it can be paid for and the equipment
    /// inventory has room for what it draws; the popup closes once it is sent.
    /// </summary>
    private void TryPurchase()
    {
        if (selectShopData == null)
            return;

        if (ShopManager.instance.IsEnablePurchasePrice(selectShopData) == false)
            return;

        if (ShopManager.instance.IsCanPurchaseEquipment(true, 100) == false)
            return;

        isWaitingPurchase = true;
        NetworkManager.instance.SendShopBuy(selectShopData.shopId.ToString("X"), 1, ShopManager.instance.currentEventNumber);
        Close();
    }

    private void OnShopBuyComplete(int shopID, Result_SHOP_BUY buyResult)
    {
        if (isWaitingPurchase == false || selectShopData == null || selectShopData.shopId != shopID)
            return;

        isWaitingPurchase = false;

        // The GUI is hidden for the capsule direction; its repeat buys the same grade again.
        RewardType priceType;
        int price = ShopManager.GetPrice(selectShopData, out priceType);
        GUIManager.instance.SetActiveForDirect(false);
        ShopManager.instance.temporyItemSprietName = SpriteManager.GetShopMoneyIconName(priceType);
        ShopManager.instance.temporyItemAtlas = AtlasManager.GetAtlasRewardType(priceType);
        ShopManager.instance.temporyPriceText = ShopListItem.GetPriceText(priceType, price);
        GachaManager.instance.StartDirection(selectShopData, OnRepurchase, buyResult, WindowType.GachaShop);
    }

    private void OnRepurchase()
    {
        TryPurchase();
    }

    private void OnClickClose(GameObject go)
    {
        SoundManager.PlayTouchSound(UITouchSoundType.ButtonCancel);
        Close();
    }
}
