//==================================================================//
/// Result Packet :: START_GAME_2ND
/// 던전 시작 2차 (스테미너, 이벤트, 대여 용병, 업적)
//==================================================================//
using System.Collections.Generic;

public class Result_START_GAME_2ND : ResultPacket
{
    public int left_stamina;
    /// <summary>
    /// Event running on this dungeon; null means none, and the client drops the region's events.
    /// </summary>
    public EventTable event_table;
    public GameRewardInfo game_reward;
    public bool is_win_box;

    /// <summary>
    /// The hired ally and its gear; hired_info is null when no ally was hired.
    /// </summary>
    public CreatureInfo hired_info;
    public CostumeInfo_forFriend hired_costume;
    public List<CostumeInfo_forFriend> all_costumes;
    public List<EquipmentInfo_forFriend> hired_equips;
    public List<SoulGearInfo> hired_soulgears;
    public List<SoulGearInfo> all_soulgears;
    public List<RuneInfo_forFriend> hired_runes;

    public List<DailyAchieve> daily_achieve_arr;
    public bool is_daily_reset;
    public List<PermanentAchieve> permanent_achieve_arr;
    public List<AchievementEventInfo> activate_event_achieve;
    public List<AchievementEventInfo> activate_process_achieve;
    public List<AchievementEventRewardInfo> reward_info;
}
