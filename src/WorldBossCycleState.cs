/// <summary>
/// Phase of the world boss cycle.
/// </summary>
public enum WorldBossCycleState
{
    Preparation,
    Battle,
}
