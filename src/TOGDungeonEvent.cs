/// <summary>
/// Holds one event kind, SendMailEvent, whose underlying value is 0.
/// </summary>
public enum TOGDungeonEvent
{
    SendMailEvent,
}
