/// <summary>
/// Tabs of the guild screens for a player without a guild; only the invite list.
/// </summary>
public enum GuildNoMemberTabType
{
    InviteList,
}
