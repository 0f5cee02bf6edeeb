//==================================================================//
/// Result Packet :: UNREGISTER_CANCEL
/// 회원 탈퇴 취소
//==================================================================//

public class Result_UNREGISTER_CANCEL : ResultPacket
{
}
