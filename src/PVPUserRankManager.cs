using System.Collections.Generic;

/// <summary>
/// The PVP ranking lists (whole, friends, last season), one per PVPRankType. Replies are merged in
/// by lord, then each list is sorted and ranked again (SortAndSCR).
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
    /// Sorts the list by honour points, highest first (equal points keep the server's order of
    /// rank, then lord), and ranks it again by standard competition ranking: equal points share a
    /// rank and the next rank skips as many places ("1224": 900, 800, 800, 700 rank 1, 2, 2, 4).
    /// </summary>
    public void SortAndSCR(PVPRankType rankType)
    {
        List<PVPUserRankInfo> list = GetUserRankInfos(rankType);
        list.Sort((x, y) =>
        {
            int result = y.honourPoint.CompareTo(x.honourPoint);
            if (result != 0)
                return result;
            result = x.rank.CompareTo(y.rank);
            if (result != 0)
                return result;
            return x.lordID.CompareTo(y.lordID);
        });

        for (int i = 0; i < list.Count; i++)
        {
            if (i > 0 && list[i].honourPoint == list[i - 1].honourPoint)
                list[i].rank = list[i - 1].rank;
            else
                list[i].rank = i + 1;
        }
    }
}
