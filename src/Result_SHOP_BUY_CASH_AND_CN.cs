//==================================================================//
/// Result Packet :: SHOP_BUY_CASH_AND_CN
//==================================================================//

/// <summary>
/// The store receipt taken; poid is the order the product is then asked for with (GET_BUY_CASH),
/// empty when the request's oid is that order.
/// </summary>
public class Result_SHOP_BUY_CASH_AND_CN : ResultPacket
{
    public string poid;
}
