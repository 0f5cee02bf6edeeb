using UnityEngine;

/// <summary>
/// One product row of a shop list (a ShopData): its name, picture and frame, its badge, what it
/// gives (gold, mana stones, a hero, a gene, an item), its price in the currency it is sold for and
/// its purchase limit; a tap on the select button asks whether to buy it and sends the purchase.
/// The row's widgets are shared: ShopCoinListItem (contents shop products) and ShopEquipListItem
/// (equipment products) draw in them too, so every row carries both, and a list enables the script
/// it draws its rows with (ShopListGUI, GoldShopListGUI, ShopRecommendGUI).
/// </summary>
[RequireComponent(typeof(ShopCoinListItem), typeof(ShopEquipListItem))]
public class ShopListItem : MonoBehaviour
{
    public UILabel titleLabel;
    public UISprite frameSprite;
    public UISprite shopItemSprite;
    public ShopIconSprite shopItemSpriteRecommend;
    public UIButton selectButton;
    public SpriteOnOff uiRecommendButton;

    public GameObject newShopProduct;
    public GameObject hotShopProduct;

    // The price, one group per currency: rubies, friendship points, real money, and every other
    // currency (coins, gold, capsule keys, the contents shops' coins) with its icon.
    public GameObject cashParentGameObject;
    public UILabel cashPriceLabel;
    public GameObject friendPointParentGameObject;
    public UILabel friendPointPriceLabel;
    public GameObject realMoneyGameObject;
    public UILabel realMoneyLabel;
    public GameObject coinPriceParentGameObject;
    public UILabel coinPriceLabel;
    public UISprite coinPriceSprite;

    // What the product gives.
    public GameObject goldCountLabelParentGo;
    public UILabel goldCountLabel;
    public GameObject manastoneCountLabelParentGo;
    public UILabel manastoneCountLabel;
    public GameObject currentMonsterCountParent;
    public UILabel currentMonsterCountLabel;
    public GameObject geneImageParent;
    public UISprite geneImageSprite;
    public GameObject portraitParentObject;

    public GameObject firstPurchaseLabelParent;
    public UILabel firstPurchaseLabel;
    public UILabel limitCountLabel;
    /// <summary>
    /// Sold-out cover: shown once the purchase limit is reached.
    /// </summary>
    public GameObject disablePurchase;
    public UILabel disablePurchaseLabel;

    /// <summary>
    /// The product the row shows (null for a contents shop product missing from the shop table).
    /// </summary>
    [System.NonSerialized]
    public ShopData currentShopData;

    /// <summary>
    /// Portrait of what the product gives (hero, equipment, item), made under portraitParentObject
    /// the first time a product needs one.
    /// </summary>
    private RewardIcon portraitIcon;

    private static readonly Color[] frameColors =
    {
        Color.white,
        new Color(0.45f, 0.85f, 0.35f),
        new Color(0.3f, 0.6f, 1f),
        new Color(0.7f, 0.4f, 1f),
        new Color(1f, 0.75f, 0.2f),
    };

    protected virtual void Awake()
    {
        disablePurchaseLabel.text = StringTableManager.GetString(UIText.ShopSoldOut);
        uiRecommendButton.gameObject.SetActive(false);
    }

    protected virtual void Start()
    {
    }

    protected virtual void OnEnable()
    {
        UIEventListener.Get(selectButton.gameObject).onClick += OnClickSelect;
        EventGenerator.instance.OnShopBuyComplete += OnShopBuyComplete;
    }

    protected virtual void OnDisable()
    {
        if (selectButton != null)
            UIEventListener.Get(selectButton.gameObject).onClick -= OnClickSelect;
        if (EventGenerator.instance != null)
            EventGenerator.instance.OnShopBuyComplete -= OnShopBuyComplete;
    }

    protected virtual void OnDestroy()
    {
        if (shopItemSpriteRecommend != null)
            shopItemSpriteRecommend.Clear();
    }

    public virtual void SetShopData(ShopData shopData)
    {
        ShowShopData(shopData);
    }

