//==================================================================//
/// Result Packet :: GET_MY_CREATURE_INFO
/// 내 크리쳐
//==================================================================//
using System.Collections.Generic;

public class Result_GET_MY_CREATURE_INFO : ResultPacket
{
    public List<CreatureInfo> creatures;
    /// <summary>
    /// Level-cap entries sent alongside the creature list; REBIRTH_CREATURE and the PVP visit
    /// result carry the same type.
    /// </summary>
    public List<CreatrureLevelMaxInfo> creature_level_max_list;
}
