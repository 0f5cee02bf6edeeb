//==================================================================//
/// Result Packet :: REQ_GUILD_RAID_CHECK_DUNGEONK_KEY
/// 길드 레이드 던전 키 확인
//==================================================================//
using System.Collections.Generic;

public class Result_REQ_GUILD_RAID_CHECK_DUNGEONK_KEY : ResultPacket
{
    /// <summary>
    /// rank is zero-based as sent.
    /// </summary>
    public List<GuildRaidMemberRankingList> rank_list;
}