    #region Drawing
    /// <summary>
    /// Draws a shop product: every optional group is hidden first, so a recycled row keeps nothing
    /// of its previous product.
    /// </summary>
    public void ShowShopData(ShopData shopData)
    {
        currentShopData = shopData;
        ResetGroups();
        if (shopData == null)
        {
            titleLabel.text = string.Empty;
            return;
        }

        ShowProduct(shopData);

        RewardType priceType;
        int price = ShopManager.GetPrice(shopData, out priceType);
        ShowPrice(priceType, price);

        // The first purchase bonus shows until the product has been bought once.
        if (shopData.countBonus > 0 && ShopManager.instance.IsHaveFirstPurchase(shopData.shopId) == false)
        {
            firstPurchaseLabel.text = string.Format(StringTableManager.GetString(UIText.ShopFirstPurchaseBonus), shopData.countBonus);
            firstPurchaseLabelParent.SetActive(true);
        }

        // A product without a period (None) or without a count (-1) has no limit.
        int limitCount = shopData.purchasecountperlimit;
        if ((LimitCountPeriodType)shopData.purchaselimittype == LimitCountPeriodType.None)
            limitCount = -1;
        ShowLimitCount(LimitCountManager.instance.GetLimitCount(LimitCountType.ShopPurchaseCount, shopData.shopId), limitCount);
    }

    /// <summary>
    /// Draws a contents shop product (gold, honor, guild and event coin shops): the shop table's
    /// product of the same shop id, sold for purchaseNum of the list's coin within its own limit.
    /// </summary>
    public void ShowContentsShopData(ShopContentsData contentsData, RewardType priceType)
    {
        currentShopData = null;
        ResetGroups();
        if (contentsData == null)
        {
            titleLabel.text = string.Empty;
            return;
        }

        ShopData product = ShopDataManager.GetData(contentsData.shopId);
        currentShopData = product;
        if (product != null)
        {
            ShowProduct(product);
        }
        else
        {
            titleLabel.text = string.Empty;
        }

        ShowPrice(priceType, contentsData.purchaseNum);
        ShowLimitCount(LimitCountManager.instance.GetLimitCount(LimitCountType.ShopPurchaseCount, contentsData.shopId), contentsData.purchasecountperlimit);
    }

    /// <summary>
    /// Name, picture, frame, badge and what the product gives.
    /// </summary>
    private void ShowProduct(ShopData shopData)
    {
        titleLabel.text = shopData.name;
        shopItemSprite.atlas = AtlasManager.GetAtlasAsShopData(shopData);
        shopItemSprite.spriteName = SpriteManager.GetSpriteAsShopData(shopData);
        shopItemSprite.gameObject.SetActive(true);
        SetColor(shopData.frame);
        SetIconTag(shopData.iconTag);
        ShowContents(shopData);
    }

    /// <summary>
    /// Hides every optional group: prices, counts, portrait, gene, badges, first purchase, limit and
    /// sold-out cover.
    /// </summary>
    public void ResetGroups()
    {
        newShopProduct.SetActive(false);
        hotShopProduct.SetActive(false);
        cashParentGameObject.SetActive(false);
        friendPointParentGameObject.SetActive(false);
        realMoneyGameObject.SetActive(false);
        coinPriceParentGameObject.SetActive(false);
        goldCountLabelParentGo.SetActive(false);
        manastoneCountLabelParentGo.SetActive(false);
        currentMonsterCountParent.SetActive(false);
        geneImageParent.SetActive(false);
        portraitParentObject.SetActive(false);
        firstPurchaseLabelParent.SetActive(false);
        limitCountLabel.gameObject.SetActive(false);
        disablePurchase.SetActive(false);
        shopItemSprite.gameObject.SetActive(false);
        if (shopItemSpriteRecommend != null)
            shopItemSpriteRecommend.gameObject.SetActive(false);
    }

    /// <summary>
    /// Tints the row's frame by the shop table's frame number; an unknown number keeps it plain.
    /// </summary>
    public void SetColor(int frame)
    {
        if (frameSprite == null)
            return;
        frameSprite.color = (frame >= 0 && frame < frameColors.Length) ? frameColors[frame] : Color.white;
    }

    /// <summary>
    /// The "new" or "hot" badge of the product's icon tag (its low byte).
    /// </summary>
    public void SetIconTag(int iconTag)
    {
        ShopIconTag tag = (ShopIconTag)(byte)iconTag;
        newShopProduct.SetActive(tag == ShopIconTag.New);
        hotShopProduct.SetActive(tag == ShopIconTag.Hot);
    }

    /// <summary>
    /// The price in its currency; None shows no price. Real money is shown in yuan from the cash
    /// price table (the product's cashPrice is its price tier).
    /// </summary>
    public void ShowPrice(RewardType priceType, int price)
    {
        switch (priceType)
        {
            case RewardType.None:
                break;

            case RewardType.RealCash:
                realMoneyLabel.text = GetPriceText(priceType, price);
                realMoneyGameObject.SetActive(true);
                break;

            case RewardType.RedRuby:
                cashPriceLabel.text = GetPriceText(priceType, price);
                cashParentGameObject.SetActive(true);
                break;

            case RewardType.FriendshipPoint:
                friendPointPriceLabel.text = GetPriceText(priceType, price);
                friendPointParentGameObject.SetActive(true);
                break;

            default:
                coinPriceLabel.text = GetPriceText(priceType, price);
                coinPriceSprite.atlas = AtlasManager.GetAtlasRewardType(priceType);
                coinPriceSprite.spriteName = SpriteManager.GetShopMoneyIconName(priceType);
                coinPriceParentGameObject.SetActive(true);
                break;
        }
    }

