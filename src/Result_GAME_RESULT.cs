//==================================================================//
/// Result Packet :: GAME_RESULT
/// 던전 전투 결과 (보상, 업적)
//==================================================================//
using System.Collections.Generic;

public class Result_GAME_RESULT : ResultPacket
{
    /// <summary>
    /// Lord totals after the run (new values, not gains).
    /// </summary>
    public LordInfo lord_info;
    public int return_stamina;
    /// <summary>
    /// Empty (no dg_code) when the reply has none, as an error reply.
    /// </summary>
    public GameRewardInfo game_reward = new GameRewardInfo();
    public FirstClearReward_forResult first_clear_reward;

    public List<GetCreatureExp> crs_exp_result;
    public List<DailyCountInfo> daily_count;

    public List<MonsterInfo> mon_reward_result;
    public List<EquipmentInfo> equip_reward_result;
    public List<RuneInfo> rune_reward_result;
    public List<EquipBook> equip_books;
    /// <summary>
    /// item_count of each entry is the new total held, not the amount gained.
    /// </summary>
    public List<ItemInfo> item_reward_result;
    public List<GeneInfo> gene_reward_result;
    public List<CreatureInfo> gene_reward_creature;

    /// 쿠쿠상자 첫클리어 보상, 소탕시 리스트
    public RewardObject coocoobox_reward;
    public List<RewardObject> coocoobox_reward_list;

    /// <summary>
    /// ecoin_count is the new total of that coin, not the amount gained.
    /// </summary>
    public EventCoinInfo event_coin_result;

    /// 지하감옥 던전 월 / 서버 월 (yymm)
    public int dungeon_yymm;
    public int server_yymm;

    public List<DailyAchieve> daily_achieve_arr;
    public bool is_daily_reset;
    public List<PermanentAchieve> permanent_achieve_arr;
    public List<AchievementEventInfo> activate_event_achieve;
    public List<AchievementEventInfo> activate_process_achieve;
    public List<AchievementEventRewardInfo> reward_info;
}
