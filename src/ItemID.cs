/// <summary>
/// Items the lord info bar shows by item id.
/// </summary>
public enum ItemID
{
    Diamond,
    PerpectOfDivert,
    Divert_Grade1,
    Divert_Grade2,
    Divert_Grade3,
    Divert_Grade4,
    Divert_Grade5,
    SoulStone,
    GearChangePieceMark,
    GearChange,
    DefenseCoinTier1,
    DefenseCoinTier2,
    DefenseCoinTier3,
    WorldBossCoin,
}
