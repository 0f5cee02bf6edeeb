//==================================================================//
/// Result Packet :: REQ_SHOP_INIT
//==================================================================//

/// <summary>
/// The order made for a real cash purchase, handed to the sign-in SDK's payment
/// (NetworkManager.OnTryPurchase): its order number, the payment's callback address, the
/// platform's item and order ids (poid is the order the product is asked for with), the store's
/// product id and the custom data the payment carries back.
/// </summary>
public class Result_REQ_SHOP_INIT : ResultPacket
{
    public string order_number;
    public string tsicburl;
    public string pitemid;
    public string poid;
    public string product_id;
    public string cusinfo;
}
