//==================================================================//
/// Result Packet :: REQ_MATCHING_PVP
/// PVP 매칭
//==================================================================//
using System;
using System.Collections.Generic;

public class Result_REQ_MATCHING_PVP : ResultPacket
{
    /// <summary>
    /// When matching may be refreshed, in game time; 1970-01-01 means at once.
    /// </summary>
    public DateTime rematch_time;
    public List<MatchingLordInfo> pvp_matching_list;
    public int sort_type;
}
