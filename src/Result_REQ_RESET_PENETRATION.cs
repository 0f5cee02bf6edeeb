//==================================================================//
/// Result Packet :: REQ_RESET_PENETRATION
//==================================================================//

/// <summary>
/// The dimension break started again: its stamina (potions left, -1 when not sent, and seconds to
/// the next reset) and the lord after the restart.
/// </summary>
public class Result_REQ_RESET_PENETRATION : ResultPacket
{
    public int potion_count = -1;
    public int left_seconds = -1;
    public LordInfo lord_info;
}
