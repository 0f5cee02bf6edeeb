/// <summary>
/// A row of the world boss score grade table (Tables/WorldBossScoreGradeTable.json): the grade
/// (a WorldBossScoreGradeType number) a cycle score reaches from needScore on.
/// </summary>
public class WorldBossScoreGradeData
{
    public int grade;
    public long needScore;
}
