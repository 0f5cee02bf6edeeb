//==================================================================//
/// Result Packet :: GET_WHOLE_RANKING_PVP
/// PVP 전체 순위
//==================================================================//
using System.Collections.Generic;

public class Result_GET_WHOLE_RANKING_PVP : ResultPacket
{
    /// <summary>
    /// ranking_num is zero-based as sent.
    /// </summary>
    public List<RankingList> ranking_list;
}
