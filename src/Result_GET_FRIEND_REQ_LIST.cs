//==================================================================//
/// Result Packet :: GET_FRIEND_REQ_LIST
/// 친구 요청 목록
//==================================================================//
using System.Collections.Generic;

/// <summary>
/// Reply to GET_FRIEND_REQ_LIST; beyond the ResultPacket base, its only payload is the request
/// list.
/// </summary>
public class Result_GET_FRIEND_REQ_LIST : ResultPacket
{
    public List<LordFriend> friend_req_lists;
}
