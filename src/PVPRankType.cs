/// <summary>
/// Keys the ranking lists PVPUserRankManager keeps, one list per kind.
/// </summary>
public enum PVPRankType
{
    WholeRanking,
    FriendRanking,
    PastRanking,
}
