/// <summary>
/// Kind of equipment listed in the equipment dictionary.
/// </summary>
public enum EquipType
{
    Normal,
    Platinum,
    Set,
}
