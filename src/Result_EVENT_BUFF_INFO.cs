//==================================================================//
/// Result Packet :: EVENT_BUFF_INFO
//==================================================================//
using System.Collections.Generic;

/// <summary>
/// The buff event table: its index (-1 when not sent) and, when it differs from the one the client
/// sent, its events.
/// </summary>
public class Result_EVENT_BUFF_INFO : ResultPacket
{
    public int idx = -1;
    public List<BuffEvent> buff_event_list;
}
