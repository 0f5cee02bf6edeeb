//==================================================================//
/// Result Packet :: CHECK_CERTIFICATION
/// 인증 확인
//==================================================================//

public class Result_CHECK_CERTIFICATION : ResultPacket
{
    /// <summary>
    /// Web user id, "prefix_uid" or a bare uid; "0" when no user was found.
    /// </summary>
    public string site_user_id;
}
