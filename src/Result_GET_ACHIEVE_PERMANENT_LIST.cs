//==================================================================//
/// Result Packet :: GET_ACHIEVE_PERMANENT_LIST
//==================================================================//
using System.Collections.Generic;

/// <summary>
/// The permanent achievements of the tab asked for (acv_tap; the login's tab covers them all).
/// achieve_point is the lord's achievement points, -1 when not sent.
/// </summary>
public class Result_GET_ACHIEVE_PERMANENT_LIST : ResultPacket
{
    public int achieve_point = -1;
    public List<AchieveInfo> permanent_list;
}
