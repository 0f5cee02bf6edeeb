/// <summary>
/// Equipment slot category; None is no category (no filter, no arrow).
/// </summary>
public enum EquipCategory
{
    None,
}
