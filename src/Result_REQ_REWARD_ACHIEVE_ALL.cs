//==================================================================//
/// Result Packet :: REQ_REWARD_ACHIEVE_ALL
/// 업적 보상 모두 받기
//==================================================================//
using System.Collections.Generic;

public class Result_REQ_REWARD_ACHIEVE_ALL : ResultPacket
{
    /// <summary>
    /// One entry per achievement rewarded, in request order.
    /// </summary>
    public List<AchievementAllView> view_list;
    /// <summary>
    /// Monsters rewarded, in view_list order of the entries that give one.
    /// </summary>
    public List<MonsterInfo> reward_monsters;
    /// <summary>
    /// Equipment rewarded, in view_list order of the entries that give one.
    /// </summary>
    public List<EquipmentInfo> reward_equipments;
    /// <summary>
    /// Rewards sent by mail.
    /// </summary>
    public List<RewardObject> game_reward;
    /// <summary>
    /// The lord after the rewards, the item stacks and genes rewarded with their new totals, and
    /// the achievement points (-1 when not sent).
    /// </summary>
    public LordInfo lord_info;
    public List<ItemInfo> items;
    public List<GeneInfo> genes;
    public int achieve_point = -1;
}
