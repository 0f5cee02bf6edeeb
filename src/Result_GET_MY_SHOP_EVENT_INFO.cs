//==================================================================//
/// Result Packet :: GET_MY_SHOP_EVENT_INFO
//==================================================================//
using System.Collections.Generic;

/// <summary>
/// The shop's sale events; an event's number (event_no of a purchase) is its place in the list.
/// </summary>
public class Result_GET_MY_SHOP_EVENT_INFO : ResultPacket
{
    public List<ShopEventInfo> shop_event_list;
}
