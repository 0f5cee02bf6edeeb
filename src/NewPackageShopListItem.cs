/*
 * Shows one shop product row inside a package. SetData stores the ShopData, works out its price
 * type, draws its icon and bottom count, and shows offObject when ShopManager says daily purchase
 * is not enabled for the package's shop id. The icon comes from the server resource type of the
 * item category, falling back on the shop category for jewels, gold and mana stones, and each type
 * switches on its own mix of sprites, labels and the detail button. Reward and costume icons are
 * instantiated lazily under itemSpriteParent and reused on later SetData calls. Clicking the row
 * opens a detail popup that matches the item's resource type.
 */
using System;
using UnityEngine;

public class NewPackageShopListItem : MonoBehaviour
{
    #region Serialized Fields

    [SerializeField]
    private UILabel titleLabel;
    [SerializeField]
    private UILabel topDecsLabel;
    [SerializeField]
    private UISprite itemSprite;
    [SerializeField]
    private GameObject itemSpriteParent;
    [SerializeField]
    private UISprite itemIconSprite;
    [SerializeField]
    private UILabel itemCountLabel;
    [SerializeField]
    private GameObject bonusObject;
    [SerializeField]
    private UILabel bonusLabel;
    [SerializeField]
    private UILabel bottomDescLabel;
    [SerializeField]
    private UIButton detailButton;
    [SerializeField]
    private GameObject costomObject;
    [SerializeField]
    private GameObject offObject;
    /// <summary>
    /// Stat lines for a costume, filled in order from index 0 by UpdateCosutem. Any stats beyond
    /// the array length are not shown.
    /// </summary>
    [SerializeField]
    private UILabel[] uiAddStats;

    #endregion

    protected GeneData geneData;
    private PortraitIconAsConstume constumeIcon;
    private RewardIcon shopIcon;

    /// <summary>
    /// The row's current shop entry. Icon, detail and functional-item checks all read it, so
    /// SetData must run before they are used.
    /// </summary>
    [HideInInspector]
    public ShopData currentShopData = null;

    protected CostumeData currentCostumeData;
    protected RewardType priceType;

    /// <summary>
    /// Parent of the top description label, toggled as a unit so its background hides with it.
    /// </summary>
    private GameObject topDecsLabelParentObject
    {
        get
        {
            return this.topDecsLabel.transform.parent.gameObject;
        }
    }

    /// <summary>
    /// Parent of the small reward icon used by UpdateBottom.
    /// </summary>
    private GameObject ItemIconParent
    {
        get
        {
            return this.itemIconSprite.transform.parent.gameObject;
        }
    }

    protected virtual void Awake()
    {
    }

    protected virtual void Start()
    {
    }

    protected void Update()
    {
    }

    protected virtual void OnEnable()
    {
        // The click handler is attached to the whole row object rather than to detailButton, so a
        // click anywhere on the row opens the detail popup.
        UIEventListener.Get(this.gameObject).onClick += this.OnClickDetailButton;
    }

    protected virtual void OnDisable()
    {
        // Removed on disable so that re-enabling the row does not add the same handler twice.
        UIEventListener.Get(this.gameObject).onClick -= this.OnClickDetailButton;
    }

    protected virtual void OnDestroy()
    {
    }

    public void SetData(ShopData data , PackageProductData packageProductData)
    {
        this.currentShopData = data;
        this.titleLabel.text = this.currentShopData.name;

        // The price type is taken from the first non-negative price field, in the order used by
        // GetPriceType.
        priceType = GetPriceType( this.currentShopData );

        // This needs currentShopData to be set first, because the icon code reads the field rather
        // than only its argument.
        this.UpdateListItem(currentShopData);

        // packageProductData.packageShopData must be non-null here. The overlay is shown when
        // IsEnableDailyPurchase returns false.
        offObject. SetActive( ShopManager.instance.IsEnableDailyPurchase( packageProductData.packageShopData.shopId, false ) ==false );
      
    }

