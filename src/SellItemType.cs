/// <summary>
/// What a shop sell request sells; none sends nothing.
/// </summary>
public enum SellItemType
{
    none,
    mon,
    rune,
}
