//==================================================================//
/// Result Packet :: UPDATE_STAMINA_TIME
/// 스태미나 갱신
//==================================================================//

public class Result_UPDATE_STAMINA_TIME : ResultPacket
{
    /// <summary>
    /// Seconds until the next stamina point.
    /// </summary>
    public int left_seconds;
    public int left_stamina;
    public int max_stamina;
}
