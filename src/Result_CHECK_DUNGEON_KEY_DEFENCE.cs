//==================================================================//
/// Result Packet :: CHECK_DUNGEON_KEY_DEFENCE
//==================================================================//

/// <summary>
/// When true the restored defense run may use the rebirth again.
/// </summary>
public class Result_CHECK_DUNGEON_KEY_DEFENCE : ResultPacket
{
    public bool use_reborn;
}
