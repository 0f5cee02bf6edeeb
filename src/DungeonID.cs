/// <summary>
/// Dungeons the world lobby routes by. The world map and bridge ids are thresholds compared in
/// play order (WorldMap_S001_1E < Bridge_S001_2M < WorldMap_S001_2S), so that order must be kept.
/// </summary>
public enum DungeonID
{
    WorldMap_S001_1E,
    Bridge_S001_2M,
    WorldMap_S001_2S,
    PvP,
}
