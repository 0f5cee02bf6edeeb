/// <summary>
/// Numbers of the server info's s_state (an int). AllowUser: only allowed users may play, and the
/// forced update check is skipped.
/// </summary>
public static class ServerState
{
    public const int AllowUser = 0;
}
