using System.Collections.Generic;

/// <summary>
/// The billing side of real cash purchases. The sign-in SDK takes the payment
/// (NetworkManager.OnTryPurchase); this keeps the order number a store receipt is sent with
/// (SendShopCashBuy) and finishes each purchase the server has answered for (Consume).
/// </summary>
public class InAppPurchaseManager
{
    public static InAppPurchaseManager instance = new InAppPurchaseManager();

    /// <summary>
    /// Order number of the purchase a store receipt is sent for, as the shop server's order id.
    /// </summary>
    public long orderNumber;

    /// <summary>
    /// Hex shop codes of the purchases the server gave, in the order it did.
    /// </summary>
    public List<string> deliveredShopCodes = new List<string>();

    /// <summary>
    /// Finishes the purchase of a product once the server has answered for it (shopCode is the
    /// hex shop code): when isDelivered (the server gave the product) it counts as delivered.
    /// </summary>
    public void Consume(string shopCode, bool isDelivered)
    {
        if (isDelivered && string.IsNullOrEmpty(shopCode) == false)
        {
            deliveredShopCodes.Add(shopCode);
        }
    }
}
