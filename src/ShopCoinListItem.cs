using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Draws a contents shop product (ShopContentsData) in the shop row it sits on: the gold, honor
/// and guild shops sell the shop table's product of the same shop id for purchaseNum of their coin
/// (purchaseType is the coin's item code), within the product's own purchase limit. A tap asks
/// whether to buy one and sends the contents shop purchase. Enabled only on the rows of a contents
/// shop list; it draws in the widgets of the row's ShopListItem.
/// </summary>
public class ShopCoinListItem : MonoBehaviour
{
    [System.NonSerialized]
    public ShopContentsData currentContentsData;

    [System.NonSerialized]
    public RewardType priceType = RewardType.None;

    private ShopListItem shopListItem;

    private ShopListItem row
    {
        get
        {
            if (shopListItem == null)
                shopListItem = GetComponent<ShopListItem>();
            return shopListItem;
        }
    }

    protected virtual void OnEnable()
    {
        if (row != null)
            UIEventListener.Get(row.selectButton.gameObject).onClick += OnClickSelect;
        EventGenerator.instance.OnContentsShopEvent += OnContentsShopEvent;
        EventGenerator.instance.OnContentsShopBuyAllEvent += OnContentsShopBuyAllEvent;
    }

    protected virtual void OnDisable()
    {
        if (row != null && row.selectButton != null)
            UIEventListener.Get(row.selectButton.gameObject).onClick -= OnClickSelect;
        if (EventGenerator.instance != null)
        {
            EventGenerator.instance.OnContentsShopEvent -= OnContentsShopEvent;
            EventGenerator.instance.OnContentsShopBuyAllEvent -= OnContentsShopBuyAllEvent;
        }
    }

    /// <summary>
    /// Shows a contents shop product priced in priceType (None shows no price).
    /// </summary>
    public void SetShopData(ShopContentsData shopContentsData, RewardType priceType)
    {
        currentContentsData = shopContentsData;
        this.priceType = priceType;
        UpdateItem();
    }

    public void UpdateItem()
    {
        if (row != null)
            row.ShowContentsShopData(currentContentsData, priceType);
    }

    private void OnClickSelect(GameObject go)
    {
        if (currentContentsData == null)
            return;

        if (CheckContentsPurchase(currentContentsData, priceType) == false)
        {
            SoundManager.PlayTouchSound(UITouchSoundType.ButtonCancel);
            return;
        }

        SoundManager.PlayTouchSound(UITouchSoundType.ButtonOK);
        AskContentsPurchase(currentContentsData, priceType, OnConfirmPurchase);
    }

    private void OnConfirmPurchase(MessageBoxResult result)
    {
        if (result.resultType != MessageBoxResultType.OK)
            return;

        SendContentsPurchase(currentContentsData, priceType);
    }

    private void OnContentsShopEvent(ContentsShopEvent contentsShopEvent, int shopID, int itemID)
    {
        // A purchase of this product changes its limit count.
        if (contentsShopEvent == ContentsShopEvent.ResponseBuyContentShopItem && currentContentsData != null && currentContentsData.shopId == shopID)
        {
            UpdateItem();
        }
    }

    private void OnContentsShopBuyAllEvent(ContentsShopEvent contentsShopEvent, List<int> shopIDList)
    {
        if (contentsShopEvent == ContentsShopEvent.ResponseBuyContentShopItem && currentContentsData != null && shopIDList != null && shopIDList.Contains(currentContentsData.shopId))
        {
            UpdateItem();
        }
    }

    #region Contents shop purchase
    /// <summary>
    /// How much of a contents shop coin the lord holds: the event coin, the lord's currencies, or
    /// else the coin item (coinItemCode, the product's purchaseType) in the inventory. A value not
    /// known yet counts as none.
    /// </summary>
    public static int GetHoldCoin(RewardType priceType, int coinItemCode)
    {
        LordUser lordUser = LordUserManager.instance.lordUser;
        int count;
        switch (priceType)
        {
            case RewardType.CoinEvent:
                count = lordUser.eventCoin;
                break;
            case RewardType.Gold:
                count = lordUser.gold;
                break;
            case RewardType.Coin:
                count = lordUser.coin;
                break;
            case RewardType.RedRuby:
                count = lordUser.cash;
                break;
            case RewardType.FriendshipPoint:
                count = lordUser.friendShipPoint;
                break;
            case RewardType.ManaStone:
                count = lordUser.manaStone;
                break;
            default:
                count = InventoryItemManager.instance.GetItemCount(coinItemCode);
                break;
        }
        return Mathf.Max(count, 0);
    }

    /// <summary>
    /// The name of a contents shop coin: the running coin event's own name for the event coin.
    /// </summary>
    public static string GetCoinName(RewardType priceType)
    {
        if (priceType == RewardType.CoinEvent)
            return EventManager.instance.coinEventName;
        return StringTableManager.GetString(priceType);
    }

    /// <summary>
    /// Whether one more of the product may be bought: below its limit and with enough of the coin.
    /// When not, the lord is told why.
    /// </summary>
    public static bool CheckContentsPurchase(ShopContentsData contentsData, RewardType priceType)
    {
        if (contentsData == null)
            return false;

        int purchaseCount = LimitCountManager.instance.GetLimitCount(LimitCountType.ShopPurchaseCount, contentsData.shopId);
        if (contentsData.purchasecountperlimit >= 0 && purchaseCount >= contentsData.purchasecountperlimit)
        {
            AlarmManager.instance.AlarmClientMessage(StringTableManager.GetString(ShopPopupMessage.DailyPurchasedItem), null, false);
            return false;
        }

        if (GetHoldCoin(priceType, contentsData.purchaseType) < contentsData.purchaseNum)
        {
            AlarmManager.instance.AlarmClientMessage(string.Format(StringTableManager.GetString(ClientMessage.NotEnoughEventCoin), GetCoinName(priceType)), null, false);
            return false;
        }
        return true;
    }

    /// <summary>
    /// Asks whether to buy one of the product for its coin price; resultHandler hears the answer.
    /// </summary>
    public static void AskContentsPurchase(ShopContentsData contentsData, RewardType priceType, MessageBoxData.DelegateResultHanlder resultHandler)
    {
        ShopData product = ShopDataManager.GetData(contentsData.shopId);
        string productName = product != null ? product.name : string.Empty;
        string message = string.Format(StringTableManager.GetString(ShopPopupMessage.BuyItem), productName);

        ShopManager.instance.OpenShopMessageBox(OpenMessageBoxType.NormalPopupGUI, resultHandler, message,
            ShopListItem.GetPriceText(priceType, contentsData.purchaseNum), string.Empty, SpriteManager.GetShopMoneyIconName(priceType), 0, string.Empty,
            MessageBoxShowType.OK_CANCEL, null, null, null, AtlasManager.GetAtlasRewardType(priceType));
    }

    /// <summary>
    /// Sends the purchase of one of the product (its shop id as a hex string) when it may still be
    /// bought; returns whether it was sent.
    /// </summary>
    public static bool SendContentsPurchase(ShopContentsData contentsData, RewardType priceType)
    {
        if (CheckContentsPurchase(contentsData, priceType) == false)
            return false;

        NetworkManager.instance.SendContentsShopBuy(contentsData.shopId.ToString("X"), 1);
        return true;
    }
    #endregion
}
