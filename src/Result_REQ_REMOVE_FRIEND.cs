//==================================================================//
/// Result Packet :: REQ_REMOVE_FRIEND
/// 친구 삭제
//==================================================================//

public class Result_REQ_REMOVE_FRIEND : ResultPacket
{
}
