//==================================================================//
/// Result Packet :: UPGRADE_POTENTIAL_SLOT
/// 잠재력 슬롯 강화
//==================================================================//

public class Result_UPGRADE_POTENTIAL_SLOT : ResultPacket
{
    /// <summary>
    /// Mana stones left; negative when not sent.
    /// </summary>
    public int left_manastone;
    public PotentialInfo potential;
}
