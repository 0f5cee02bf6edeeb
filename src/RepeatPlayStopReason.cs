/// <summary>
/// StopRepeat stores this in stopReason; ServerResponse, being 0, is also its default.
/// </summary>
public enum RepeatPlayStopReason
{
    ServerResponse,
}
