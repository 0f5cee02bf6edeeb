/// <summary>
/// A row of the dungeon table (DungeonDataManager). dgType is a DungeonType; dgNo is the
/// dungeon's number in its region and dgName, epiName (episode) and mainDesc are shown texts;
/// miNo is the difficulty tab the dungeon is listed under; combatpower is the recommended combat
/// power and costStamina the stamina one run costs.
/// </summary>
public class DungeonData
{
    public int dgId;
    public int regionId;
    public byte dgType;
    public int dgNo;
    public string dgName;
    public string epiName;
    public string mainDesc;
    public byte miNo;
    public int combatpower;
    public int costStamina;
}
