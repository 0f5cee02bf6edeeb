//==================================================================//
/// Result Packet :: SET_HIRED_GUILD_DECK
/// 길드 소환수 요일 설정
//==================================================================//
using System;
using System.Collections.Generic;

public class Result_SET_HIRED_GUILD_DECK : ResultPacket
{
    public DayOfWeek day_of_week;
    public long crs_idx;
    /// <summary>
    /// Saved equipment for that day; null clears it.
    /// </summary>
    public List<HiredSoldierEquip> guild_hired_soldier_deck;
}
