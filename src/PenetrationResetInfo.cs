/// <summary>
/// Dimension break (penetration) stamina sent at login (GET_MY_INFO penetration_reset_info);
/// the client copies it into a Result_UPDATE_RESET_COUNT.
/// </summary>
public class PenetrationResetInfo
{
    public int left_seconds;
    public int potion_count;
}
