//==================================================================//
/// Result Packet :: WORLDBOSS_PRESET_NAME_SET
/// 프리셋 이름 세팅 요청
//==================================================================//
public class Result_WORLDBOSS_PRESET_NAME_SET : ResultPacket
{
}
