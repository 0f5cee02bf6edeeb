/// <summary>
/// Grade of a rolled potential option (PotentialData.grade, from the potential table), shown as
/// the result of a reroll. The uses name no grade; grades are numbered as the table numbers them.
/// </summary>
public enum PotentialGrade
{
    None = 0,
}
