using UnityEngine;

/// <summary>
/// Draws an equipment product (a ShopData whose itemCategory gives equipment) in the shop row it
/// sits on: the row as ShopListItem draws it, with the equipment's icon as its portrait. A tap
/// first checks that the equipment inventory has room, then asks whether to buy it and sends the
/// purchase. Enabled only on the rows that show equipment; it draws in the widgets of the row's
/// ShopListItem.
/// </summary>
public class ShopEquipListItem : MonoBehaviour
{
    [System.NonSerialized]
    public ShopData currentShopData;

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
        EventGenerator.instance.OnShopBuyComplete += OnShopBuyComplete;
    }

    protected virtual void OnDisable()
    {
        if (row != null && row.selectButton != null)
            UIEventListener.Get(row.selectButton.gameObject).onClick -= OnClickSelect;
        if (EventGenerator.instance != null)
            EventGenerator.instance.OnShopBuyComplete -= OnShopBuyComplete;
    }

    /// <summary>
    /// Whether a product gives equipment.
    /// </summary>
    public static bool IsEquipmentProduct(ShopData shopData)
    {
        return shopData != null
            && EnumFunctions.instance.GetServerResourceType((ShopItemCategory)shopData.itemCategory) == ServerResourceType.Equipment;
    }

    public void SetShopData(ShopData shopData)
    {
        currentShopData = shopData;
        if (row == null)
            return;

        row.ShowShopData(shopData);
        if (IsEquipmentProduct(shopData) == false)
            return;

        RewardIcon icon = row.GetPortraitIcon();
        icon.ShowIconAsEquipment(shopData.itemId, true);
        icon.gameObject.SetActive(true);
        row.portraitParentObject.SetActive(true);
        row.shopItemSprite.gameObject.SetActive(false);
    }

    private void OnClickSelect(GameObject go)
    {
        if (currentShopData == null)
            return;

        // A full equipment inventory or a reached limit is told before anything is asked.
        if (ShopManager.instance.IsCanPurchaseEquipment(true, 100) == false
            || ShopManager.instance.IsEnableDailyPurchase(currentShopData.shopId, true) == false)
        {
            SoundManager.PlayTouchSound(UITouchSoundType.ButtonCancel);
            return;
        }

        SoundManager.PlayTouchSound(UITouchSoundType.ButtonOK);
        ShopListItem.AskPurchase(currentShopData, OnConfirmPurchase);
    }

    private void OnConfirmPurchase(MessageBoxResult result)
    {
        if (result.resultType != MessageBoxResultType.OK)
            return;

        ShopListItem.SendPurchase(currentShopData);
    }

    private void OnShopBuyComplete(int shopID, Result_SHOP_BUY buyResult)
    {
        if (currentShopData != null && currentShopData.shopId == shopID)
        {
            SetShopData(currentShopData);
        }
    }
}
