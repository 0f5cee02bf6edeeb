using System.Collections.Generic;

/// <summary>
/// The guild raid rankings: the members of the player's guild, and the guilds of each ranking
/// kind (this period and the last one). The replies merge their entries in (an entry already kept
/// is updated in place), then sort the list once: by rank, unranked (0 or below) last, ties by
/// score. Sorting also finds the player's own entry (myMemberRankInfo, myGuildRankInfos).
/// </summary>
public class GuildRaidRankManager
{
    public static GuildRaidRankManager instance = new GuildRaidRankManager();

    public List<GuildRaidGuildMemberRankInfo> guildMemberRankList = new List<GuildRaidGuildMemberRankInfo>();
    public Dictionary<GuildRaidGuildRankType, List<GuildRaidGuildRankInfo>> guildRankLists = new Dictionary<GuildRaidGuildRankType, List<GuildRaidGuildRankInfo>>();
    public Dictionary<GuildRaidGuildRankType, List<GuildRaidGuildRankInfo>> lastGuildRankLists = new Dictionary<GuildRaidGuildRankType, List<GuildRaidGuildRankInfo>>();

    /// <summary>
    /// The player's entry in the member ranking, and the player's guild in each guild ranking;
    /// null when the sorted list lacks it.
    /// </summary>
    public GuildRaidGuildMemberRankInfo myMemberRankInfo;
    public Dictionary<GuildRaidGuildRankType, GuildRaidGuildRankInfo> myGuildRankInfos = new Dictionary<GuildRaidGuildRankType, GuildRaidGuildRankInfo>();

    #region Members
    public GuildRaidGuildMemberRankInfo GetGuildMemberRankInfo(long friendIdx)
    {
        return guildMemberRankList.Find(info => info.friend_idx == friendIdx);
    }

    public void AddGuildMemberRankInfo(GuildRaidGuildMemberRankInfo rankInfo)
    {
        if (rankInfo == null)
            return;
        guildMemberRankList.Add(rankInfo);
    }

    /// <summary>
    /// Sorts the member ranking and finds the player in it.
    /// </summary>
    public void SortAndSCRMemberRank()
    {
        guildMemberRankList.Sort((a, b) => CompareRank(a.rank, a.score, b.rank, b.score));
        long myLordIdx = LordUserManager.instance.lordData.lordID;
        myMemberRankInfo = guildMemberRankList.Find(info => info.friend_idx == myLordIdx);
    }
    #endregion

    #region Guilds
    public GuildRaidGuildRankInfo GetGuildRankInfo(GuildRaidGuildRankType rankType, long guildIdx)
    {
        return GetList(guildRankLists, rankType).Find(info => info.guild_idx == guildIdx);
    }

    public void AddGuildRankInfo(GuildRaidGuildRankType rankType, GuildRaidGuildRankInfo rankInfo)
    {
        if (rankInfo == null)
            return;
        GetList(guildRankLists, rankType).Add(rankInfo);
    }

    public GuildRaidGuildRankInfo GetLastGuildRankInfo(GuildRaidGuildRankType rankType, long guildIdx)
    {
        return GetList(lastGuildRankLists, rankType).Find(info => info.guild_idx == guildIdx);
    }

    public void AddLastGuildRankInfo(GuildRaidGuildRankType rankType, GuildRaidGuildRankInfo rankInfo)
    {
        if (rankInfo == null)
            return;
        GetList(lastGuildRankLists, rankType).Add(rankInfo);
    }

    /// <summary>
    /// Sorts both lists of a ranking kind and finds the player's guild in the current one.
    /// </summary>
    public void SortAndSCRGuildRank(GuildRaidGuildRankType rankType)
    {
        List<GuildRaidGuildRankInfo> list = GetList(guildRankLists, rankType);
        list.Sort((a, b) => CompareRank(a.rank, a.score, b.rank, b.score));
        GetList(lastGuildRankLists, rankType).Sort((a, b) => CompareRank(a.rank, a.score, b.rank, b.score));

        long myGuildIdx = GuildSystemManager.instance.myGuildInfo != null ? GuildSystemManager.instance.myGuildInfo.guild_idx : Global.INVALID_VALUE;
        myGuildRankInfos[rankType] = Global.IsValidValue(myGuildIdx) ? list.Find(info => info.guild_idx == myGuildIdx) : null;
    }

    private static List<GuildRaidGuildRankInfo> GetList(Dictionary<GuildRaidGuildRankType, List<GuildRaidGuildRankInfo>> lists, GuildRaidGuildRankType rankType)
    {
        List<GuildRaidGuildRankInfo> list;
        if (lists.TryGetValue(rankType, out list) == false)
        {
            list = new List<GuildRaidGuildRankInfo>();
            lists.Add(rankType, list);
        }
        return list;
    }
    #endregion

    /// <summary>
    /// Ascending ranks, unranked (0 or below) after every ranked one; equal ranks by higher score.
    /// </summary>
    private static int CompareRank(int rankA, long scoreA, int rankB, long scoreB)
    {
        bool rankedA = rankA > 0;
        bool rankedB = rankB > 0;
        if (rankedA != rankedB)
            return rankedA ? -1 : 1;
        if (rankA != rankB)
            return rankA.CompareTo(rankB);
        return scoreB.CompareTo(scoreA);
    }
}
