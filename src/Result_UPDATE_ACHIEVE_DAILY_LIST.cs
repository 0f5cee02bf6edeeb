//==================================================================//
/// Result Packet :: UPDATE_ACHIEVE_DAILY_LIST
//==================================================================//
using System.Collections.Generic;

/// <summary>
/// The daily achievements after the server's daily update (reset).
/// </summary>
public class Result_UPDATE_ACHIEVE_DAILY_LIST : ResultPacket
{
    public int achieve_point = -1;
    public List<AchieveInfo> daily_list;
}
