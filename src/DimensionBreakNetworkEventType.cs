/// <summary>
/// Outcomes of asking the server to start the dimension break again.
/// </summary>
public enum DimensionBreakNetworkEventType
{
    CompleteStartDimensionBreak,
    StartDimensionBreakFailed,
}
