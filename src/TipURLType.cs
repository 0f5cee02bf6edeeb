/// <summary>
/// Help pages TipURLManager opens in a browser.
/// </summary>
public enum TipURLType
{
    EquipmentEnchant,
    Expedition,
    HeroRune,
    TicketDungeon,
    TowerOfDawn,
}
