//==================================================================//
/// Result Packet :: GET_EVENT_COIN_EVENT_TABLE
//==================================================================//
using System.Collections.Generic;

/// <summary>
/// The event coin event table: its index (-1 when not sent) and, when it differs from the one the
/// client sent, its events.
/// </summary>
public class Result_GET_EVENT_COIN_EVENT_TABLE : ResultPacket
{
    public int event_coin_time_idx = -1;
    public List<EventCoinEvent> coin_event_list;
}
