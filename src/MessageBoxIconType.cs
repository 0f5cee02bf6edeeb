/// <summary>
/// The icon a message box shows beside its text: a currency, the item named by the data's
/// instanceID, or the hero named by its creatureInstanceID. None shows no icon.
/// </summary>
public enum MessageBoxIconType
{
    None,
    Gold,
    RedRuby,
    ManaStone,
    Coin,
    Item,
    Creature,
}
