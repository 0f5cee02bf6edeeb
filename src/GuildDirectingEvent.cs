/// <summary>
/// Directing the guild lobby plays on next open; GuildBuild also gives the newly founded guild its
/// chosen emblem.
/// </summary>
public enum GuildDirectingEvent
{
    None,
    GuildBuild,
}
