using System.Collections.Generic;

/// <summary>
/// The billing side of real cash purchases. There is no store in this build: a purchase is
/// answered "not paid" unless answerPaid is set, which only a test's own call does. A paid
/// purchase gets an order number and waits until the server has applied it (Consume).
/// </summary>
public class InAppPurchaseManager
{
    public static InAppPurchaseManager instance = new InAppPurchaseManager();

    /// <summary>
    /// One paid purchase: the product's hex shop code and its order number.
    /// </summary>
    public class PendingPurchase
    {
        public string shopCode;
        public long orderNumber;
    }

    /// <summary>
    /// What the store answers a purchase: false (the default) is "not paid".
    /// </summary>
    public bool answerPaid;

    /// <summary>
    /// Order number of the last paid purchase, sent to the shop server as its order id; 0 before
    /// any.
    /// </summary>
    public long orderNumber;

    /// <summary>
    /// Paid purchases the server has not applied yet, oldest first.
    /// </summary>
    public List<PendingPurchase> pendingPurchases = new List<PendingPurchase>();

    /// <summary>
    /// Order numbers of the purchases the server has applied, in the order it did.
    /// </summary>
    public List<long> deliveredOrderNumbers = new List<long>();

    /// <summary>
    /// Asks the store to charge the product's price. Not paid (no store answers in this build
    /// unless answerPaid is set) returns false and leaves nothing pending; paid gives the purchase
    /// the next order number and keeps it pending until Consume.
    /// </summary>
    public bool Purchase(ShopData shopData)
    {
        if (shopData == null || answerPaid == false)
        {
            return false;
        }

        orderNumber++;
        PendingPurchase purchase = new PendingPurchase();
        purchase.shopCode = shopData.shopId.ToString("X");
        purchase.orderNumber = orderNumber;
        pendingPurchases.Add(purchase);
        return true;
    }

    /// <summary>
    /// Finishes the store's purchase of a product once the server has answered for it (shopCode
    /// is the hex shop code): the oldest pending purchase of that product stops pending, and when
    /// isDelivered (the server gave the product) its order counts as delivered. A product with
    /// nothing pending changes nothing.
    /// </summary>
    public void Consume(string shopCode, bool isDelivered)
    {
        if (string.IsNullOrEmpty(shopCode))
        {
            return;
        }

        int shopId = DataFunc.ConvertHexU32(shopCode);
        int index = pendingPurchases.FindIndex(purchase => DataFunc.ConvertHexU32(purchase.shopCode) == shopId);
        if (index < 0)
        {
            return;
        }

        PendingPurchase consumed = pendingPurchases[index];
        pendingPurchases.RemoveAt(index);
        if (isDelivered)
        {
            deliveredOrderNumbers.Add(consumed.orderNumber);
        }
    }
}
