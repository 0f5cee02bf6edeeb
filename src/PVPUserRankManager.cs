using System.Collections.Generic;

/// <summary>
/// The PVP ranking lists (whole, friends, last season), one per PVPRankType. Replies are merged in
/// by lord, then each list is sorted by the server's ranks (SortAndSCR).
/// </summary>
public class PVPUserRankManager
{
    public static PVPUserRankManager instance = new PVPUserRankManager();

    public Dictionary<PVPRankType, List<PVPUserRankInfo>> userRankInfos = new Dictionary<PVPRankType, List<PVPUserRankInfo>>();

    /// <summary>
    /// The list of a ranking kind, empty until a reply fills it.
    /// </summary>
    public List<PVPUserRankInfo> GetUserRankInfos(PVPRankType rankType)
    {
        List<PVPUserRankInfo> list;
        if (userRankInfos.TryGetValue(rankType, out list) == false)
        {
            list = new List<PVPUserRankInfo>();
            userRankInfos.Add(rankType, list);
        }
        return list;
    }

    /// <summary>
    /// The lord's entry in the list; null when it has none.
    /// </summary>
    public PVPUserRankInfo GetUserRankInfo(PVPRankType rankType, long lordID)
    {
        return GetUserRankInfos(rankType).Find(info => info.lordID == lordID);
    }

    /// <summary>
    /// Adds the entry; one the list already has for the same lord is replaced by it.
    /// </summary>
    public void AddUserRankInfo(PVPRankType rankType, PVPUserRankInfo userRankInfo)
    {
        if (userRankInfo == null)
            return;

        List<PVPUserRankInfo> list = GetUserRankInfos(rankType);
        int index = list.FindIndex(info => info.lordID == userRankInfo.lordID);
        if (index >= 0)
            list[index] = userRankInfo;
        else
            list.Add(userRankInfo);
    }

    /// <summary>
    /// Sorts the list by the server's rank (one-based, best first; unranked, 0 or below, last),
    /// a shared rank by honour points, highest first, then by lord. The ranks are kept as the
    /// server gave them: a page merged on its own (ranks 51 to 100) keeps its places.
    /// </summary>
    public void SortAndSCR(PVPRankType rankType)
    {
        List<PVPUserRankInfo> list = GetUserRankInfos(rankType);
        list.Sort((x, y) =>
        {
            if ((x.rank > 0) != (y.rank > 0))
                return x.rank > 0 ? -1 : 1;
            int result = x.rank.CompareTo(y.rank);
            if (result != 0)
                return result;
            result = y.honourPoint.CompareTo(x.honourPoint);
            if (result != 0)
                return result;
            return x.lordID.CompareTo(y.lordID);
        });
    }
}
