/// <summary>
/// Ending state of a world boss cycle; the map popup allows battle only at EndingNone.
/// </summary>
public enum WorldBossEndingState
{
    EndingNone,
}
