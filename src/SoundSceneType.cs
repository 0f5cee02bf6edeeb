/// <summary>
/// Background music of a scene.
/// </summary>
public enum SoundSceneType
{
    None,
    Lobby,
    WorldMap,
    WorldMapInfinity,
    DungeonBattle,
    GuildRaid,
    Defense,
    NightmareLobby,
    WorldBossLobbyPreparation,
    WorldBossLobbyBattle,
}
