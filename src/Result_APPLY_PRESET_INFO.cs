//==================================================================//
/// Result Packet :: APPLY_PRESET_INFO
//==================================================================//
using System.Collections.Generic;

/// <summary>
/// Equipment and runes after the preset was applied (crs_idx the hero wearing each, -1 for none),
/// and the attack team's slots (creature indexes).
/// </summary>
public class Result_APPLY_PRESET_INFO : ResultPacket
{
    public List<EquipmentInfo> equipments;
    public List<RuneInfo> runes;
    public long[] attack_team;
}
