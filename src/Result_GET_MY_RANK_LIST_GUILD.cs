//==================================================================//
/// Result Packet :: GET_MY_RANK_LIST_GUILD
/// 길드 레이드 길드원 순위
//==================================================================//
using System.Collections.Generic;

public class Result_GET_MY_RANK_LIST_GUILD : ResultPacket
{
    /// <summary>
    /// rank is zero-based as sent.
    /// </summary>
    public List<GuildRaidMemberRankingList> rank_list;
}
