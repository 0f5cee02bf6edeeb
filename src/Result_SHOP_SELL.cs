//==================================================================//
/// Result Packet :: SHOP_SELL
//==================================================================//

/// <summary>
/// The lord after the sale (the gold it gave).
/// </summary>
public class Result_SHOP_SELL : ResultPacket
{
    public LordInfo lord_info;
}
