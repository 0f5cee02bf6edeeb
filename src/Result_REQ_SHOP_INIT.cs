//==================================================================//
/// Result Packet :: REQ_SHOP_INIT
//==================================================================//

/// <summary>
/// The order made for a real cash purchase: poid is its order number.
/// </summary>
public class Result_REQ_SHOP_INIT : ResultPacket
{
    public string poid;
}
