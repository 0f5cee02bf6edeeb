/// <summary>
/// Dungeon region identifiers; holds only PVPDimensionBreak, with a fixed value.
/// </summary>
public enum DungeonRegion
{
    PVPDimensionBreak = 1280,
}
