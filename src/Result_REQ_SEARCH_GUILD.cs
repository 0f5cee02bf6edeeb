//==================================================================//
/// Result Packet :: REQ_SEARCH_GUILD
/// 길드 검색 / 추천
//==================================================================//
using System.Collections.Generic;

public class Result_REQ_SEARCH_GUILD : ResultPacket
{
    public List<GuildInfo> guild_lists;
}
