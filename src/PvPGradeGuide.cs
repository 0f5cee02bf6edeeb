/// <summary>
/// A row of the PVP grade guide table: how a grade looks and what it requires.
/// </summary>
public class PvPGradeGuide
{
    public int grade;
    public string gradeTitle;
    public string gradeIcon;
    /// <summary>
    /// Score requirement as shown to the player.
    /// </summary>
    public string gradeRequirment;
}
