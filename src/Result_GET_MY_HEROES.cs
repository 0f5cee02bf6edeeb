//==================================================================//
/// Result Packet :: GET_MY_HEROES
//==================================================================//

/// <summary>
/// The dimension break's stamina: potions left (-1 when not sent) and seconds to the next reset.
/// </summary>
public class Result_GET_MY_HEROES : ResultPacket
{
    public int potion_count = -1;
    public int left_seconds = -1;
}
