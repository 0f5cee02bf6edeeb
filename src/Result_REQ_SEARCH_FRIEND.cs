//==================================================================//
/// Result Packet :: REQ_SEARCH_FRIEND
/// 유저 검색
//==================================================================//
using System.Collections.Generic;

/// <summary>
/// Adds one list to ResultPacket; friend_lists has no initializer, so it is null until set.
/// </summary>
public class Result_REQ_SEARCH_FRIEND : ResultPacket
{
    public List<LordFriend> friend_lists;
}
