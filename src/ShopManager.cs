using System;
using System.Collections.Generic;

/// <summary>
/// The player's side of the shop: first purchases, purchase tiers, the shop's sale events, what
/// the shop windows hand each other (list and tab to open, start item, the price shown in a
/// confirmation), and the checks made before a purchase is sent: can the price be paid, is there
/// room for what it gives, is the purchase limit reached.
/// Prices: a product is sold for the first currency whose price is not negative, checked in the
/// order real cash, rubies (gamecashPrice), friendship points, coins, gold, capsule keys
/// (itemPrice), as the shop windows show it; a price of 0 is free.
/// </summary>
public class ShopManager
{
    public static ShopManager instance = new ShopManager();

    /// <summary>
    /// Prices in real cash are in yuan (CashPriceTable.cny).
    /// </summary>
    public const string CurrencyCode = "CNY";

    /// <summary>
    /// The item an itemPrice is paid in: the capsule key of the capsule shop.
    /// </summary>
    public const int CapsuleKeyItemId = 0x250001;

    /// <summary>
    /// Texts of the shop's own notices (section "ShopGuideMessage" of the string table).
    /// </summary>
    public enum ShopGuideMessage
    {
        NotEnoughPrice,
        NotEnoughCashGoToShop,
        EquipmentInventoryFull,
    }

    /// <summary>
    /// What a shop message box shows besides its message: the price (text, icon sprite and atlas),
    /// a second message line, and for a count box how many are bought.
    /// </summary>
    public class ShopMessageBoxData : MessageBoxData
    {
        public OpenMessageBoxType openType;
        public string priceText = string.Empty;
        public string subMessage = string.Empty;
        public string priceSpriteName = string.Empty;
        public UIAtlas priceAtlas;
        public int itemCount;
        public string itemSpriteName = string.Empty;
        public UIAtlas itemAtlas;
    }

    /// <summary>
    /// The amounts of a count box (OpenMessageBoxType.CountPopupGUI): how many, the price of one,
    /// the price of all.
    /// </summary>
    public class PotionCountData
    {
        public int count;
        public int price;
        public int totalPrice;
    }

    /// <summary>
    /// Shop ids (numbers) of the products bought at least once.
    /// </summary>
    public HashSet<int> firstPurchases = new HashSet<int>();

    public int monthTier;
    public int totalTier;

    /// <summary>
    /// The shop's sale events as the server lists them (GET_MY_SHOP_EVENT_INFO); an event's number
    /// (event_no of a purchase) is its place in this list.
    /// </summary>
    public List<ShopEventInfo> eventInfoList = new List<ShopEventInfo>();

    /// <summary>
    /// Number of the sale event running now, as ProcessEventOpen found it; -1 when none runs.
    /// </summary>
    public int currentEventNumber = -1;

    /// <summary>
    /// Version of the shop list the client holds, sent with the shop list request; -1 for none.
    /// </summary>
    public int shopOpenTimeIdx = -1;

    /// <summary>
    /// The shop list (ShopListTable.shoplistId) the normal shop opens at, and the one to go back
    /// to when the shop header's close button is pressed; -1 for none.
    /// </summary>
    public int ShopListTableID = -1;
    public int preShopListTableID = -1;

    /// <summary>
    /// Tab the event coin shop opens at once, -1 for its first tab.
    /// </summary>
    public int selectedEventTab = -1;

    /// <summary>
    /// Product a shop list is to show first, -1 for none; a list clears it when shown.
    /// </summary>
    public int startItemID = -1;

    /// <summary>
    /// The price of the purchase being confirmed, as its window showed it: icon sprite, icon
    /// atlas and text. The capsule direction shows them again for a repeat purchase.
    /// </summary>
    public string temporyItemSprietName = string.Empty;
    public UIAtlas temporyItemAtlas;
    public string temporyPriceText = string.Empty;

    public PotionCountData potionCountData = new PotionCountData();

    #region First purchase
    public void AddFirstPurchase(int shopCode)
    {
        firstPurchases.Add(shopCode);
    }

