/// <summary>
/// The player's state in the world boss voyage.
/// </summary>
public enum WorldBossMyState
{
    Voyage,
    Rowing,
    Distress,
    Rescued,
}
