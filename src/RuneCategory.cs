/// <summary>
/// Rune slot; rune slot i of a hero is value i+1, None is no slot.
/// </summary>
public enum RuneCategory
{
    None,
    Weapon,
    Shield,
    Accessory,
}
