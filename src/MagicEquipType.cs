/// <summary>
/// Special material kind of a piece of equipment (the table's magicequip); None is an ordinary piece.
/// </summary>
public enum MagicEquipType
{
    None,
    GoldenAxe,
    AngelShoes2,
    AngelShoes3,
    AngelShoes4,
    AngelShoes5,
}