    public bool IsHaveFirstPurchase(int shopCode)
    {
        return firstPurchases.Contains(shopCode);
    }
    #endregion

    public string GetCurrencyCode()
    {
        return CurrencyCode;
    }

    #region Sale events
    /// <summary>
    /// The sale event of a product, running or not; null when it has none.
    /// </summary>
    public ShopEventInfo GetEventInfo(int shopId, ShopSellEventType sellEventType)
    {
        return eventInfoList.Find(info => info.shopId == shopId && info.sellEventType == sellEventType);
    }

    /// <summary>
    /// The sale event of a product that runs now; null when none does.
    /// </summary>
    public ShopEventInfo GetProceedEventInfo(int shopId, ShopSellEventType sellEventType)
    {
        DateTime now = UtilFunc.GetUtcNow();
        return eventInfoList.Find(info => info.shopId == shopId && info.sellEventType == sellEventType && IsProceeding(info, now));
    }

    /// <summary>
    /// Takes the sale event that runs now as the current one (the first in the list that runs),
    /// so that purchases name it; none running leaves -1.
    /// </summary>
    public void ProcessEventOpen()
    {
        DateTime now = UtilFunc.GetUtcNow();
        currentEventNumber = eventInfoList.FindIndex(info => IsProceeding(info, now));
    }

    /// <summary>
    /// ShopEventInfo.IsProceeding in UTC: the event's dates without a zone are the game's time.
    /// </summary>
    private static bool IsProceeding(ShopEventInfo info, DateTime utcNow)
    {
        return info != null && utcNow >= UtilFunc.ToUniversalTime(info.startDate) && utcNow < UtilFunc.ToUniversalTime(info.endDate);
    }
    #endregion

    #region Purchase checks
    /// <summary>
    /// Whether the lord can pay the product's price. A real cash price is not the caller's to
    /// send: its order is asked for (SendShopEnableBuy, whose replies have the store charge it and
    /// tell the player when it does not) and false is returned. Too few rubies asks
    /// whether to go to the cash shop (onGoToCashShop runs when the player goes, e.g. to close the
    /// window that asked); too little of another currency is told. A null product cannot be
    /// bought.
    /// </summary>
    public bool IsEnablePurchasePrice(ShopData shopData, Action onGoToCashShop = null)
    {
        if (shopData == null)
        {
            return false;
        }

        if (shopData.cashPrice >= 0)
        {
            NetworkManager.instance.SendShopEnableBuy(shopData.shopId.ToString("X"));
            return false;
        }

        RewardType priceType;
        int price = GetPrice(shopData, out priceType);
        if (price <= 0)
        {
            return true;
        }

        if (GetHoldCount(priceType) >= price)
        {
            return true;
        }

        if (priceType == RewardType.RedRuby)
        {
            GuideToCashShop(string.Empty, onGoToCashShop);
        }
        else
        {
            AlarmManager.instance.AlarmClientMessage(string.Format(GetText(ShopGuideMessage.NotEnoughPrice), StringTableManager.GetString(priceType)));
        }
        return false;
    }

    /// <summary>
    /// Whether the lord has cost of the currency; when not, asks whether to go to the cash shop,
    /// with the message given or, for None, the shop's own.
    /// </summary>
    public bool CheckCostAndGuidanceShop(CostType costType, int cost, ShopPopupMessage message)
    {
        RewardType priceType = GetRewardType(costType);
        if (cost <= 0 || GetHoldCount(priceType) >= cost)
        {
            return true;
        }

        GuideToCashShop(message == ShopPopupMessage.None ? string.Empty : StringTableManager.GetString(message), null);
        return false;
    }

