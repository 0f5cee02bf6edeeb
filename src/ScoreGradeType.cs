/// <summary>
/// Clear grade of a dungeon (score_type, scoreGrade); None is not graded.
/// </summary>
public enum ScoreGradeType
{
    None,
    SS,
}
