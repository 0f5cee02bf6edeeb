/// <summary>
/// Hero list filter options, as bit flags (GameConfig.GetSortOptionFilter).
/// </summary>
[System.Flags]
public enum SortOption
{
    DeckUnit = 1,
}
