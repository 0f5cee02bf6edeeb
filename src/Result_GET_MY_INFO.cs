//==================================================================//
/// Result Packet :: GET_MY_INFO
/// 내 정보 (로그인)
//==================================================================//
using System;
using System.Collections.Generic;

public class Result_GET_MY_INFO : ResultPacket
{
    public LordInfo my_info;
    /// <summary>
    /// The lord's one-line message.
    /// </summary>
    public string line;
    /// <summary>
    /// Creature index of the expedition mercenary.
    /// </summary>
    public long hired_soldier_idx;
    /// <summary>
    /// Saved equipment of the mercenary; null when none.
    /// </summary>
    public List<HiredSoldierEquip> hired_soldier_deck;
    public GuildRaidHiredSoldierInfo guild_hired_soldier_info;
    /// <summary>
    /// Read without a null check; the server always sends it.
    /// </summary>
    public TotalTierInfo total_tier_info;
    public EventCoinInfo event_coin;
    public List<GeneInfo> gene_list;
    public List<DailyCountInfo> daily_count;
    /// <summary>
    /// Shops bought at least once (first-purchase record).
    /// </summary>
    public List<ShopBuyCountInfo> shop_buy_count_list;
    /// <summary>
    /// Seconds until the next daily reset (also the next midnight).
    /// </summary>
    public int left_seconds;
    public int midnight_add_minutes;
    /// <summary>
    /// Server time; DateTime.MinValue when not sent.
    /// </summary>
    public DateTime local_time;
    /// <summary>
    /// Alchemy set counts per grade; read without a null check.
    /// </summary>
    public List<AlchemySetEquipmentsCount> alchemy;
    /// <summary>
    /// Level-up package shop codes already rewarded.
    /// </summary>
    public List<int> levelup_bonus;
    public PVPStaminaUpdateInfo pvp_stamina_update_info;
    public PenetrationResetInfo penetration_reset_info;
}
