/// <summary>
/// Which points a mastery spends; None means every kind in resets and totals.
/// </summary>
public enum LordMasteryType
{
    None,
    BattleMastery,
    SupportMastery,
}
