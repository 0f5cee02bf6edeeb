//==================================================================//
/// Result Packet :: UPDATE_DAILY_DATA
/// 일일 데이터 갱신
//==================================================================//
using System.Collections.Generic;

public class Result_UPDATE_DAILY_DATA : ResultPacket
{
    /// <summary>
    /// Seconds until the next daily reset.
    /// </summary>
    public int left_seconds;
    public List<DailyCountInfo> daily_counts;
}
