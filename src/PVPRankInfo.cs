/// <summary>
/// A PVP standing in one season: rank (one-based, 0 when unranked), rank rate (the share of
/// players at or above it, in percent), honour points and grade (the id of the grade code, -1
/// when there is none). PVPManager keeps the current season's (myRankInfo) and the season whose
/// reward was last taken (seasonRewardInfo).
/// </summary>
public class PVPRankInfo
{
    public int season;
    public int rank;
    public int rankRate;
    public int honourPoint;
    public int grade = Global.INVALID_VALUE;
    /// <summary>
    /// True while a finished season's reward waits to be claimed.
    /// </summary>
    public bool hasSeasonReward;

    public void UpdateHasSeasonReward(bool hasReward)
    {
        hasSeasonReward = hasReward;
    }
}
