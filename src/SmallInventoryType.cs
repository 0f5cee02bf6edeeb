/// <summary>
/// Kind of small inventory; the one kind named is DungeonMercenary.
/// </summary>
public enum SmallInventoryType
{
    DungeonMercenary,
}
