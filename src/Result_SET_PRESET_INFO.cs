//==================================================================//
/// Result Packet :: SET_PRESET_INFO
//==================================================================//

/// <summary>
/// Slot number of the preset that was set, returned with its stored contents.
/// </summary>
public class Result_SET_PRESET_INFO : ResultPacket
{
    public short preset_no;
    public PresetInfo preset;
}
