//==================================================================//
/// Result Packet :: INFINITY_START_GAME
/// 지하감옥 시작 1차
//==================================================================//

/// <summary>
/// Start result for the infinity dungeon, same fields as Result_START_GAME.
/// </summary>
public class Result_INFINITY_START_GAME : Result_START_GAME
{
}
