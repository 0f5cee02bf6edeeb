//==================================================================//
/// Result Packet :: WORLDBOSS_PRESET_INFO_APPLY
/// 프리셋 적용 요청
//==================================================================//

using System.Collections.Generic;

/// <summary>
/// Equipment, runes and attack_team have no initializers, so each stays null until assigned and
/// must be checked before use.
/// </summary>
public class Result_WORLDBOSS_PRESET_INFO_APPLY : ResultPacket
{
    public List<EquipmentInfo> equipments;
    public List<RuneInfo> runes;
    public long[] attack_team;
}
