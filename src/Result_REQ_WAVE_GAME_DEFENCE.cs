//==================================================================//
/// Result Packet :: REQ_WAVE_GAME_DEFENCE
//==================================================================//
using System.Collections.Generic;

/// <summary>
/// A defense wave reported: the key of the next wave (0 or less when not sent), the lord after the
/// wave, and the achievements it completed.
/// </summary>
public class Result_REQ_WAVE_GAME_DEFENCE : ResultPacket
{
    public int dungeon_key;
    public LordInfo lord_info;
    public List<DailyAchieve> daily_achieve_arr;
    public bool is_daily_reset;
    public List<PermanentAchieve> permanent_achieve_arr;
    public List<AchievementEventInfo> activate_event_achieve;
    public List<AchievementEventInfo> activate_process_achieve;
    public List<AchievementEventRewardInfo> reward_info;
}
