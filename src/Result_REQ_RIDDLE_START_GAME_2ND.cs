//==================================================================//
/// Result Packet :: REQ_RIDDLE_START_GAME_2ND
//==================================================================//

public class Result_REQ_RIDDLE_START_GAME_2ND : Result_START_GAME_2ND
{
    /// <summary>
    /// With an empty body, construction is whatever Result_START_GAME_2ND's parameterless
    /// constructor does, and no fields are added.
    /// </summary>
    public Result_REQ_RIDDLE_START_GAME_2ND() { }
}
