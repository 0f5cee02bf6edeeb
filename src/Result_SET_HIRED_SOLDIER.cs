//==================================================================//
/// Result Packet :: SET_HIRED_SOLDIER
/// 용병 설정
//==================================================================//
using System.Collections.Generic;

public class Result_SET_HIRED_SOLDIER : ResultPacket
{
    /// <summary>
    /// Creature index of the mercenary.
    /// </summary>
    public long hired_soldier_idx;
    /// <summary>
    /// Saved equipment of the mercenary; null when none.
    /// </summary>
    public List<HiredSoldierEquip> hired_soldier_deck;
    public List<DailyAchieve> daily_achieve_arr;
    public bool is_daily_reset;
}
