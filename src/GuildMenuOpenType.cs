/// <summary>
/// How OpenGuildMenu opens; ResultNetworkRequstGuild asks for the player's guild again, then opens
/// the lobby.
/// </summary>
public enum GuildMenuOpenType
{
    ResultNetworkRequstGuild,
}
