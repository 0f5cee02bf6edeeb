//==================================================================//
/// Result Packet :: ACCEPT_FRIEND
/// 친구 요청 수락
//==================================================================//

public class Result_ACCEPT_FRIEND : ResultPacket
{
    /// <summary>
    /// The new friend; read only when the request was accepted.
    /// </summary>
    public LordFriend friend_data;
}
