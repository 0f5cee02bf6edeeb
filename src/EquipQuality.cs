/// <summary>
/// Equipment quality (the table's quality), lowest first; None is any quality.
/// </summary>
public enum EquipQuality
{
    None,
    Unique,
    Legend,
}
