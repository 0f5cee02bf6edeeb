/// <summary>
/// The player's standing in a guild.
/// </summary>
public enum GuildUserType
{
    NoMember,
    Member,
    Master,
    VisitMember,
}
