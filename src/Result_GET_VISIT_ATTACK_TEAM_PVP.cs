//==================================================================//
/// Result Packet :: GET_VISIT_ATTACK_TEAM_PVP
/// PVP 상대 방문
//==================================================================//
using System.Collections.Generic;

public class Result_GET_VISIT_ATTACK_TEAM_PVP : ResultPacket
{
    public LordInfo f_lord_info;
    public List<CreatureInfo> creatures;
    public List<EquipmentInfo_forFriend> equipments;
    /// <summary>
    /// Creature codes (hex) of the attack teams, slot by slot.
    /// </summary>
    public string[] pvp_attack_teams;
    public List<MasteryInfo> lord_mastery;
    /// <summary>
    /// Costumes worn; all_costumes holds every costume owned.
    /// </summary>
    public List<CostumeInfo_forFriend> costumes;
    public List<CostumeInfo_forFriend> all_costumes;
    /// <summary>
    /// Soul gears fitted; all_soulgears holds every soul gear owned.
    /// </summary>
    public List<SoulGearInfo> soulgears;
    public List<SoulGearInfo> all_soulgears;
    public List<RuneInfo_forFriend> runes;
    public List<CreatrureLevelMaxInfo> creature_level_max_list;
}
