//==================================================================//
/// Result Packet :: UNLOCK_POTENTIAL
/// 잠재력 슬롯 해금
//==================================================================//

public class Result_UNLOCK_POTENTIAL : ResultPacket
{
    /// <summary>
    /// Mana stones left; negative when not sent.
    /// </summary>
    public int left_manastone;
    public PotentialInfo potential;
}
