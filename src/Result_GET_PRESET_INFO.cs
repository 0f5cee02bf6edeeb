//==================================================================//
/// Result Packet :: GET_PRESET_INFO
//==================================================================//
using System.Collections.Generic;

/// <summary>
/// The team presets: their names keyed by preset number, and the presets.
/// </summary>
public class Result_GET_PRESET_INFO : ResultPacket
{
    public Dictionary<string, string> preset_names;
    public List<PresetInfo> preset_info;
}
