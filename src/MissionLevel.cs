/// <summary>
/// Three levels numbered 0 to 2 in declared order: Easy, Normal, Hard.
/// </summary>
public enum MissionLevel
{
    Easy,
    Normal,
    Hard,
}
