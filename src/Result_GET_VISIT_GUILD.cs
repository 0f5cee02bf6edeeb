//==================================================================//
/// Result Packet :: GET_VISIT_GUILD
/// 길드 방문
//==================================================================//
using System.Collections.Generic;

public class Result_GET_VISIT_GUILD : ResultPacket
{
    public GuildInfo guild_info;
    /// <summary>
    /// The same guild_info and guild_member pair as GET_MY_GUILD_INFO, without its attendance and
    /// achievement fields.
    /// </summary>
    public List<GuildCustomMember> guild_member;
}
