/// <summary>
/// The score of the battle being played, shown in the score table. A saved battle brings its score
/// back (RestoreTotalScore) before it goes on (ResumeGame); a new battle starts from 0 (Clear).
/// </summary>
public class ScoreManager
{
    public static ScoreManager instance = new ScoreManager();

    public int totalScore;

    /// <summary>
    /// True while a battle runs (from ResumeGame); a restored score waits until then.
    /// </summary>
    public bool isPlaying;

    public void Clear()
    {
        totalScore = 0;
        isPlaying = false;
    }

    /// <summary>
    /// Takes back the score a game snapshot kept; the battle is stopped until ResumeGame.
    /// </summary>
    public void RestoreTotalScore(int score)
    {
        totalScore = score > 0 ? score : 0;
        isPlaying = false;
    }

    /// <summary>
    /// The restored battle goes on; the score table shows the restored score.
    /// </summary>
    public void ResumeGame()
    {
        isPlaying = true;
        EventGenerator.instance.UpdateScoreTable(ScoreTableType.Score, totalScore);
    }
}
