//==================================================================//
/// Result Packet :: SHOP_BUY
/// 상점 구매
//==================================================================//
using System.Collections.Generic;

public class Result_SHOP_BUY : ResultPacket
{
    public LordInfo lord_info;
    /// <summary>
    /// The purchase count of a limited product; null when it has no limit.
    /// </summary>
    public DailyCountInfo daily_limit_count;
    /// <summary>
    /// Items spent, with their counts left.
    /// </summary>
    public List<ItemInfo> use_items;
    /// <summary>
    /// What the purchase gave, as a reward mail gives it: item stacks with their new totals,
    /// equipment with the dictionary entries it unlocked, runes, monsters, heroes, costumes, soul
    /// gears, genes and event coins (each null when none).
    /// </summary>
    public List<ItemInfo> items;
    public List<EquipmentInfo> equipments;
    public List<EquipBook> equip_books;
    public List<RuneInfo> runes;
    public List<MonsterInfo> monsters;
    public List<CreatureInfo> creatures;
    public List<CostumeInfo> costumes;
    public List<SoulGearInfo> soulgears;
    public List<GeneInfo> genes;
    public List<EventCoinInfo> event_coins;
    /// <summary>
    /// The capsule mileage after the purchase; -1 when the product adds none.
    /// </summary>
    public int mileage = -1;
}
