/// <summary>
/// Three event kinds numbered 0 to 2: SetRunes, SetMultipleRune, UnEquiped.
/// </summary>
public enum MultipleRuneInventoryEventType
{
    SetRunes,
    SetMultipleRune,
    UnEquiped,
}
