//==================================================================//
/// Result Packet :: APPLY_PRESET_INFO_PVP_DEFENSE
//==================================================================//
using System.Collections.Generic;

/// <summary>
/// Equipment and runes after the preset was applied to the PVP defence team, the team's slots
/// and the equipment saved with each member, in team order.
/// </summary>
public class Result_APPLY_PRESET_INFO_PVP_DEFENSE : ResultPacket
{
    public List<EquipmentInfo> equipments;
    public List<RuneInfo> runes;
    public long[] pvp_defense_teams;
    public List<List<HiredSoldierEquip>> pvp_defense_team_decks;
}
