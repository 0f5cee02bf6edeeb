//==================================================================//
/// Result Packet :: GET_SHOP_LIST
//==================================================================//
using System.Collections.Generic;

/// <summary>
/// The version of the shop list the server runs (-1 when not sent) and, when it differs from the
/// one the client sent, the products as shop table rows (ShopData keys).
/// </summary>
public class Result_GET_SHOP_LIST : ResultPacket
{
    public int shop_time_idx = -1;
    public List<ShopData> shop_list;
}
