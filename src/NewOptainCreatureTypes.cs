/// <summary>
/// An enum with a single value, HeroInventory, which takes the default number zero.
/// </summary>
public enum NewOptainCreatureTypes
{
    HeroInventory,
}
