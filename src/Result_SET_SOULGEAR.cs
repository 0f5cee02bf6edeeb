//==================================================================//
/// Result Packet :: SET_SOULGEAR
/// 소울기어 장착
//==================================================================//
using System.Collections.Generic;

public class Result_SET_SOULGEAR : ResultPacket
{
    /// <summary>
    /// Soul gears changed; one without an owner was taken off.
    /// </summary>
    public List<SoulGearInfo> soulgears;
}
