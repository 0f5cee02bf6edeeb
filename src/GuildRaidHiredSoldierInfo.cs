/// <summary>
/// Guild raid mercenary setting sent by SET_HIRED_GUILD.
/// </summary>
public class GuildRaidHiredSoldierInfo
{
}
