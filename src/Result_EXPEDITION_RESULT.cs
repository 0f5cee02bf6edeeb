//==================================================================//
/// Result Packet :: EXPEDITION_RESULT
/// 파견 보상
//==================================================================//
using System.Collections.Generic;

public class Result_EXPEDITION_RESULT : ResultPacket
{
    public byte ex_slot;
    public int price_jewelry;
    public LordInfo lord_info;
    public CreatureInfo creature_info;
    /// <summary>
    /// ecoin_count is the new total of the coin; ecoin_code 0 or less means no coin.
    /// </summary>
    public EventCoinInfo event_coin_info;
    public GeneInfo gene;
    public CreatureInfo gene_creature;
    public ItemInfo item;
    public List<DailyAchieve> daily_achieve_arr;
    public bool is_daily_reset;
    public List<PermanentAchieve> permanent_achieve_arr;
    public List<AchievementEventInfo> activate_event_achieve;
    public List<AchievementEventInfo> activate_process_achieve;
    public List<AchievementEventRewardInfo> reward_info;
}
