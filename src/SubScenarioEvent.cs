/// <summary>
/// Two sub scenario event kinds, Read and Reawrd, valued 0 and 1.
/// </summary>
public enum SubScenarioEvent
{
    Read,
    Reawrd,
}
