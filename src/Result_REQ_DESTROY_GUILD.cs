//==================================================================//
/// Result Packet :: REQ_DESTROY_GUILD
/// 길드 해체
//==================================================================//

public class Result_REQ_DESTROY_GUILD : ResultPacket
{
}
