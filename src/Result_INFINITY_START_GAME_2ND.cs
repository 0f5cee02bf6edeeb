//==================================================================//
/// Result Packet :: INFINITY_START_GAME_2ND
/// 지하감옥 시작 2차
//==================================================================//

/// <summary>
/// Start result for the infinity dungeon, same fields as Result_START_GAME_2ND.
/// </summary>
public class Result_INFINITY_START_GAME_2ND : Result_START_GAME_2ND
{
}
