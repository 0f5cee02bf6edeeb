/// <summary>
/// What the monster detail popup offers: Ingredient selects a material, Simple and
/// DetailInfoWithoutFunction only show it.
/// </summary>
public enum InventorySelectModeType
{
    Simple,
    Ingredient,
    DetailInfoWithoutFunction,
}
