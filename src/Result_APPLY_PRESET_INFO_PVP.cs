//==================================================================//
/// Result Packet :: APPLY_PRESET_INFO_PVP
//==================================================================//
using System.Collections.Generic;

/// <summary>
/// Equipment and runes after the preset was applied to the PVP attack team, and the team's slots.
/// </summary>
public class Result_APPLY_PRESET_INFO_PVP : ResultPacket
{
    public List<EquipmentInfo> equipments;
    public List<RuneInfo> runes;
    public long[] pvp_attack_teams;
}
