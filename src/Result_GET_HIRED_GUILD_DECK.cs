//==================================================================//
/// Result Packet :: GET_HIRED_GUILD_DECK
/// 길드 소환수 덱
//==================================================================//
using System.Collections.Generic;

public class Result_GET_HIRED_GUILD_DECK : ResultPacket
{
    public GuildRaidHiredSoldierInfo guild_hired_soldier_info;
    /// <summary>
    /// Saved equipment per day, indexed by DayOfWeek.
    /// </summary>
    public List<List<HiredSoldierEquip>> guild_hired_soldier_decks;
}
