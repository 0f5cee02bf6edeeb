//==================================================================//
/// Result Packet :: REQ_START_FRIENDLYPVP
/// 친선전 시작
//==================================================================//

public class Result_REQ_START_FRIENDLYPVP : ResultPacket
{
    /// <summary>
    /// Hex dungeon code.
    /// </summary>
    public string dg_code;
    public MatchingLordInfo oppenent_lordinfo;
}
