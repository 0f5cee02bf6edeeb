//==================================================================//
/// Result Packet :: 소탕 공통
//==================================================================//

/// <summary>
/// Sweep reply; it is applied through the same dungeon reward path as a game result (the sweep
/// branch reads coocoobox_reward_list), so it carries the Result_GAME_RESULT fields.
/// </summary>
public class Result_SWEEP : Result_GAME_RESULT
{
}
