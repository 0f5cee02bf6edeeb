//==================================================================//
/// Result Packet :: SET_HIRED_GUILD
/// 길드 소환수 설정
//==================================================================//
using System.Collections.Generic;

public class Result_SET_HIRED_GUILD : ResultPacket
{
    public GuildRaidHiredSoldierInfo guild_hired_soldier_info;
    /// <summary>
    /// Saved equipment per day, indexed by DayOfWeek.
    /// </summary>
    public List<List<HiredSoldierEquip>> guild_hired_soldier_decks;
}
