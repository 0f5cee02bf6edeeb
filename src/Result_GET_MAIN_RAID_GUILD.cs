//==================================================================//
/// Result Packet :: GET_MAIN_RAID_GUILD
/// 길드 레이드 목록
//==================================================================//

/// <summary>
/// Read as a whole by GuildRaidManager.SetGuildRaidList.
/// </summary>
public class Result_GET_MAIN_RAID_GUILD : ResultPacket
{
    public int week_count;
    public int my_score;
}