    /// <summary>
    /// Whether the product may still be bought within its purchase limit (its count in the
    /// limit's period, LimitCountManager); a product without a limit always may. With
    /// isShowMessage a reached limit is told.
    /// </summary>
    public bool IsEnableDailyPurchase(int shopId, bool isShowMessage)
    {
        ShopData shopData = ShopDataManager.GetData(shopId);
        if (shopData == null
            || (LimitCountPeriodType)shopData.purchaselimittype == LimitCountPeriodType.None
            || shopData.purchasecountperlimit < 0)
        {
            return true;
        }

        int purchaseCount = LimitCountManager.instance.GetLimitCount(LimitCountType.ShopPurchaseCount, shopId);
        if (purchaseCount < shopData.purchasecountperlimit)
        {
            return true;
        }

        if (isShowMessage)
        {
            AlarmManager.instance.AlarmClientMessage(StringTableManager.GetString(ShopPopupMessage.DailyPurchasedItem));
        }
        return false;
    }

    /// <summary>
    /// Whether the equipment inventory has room for what a purchase gives: it is full when it
    /// holds fullRate percent of its slots (0 or less: all of them). A full inventory refuses,
    /// and with isShowMessage says so. While the slot count is not known there is no limit.
    /// </summary>
    public bool IsCanPurchaseEquipment(bool isShowMessage, int fullRate)
    {
        int maxCount = LordUserManager.instance.lordUser.maxEquipmentCount;
        if (maxCount < 0)
        {
            return true;
        }

        if (fullRate <= 0 || fullRate > 100)
        {
            fullRate = 100;
        }

        int fullCount = (int)Math.Ceiling(maxCount * fullRate / 100.0);
        if (InventoryEquipmentManager.instance.count < fullCount)
        {
            return true;
        }

        if (isShowMessage)
        {
            AlarmManager.instance.AlarmClientMessage(GetText(ShopGuideMessage.EquipmentInventoryFull));
        }
        return false;
    }

    /// <summary>
    /// The equipment grade a product gives: the grade of the equipment it sells; -1 for a
    /// product that sells no equipment (or is unknown).
    /// </summary>
    public int GetEquipGradeFromShopData(int shopId)
    {
        ShopData shopData = ShopDataManager.GetData(shopId);
        if (shopData == null)
        {
            return -1;
        }

        EquipTable equipTable = EquipTableManager.GetData(shopData.itemId);
        return equipTable != null ? equipTable.equipGrade : -1;
    }
    #endregion

    #region Message boxes
    /// <summary>
    /// Opens a shop message box (queued with MessageBoxManager): a purchase confirmation
    /// (NormalPopupGUI, SubWindow over another window), a count box (CountPopupGUI) or a done
    /// notice (CompletedPopupGUI, which has no answer to wait for). resultHandler hears the
    /// player's answer: a box with one asks, with OK and Cancel whatever buttonType says (the
    /// capsule shops pass OK with their questions); buttonType sets the buttons of a box without.
    /// </summary>
    public ShopMessageBoxData OpenShopMessageBox(OpenMessageBoxType openType, MessageBoxData.DelegateResultHanlder resultHandler, string message,
        string priceText = "", string subMessage = "", string priceSpriteName = "", int itemCount = 0, string itemSpriteName = "",
        MessageBoxShowType buttonType = MessageBoxShowType.OK, string okButtonText = null, string cancelButtonText = null,
        UIAtlas itemAtlas = null, UIAtlas priceAtlas = null)
    {
        ShopMessageBoxData data = new ShopMessageBoxData();
        data.openType = openType;
        data.SetMessageBoxData(message ?? string.Empty, resultHandler, resultHandler != null ? MessageBoxShowType.OK_CANCEL : buttonType);
        data.priceText = priceText ?? string.Empty;
        data.subMessage = subMessage ?? string.Empty;
        data.priceSpriteName = priceSpriteName ?? string.Empty;
        data.priceAtlas = priceAtlas;
        data.itemCount = itemCount;
        data.itemSpriteName = itemSpriteName ?? string.Empty;
        data.itemAtlas = itemAtlas;
        data.OKButtonText = okButtonText ?? string.Empty;
        data.cancelButtonText = cancelButtonText ?? string.Empty;
        if (openType == OpenMessageBoxType.CountPopupGUI)
        {
            data.AddExpandParam(potionCountData);
        }

        MessageBoxData boxData = data;
        MessageBoxManager.instance.RequestOpen(ref boxData);
        return data;
    }

