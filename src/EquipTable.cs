/// <summary>
/// A row of the equipment table (EquipTableManager). equipType is an EquipType, secretegrade an
/// EquipmentSetSecreteGrade (set equipment only), quality an EquipQuality (1 is the lowest),
/// equipCategory an EquipCategory, magicequip a MagicEquipType; equipGrade is the slot grade and
/// setgroupid the set the piece belongs to.
/// </summary>
public class EquipTable
{
    public int equipId;
    public int equipKind;
    public byte equipType;
    public int equipCategory;
    public int equipGrade;
    public int quality;
    public byte secretegrade;
    public int setgroupid;
    public int magicequip;
}