    /// <summary>
    /// "Bought n/limit", and the sold-out cover once the limit is reached; a negative limit is no
    /// limit and shows neither.
    /// </summary>
    public void ShowLimitCount(int purchaseCount, int limitCount)
    {
        if (limitCount < 0)
        {
            limitCountLabel.gameObject.SetActive(false);
            disablePurchase.SetActive(false);
            return;
        }

        limitCountLabel.text = string.Format(StringTableManager.GetString(UIText.ShopPurchaseLimitCount), purchaseCount, limitCount);
        limitCountLabel.gameObject.SetActive(true);
        disablePurchase.SetActive(purchaseCount >= limitCount);
    }

    /// <summary>
    /// What the product gives: the gold or mana stone count, the gene, or the portrait of the hero
    /// or item with the count of that hero owned. A product whose itemCategory names no resource
    /// gives the currency of its shop category. Equipment is drawn by ShopEquipListItem.
    /// </summary>
    private void ShowContents(ShopData shopData)
    {
        ServerResourceType resourceType = EnumFunctions.instance.GetServerResourceType((ShopItemCategory)shopData.itemCategory);
        if (resourceType == ServerResourceType.None)
        {
            switch ((ShopCategory)shopData.category)
            {
                case ShopCategory.Gold:
                    resourceType = ServerResourceType.Gold;
                    break;
                case ShopCategory.ManaStone:
                    resourceType = ServerResourceType.Manastone;
                    break;
                case ShopCategory.Gene:
                    resourceType = ServerResourceType.Gene;
                    break;
            }
        }

        switch (resourceType)
        {
            case ServerResourceType.Gold:
                goldCountLabel.text = GetCountText(shopData.count, shopData.countBonus);
                goldCountLabelParentGo.SetActive(true);
                break;

            case ServerResourceType.Manastone:
                manastoneCountLabel.text = GetCountText(shopData.count, shopData.countBonus);
                manastoneCountLabelParentGo.SetActive(true);
                break;

            case ServerResourceType.Gene:
                geneImageSprite.atlas = AtlasManager.GetAtlasRewardType(RewardType.Gene);
                geneImageSprite.spriteName = SpriteManager.GetRewardType(RewardType.Gene);
                geneImageParent.SetActive(true);
                break;

            case ServerResourceType.Monster:
                {
                    RewardIcon icon = GetPortraitIcon();
                    icon.ShowIconAsMonster(shopData.itemId, true);
                    icon.gameObject.SetActive(true);
                    portraitParentObject.SetActive(true);
                    shopItemSprite.gameObject.SetActive(false);

                    int ownedCount = 0;
                    foreach (InventoryMonsterData monster in InventoryMonsterManager.instance.items)
                    {
                        if (monster.dataId == shopData.itemId)
                            ownedCount++;
                    }
                    currentMonsterCountLabel.text = string.Format("{0} {1}", StringTableManager.GetString(ShopPopupMessage.CurrentCountDesc),
                        string.Format(StringTableManager.GetString(UIText.StatInteger), ownedCount));
                    currentMonsterCountParent.SetActive(true);
                }
                break;

            case ServerResourceType.Item:
                {
                    Item item = ItemManager.GetItem(shopData.itemId);
                    if (item == null)
                        break;
                    RewardIcon icon = GetPortraitIcon();
                    icon.ShowIconAsItem(item, shopData.count);
                    icon.gameObject.SetActive(true);
                    portraitParentObject.SetActive(true);
                    shopItemSprite.gameObject.SetActive(false);
                }
                break;
        }
    }

    /// <summary>
    /// The reward icon under portraitParentObject, made from the shared prefab on first use.
    /// </summary>
    public RewardIcon GetPortraitIcon()
    {
        if (portraitIcon == null)
        {
            WidgetGUIPrefabs prefabs = GUIManager.instance.GetWindow(WindowType.WidgetGUIPrefabs) as WidgetGUIPrefabs;
            portraitIcon = Object.Instantiate(prefabs.rewardIconPrefab) as RewardIcon;
            UtilFunc.SetTransform(portraitIcon.gameObject, portraitParentObject.transform, prefabs.rewardIconPrefab.transform);
            portraitIcon.transform.localPosition = Vector3.zero;
        }
        return portraitIcon;
    }

