//==================================================================//
/// Result Packet :: REQ_STAGE_START
//==================================================================//

/// <summary>
/// A dimension break stage started: the run's key, whether the client records a replay, the stamina
/// left (potions, -1 when not sent, and seconds to the next reset) and the lord.
/// </summary>
public class Result_REQ_STAGE_START : ResultPacket
{
    public int dungeon_key;
    public bool replay;
    public int potion_count = -1;
    public int left_seconds = -1;
    public LordInfo lord_info;
}
