//==================================================================//
/// Result Packet :: REQ_STAGE_RESULT
//==================================================================//

/// <summary>
/// A dimension break stage's result, applied through the dungeon reward path, so it carries the
/// Result_GAME_RESULT fields.
/// </summary>
public class Result_REQ_STAGE_RESULT : Result_GAME_RESULT
{
}
