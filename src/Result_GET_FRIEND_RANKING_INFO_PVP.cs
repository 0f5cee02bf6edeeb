//==================================================================//
/// Result Packet :: GET_FRIEND_RANKING_INFO_PVP
/// PVP 친구 순위
//==================================================================//
using System.Collections.Generic;

public class Result_GET_FRIEND_RANKING_INFO_PVP : ResultPacket
{
    /// <summary>
    /// ranking_num is zero-based as sent.
    /// </summary>
    public List<RankingList> friend_ranking_lists;
}
