/// <summary>
/// A row of the rune table (RuneTableManager). runeSlot is the RuneCategory slot the rune fits
/// (1 to 3); runeGrade its grade, from 1.
/// </summary>
public class RuneTable
{
    public int runeId;
    public int runeSlot;
    public int runeGrade;
}
