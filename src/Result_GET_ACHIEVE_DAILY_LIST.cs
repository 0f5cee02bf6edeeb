//==================================================================//
/// Result Packet :: GET_ACHIEVE_DAILY_LIST
//==================================================================//
using System.Collections.Generic;

/// <summary>
/// The daily achievements and, when the whole list was asked for (the achievement window's first
/// request), the permanent ones. achieve_point is the lord's achievement points, -1 when not sent.
/// </summary>
public class Result_GET_ACHIEVE_DAILY_LIST : ResultPacket
{
    public int achieve_point = -1;
    public List<AchieveInfo> daily_list;
    public List<AchieveInfo> permanent_list;
}
