//==================================================================//
/// Result Packet :: TOG_CHECK_DUNGEON_KEY
/// 파르티야 용던 입장 
//==================================================================//

public class Result_TOG_CHECK_DUNGEON_KEY : ResultPacket
{
	public bool use_reborn;

	public Result_TOG_CHECK_DUNGEON_KEY() 
	{ 
		// Setting false repeats the bool default, so use_reborn reads false unless it is assigned
		// later.
		use_reborn = false;
	}
}
