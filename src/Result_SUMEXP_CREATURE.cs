//==================================================================//
/// Result Packet :: SUMEXP_CREATURE
/// 경험치 합성
//==================================================================//
using System.Collections.Generic;

public class Result_SUMEXP_CREATURE : ResultPacket
{
    /// <summary>
    /// Gold left after the cost; left_cash_gold is the paid gold left.
    /// </summary>
    public int left_gold;
    public int left_cash_gold;
    public CreatureInfo creature;
    /// <summary>
    /// 0 good, 1 great, 2 perfect; -1 when the creature did not change.
    /// </summary>
    public int s_result;
    public List<PermanentAchieve> permanent_achieve_arr;
    public List<AchievementEventInfo> activate_event_achieve;
    public List<AchievementEventInfo> activate_process_achieve;
    public List<AchievementEventRewardInfo> reward_info;
}
