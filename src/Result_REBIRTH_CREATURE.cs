//==================================================================//
/// Result Packet :: REBIRTH_CREATURE
/// 크리쳐 환생
//==================================================================//
using System.Collections.Generic;

public class Result_REBIRTH_CREATURE : ResultPacket
{
    /// <summary>
    /// The creature after rebirth, a single CreatureInfo rather than the list GET_MY_CREATURE_INFO
    /// sends.
    /// </summary>
    public CreatureInfo rebirth_creature;
    public List<ItemInfo> item_list;
    /// <summary>
    /// One level-cap entry, singular here where GET_MY_CREATURE_INFO sends a list of the same type.
    /// </summary>
    public CreatrureLevelMaxInfo creature_level_max;
    public LordInfo lord_info;
    public List<DailyAchieve> daily_achieve_arr;
    /// <summary>
    /// Sent together with daily_achieve_arr, as in LOGIN, READ_MAIL_ALL and the grade-up results.
    /// </summary>
    public bool is_daily_reset;
    public List<PermanentAchieve> permanent_achieve_arr;
    public List<AchievementEventInfo> activate_event_achieve;
    public List<AchievementEventInfo> activate_process_achieve;
    public List<AchievementEventRewardInfo> reward_info;
}
