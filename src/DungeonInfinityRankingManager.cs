using System.Collections.Generic;

/// <summary>
/// The infinity dungeon ranking held so far, one list per difficulty. The server sends it a page
/// at a time (rank_start is the count held); entries are matched by friend_idx, so a lord sent
/// again is updated in place, and the list is sorted once a page is merged.
/// </summary>
public class DungeonInfinityRankingManager
{
    public static DungeonInfinityRankingManager instance = new DungeonInfinityRankingManager();

    public Dictionary<DungeonInfinityLevelType, List<DungeonInfinityRankInfo>> rankInfos = new Dictionary<DungeonInfinityLevelType, List<DungeonInfinityRankInfo>>();

    /// <summary>
    /// The ranking of one difficulty, best first; made empty when first asked for.
    /// </summary>
    private List<DungeonInfinityRankInfo> GetRankList(DungeonInfinityLevelType type)
    {
        List<DungeonInfinityRankInfo> list;
        if (rankInfos.TryGetValue(type, out list) == false)
        {
            list = new List<DungeonInfinityRankInfo>();
            rankInfos.Add(type, list);
        }
        return list;
    }

    /// <summary>
    /// How many lords of the difficulty are held: where the next page starts.
    /// </summary>
    public int GetCount(DungeonInfinityLevelType type)
    {
        List<DungeonInfinityRankInfo> list;
        return rankInfos.TryGetValue(type, out list) ? list.Count : 0;
    }

    /// <summary>
    /// The entry of a lord in the difficulty's ranking; null when not held.
    /// </summary>
    public DungeonInfinityRankInfo GetUserRankInfo(DungeonInfinityLevelType type, long friendIdx)
    {
        List<DungeonInfinityRankInfo> list;
        if (rankInfos.TryGetValue(type, out list) == false)
            return null;
        return list.Find(info => info.friend_idx == friendIdx);
    }

    /// <summary>
    /// Adds a lord to the difficulty's ranking; one already held (same friend_idx) is updated
    /// instead, so no lord is listed twice.
    /// </summary>
    public void AddUserRankInfo(DungeonInfinityLevelType type, DungeonInfinityRankInfo info)
    {
        if (info == null)
            return;

        DungeonInfinityRankInfo held = GetUserRankInfo(type, info.friend_idx);
        if (held != null)
        {
            held.Update(info);
            return;
        }

        GetRankList(type).Add(info);
    }

    /// <summary>
    /// Sorts the difficulty's ranking by rank (one-based, best first; ranks not given last), a
    /// shared rank by score, highest first, then by friend_idx, so the order is the same every
    /// time.
    /// </summary>
    public void SortAndSCR(DungeonInfinityLevelType type)
    {
        List<DungeonInfinityRankInfo> list;
        if (rankInfos.TryGetValue(type, out list) == false)
            return;

        list.Sort(CompareRank);
    }

    /// <summary>
    /// Drops the ranking of every difficulty (a new month's ranking starts over).
    /// </summary>
    public void Clear()
    {
        rankInfos.Clear();
    }

    private static int CompareRank(DungeonInfinityRankInfo a, DungeonInfinityRankInfo b)
    {
        bool aRanked = a.rank > 0;
        bool bRanked = b.rank > 0;
        if (aRanked != bRanked)
            return aRanked ? -1 : 1;

        int order = a.rank.CompareTo(b.rank);
        if (order != 0)
            return order;

        order = b.score.CompareTo(a.score);
        if (order != 0)
            return order;

        return a.friend_idx.CompareTo(b.friend_idx);
    }
}
