//==================================================================//
/// Result Packet :: GET_MY_SHOP_POPUP_INFO
//==================================================================//
using System.Collections.Generic;

/// <summary>
/// How often each package popup popped up today, on the server's count.
/// </summary>
public class Result_GET_MY_SHOP_POPUP_INFO : ResultPacket
{
    public List<ShopPopupInfo> popup_list;
}