    /// <summary>
    /// A negative price field means that currency is not used. The first non-negative field in the
    /// order cash, game cash, friend, coin, gold wins, for example cashPrice -1 with gamecashPrice
    /// 300 returns 300. When all fields are negative the result is 0.
    /// </summary>
    private int GetPrice(ShopData data)
    {
        int price = 0;

        if (data.cashPrice >= 0)
        {
            price = data.cashPrice;
        }
        else if (data.gamecashPrice >= 0)
        {
            price = data.gamecashPrice;
        }
        else if (data.friendPrice >= 0)
        {
            price = data.friendPrice;
        }
        else if (data.coinPrice >= 0)
        {
            price = data.coinPrice;
        }
        else if (data.goldPrice >= 0)
        {
            price = data.goldPrice;
        }

        return price;
    }

    /// <summary>
    /// Uses the same field order as GetPrice and maps it to a reward type, so cashPrice 0 already
    /// counts as RealCash. It returns None when every price is negative.
    /// </summary>
    private RewardType GetPriceType(ShopData data)
    {
        RewardType type = RewardType.None;

        if (data.cashPrice >= 0)
        {
            type = RewardType.RealCash;
        }
        else if (data.gamecashPrice >= 0)
        {
            type = RewardType.RedRuby;
        }
        else if (data.friendPrice >= 0)
        {
            type = RewardType.FriendshipPoint;
        }
        else if (data.coinPrice >= 0)
        {
            type = RewardType.Coin;
        }
        else if (data.goldPrice >= 0)
        {
            type = RewardType.Gold;
        }
        else
        {
            type = RewardType.None;
        }
        return type;
    }

    private void UpdateListItem(ShopData data)
    {
        this.UpdateItemIcon(data);

        // This runs after UpdateItemIcon, so the top description parent ends inactive for every
        // entry.
        this.topDecsLabelParentObject.SetActive(false);
        

        this.UpdateBottom(data);
    }

    /// <summary>
    /// Hides every icon piece first, so a row that is filled again never shows widgets left over
    /// from its previous data.
    /// </summary>
    private void InitializeItemIcon()
    {
        this.itemSpriteParent.SetActive(false);

        this.itemSprite.gameObject.SetActive(false);

        if (this.constumeIcon != null)
            this.constumeIcon.gameObject.SetActive(false);

        if (this.shopIcon != null)
            this.shopIcon.gameObject.SetActive(false);

        this.itemIconSprite.gameObject.SetActive(false);
        this.itemCountLabel.gameObject.SetActive(false);
        this.bottomDescLabel.gameObject.SetActive(false);
        this.detailButton.gameObject.SetActive(false);
        this.costomObject.SetActive(false);
    }
    private void UpdateItemIcon(ShopData data)
    {
        this.InitializeItemIcon();

        // The shop sprite is shown first as a fallback. It is what stays visible when no resource
        // type can be resolved below.
        this.itemSprite.atlas = AtlasManager.GetAtlasAsShopData(this.currentShopData);
        this.itemSprite.spriteName = SpriteManager.GetSpriteAsShopData(this.currentShopData);
        this.itemSprite.gameObject.SetActive(true);

        // Resolves the resource type from the item category. The shop category is tried only when
        // that gives None.
        ServerResourceType resourceType = EnumFunctions.instance.GetServerResourceType((ShopItemCategory)this.currentShopData.itemCategory);

        if (resourceType == ServerResourceType.None)
        {
            switch ((ShopCategory)data.category)
            {
                case ShopCategory.Jewel:
                    {
                        resourceType = ServerResourceType.Cash;
                    }
                    break;

                case ShopCategory.Gold:
                    {
                        resourceType = ServerResourceType.Gold;
                    }
                    break;

                case ShopCategory.ManaStone:
                    {
                        resourceType = ServerResourceType.Manastone;
                    }
                    break;
            }

            // With no resource type from either source, only the plain shop sprite stays on.
            if (resourceType == ServerResourceType.None)
            {
                return;
            }
        }

        // The count is passed both as the count and as the level. The Monster case uses the level
        // for the displayed level.
        this.UpdateItemIcon(resourceType, this.currentShopData.itemId, this.currentShopData.count, this.currentShopData.count);
    }

