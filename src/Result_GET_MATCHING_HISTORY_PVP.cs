//==================================================================//
/// Result Packet :: GET_MATCHING_HISTORY_PVP
/// PVP 전투 기록
//==================================================================//
using System.Collections.Generic;

public class Result_GET_MATCHING_HISTORY_PVP : ResultPacket
{
    /// <summary>
    /// PVP battle history as HistoryInfo entries; the list keeps the order in which they arrive.
    /// </summary>
    public List<HistoryInfo> history_list;
}
