//==================================================================//
/// Result Packet :: SET_COSTUME
/// 코스튬 착용 / 해제
//==================================================================//

public class Result_SET_COSTUME : ResultPacket
{
    /// <summary>
    /// The costume put on; null or an invalid costume_idx when none.
    /// </summary>
    public CostumeInfo set_costume;
    /// <summary>
    /// The costume taken off; null or an invalid costume_idx when none.
    /// </summary>
    public CostumeInfo unset_costume;
}
