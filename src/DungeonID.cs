/// <summary>
/// Dungeons the world lobby routes by. The world map and bridge ids are thresholds compared in
/// play order (WorldMap_S001_1E < Bridge_S001_2M < WorldMap_S001_2S), so that order must be kept:
/// the first dungeon of the first world (region 257), of the bridge (region 274) and of the second
/// world (region 275). PvP is the region of the defense dungeon list (a region id).
/// </summary>
public enum DungeonID
{
    WorldMap_S001_1E = 0x101001,
    Bridge_S001_2M = 0x112001,
    WorldMap_S001_2S = 0x113001,
    PvP = (int)RegionType.Defense,
}
