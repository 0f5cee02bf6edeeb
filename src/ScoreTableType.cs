/// <summary>
/// Which score table value changes; ScoreTableGUI shows only Score.
/// </summary>
public enum ScoreTableType
{
    Score,
}
