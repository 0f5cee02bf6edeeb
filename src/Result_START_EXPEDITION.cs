//==================================================================//
/// Result Packet :: START_EXPEDITION
/// 파견 시작
//==================================================================//

public class Result_START_EXPEDITION : ResultPacket
{
    public ExpeditionGroupInfo expedition;
    /// <summary>
    /// Friendship points left.
    /// </summary>
    public int left_fp;
}