    private void UpdateItemIcon(ServerResourceType resourceType, int itemId, int count, int level)
    {
        // Makes sure the icon object this type needs exists before the switch uses shopIcon or
        // constumeIcon.
        this.CreateIcon(resourceType);

        switch (resourceType)
        {
            case ServerResourceType.Monster:
                {
                    int index = 0;

                    foreach (InventoryMonsterData inventoryMonsterData in InventoryMonsterManager.instance.items)
                    {
                        if (itemId == inventoryMonsterData.dataId)
                        {
                            index++;
                        }
                    }

                    this.shopIcon.ShowIconAsMonster(itemId, true);
                    // The level shown on the monster icon is the shop entry's count.
                    this.shopIcon.uiRewardIcon.UpdateDisplayAtLevel(level);

                    this.shopIcon.gameObject.SetActive(true);
                    this.detailButton.gameObject.SetActive(true);

                    this.itemIconSprite.gameObject.SetActive(false);
                    this.itemCountLabel.gameObject.SetActive(false);

                    this.itemSpriteParent.SetActive(true);
                    this.itemSprite.gameObject.SetActive(false);
                }
                break;

            case ServerResourceType.Gene:
                {
                    this.geneData = GeneDataManager.instance.GetGeneData(itemId);

                    // The count label shows the gene amount, formatted with the StatInteger
                    // string.
                    this.itemCountLabel.text = string.Format(StringTableManager.GetString(UIText.StatInteger), count);
                    this.itemCountLabel.gameObject.SetActive(true);

                    this.itemIconSprite.atlas = AtlasManager.GetAtlasRewardType(RewardType.Gene);
                    this.itemIconSprite.spriteName = SpriteManager.GetRewardType(RewardType.Gene);
                    this.itemIconSprite.gameObject.SetActive(false);

                    this.shopIcon.ShowIconAsGene(this.geneData, count);
                    this.shopIcon.uiRewardIcon.transform.localScale = Vector3.one;
                    this.shopIcon.gameObject.SetActive(true);
                    this.itemSpriteParent.SetActive(true);
                    this.itemSprite.gameObject.SetActive(false);
                }
                break;

            case ServerResourceType.Equipment:
                {
                    this.shopIcon.ShowIconAsEquipment(itemId, true);
                    this.shopIcon.gameObject.SetActive(true);
                    this.itemSpriteParent.SetActive(true);
                    this.itemSprite.gameObject.SetActive(false);
                    this.detailButton.gameObject.SetActive(true);
                }
                break;

            case ServerResourceType.Item:
                {
                    // Only items that are not functional show a line with the player's current
                    // stack of this item.
                    if (IsFunctionalItem() == false)
                    {
                        int curCount = InventoryItemManager.instance.ItemStackCount(itemId);

                        this.topDecsLabel.text = string.Format("{0} {1}{2}", StringTableManager.GetString(ShopPopupMessage.CurrentCountDesc),
                                                                                 string.Format(StringTableManager.GetString(UIText.StatInteger), curCount),
                               StringTableManager.GetString(ShopPopupMessage.ItemNationalCount));

                        this.topDecsLabelParentObject.SetActive(true);
                    }
                    this.shopIcon.ShowIconAsItem(ItemManager.GetItem(itemId), count);
                    this.shopIcon.gameObject.SetActive(true);
                    this.itemSpriteParent.SetActive(true);
                    this.itemSprite.gameObject.SetActive(false);
                                        
                    this.itemCountLabel.text = string.Format(StringTableManager.GetString(UIText.StatInteger), count);

                    this.itemCountLabel.gameObject.SetActive(true);
                    // Functional items get no detail button.
                    this.detailButton.gameObject.SetActive(!this.IsFunctionalItem());
                }
                break;

            case ServerResourceType.Costume:
            case ServerResourceType.Shop: 
                {
                    // For Shop and Costume types, only the LordCostume category shows the costume
                    // portrait. Package entries change nothing here, and other categories show the
                    // plain shop sprite.
                    if (this.currentShopData.category == (int)ShopCategory.LordCostume)
                    {
                        this.currentCostumeData = CostumeDataManager.instance.GetCoustmeDataAtShopItemID(this.currentShopData.itemId);

                        // If no costume matches, the method returns with the portrait still
                        // hidden, as InitializeItemIcon left it.
                        if (this.currentCostumeData == null)
                            return ;

                        this.UpdateCosutem(this.currentShopData.itemId);

                        this.costomObject.SetActive(true);

                        this.constumeIcon.gameObject.SetActive(true);
                        this.itemSpriteParent.SetActive(true);
                        this.itemSprite.gameObject.SetActive(false);
                    }
                    else if (this.currentShopData.category != (int)ShopCategory.Package)
                    {
                            this.itemSprite.gameObject.SetActive(true);
                    }
                }
                break;

            // CreateIcon creates no icon for these four types, so these cases touch only
            // itemSprite.
            case ServerResourceType.Gacha:
            case ServerResourceType.GachaSet:
            case ServerResourceType.GuildGacha:
            case ServerResourceType.TicketGacha:
                {
                    this.itemSprite.gameObject.SetActive(true);
                }
                break;
            // GachaRune is not in CreateIcon's skip list, so a reward icon is still created for it
            // but stays hidden. Only the shop sprite and the count are shown.
            case ServerResourceType.GachaRune:
                {
                    this.itemSprite.gameObject.SetActive(true);

                    this.itemCountLabel.text = string.Format(StringTableManager.GetString(UIText.StatInteger), count);
                    this.itemCountLabel.gameObject.SetActive(true);
                }
                break;

            case ServerResourceType.SoulGear:
                {
                    this.shopIcon.ShowIconAsSoulGear(itemId);
                    this.itemSpriteParent.SetActive(true);
                    this.itemSprite.gameObject.SetActive(false);
                    this.shopIcon.gameObject.SetActive(true);
                    this.itemCountLabel.gameObject.SetActive(false);
                }
                break;

            case ServerResourceType.Select_Equip:
                {
                    // The item id is converted with DataFunc.ConvertDecToHex before the icon
                    // lookup. The count text is set, but the label stays hidden.
                    this.shopIcon.ShowIconAsSelectEquip(DataFunc.ConvertDecToHex(this.currentShopData.itemId), count, true, true);
                    this.itemSpriteParent.SetActive(true);
                    this.itemSprite.gameObject.SetActive(false);
                    this.shopIcon.gameObject.SetActive(true);
                    this.itemCountLabel.text = string.Format(StringTableManager.GetString(UIText.StatInteger), count);
                    this.itemCountLabel.gameObject.SetActive(false);
                    this.detailButton.gameObject.SetActive(true);
                }
                break;
            default:
                {
                    // Any other resource type is shown as a currency-style cost icon with its
                    // count.
                    RewardType rewardType = EnumFunctions.instance.GetRewardType(resourceType);
                    this.shopIcon.ShowIconAsCost(rewardType ,count);
                    this.itemSpriteParent.SetActive(true);
                    this.itemSprite.gameObject.SetActive(false);

                    this.shopIcon.gameObject.SetActive(true);
                    this.itemCountLabel.text = string.Format(StringTableManager.GetString(UIText.StatInteger), count);
                    this.itemCountLabel.gameObject.SetActive(true);
                }
                break;
        }
    }

