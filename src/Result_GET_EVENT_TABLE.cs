//==================================================================//
/// Result Packet :: GET_EVENT_TABLE
/// 이벤트 테이블
//==================================================================//
using System.Collections.Generic;

/// <summary>
/// Carries the event table rows on top of the members inherited from ResultPacket.
/// </summary>
public class Result_GET_EVENT_TABLE : ResultPacket
{
    public List<EventTable> event_tables;
}
