/// <summary>
/// Scene the game is in (GameApp.gameSceneType).
/// </summary>
public enum GameSceneType
{
    None,
    start,
    Intro,
    Title,
    Lobby,
    MainLobby,
    Dungeon,
    Game,
}