    /// <summary>
    /// Instantiates an icon at most once per row, parented under itemSpriteParent and centred. Shop
    /// and Costume types get the costume portrait, the four gacha types get nothing, and every
    /// other type gets the reward icon.
    /// </summary>
    private void CreateIcon(ServerResourceType resourceType)
    {
        if (resourceType == ServerResourceType.Gacha || resourceType == ServerResourceType.GachaSet || resourceType == ServerResourceType.GuildGacha || resourceType == ServerResourceType.TicketGacha)
        {
            return;
        }

        if (resourceType == ServerResourceType.Shop || resourceType == ServerResourceType.Costume)
        {
            if (this.constumeIcon == null)
            {
                WidgetGUIPrefabs widgetGui = GUIManager.instance.GetWindow(WindowType.WidgetGUIPrefabs) as WidgetGUIPrefabs;
                this.constumeIcon = UnityEngine.Object.Instantiate(widgetGui.constumeIconPrefab) as PortraitIconAsConstume;
                UtilFunc.SetTransform(this.constumeIcon.gameObject, this.itemSpriteParent.transform, widgetGui.constumeIconPrefab.transform);
                this.constumeIcon.transform.localPosition = Vector3.zero;
            }
        }
        else
        {
            if (this.shopIcon == null)
            {
                WidgetGUIPrefabs widgetGui = GUIManager.instance.GetWindow(WindowType.WidgetGUIPrefabs) as WidgetGUIPrefabs;
                this.shopIcon = UnityEngine.Object.Instantiate(widgetGui.rewardIconPrefab) as RewardIcon;
                UtilFunc.SetTransform(this.shopIcon.gameObject, this.itemSpriteParent.transform, widgetGui.rewardIconPrefab.transform);
                this.shopIcon.transform.localPosition = Vector3.zero;
            }
        }
    }

