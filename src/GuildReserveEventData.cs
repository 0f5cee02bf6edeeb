/// <summary>
/// What a guild notice or directing event kept for later shows: the guild's name and the member
/// it is about.
/// </summary>
public class GuildReserveEventData
{
    public string guildname = string.Empty;
    public string nickname = string.Empty;
}
