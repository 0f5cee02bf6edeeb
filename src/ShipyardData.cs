/// <summary>
/// A row of the world boss shipyard table: HP repaired per timeRequired minutes.
/// </summary>
public class ShipyardData
{
    public string timeRequired;
    public int repairHpValue;
}
