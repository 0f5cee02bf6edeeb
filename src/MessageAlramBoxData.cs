/// <summary>
/// Data of the result alarm box (MessageBoxGUIResultAlram). As a shop alarm it shows a shop
/// product, named by shopId.
/// </summary>
public class MessageAlramBoxData : MessageBoxData
{
    public bool isShopAlram;
    public int shopId = -1;

    public void SetMessageBoxAsShop(int shopId)
    {
        isShopAlram = true;
        this.shopId = shopId;

        ShopData shopData = ShopDataManager.GetData(shopId);
        if (shopData != null)
        {
            titleMessage = shopData.name;
            messageText = shopData.desc;
        }
    }
}
