/// <summary>
/// Where the nearest event of a region stands in time (EventManager.GetNearEvent).
/// </summary>
public enum EventTimeLineType
{
    None = 0,
    Before,
    Progress,
    End,
}
