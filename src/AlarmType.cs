/// <summary>
/// Where an alarm came from: the client's own notice, a server reply's error, or a tip.
/// </summary>
public enum AlarmType
{
    Client,
    Server,
    Tip,
}