    /// <summary>
    /// Returns true only when the current entry is in the RandomSpecialCage01 shop category. It
    /// returns false when no data is set.
    /// </summary>
    protected bool IsFunctionalItem()
    {
        if (this.currentShopData != null)
        {
            if (this.currentShopData.category == (int)ShopCategory.RandomSpecialCage01)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Looks the costume up again by shop item id and updates the portrait. It then writes one
    /// label per stat that Global.IsValidValue accepts, in a fixed order, and hides the labels left
    /// over.
    /// </summary>
    private void UpdateCosutem(int shopID)
    {
        CostumeData data = CostumeDataManager.instance.GetCoustmeDataAtShopItemID(shopID);

        if (data == null)
            return;

        this.constumeIcon.UpdateDisplay(data);

        // Decides whether each stat line gets the Hero prefix.
        bool isLordCostume = GameRule.instance.IsLordTableID(data.creatureId);
       
        int statIndex = 0;

        if (Global.IsValidValue(data.costumeHp) == true)
        {
            statIndex = this.UpdateCostumeStat(statIndex, isLordCostume, UIText.CommonHp, data.costumeHp);
        }
        if (Global.IsValidValue(data.costumeMp) == true)
        {
            statIndex = this.UpdateCostumeStat(statIndex, isLordCostume, UIText.CommonMp, data.costumeMp);
        }
        if (Global.IsValidValue(data.costumeAttack) == true)
        {
            statIndex = this.UpdateCostumeStat(statIndex, isLordCostume, UIText.CommonAp, data.costumeAttack);
        }
        if (Global.IsValidValue(data.costumeDr) == true)
        {
            // The value is multiplied by 10000 for display, for example 0.0025 is shown as 25.
            statIndex = this.UpdateCostumeStat(statIndex, isLordCostume, UIText.CommonDr, data.costumeDr, 10000f);
        }
        if (Global.IsValidValue(data.costumeCr) == true)
        {
            statIndex = this.UpdateCostumeStat(statIndex, isLordCostume, UIText.CommonCr, data.costumeCr, 10000f);
        }
        if (Global.IsValidValue(data.costumeDgr) == true)
        {
            statIndex = this.UpdateCostumeStat(statIndex, isLordCostume, UIText.CommonDgr, data.costumeDgr, 10000f);
        }
        if (Global.IsValidValue(data.costumeHr) == true)
        {
            statIndex = this.UpdateCostumeStat(statIndex, isLordCostume, UIText.CommonHr, data.costumeHr, 10000f);
        }
        if (Global.IsValidValue(data.costumeCadr) == true)
        {
            statIndex = this.UpdateCostumeStat(statIndex, isLordCostume, UIText.CommonCadr, data.costumeCadr, 10000f);
        }
        if (Global.IsValidValue(data.costumeMastery) == true)
        {
            statIndex = this.UpdateCostumeStat(statIndex, isLordCostume, UIText.CommonMastery, data.costumeMastery, 10000f);
        }
        if (Global.IsValidValue(data.costumeCar) == true)
        {
            statIndex = this.UpdateCostumeStat(statIndex, isLordCostume, UIText.CommonCar, data.costumeCar, 10000f);
        }
        if (Global.IsValidValue(data.costumeMovePoint) == true)
        {
            statIndex = this.UpdateCostumeStat(statIndex, isLordCostume, UIText.CommonMoveRange, data.costumeMovePoint);
        }
        if (Global.IsValidValue(data.costumeMpRegen) == true)
        {
            statIndex = this.UpdateCostumeStat(statIndex, isLordCostume, UIText.CommonManaRegen, data.costumeMpRegen);
        }

        // Hides the labels from the first unused index onward, so stats from an earlier costume do
        // not remain visible.
        for (int i = statIndex; i < this.uiAddStats.Length; i++)
        {
            this.uiAddStats[i].gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Writes one stat line and returns the next free index. When the labels run out it returns the
    /// index unchanged, and the stat is dropped.
    /// </summary>
    private int UpdateCostumeStat(int statIndex, bool isLordCostume, UIText statName, float statValue, float statDisplayMultipleValue = 1f)
    {
        if (statIndex >= this.uiAddStats.Length)
        {
            return statIndex;
        }

        GameObject obj = this.uiAddStats[statIndex].gameObject;
       
        if (obj.activeSelf == false)
        {
            obj.SetActive(true);
        }

        statValue *= statDisplayMultipleValue;

        if (isLordCostume)
        {
           
            // "0.##" prints at most two decimals and no trailing zeros, for example 12.5 prints
            // "12.5" and 30 prints "30".
            this.uiAddStats[statIndex].text = string.Format("{0} {1} : {2:0.##}", StringTableManager.GetString(UIText.Hero), StringTableManager.GetString(statName), statValue);
        }
        else
        {
            this.uiAddStats[statIndex].text = string.Format("{0} : {1:0.##}", StringTableManager.GetString(statName), statValue);
        }
        return statIndex + 1;
    }

    private void UpdateBottom(ShopData data)
    {
        RewardType icontype = RewardType.None;
        // Only the Jewel, Gold, ManaStone and Gene shop categories get a bottom count. Every other
        // category leaves these widgets as InitializeItemIcon set them.
        switch ((ShopCategory)data.category)
        {
            case ShopCategory.Jewel:
                icontype = RewardType.RedRuby;
                break;
            case ShopCategory.Gold:
                icontype = RewardType.Gold;
                break;
            case ShopCategory.ManaStone:
                icontype = RewardType.ManaStone;
                break;
            case ShopCategory.Gene:
                icontype = RewardType.Gene;
                break;
        }

        if (icontype != RewardType.None)
        {
            this.itemIconSprite.atlas = AtlasManager.GetAtlasRewardType(icontype);
            this.itemIconSprite.spriteName = SpriteManager.GetRewardType(icontype);
            this.itemCountLabel.text = data.count.ToString();
            if (icontype != RewardType.Gene)
            {
                this.itemIconSprite.gameObject.SetActive(false);
                // icontype is never None inside this branch, so the count label and icon parent
                // are always turned on here.
                this.itemCountLabel.gameObject.SetActive(!(icontype == RewardType.None));
                this.ItemIconParent.SetActive(!(icontype == RewardType.None));
            }
            else
            {
                // For Gene the count label is shown, but the icon parent is left untouched.
                this.itemIconSprite.gameObject.SetActive(false);
                this.itemCountLabel.gameObject.SetActive(true);
            }
        }

        // The bonus reads as "+50" for a countBonus of 50. It is shown only when
        // Global.IsValidValue accepts the bonus.
        this.bonusLabel.text = string.Format("+{0}", data.countBonus);
        this.bonusObject.SetActive(Global.IsValidValue(data.countBonus));
    }

    protected virtual void OnClickDetailButton(GameObject go)
    {
        SoundManager.PlayTouchSound(UITouchSoundType.ButtonOK);

        // Popups exist only for these four resource types. Any other type only plays the touch
        // sound.
        switch (EnumFunctions.instance.GetServerResourceType((ShopItemCategory)this.currentShopData.itemCategory))
        {
            case ServerResourceType.Equipment:
                {
                    EquipmentInfoPopupGUI window = GUIManager.instance.OpenAndReturnWindow(WindowType.EquipmenInfoPopup) as EquipmentInfoPopupGUI;
                    EquipTable equipData = EquipTableManager.GetData(this.currentShopData.itemId);
                    window.UpdateDisplay(equipData, false);
                }
                break;

            case ServerResourceType.Monster:
                {
                    MonsterDetailPopup window = GUIManager.instance.OpenAndReturnWindow(WindowType.MonsterDetailPopup) as MonsterDetailPopup;
                    window.UpdateDisplayAsCreatureDataID(InventorySelectModeType.Ingredient, this.currentShopData.itemId, this.currentShopData.count);
                }
                break;

            case ServerResourceType.Item:
                {
                    ItemDetailPopup window = GUIManager.instance.OpenAndReturnWindow(WindowType.ItemDetailPopup) as ItemDetailPopup;
                    window.UpdateDisplay(this.currentShopData.itemId);
                }
                break;

            case ServerResourceType.Select_Equip:
                {
                    MileageRewardDetailPopup window = GUIManager.instance.OpenAndReturnWindow(WindowType.MileageRewardDetailPopup) as MileageRewardDetailPopup;
                    // The item id goes through the same hex conversion that the icon lookup uses.
                    window.UpdateDisplay(EquipSelectDataManager.instance.GetEquipSelectData(DataFunc.ConvertDecToHex(this.currentShopData.itemId)));
                }
                break;
        }
    }

}
