//==================================================================//
/// Result Packet :: RECV_REWARD_SUB_STORY
/// 서브 스토리 보상
//==================================================================//
using System.Collections.Generic;

/// <summary>
/// Reply to RECV_REWARD_SUB_STORY: the lord, at most one rewarded equipment item with equipment
/// book entries, and the achievement updates.
/// </summary>
public class Result_RECV_REWARD_SUB_STORY : ResultPacket
{
    public LordInfo lord_info;
    /// <summary>
    /// Equipment rewarded; null when none.
    /// </summary>
    public EquipmentInfo add_equip;
    public List<EquipBook> equip_books;
    /// <summary>
    /// These four achievement fields match those of Result_REQ_ACHIEVE_PERMANENT_ACCOUNT and the
    /// mail replies.
    /// </summary>
    public List<PermanentAchieve> permanent_achieve_arr;
    public List<AchievementEventInfo> activate_event_achieve;
    public List<AchievementEventInfo> activate_process_achieve;
    public List<AchievementEventRewardInfo> reward_info;
}
