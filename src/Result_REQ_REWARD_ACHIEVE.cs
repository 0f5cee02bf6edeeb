//==================================================================//
/// Result Packet :: REQ_REWARD_ACHIEVE
//==================================================================//
using System.Collections.Generic;

/// <summary>
/// The reward of one achievement: the lord after it and what it gave (the Result_SHOP_BUY goods),
/// the achievement points, the rewards sent by mail, and the achievements it completed.
/// </summary>
public class Result_REQ_REWARD_ACHIEVE : Result_SHOP_BUY
{
    public int achieve_point = -1;
    public List<RewardObject> game_reward;
    public List<DailyAchieve> daily_achieve_arr;
    public bool is_daily_reset;
    public List<PermanentAchieve> permanent_achieve_arr;
    public List<AchievementEventInfo> activate_event_achieve;
    public List<AchievementEventInfo> activate_process_achieve;
    public List<AchievementEventRewardInfo> reward_info;
}
