/// <summary>
/// A row of the region table. Names, episode text and sprites are shown as they are.
/// </summary>
public class RegionData
{
    public int regionId;
    public int regionNo;
    public int regionType;
    public string regionName;
    public string regionEpisode;
    public string regionSprite;
    public string regionSprite2;
    /// <summary>
    /// Highest dungeon level (difficulty) index of the region; 0 means one level only.
    /// </summary>
    public int miNo;
    /// <summary>
    /// Nightmare regions: the hero the region belongs to (a hex code read as a decimal number).
    /// </summary>
    public int targetCreature;
}
