//==================================================================//
/// Result Packet :: GET_MY_RUNE_INFO
/// 내 룬
//==================================================================//
using System.Collections.Generic;

public class Result_GET_MY_RUNE_INFO : ResultPacket
{
    /// <summary>
    /// The lord's runes as RuneInfo; the PVP visit result sends another player's runes as
    /// RuneInfo_forFriend.
    /// </summary>
    public List<RuneInfo> runes;
}
