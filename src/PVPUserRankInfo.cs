using System.Collections.Generic;

/// <summary>
/// One lord in a PVP ranking list, kept from the server's RankingList entry (rank already
/// one-based). Entries are matched by lordID.
/// </summary>
public class PVPUserRankInfo
{
    public int rank;
    public long lordID;
    public int honourPoint;
    public string nickName;
    public int lordLevel;
    public int grade;
    public HonourInfo honourInfo;
    public CostumeInfo costumeInfo;
    public List<SoulGearInfo> soulGearInfos;

    public PVPUserRankInfo(RankingList rankInfo)
    {
        Update(rankInfo);
    }

    public void Update(RankingList rankInfo)
    {
        if (rankInfo == null)
            return;

        rank = rankInfo.ranking_num;
        lordID = rankInfo.lord_idx;
        honourPoint = rankInfo.pvp_point;
        nickName = rankInfo.nick_name;
        lordLevel = rankInfo.lord_level;
        grade = string.IsNullOrEmpty(rankInfo.grade_code) ? 0 : DataFunc.ConvertHexU32(rankInfo.grade_code);
        honourInfo = rankInfo.honour_info;
        costumeInfo = rankInfo.costume_info;
        soulGearInfos = rankInfo.soulgear_info;
    }
}
