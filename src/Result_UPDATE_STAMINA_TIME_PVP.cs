//==================================================================//
/// Result Packet :: UPDATE_STAMINA_TIME_PVP
/// PVP 스태미나 갱신
//==================================================================//

/// <summary>
/// Read as a whole by PVPManager.SetMyPVPStaminaInfo.
/// </summary>
public class Result_UPDATE_STAMINA_TIME_PVP : ResultPacket
{
    public PVPStaminaUpdateInfo pvp_stamina_update_info;
}
