using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The lord's info bar of the main lobby: the lord's nickname and level, and the cost slots (the
/// currencies and items the lobby shows, each with its shop button), kept up to date while the bar
/// is open. The menus' bar (LordInfoGUI) is made from it: currentMenuType picks the slots' types
/// from the menu cost table (GameRule.GetCostTypeInMenuAtIndex); MenuType.None is the lobby's own
/// layout.
/// </summary>
public class LordInfoLobbyGUI : WindowGUI
{
    /// <summary>
    /// The slots of the lobby, in order.
    /// </summary>
    public static readonly RewardType[] LobbyCostTypes = { RewardType.Stamina, RewardType.Gold, RewardType.RedRuby };

    /// <summary>
    /// Items shown in the cost slots, by their reward type (an item the table does not name yet is
    /// held by no one and counts none).
    /// </summary>
    public static readonly Dictionary<RewardType, int> CostItemIds = new Dictionary<RewardType, int>
    {
        { RewardType.Diamond, (int)ItemID.Diamond },
        { RewardType.PerpectDivert, (int)ItemID.PerpectOfDivert },
        { RewardType.Divert1Grade, (int)ItemID.Divert_Grade1 },
        { RewardType.Divert2Grade, (int)ItemID.Divert_Grade2 },
        { RewardType.Divert3Grade, (int)ItemID.Divert_Grade3 },
        { RewardType.Divert4Grade, (int)ItemID.Divert_Grade4 },
        { RewardType.Divert5Grade, (int)ItemID.Divert_Grade5 },
        { RewardType.SoulStone, (int)ItemID.SoulStone },
        { RewardType.SoulGearChangePiece, (int)ItemID.GearChangePieceMark },
        { RewardType.SoulGearChange, (int)ItemID.GearChange },
        { RewardType.SoulGearChangeForMark, 2555905 },
        { RewardType.DefenseCoin1, (int)ItemID.DefenseCoinTier1 },
        { RewardType.DefenseCoin2, (int)ItemID.DefenseCoinTier2 },
        { RewardType.DefenseCoin3, (int)ItemID.DefenseCoinTier3 },
        { RewardType.WorldBossCoin, (int)ItemID.WorldBossCoin },
        { RewardType.CapsuleKey, ShopManager.CapsuleKeyItemId },
    };

    public UILabel uiNickNameLabel;
    public UILabel uiLevelLabel;
    public SpriteOnOff uiChattingButton;
    public LordInfoElement[] uiCostElements;

    /// <summary>
    /// The menu whose slots the bar shows; None for the lobby.
    /// </summary>
    [System.NonSerialized]
    public MenuType currentMenuType = MenuType.None;

    /// <summary>
    /// The slots of the dungeon stamina and of the PVP stamina in the current layout (-1 when the
    /// layout has none); a stamina change redraws them.
    /// </summary>
    [System.NonSerialized]
    public int staminaIndex = Global.INVALID_VALUE;
    [System.NonSerialized]
    public int pvpStaminaIndex = Global.INVALID_VALUE;

    protected override void Awake()
    {
        UIEventListener.Get(uiChattingButton.gameObject).onClick += OnChattingButtonPressed;
        uiChattingButton.gameObject.SetActive(false);
        for (int i = 0; i < uiCostElements.Length; i++)
            uiCostElements[i].OnShopRewardBuyEvent += OnShopBuyButton;
    }

    // The bar has no back key action of its own: the lobby's back key leaves the lobby.
    protected override void OnEnable()
    {
        EventGenerator.instance.OnLordInfo += OnUpdateLordInfo;
        EventGenerator.instance.OnItemInventory += OnItemInventory;
        EventGenerator.instance.OnChattingGuildNewAlram += OnChattingGuildNewAlram;
    }

    protected override void OnDisable()
    {
        if (EventGenerator.instance == null)
            return;

        EventGenerator.instance.OnLordInfo -= OnUpdateLordInfo;
        EventGenerator.instance.OnItemInventory -= OnItemInventory;
        EventGenerator.instance.OnChattingGuildNewAlram -= OnChattingGuildNewAlram;
    }

    protected override void Start()
    {
    }

    protected override void OnDestroy()
    {
        if (uiChattingButton != null)
            UIEventListener.Get(uiChattingButton.gameObject).onClick -= OnChattingButtonPressed;
        for (int i = 0; i < uiCostElements.Length; i++)
        {
            if (uiCostElements[i] != null)
                uiCostElements[i].OnShopRewardBuyEvent -= OnShopBuyButton;
        }
    }

    public override bool OpenWindow()
    {
        bool result = base.OpenWindow();
        UpdateLordInfo();
        return result;
    }

    public override bool CloseWindow()
    {
        return base.CloseWindow();
    }

    /// <summary>
    /// Shows the lord and the slots of the current layout, each with what the lord holds now.
    /// </summary>
    public void UpdateLordInfo()
    {
        UpdateLordLabels();

        staminaIndex = GetIndexAsCostType(currentMenuType, RewardType.Stamina);
        pvpStaminaIndex = GetIndexAsCostType(currentMenuType, RewardType.PVPStaminaPotion);

        for (int i = 0; i < uiCostElements.Length; i++)
        {
            RewardType type = GetCostTypeAtIndex(currentMenuType, i);
            uiCostElements[i].gameObject.SetActive(type != RewardType.None);
            if (type != RewardType.None)
                SetCostType(uiCostElements[i], type);
        }

        if (uiChattingButton != null)
            uiChattingButton.state = GameConfig.instance.chattingGuildAlarm ? ButtonState.On : ButtonState.Off;
    }

    /// <summary>
    /// The slot of a reward type in a menu's layout; -1 when the layout does not show it.
    /// </summary>
    public int GetIndexAsCostType(MenuType menuType, RewardType rewardType)
    {
        if (rewardType == RewardType.None)
            return Global.INVALID_VALUE;

        int count = uiCostElements != null ? uiCostElements.Length : 0;
        for (int i = 0; i < count; i++)
        {
            if (GetCostTypeAtIndex(menuType, i) == rewardType)
                return i;
        }
        return Global.INVALID_VALUE;
    }

    /// <summary>
    /// The reward type of a slot in a menu's layout (None: an empty slot).
    /// </summary>
    public static RewardType GetCostTypeAtIndex(MenuType menuType, int index)
    {
        if (menuType == MenuType.None)
            return index >= 0 && index < LobbyCostTypes.Length ? LobbyCostTypes[index] : RewardType.None;

        return GameRule.GetCostTypeInMenuAtIndex(menuType, index);
    }

    /// <summary>
    /// Sets a slot to a reward type with what the lord holds of it: a stamina as "now/most", any
    /// other as a number.
    /// </summary>
    public void SetCostType(LordInfoElement element, RewardType type)
    {
        if (element == null)
            return;

        LordUser lordUser = LordUserManager.instance.lordUser;
        switch (type)
        {
            case RewardType.Stamina:
                element.SetCost(type, FormatStamina(lordUser.stamina, lordUser.maxStamina));
                return;
            case RewardType.PVPStaminaPotion:
                {
                    PVPStaminaInfo pvpStamina = PVPManager.instance.myPVPStaminaInfo;
                    element.SetCost(type, FormatStamina(pvpStamina.curValue, pvpStamina.maxValue));
                }
                return;
        }

        element.SetCost(type, GetCostValue(type));
    }

    /// <summary>
    /// How much of a reward type the lord holds (a value not known yet counts none).
    /// </summary>
    public static int GetCostValue(RewardType type)
    {
        LordUser lordUser = LordUserManager.instance.lordUser;
        int value;
        switch (type)
        {
            case RewardType.Gold:
            case RewardType.GOLD:
                value = lordUser.gold;
                break;
            case RewardType.RedRuby:
            case RewardType.JEWELRY:
                value = lordUser.cash;
                break;
            case RewardType.ManaStone:
            case RewardType.MANASTONE:
                value = lordUser.manaStone;
                break;
            case RewardType.Coin:
            case RewardType.COIN:
                value = lordUser.coin;
                break;
            case RewardType.FriendshipPoint:
                value = lordUser.friendShipPoint;
                break;
            case RewardType.CoinEvent:
                value = lordUser.eventCoin;
                break;
            case RewardType.Stamina:
                value = lordUser.stamina;
                break;
            case RewardType.PVPStaminaPotion:
                value = PVPManager.instance.myPVPStaminaInfo.curValue;
                break;
            case RewardType.DimensionStaminaPoint:
                value = DimensionBreakManager.instance.potionCount;
                break;
            default:
                {
                    int itemId;
                    value = CostItemIds.TryGetValue(type, out itemId) ? InventoryItemManager.instance.GetItemCount(itemId) : 0;
                }
                break;
        }
        return Mathf.Max(value, 0);
    }

    private void UpdateLordLabels()
    {
        LordUser lordUser = LordUserManager.instance.lordUser;
        LordData lordData = LordUserManager.instance.lordData;

        if (uiNickNameLabel != null)
            uiNickNameLabel.text = lordUser.nickName;
        if (uiLevelLabel != null)
            uiLevelLabel.text = string.Format(StringTableManager.GetString(UIText.InGameLevel), lordData.lordLevel);
    }

    private static string FormatStamina(int current, int max)
    {
        return string.Format(StringTableManager.GetString(UIText.LordInfoStamina), Mathf.Max(current, 0), Mathf.Max(max, 0));
    }

    /// <summary>
    /// Whether a change of the lord's values (LordFlag) touches what a slot of the type shows.
    /// </summary>
    private static bool IsChangedBy(RewardType type, LordFlag flag)
    {
        switch (type)
        {
            // Jewels and coins count as gold among the lord flags.
            case RewardType.Gold:
            case RewardType.RedRuby:
            case RewardType.Coin:
                return UtilFunc.HasFlag(flag, LordFlag.Gold);
            case RewardType.ManaStone:
                return UtilFunc.HasFlag(flag, LordFlag.ManaStone);
            case RewardType.FriendshipPoint:
                return UtilFunc.HasFlag(flag, LordFlag.FriendshipPoint);
            case RewardType.CoinEvent:
                return UtilFunc.HasFlag(flag, LordFlag.EventCoin);
            default:
                return false;
        }
    }

    #region Event handlers
    /// <summary>
    /// The lord's values changed: the slots and labels they touch are redrawn (an update while the
    /// bar is closed waits for the next opening).
    /// </summary>
    protected void OnUpdateLordInfo(LordFlag flag, LordFlagParameter parameter)
    {
        if (isOpened == false)
            return;

        if (UtilFunc.HasFlag(flag, LordFlag.Lordpoint))
            UpdateLordLabels();

        if (UtilFunc.HasFlag(flag, LordFlag.Stamina))
        {
            if (Global.IsValidValue(staminaIndex) && staminaIndex < uiCostElements.Length)
                SetCostType(uiCostElements[staminaIndex], RewardType.Stamina);
            if (Global.IsValidValue(pvpStaminaIndex) && pvpStaminaIndex < uiCostElements.Length)
                SetCostType(uiCostElements[pvpStaminaIndex], RewardType.PVPStaminaPotion);
        }

        for (int i = 0; i < uiCostElements.Length; i++)
        {
            LordInfoElement element = uiCostElements[i];
            if (element.gameObject.activeSelf && IsChangedBy(element.curRewardType, flag))
                SetCostType(element, element.curRewardType);
        }
    }

    /// <summary>
    /// An item stack changed: the slots showing that item are redrawn.
    /// </summary>
    protected void OnItemInventory(ItemInventoryEventType invenEvent, int itemID, InventoryItemData itemData)
    {
        if (isOpened == false)
            return;

        for (int i = 0; i < uiCostElements.Length; i++)
        {
            LordInfoElement element = uiCostElements[i];
            int slotItemId;
            if (element.gameObject.activeSelf
                && CostItemIds.TryGetValue(element.curRewardType, out slotItemId)
                && slotItemId == itemID)
            {
                SetCostType(element, element.curRewardType);
            }
        }
    }

    /// <summary>
    /// A slot's shop button: a stamina is refilled after the player agrees; a currency opens the
    /// shop at its products (the shop list reply opens the shop).
    /// </summary>
    protected void OnShopBuyButton(RewardType type)
    {
        SoundManager.PlayTouchSound(UITouchSoundType.ButtonOK);

        switch (type)
        {
            case RewardType.Stamina:
                AlarmManager.instance.AlarmClientMessage(StringTableManager.GetString(UIText.LordInfoRechargeStamina), OnConfirmRechargeStamina);
                return;
            case RewardType.PVPStaminaPotion:
                AlarmManager.instance.AlarmClientMessage(StringTableManager.GetString(UIText.LordInfoRechargePVPStamina), OnConfirmRechargePVPStamina);
                return;
        }

        ShopCategory category;
        switch (type)
        {
            case RewardType.Gold:
                category = ShopCategory.Gold;
                break;
            case RewardType.ManaStone:
                category = ShopCategory.ManaStone;
                break;
            default:
                category = ShopCategory.Jewel;
                break;
        }

        ShopData product = System.Array.Find(ShopDataManager.instance.data, row => row.category == (int)category);
        ShopSuggestionTableManager.instance.ShopType = ShopType.NormalShop;
        ShopManager.instance.ShopListTableID = product != null ? product.tabId : -1;
        NetworkManager.instance.SendShopDataList();
    }

    private void OnConfirmRechargeStamina(MessageBoxResult result)
    {
        if (result.resultType == MessageBoxResultType.OK)
            NetworkManager.instance.SendShopRechargeStamina();
    }

    private void OnConfirmRechargePVPStamina(MessageBoxResult result)
    {
        if (result.resultType == MessageBoxResultType.OK)
            NetworkManager.instance.SendShopChargePVPStamina();
    }

    private void OnChattingButtonPressed(GameObject go)
    {
        SoundManager.PlayTouchSound(UITouchSoundType.ButtonOK);
        GUIManager.instance.OpenWindow(WindowType.Chatting);
    }

    private void OnChattingGuildNewAlram(bool isNew)
    {
        if (uiChattingButton != null)
            uiChattingButton.state = isNew ? ButtonState.On : ButtonState.Off;
    }
    #endregion
}
