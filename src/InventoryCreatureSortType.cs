/// <summary>
/// Sort orders of hero lists; the Pair orders sort arcade pairs. Also string table keys of the
/// sort buttons.
/// </summary>
public enum InventoryCreatureSortType
{
    None,
    Grade,
    Power,
    Name,
    Favorite,
    JobType,
    PairCombatPower,
    PairGradeSum,
    PairJobType,
}
