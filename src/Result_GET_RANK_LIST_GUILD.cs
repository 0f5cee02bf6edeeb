//==================================================================//
/// Result Packet :: GET_RANK_LIST_GUILD
/// 길드 레이드 길드 순위
//==================================================================//
using System.Collections.Generic;

public class Result_GET_RANK_LIST_GUILD : ResultPacket
{
    /// <summary>
    /// The requested GuildRaidGuildRankType.
    /// </summary>
    public int req_type;
    /// <summary>
    /// rank is zero-based as sent, in both lists.
    /// </summary>
    public List<GuildRaidGuildRankInfo> rank_list;
    public List<GuildRaidGuildRankInfo> last_rank_list;
}
