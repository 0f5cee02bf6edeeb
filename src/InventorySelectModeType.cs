/// <summary>
/// What the monster detail popup offers: Ingredient selects a material, Simple and
/// DetailInfoWithoutFunction only show it, DetailInfo offers the owned monster's sale and the
/// search for the dungeon that drops it.
/// </summary>
public enum InventorySelectModeType
{
    Simple,
    Ingredient,
    DetailInfoWithoutFunction,
    DetailInfo,
}
