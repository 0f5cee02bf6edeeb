//==================================================================//
/// Result Packet :: RUNE_MOUNT
/// 룬 장착
//==================================================================//
using System.Collections.Generic;

public class Result_RUNE_MOUNT : ResultPacket
{
    /// <summary>
    /// Runes changed; crs_idx below 0 means the rune was taken off.
    /// </summary>
    public List<RuneInfo> runes;
    public LordInfo lord_info;
}
