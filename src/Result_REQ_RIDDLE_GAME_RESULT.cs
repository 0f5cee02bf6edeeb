//==================================================================//
/// Result Packet :: REQ_RIDDLE_GAME_RESULT
//==================================================================//

public class Result_REQ_RIDDLE_GAME_RESULT : Result_GAME_RESULT
{
    /// <summary>
    /// The empty constructor only runs Result_GAME_RESULT's parameterless constructor, and every
    /// field is inherited.
    /// </summary>
    public Result_REQ_RIDDLE_GAME_RESULT() { }
}
