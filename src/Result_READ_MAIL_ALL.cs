//==================================================================//
/// Result Packet :: READ_MAIL_ALL
/// 우편 모두 받기
//==================================================================//
using System.Collections.Generic;

public class Result_READ_MAIL_ALL : ResultPacket
{
    /// <summary>
    /// Mails that could not be received; they stay in the box.
    /// </summary>
    public MailErrorInfo[] error_list;
    /// <summary>
    /// One lord total for all mails; null when no lord value changed.
    /// </summary>
    public LordInfo lord_info;
    public List<EventCoinInfo> event_coins;
    public List<MonsterInfo> monsters;
    public List<EquipmentInfo> equipments;
    public List<RuneInfo> runes;
    public List<EquipBook> equip_books;
    public List<ItemInfo> items;
    public List<GeneInfo> genes;
    public List<CreatureInfo> creatures;
    public List<CostumeInfo> costumes;
    public List<SoulGearInfo> soulgears;
    public List<DailyAchieve> daily_achieve_arr;
    public bool is_daily_reset;
    public List<PermanentAchieve> permanent_achieve_arr;
    public List<AchievementEventInfo> activate_event_achieve;
    public List<AchievementEventInfo> activate_process_achieve;
    public List<AchievementEventRewardInfo> reward_info;
}
