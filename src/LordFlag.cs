/// <summary>
/// Which parts of the lord's info changed, as bit flags; Undefined is none.
/// </summary>
[System.Flags]
public enum LordFlag
{
    Undefined = 0,
    Gold = 1 << 0,
    ManaStone = 1 << 1,
    Stamina = 1 << 2,
    FriendshipPoint = 1 << 3,
    EventCoin = 1 << 4,
    Lordpoint = 1 << 5,
    All = Gold | ManaStone | Stamina | FriendshipPoint | EventCoin | Lordpoint,
}
