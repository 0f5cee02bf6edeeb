/// <summary>
/// Guild event kinds; only the refusal of a join request is listed.
/// </summary>
public enum GuildEventType
{
    GuildJoinRefuse,
}
