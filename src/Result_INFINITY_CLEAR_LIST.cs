//==================================================================//
/// Result Packet :: INFINITY_CLEAR_LIST
/// 지하감옥 클리어 목록
//==================================================================//
using System.Collections.Generic;

public class Result_INFINITY_CLEAR_LIST : ResultPacket
{
    /// <summary>
    /// Clears of every month; entries may be null.
    /// </summary>
    public List<InfinityClear> clear_list;
}
