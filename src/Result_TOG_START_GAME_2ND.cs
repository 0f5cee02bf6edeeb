//==================================================================//
/// Result Packet :: TOG_START_GAME_2ND
//==================================================================//

public class Result_TOG_START_GAME_2ND : Result_START_GAME_2ND
{
    /// <summary>
    /// Same shape as Result_START_GAME_2ND; the empty constructor only runs the base constructor.
    /// </summary>
    public Result_TOG_START_GAME_2ND() { }
}
