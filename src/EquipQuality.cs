/// <summary>
/// Equipment quality (the table's quality), lowest first from 1 (Normal); None is any quality.
/// </summary>
public enum EquipQuality
{
    None,
    Normal,
    Unique,
    Legend,
}
