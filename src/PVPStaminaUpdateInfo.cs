/// <summary>
/// PVP stamina sent at login (GET_MY_INFO pvp_stamina_update_info).
/// </summary>
public class PVPStaminaUpdateInfo
{
    public int left_stamina;
    public int max_stamina;
}
