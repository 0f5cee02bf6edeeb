/// <summary>
/// Tutorial steps, by the decimal code the server sends and takes (tutorial_code, clear_tutorials);
/// None is no tutorial in progress.
/// </summary>
public enum TutorialNumbering
{
    None,
    SetPartyAlfredo,
    SetPartySraca,
    FreeShopEquipGacha,
    Equipment,
    ComposeExp,
    Potential,
    Expedition,
    LordMateryUpgrade,
    EquipDivert,
    EquipTranscend,
}
