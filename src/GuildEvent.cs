/// <summary>
/// Guild notice kinds: leaving, master accepting, removing a member, handing over mastership.
/// </summary>
public enum GuildEvent
{
    GuildOut,
    GuildMasterAccept,
    GuildMemberEliminating,
    GuildMasterTakeover,
}
