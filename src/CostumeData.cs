/// <summary>
/// A row of the costume table (CostumeDataManager), looked up by costumeId (value column 0).
/// creatureId is the hero (or lord) the costume is made for. The costume* values are the stats it
/// adds, invalid when it adds none; the rate stats (Dr, Cr, Dgr, Hr, Cadr, Mastery, Car) are
/// fractions, shown multiplied by 10000.
/// </summary>
public class CostumeData
{
    public int costumeId;
    public int creatureId;

    public int costumeHp = -1;
    public int costumeMp = -1;
    public int costumeAttack = -1;
    public float costumeDr = -1f;
    public float costumeCr = -1f;
    public float costumeDgr = -1f;
    public float costumeHr = -1f;
    public float costumeCadr = -1f;
    public float costumeMastery = -1f;
    public float costumeCar = -1f;
    public int costumeMovePoint = -1;
    public int costumeMpRegen = -1;
}
