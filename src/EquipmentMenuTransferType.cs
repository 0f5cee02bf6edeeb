/// <summary>
/// Where the equipment menu was opened from or returns to.
/// </summary>
public enum EquipmentMenuTransferType
{
    None,
    FromLobbyToEquipMenu,
    FromHeroMenuToEquipMenu,
    FromHeroRuneMenuToEquipMenu,
    FromEquipMenuToHeroMenu,
    FromEquipMenuToHeroEquip,
    FromRuneEquipMenuToHeroMenu,
    FromRuneEquipMenuToHeroRune,
}
