//==================================================================//
/// Result Packet :: GET_EVENT_REWARD
/// 이벤트 보상
//==================================================================//

public class Result_GET_EVENT_REWARD : ResultPacket
{
    /// <summary>
    /// Seconds until the next event reward; 0 or less when none is due today.
    /// </summary>
    public int left_time;
}
