/// <summary>
/// Lists five expedition event kinds, numbered from 0 in declared order.
/// </summary>
public enum ExpeditionEvent
{
    UpdateRegionInfo,
    GetMercenary,
    SetMercenary,
    Start,
    Finish,
}
