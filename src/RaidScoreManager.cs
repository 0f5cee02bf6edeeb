/// <summary>
/// The points a raid battle earns (guild raid, world boss) and the bonus limit the server sent
/// with the start reply. The result senders compare the score with the limit: a score at or over
/// it carries the replay trace. The limit is cleared once a result has been built.
/// </summary>
public class RaidScoreManager
{
    public delegate void OnUpdateScoreHandler(int currentPoint, int point);

    /// <summary>
    /// Raised whenever the points change (and by OnUpdateScoreInit with 0), for the score window.
    /// point is what was just added (0 on init).
    /// </summary>
    public event OnUpdateScoreHandler OnUpdateScoreEvent;

    /// <summary>
    /// Points earned in this battle so far.
    /// </summary>
    public int currentPoint;

    /// <summary>
    /// Bonus limit of the server's start reply; meaningful only while scoreLimitSet.
    /// </summary>
    public int scoreLimit;
    public bool scoreLimitSet;

    /// <summary>
    /// The points this battle added to the raid's score, as the world boss result sends them.
    /// </summary>
    public long addPoint
    {
        get { return currentPoint; }
    }

    /// <summary>
    /// A raid battle starts: no points yet; the score window is told so.
    /// </summary>
    public void OnUpdateScoreInit()
    {
        currentPoint = 0;
        RaiseUpdateScore(0);
    }

    /// <summary>
    /// Adds points earned by a hit or a kill (a negative value takes points away, never below 0).
    /// </summary>
    public void AddPoint(int point)
    {
        currentPoint += point;
        if (currentPoint < 0)
            currentPoint = 0;
        RaiseUpdateScore(point);
    }

    private void RaiseUpdateScore(int point)
    {
        OnUpdateScoreHandler handler = OnUpdateScoreEvent;
        if (handler != null)
            handler(currentPoint, point);
    }
}
