/// <summary>
/// A row of the world boss shipyard table: HP repaired per timeRequired minutes, for a world
/// boss world (worldType) and a shipyard level.
/// </summary>
public class ShipyardData
{
    public byte worldType;
    public int level;
    public string timeRequired;
    public int repairHpValue;
}
