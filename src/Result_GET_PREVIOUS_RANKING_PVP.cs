//==================================================================//
/// Result Packet :: GET_PREVIOUS_RANKING_PVP
/// PVP 지난 시즌 순위
//==================================================================//
using System.Collections.Generic;

public class Result_GET_PREVIOUS_RANKING_PVP : ResultPacket
{
    /// <summary>
    /// ranking_num is zero-based as sent.
    /// </summary>
    public List<RankingList> ranking_list;
}
