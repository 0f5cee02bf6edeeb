//==================================================================//
/// Result Packet :: REQ_RIDDLE_START_GAME
//==================================================================//

public class Result_REQ_RIDDLE_START_GAME : Result_START_GAME
{
    /// <summary>
    /// No fields are added; the implicit base call runs Result_START_GAME's parameterless
    /// constructor.
    /// </summary>
    public Result_REQ_RIDDLE_START_GAME() { }
}
