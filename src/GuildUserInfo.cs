using System.Collections.Generic;

/// <summary>
/// The guild the guild screens show (GuildSystemManager.guilduserinfo) and the player's role in
/// it: the player's own guild as Member or Master (NoMember without one), or a visited guild as
/// VisitMember.
/// </summary>
public class GuildUserInfo
{
    public GuildUserType userType = GuildUserType.NoMember;
    /// <summary>
    /// The guild; null when there is none.
    /// </summary>
    public GuildCustomInfo guildInfo;
    public List<GuildCustomMember> guildMembers = new List<GuildCustomMember>();

    /// <summary>
    /// Index of the guild shown; -1 when there is none.
    /// </summary>
    public long currentGuildIdx
    {
        get { return guildInfo != null ? guildInfo.guild_idx : Global.INVALID_VALUE; }
    }

    /// <summary>
    /// The member with that lord index; null when the guild has none.
    /// </summary>
    public GuildCustomMember GetGuildMemberLordIndex(long lordIdx)
    {
        return guildMembers.Find(member => member != null && member.lordIdx == lordIdx);
    }
}
