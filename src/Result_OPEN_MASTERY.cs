//==================================================================//
/// Result Packet :: OPEN_MASTERY
/// 로드 마스터리 습득
//==================================================================//
using System.Collections.Generic;

public class Result_OPEN_MASTERY : ResultPacket
{
    public LordInfo lord_info;
    /// <summary>
    /// The masteries opened by the request's open_codes.
    /// </summary>
    public List<MasteryInfo> mastery_info;
}
