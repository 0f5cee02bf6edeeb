//==================================================================//
/// Result Packet :: GET_SERVER_INFO
/// 서버 정보
//==================================================================//
using System.Collections.Generic;

public class Result_GET_SERVER_INFO : ResultPacket
{
    /// <summary>
    /// Server time as a Unix timestamp; 0 or less when not sent.
    /// </summary>
    public long time_z;
    public int RenradorManse;
    /// <summary>
    /// Compared with the ServerState numbers.
    /// </summary>
    public int s_state;
    public List<ServerInfo> server_info;
    public List<VersionInfo> version_info;
}
