//==================================================================//
/// Result Packet :: GET_FRIEND_GUILD_INFO
/// 친구 길드 정보
//==================================================================//

public class Result_GET_FRIEND_GUILD_INFO : ResultPacket
{
    public GuildInfo guild_info;
}
