//==================================================================//
/// Result Packet :: GET_MY_SOULGEAR_INFO
/// 내 소울기어
//==================================================================//
using System.Collections.Generic;

public class Result_GET_MY_SOULGEAR_INFO : ResultPacket
{
    /// <summary>
    /// The lord's soul gears as SoulGearInfo, the type the PVP visit result also uses for both its
    /// lists.
    /// </summary>
    public List<SoulGearInfo> soulgears;
}
