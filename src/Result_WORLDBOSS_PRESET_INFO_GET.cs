//==================================================================//
/// Result Packet :: WORLDBOSS_PRESET_INFO_GET
/// 프리셋 정보 요청
//==================================================================//


using System.Collections.Generic;

public class Result_WORLDBOSS_PRESET_INFO_GET : ResultPacket
{
    /// <summary>
    /// preset_names maps strings to strings and, like preset_info, is null until assigned, so test
    /// before a lookup or iteration.
    /// </summary>
    public Dictionary<string, string> preset_names;
    public List<PresetInfo> preset_info;
}
