using System;

/// <summary>
/// A lord in one of the friend lists (FriendManager), made from the server's LordFriend; which
/// list is friendType. userId is the lord's id (friend_idx). firstCreatureData is the hero the lord
/// lends as a mercenary (hired_soldier), with its gear once the second start sends it (SetMecenary).
/// </summary>
public class FriendInfo
{
    public FriendType friendType;
    public long listIdx;
    public long userId;
    public string nickName;
    public int lordLevel;
    public string line;
    public DateTime lastPlayDate;
    public HiredInfo hiredSoldier;

    /// <summary>
    /// Set once friendship points were sent to this friend today.
    /// </summary>
    public bool isSendFriendshipPoint;
    public InventoryCreatureData firstCreatureData;

    public FriendInfo(LordFriend friend, FriendType friendType)
    {
        this.friendType = friendType;
        listIdx = friend.list_idx;
        userId = friend.friend_idx;
        nickName = friend.friend_nick;
        lordLevel = friend.lord_level;
        line = friend.line;
        lastPlayDate = friend.last_play_date;
        hiredSoldier = friend.hired_soldier;
        if (hiredSoldier != null)
            firstCreatureData = new InventoryCreatureData(hiredSoldier, LordType.Player);
    }

    public void SetMecenary(InventoryCreatureData creature)
    {
        firstCreatureData = creature;
    }
}
