public enum DungeonRegion
{
    PVPDimensionBreak,
}
