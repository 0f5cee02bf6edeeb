//==================================================================//
/// Result Packet :: TOG_SWEEP_GAME
//==================================================================//
public class Result_TOG_SWEEP_GAME : Result_SWEEP
{
    /// <summary>
    /// Everything comes from Result_SWEEP; the empty constructor only chains to its parameterless
    /// one.
    /// </summary>
    public Result_TOG_SWEEP_GAME() { }
}
