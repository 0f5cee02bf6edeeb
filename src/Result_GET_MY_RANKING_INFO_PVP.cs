//==================================================================//
/// Result Packet :: GET_MY_RANKING_INFO_PVP
/// PVP 내 순위
//==================================================================//

/// <summary>
/// Read as a whole by PVPManager.SetMyRankInfoWithPVPStaminaInfo.
/// </summary>
public class Result_GET_MY_RANKING_INFO_PVP : ResultPacket
{
    /// <summary>
    /// Zero-based as sent; the client adds one.
    /// </summary>
    public int my_rank;
    /// <summary>
    /// Share of players ranked at or above the player, in percent (15 is the top 15 %).
    /// </summary>
    public int my_rank_rate;
    /// <summary>
    /// Honour points of the season.
    /// </summary>
    public int pvp_point;
    /// <summary>
    /// Hex grade code, as in RankingList.
    /// </summary>
    public string grade_code;
    public int season;
    /// <summary>
    /// True while a finished season's reward waits to be claimed.
    /// </summary>
    public bool is_season_reward;
    public PVPStaminaUpdateInfo pvp_stamina_update_info;
}
