//==================================================================//
/// Result Packet :: WORLDBOSS_PRESET_INFO_SET
/// 프리셋 세팅 요청
//==================================================================//
public class Result_WORLDBOSS_PRESET_INFO_SET : ResultPacket
{
    /// <summary>
    /// Slot number of the preset that was set, returned with its stored contents.
    /// </summary>
    public short preset_no;
    public PresetInfo preset;
}
