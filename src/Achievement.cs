/// <summary>
/// One achievement of the player as AchievementManager keeps it. managedId is the achievement's
/// code (sent as six hex digits); subjectedConditionCount is the progress the server reported.
/// </summary>
public class Achievement
{
    public int managedId;
    public bool isRewardable;
    public int subjectedConditionCount;

    /// <summary>
    /// Takes the progress count from the server; the server resets it once the achievement is
    /// completed, so the completion is not checked again.
    /// </summary>
    public void UpdateSubjectedConditionCount(int count)
    {
        subjectedConditionCount = count;
    }
}
