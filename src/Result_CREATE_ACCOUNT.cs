//==================================================================//
/// Result Packet :: CREATE_ACCOUNT
/// 계정 생성
//==================================================================//

public class Result_CREATE_ACCOUNT : ResultPacket
{
    /// <summary>
    /// The index and nickname of the new account's lord.
    /// </summary>
    public long lord_idx;
    public string nick_name;
}
