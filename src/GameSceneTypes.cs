/// <summary>
/// Another name for GameSceneType values, as some callers spell them.
/// </summary>
public static class GameSceneTypes
{
    public const GameSceneType Lobby = GameSceneType.Lobby;
}
