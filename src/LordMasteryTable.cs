/// <summary>
/// A row of the lord mastery table (Tables/LordMasteryTable.json, read by LordMasteryPower):
/// masteryId is the mastery's hex code as a number, masteryType a LordMasteryType, maxGrade the
/// most grades it can be learned.
/// </summary>
public class LordMasteryTable
{
    public int masteryId;
    public int masteryType;
    public int maxGrade;
}
