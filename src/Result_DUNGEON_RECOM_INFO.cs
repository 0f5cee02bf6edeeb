//==================================================================//
/// Result Packet :: DUNGEON_RECOM_INFO
//==================================================================//
using System.Collections.Generic;

/// <summary>
/// The lords recommended as mercenaries for the dungeon.
/// </summary>
public class Result_DUNGEON_RECOM_INFO : ResultPacket
{
    public List<LordFriend> recommend_list;
}
