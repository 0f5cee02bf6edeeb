//==================================================================//
/// Result Packet :: GET_INVITED_LIST
/// 초대받은 길드 목록
//==================================================================//
using System.Collections.Generic;

public class Result_GET_INVITED_LIST : ResultPacket
{
    public List<GuildInfo> guild_list;
}
