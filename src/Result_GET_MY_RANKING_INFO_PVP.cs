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
}
