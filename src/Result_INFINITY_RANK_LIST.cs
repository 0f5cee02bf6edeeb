//==================================================================//
/// Result Packet :: INFINITY_RANK_LIST
/// 지하감옥 순위
//==================================================================//
using System.Collections.Generic;

public class Result_INFINITY_RANK_LIST : ResultPacket
{
    /// <summary>
    /// The requested DungeonInfinityLevelType.
    /// </summary>
    public int req_type;
    /// <summary>
    /// rank is zero-based as sent.
    /// </summary>
    public List<DungeonInfinityRankInfo> rank_user_list;
}
