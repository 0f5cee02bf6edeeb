using System;

/// <summary>
/// A member of the player's guild as the guild screens keep it. ChangeDataLordFirend turns it
/// into the friend record the mercenary code takes.
/// </summary>
public class GuildCustomMember
{
    public long lordIdx = -1;
    public string nickName = string.Empty;
    public int lordLevel;
    public string line = string.Empty;
    public DateTime lastPlayDate;
    public GuildUserType userType;
    /// <summary>
    /// The hero this member lends to the guild raid.
    /// </summary>
    public HiredInfo hiredSoldier;

    public LordFriend ChangeDataLordFirend()
    {
        LordFriend friend = new LordFriend();
        friend.list_idx = -1;
        friend.friend_idx = lordIdx;
        friend.friend_nick = nickName;
        friend.lord_level = lordLevel;
        friend.line = line;
        friend.last_play_date = lastPlayDate;
        friend.hired_soldier = hiredSoldier;
        return friend;
    }
}
