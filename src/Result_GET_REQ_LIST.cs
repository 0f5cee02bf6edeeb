//==================================================================//
/// Result Packet :: GET_REQ_LIST
/// 길드 가입 요청 / 초대 추천 목록
//==================================================================//
using System.Collections.Generic;

public class Result_GET_REQ_LIST : ResultPacket
{
    public List<LordFriend> req_list;
}
