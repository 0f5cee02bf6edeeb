//==================================================================//
/// Result Packet :: GET_HIRED_SOLDIER_DECK
/// 용병 덱
//==================================================================//
using System.Collections.Generic;

public class Result_GET_HIRED_SOLDIER_DECK : ResultPacket
{
    /// <summary>
    /// Creature index of the mercenary.
    /// </summary>
    public long hired_soldier_idx;
    /// <summary>
    /// Saved equipment of the mercenary; null when none.
    /// </summary>
    public List<HiredSoldierEquip> hired_soldier_deck;
}
