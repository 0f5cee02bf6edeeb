//==================================================================//
/// Result Packet :: REQ_MY_REWARD_PVP
/// PVP 시즌 보상
//==================================================================//
using System.Collections.Generic;

/// <summary>
/// The reward itself is read as a whole by PVPManager.TakeAndApplyReward.
/// </summary>
public class Result_REQ_MY_REWARD_PVP : ResultPacket
{
    /// <summary>
    /// The season rewarded and the player's standing in it: ranking_num zero-based as sent (-1
    /// unranked), rank_rate in percent, grade_code a hex grade code.
    /// </summary>
    public int season;
    public int ranking_num = -1;
    public int rank_rate;
    public string grade_code;
    /// <summary>
    /// The lord after the reward, and the rewarded item stacks with their new totals.
    /// </summary>
    public LordInfo lord_info;
    public List<ItemInfo> items;
    public List<PermanentAchieve> permanent_achieve_arr;
    public List<AchievementEventInfo> activate_event_achieve;
    public List<AchievementEventInfo> activate_process_achieve;
    public List<AchievementEventRewardInfo> reward_info;
}
