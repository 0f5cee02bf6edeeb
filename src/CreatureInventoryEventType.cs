/// <summary>
/// Kind of creature inventory change; twelve members, in order from ComposeEXP to
/// PotentialUpgradeRollback.
/// </summary>
public enum CreatureInventoryEventType
{
    ComposeEXP,
    Rebirth,
    SkillLevel,
    SetFavorite,
    ExpeditionReward,
    UpdateSoulGearEquip,
    UnlockPotential,
    UpgradePotentialSlot,
    PotentialUpgrade,
    PotentialFailUpgrade,
    PotentialUpgradeSelect,
    PotentialUpgradeRollback,
}
