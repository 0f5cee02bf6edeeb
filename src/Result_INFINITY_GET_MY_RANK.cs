//==================================================================//
/// Result Packet :: INFINITY_GET_MY_RANK
/// 지하감옥 내 순위
//==================================================================//

public class Result_INFINITY_GET_MY_RANK : ResultPacket
{
    /// <summary>
    /// Zero-based as sent; an invalid value when unranked.
    /// </summary>
    public int rank;
}
