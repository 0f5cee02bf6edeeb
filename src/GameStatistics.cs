/// <summary>
/// Measures of play kept for the analytics: what the game reports is kept here.
/// </summary>
public class GameStatistics
{
    public static readonly GameStatistics instance = new GameStatistics();

    /// <summary>
    /// Seconds the last login request took to be answered.
    /// </summary>
    public float loginLatency;

    public void LoginRatency(float seconds)
    {
        loginLatency = seconds;
    }
}
