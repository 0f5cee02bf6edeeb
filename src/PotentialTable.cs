/// <summary>
/// A row of the potential table (PotentialTableManager): one option a potential slot can roll
/// (pt_code) and its grade (a PotentialGrade).
/// </summary>
public class PotentialTable
{
    public int potentialId;
    public int grade;
}