    private static string GetCountText(int count, int countBonus)
    {
        if (countBonus > 0)
            return string.Format(StringTableManager.GetString(UIText.ShopCountWithBonus), count, countBonus);
        return string.Format(StringTableManager.GetString(UIText.StatInteger), count);
    }

    /// <summary>
    /// A price as the shop shows it: the amount, or for real money its yuan price.
    /// </summary>
    public static string GetPriceText(RewardType priceType, int price)
    {
        if (priceType == RewardType.RealCash)
        {
            CashPriceTable cashPrice = CashPriceTableManager.GetDataWithValue(0, price);
            return string.Format(StringTableManager.GetString(UIText.ShopRealMoneyPrice), cashPrice != null ? cashPrice.cny : price);
        }
        return string.Format(StringTableManager.GetString(UIText.StatInteger), price);
    }
    #endregion

    #region Purchase
    protected virtual void OnClickSelect(GameObject go)
    {
        if (currentShopData == null)
            return;

        // A product at its limit is told so and not asked for.
        if (ShopManager.instance.IsEnableDailyPurchase(currentShopData.shopId, true) == false)
        {
            SoundManager.PlayTouchSound(UITouchSoundType.ButtonCancel);
            return;
        }

        SoundManager.PlayTouchSound(UITouchSoundType.ButtonOK);
        AskPurchase(currentShopData, OnConfirmPurchase);
    }

    private void OnConfirmPurchase(MessageBoxResult result)
    {
        if (result.resultType != MessageBoxResultType.OK)
            return;

        SendPurchase(currentShopData);
    }

    /// <summary>
    /// Asks whether to buy one of the product, with its price; a product with a purchase limit
    /// tells how many were bought in the limit's period. resultHandler hears the answer.
    /// </summary>
    public static void AskPurchase(ShopData shopData, MessageBoxData.DelegateResultHanlder resultHandler)
    {
        RewardType priceType;
        int price = ShopManager.GetPrice(shopData, out priceType);

        string message;
        LimitCountPeriodType periodType = (LimitCountPeriodType)shopData.purchaselimittype;
        if (periodType != LimitCountPeriodType.None && shopData.purchasecountperlimit >= 0)
        {
            int purchaseCount = LimitCountManager.instance.GetLimitCount(LimitCountType.ShopPurchaseCount, shopData.shopId);
            ShopPopupMessage format = periodType == LimitCountPeriodType.Daily ? ShopPopupMessage.BuyDailyLimitCount : ShopPopupMessage.BuyPeriodLimitCount;
            message = string.Format(StringTableManager.GetString(format), shopData.name, purchaseCount, shopData.purchasecountperlimit);
        }
        else
        {
            message = string.Format(StringTableManager.GetString(ShopPopupMessage.BuyItem), shopData.name);
        }

        ShopManager.instance.OpenShopMessageBox(OpenMessageBoxType.NormalPopupGUI, resultHandler, message,
            GetPriceText(priceType, price), string.Empty, SpriteManager.GetShopMoneyIconName(priceType), 0, string.Empty,
            MessageBoxShowType.OK_CANCEL, null, null, null, AtlasManager.GetAtlasRewardType(priceType));
    }

    /// <summary>
    /// Sends the purchase of one of the product when it may be bought: within its limit, with room
    /// for equipment it gives, and paid for (a real money price through the store). Returns whether
    /// the purchase was sent.
    /// </summary>
    public static bool SendPurchase(ShopData shopData)
    {
        if (shopData == null)
            return false;

        if (ShopManager.instance.IsEnableDailyPurchase(shopData.shopId, true) == false)
            return false;

        if (ShopEquipListItem.IsEquipmentProduct(shopData) && ShopManager.instance.IsCanPurchaseEquipment(true, 100) == false)
            return false;

        if (ShopManager.instance.IsEnablePurchasePrice(shopData) == false)
            return false;

        // The shop id is sent as a hex string, with the sale event running now.
        NetworkManager.instance.SendShopBuy(shopData.shopId.ToString("X"), 1, ShopManager.instance.currentEventNumber);
        return true;
    }

    private void OnShopBuyComplete(int shopID, Result_SHOP_BUY buyResult)
    {
        // The bought product is drawn again: its limit count and first purchase bonus changed.
        if (currentShopData != null && currentShopData.shopId == shopID)
        {
            SetShopData(currentShopData);
        }
    }
    #endregion
}