    /// <summary>
    /// Sets what the next count box shows: how many, the price of one, the price of all.
    /// </summary>
    public void SetPotionCountData(int count, int price, int totalPrice)
    {
        potionCountData = new PotionCountData();
        potionCountData.count = count;
        potionCountData.price = price;
        potionCountData.totalPrice = totalPrice;
    }
    #endregion

    #region Prices
    /// <summary>
    /// The price of a product and its currency, in the shop's order; 0 and None when every price
    /// is negative.
    /// </summary>
    public static int GetPrice(ShopData shopData, out RewardType priceType)
    {
        priceType = RewardType.None;
        if (shopData == null)
        {
            return 0;
        }

        if (shopData.cashPrice >= 0)
        {
            priceType = RewardType.RealCash;
            return shopData.cashPrice;
        }
        if (shopData.gamecashPrice >= 0)
        {
            priceType = RewardType.RedRuby;
            return shopData.gamecashPrice;
        }
        if (shopData.friendPrice >= 0)
        {
            priceType = RewardType.FriendshipPoint;
            return shopData.friendPrice;
        }
        if (shopData.coinPrice >= 0)
        {
            priceType = RewardType.Coin;
            return shopData.coinPrice;
        }
        if (shopData.goldPrice >= 0)
        {
            priceType = RewardType.Gold;
            return shopData.goldPrice;
        }
        if (shopData.itemPrice >= 0)
        {
            priceType = RewardType.CapsuleKey;
            return shopData.itemPrice;
        }
        return 0;
    }

    /// <summary>
    /// How much of a currency the lord holds (a value not known yet counts as none).
    /// </summary>
    private static int GetHoldCount(RewardType priceType)
    {
        LordUser lordUser = LordUserManager.instance.lordUser;
        int count;
        switch (priceType)
        {
            case RewardType.RedRuby:
                count = lordUser.cash;
                break;
            case RewardType.FriendshipPoint:
                count = lordUser.friendShipPoint;
                break;
            case RewardType.Coin:
                count = lordUser.coin;
                break;
            case RewardType.Gold:
                count = lordUser.gold;
                break;
            case RewardType.CapsuleKey:
                count = InventoryItemManager.instance.GetItemCount(CapsuleKeyItemId);
                break;
            default:
                count = 0;
                break;
        }
        return Math.Max(count, 0);
    }

    private static RewardType GetRewardType(CostType costType)
    {
        switch (costType)
        {
            case CostType.Cash:
                return RewardType.RedRuby;
            default:
                return RewardType.None;
        }
    }

    /// <summary>
    /// Tells the lord that rubies are short and asks whether to go to the cash shop; going runs
    /// onGoToCashShop and asks the server for the shop list at the ruby products, whose reply
    /// opens the shop.
    /// </summary>
    private void GuideToCashShop(string message, Action onGoToCashShop)
    {
        if (string.IsNullOrEmpty(message))
        {
            message = string.Format(GetText(ShopGuideMessage.NotEnoughCashGoToShop), StringTableManager.GetString(RewardType.RedRuby));
        }

        AlarmManager.instance.AlarmClientMessage(message, delegate(MessageBoxResult result)
        {
            if (result.resultType != MessageBoxResultType.OK)
            {
                return;
            }

            if (onGoToCashShop != null)
            {
                onGoToCashShop();
            }

            ShopData cashProduct = Array.Find(ShopDataManager.instance.data, row => row.category == (int)ShopCategory.Jewel);
            ShopSuggestionTableManager.instance.ShopType = ShopType.NormalShop;
            ShopListTableID = cashProduct != null ? cashProduct.tabId : -1;
            NetworkManager.instance.SendShopDataList();
        });
    }
    #endregion

    private static string GetText(ShopGuideMessage key)
    {
        return StringTableManager.GetText("ShopGuideMessage", key.ToString());
    }
}
