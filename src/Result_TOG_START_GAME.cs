//==================================================================//
/// Result Packet :: TOG_START_GAME
//==================================================================//

public class Result_TOG_START_GAME : Result_START_GAME
{
    /// <summary>
    /// No fields are added; construction is just Result_START_GAME's parameterless constructor.
    /// </summary>
    public Result_TOG_START_GAME() {  }
}
