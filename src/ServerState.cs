/// <summary>
/// Numbers of the server info's s_state (an int; 0 is the server's ordinary state). AllowUser:
/// only allowed users may play, and the forced update check is skipped.
/// </summary>
public static class ServerState
{
    public const int AllowUser = 1;
}
