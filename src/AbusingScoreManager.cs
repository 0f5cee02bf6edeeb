/// <summary>
/// The abusing score of the battle being played: how suspicious the run looks. A positive score
/// makes the result and wave requests carry the replay trace and is sent as score_bonus. A saved
/// battle brings its score back (RestoreAbusingScore) before it goes on (ResumeGame).
/// </summary>
public class AbusingScoreManager
{
    public static AbusingScoreManager instance = new AbusingScoreManager();

    public int abusingScore;

    /// <summary>
    /// True while a battle runs (from ResumeGame); a restored score waits until then.
    /// </summary>
    public bool isPlaying;

    /// <summary>
    /// Takes back the score a game snapshot kept; the battle is stopped until ResumeGame.
    /// </summary>
    public void RestoreAbusingScore(int score)
    {
        abusingScore = score > 0 ? score : 0;
        isPlaying = false;
    }

    /// <summary>
    /// The restored battle goes on.
    /// </summary>
    public void ResumeGame()
    {
        isPlaying = true;
    }
}
