//==================================================================//
/// Result Packet :: REQ_START_PVP
//==================================================================//

/// <summary>
/// A ranked match started: the arena and opponent of a friendly match, the run's key, whether the
/// client records a replay, and the PVP stamina left (-1 when not sent).
/// </summary>
public class Result_REQ_START_PVP : Result_REQ_START_FRIENDLYPVP
{
    public int dungeon_key;
    public bool replay;
    public int left_stamina = -1;
    public int max_stamina = -1;
}
