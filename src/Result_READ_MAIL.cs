//==================================================================//
/// Result Packet :: READ_MAIL
/// 우편 받기
//==================================================================//
using System.Collections.Generic;

/// <summary>
/// Reply to READ_MAIL: the mail taken plus the state it changed, with each kind of goods in its own
/// list, followed by the achievement updates other result packets also carry.
/// </summary>
public class Result_READ_MAIL : ResultPacket
{
    /// <summary>
    /// The mail read; its item_type is the ServerResourceType given.
    /// </summary>
    public Mail recv_mail;
    public LordInfo lord_info;
    public List<EventCoinInfo> event_coins;
    public List<EquipmentInfo> equipments;
    public List<EquipBook> equip_books;
    public List<RuneInfo> runes;
    public List<MonsterInfo> monsters;
    public List<CostumeInfo> costumes;
    /// <summary>
    /// Items with their new totals.
    /// </summary>
    public List<ItemInfo> items;
    public List<SoulGearInfo> soulgears;
    public List<GeneInfo> genes;
    public List<CreatureInfo> creatures;
    public List<TicketInfo> tickets;
    /// <summary>
    /// A single entry, unlike the lists of goods around it.
    /// </summary>
    public CreatrureLevelMaxInfo creature_level_max;
    /// <summary>
    /// The achievement fields from here down have the same names and types as those of
    /// Result_READ_MAIL_ALL.
    /// </summary>
    public List<DailyAchieve> daily_achieve_arr;
    public bool is_daily_reset;
    public List<PermanentAchieve> permanent_achieve_arr;
    public List<AchievementEventInfo> activate_event_achieve;
    public List<AchievementEventInfo> activate_process_achieve;
    public List<AchievementEventRewardInfo> reward_info;
}
