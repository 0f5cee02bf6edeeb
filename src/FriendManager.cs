using System;
using System.Collections.Generic;

/// <summary>
/// The player's friend lists, one per FriendType: friends (Game), requests received (MakeFriend),
/// search results, recommended mercenaries of the dungeon start and guild members lent in a guild
/// raid. Each list is kept in the order the server sent it.
/// The friend cache (an ES2 file per lord, one tag per friend) holds the friends already seen:
/// a friend of the list without a tag is a new friend.
/// </summary>
public class FriendManager
{
    public static FriendManager instance = new FriendManager();

    private readonly Dictionary<FriendType, List<FriendInfo>> friendLists = new Dictionary<FriendType, List<FriendInfo>>();

    /// <summary>
    /// Per list, whether it must be fetched again before it is shown; cleared by a successful reply.
    /// </summary>
    public Dictionary<FriendType, bool> needUpdateLists = new Dictionary<FriendType, bool>();

    /// <summary>
    /// Friends (lord ids) added since the friend window last showed them; they carry the new mark.
    /// </summary>
    public List<long> newFriends = new List<long>();

    /// <summary>
    /// Lords the player sent a friend request to in this session.
    /// </summary>
    public List<long> askBeFriendshipUsers = new List<long>();

    /// <summary>
    /// Nickname of the lord of the friend request being sent, for the reply's messages; the reply
    /// consumes it.
    /// </summary>
    public string askBeFriendName;

    /// <summary>
    /// Set while the dungeon list shown is the tutorial (newbie guide) list: its dungeon start uses
    /// a local recommended ally instead of the server's.
    /// </summary>
    public bool isTutorialDungeonList;

    public FriendManager()
    {
        foreach (FriendType type in Enum.GetValues(typeof(FriendType)))
        {
            friendLists[type] = new List<FriendInfo>();
            needUpdateLists[type] = true;
        }
    }

    /// <summary>
    /// How many friends the lord may have (the server's friend_max); -1 before it is known.
    /// </summary>
    public int maxGameFriend
    {
        get
        {
            LordUser lordUser = LordUserManager.instance.lordUser;
            return lordUser != null ? lordUser.maxFriendCount : -1;
        }
    }

    public List<FriendInfo> GetFriendList(FriendType type)
    {
        return friendLists[type];
    }

    public int GetCount(FriendType type)
    {
        return friendLists[type].Count;
    }

    /// <summary>
    /// The entry of the lord in the list; null when the lord is not in it.
    /// </summary>
    public FriendInfo GetFriend(FriendType type, long userId)
    {
        return friendLists[type].Find(friend => friend.userId == userId);
    }

    /// <summary>
    /// The entry at the position in the list; null past its end.
    /// </summary>
    public FriendInfo GetFriendAtIndex(FriendType type, int index)
    {
        List<FriendInfo> list = friendLists[type];
        if (index < 0 || index >= list.Count)
            return null;

        return list[index];
    }

    /// <summary>
    /// Adds the entry at the end of the list; an entry of a lord already in the list replaces it.
    /// </summary>
    public void AddFriend(FriendType type, FriendInfo friendInfo)
    {
        if (friendInfo == null)
            return;

        List<FriendInfo> list = friendLists[type];
        int index = list.FindIndex(friend => friend.userId == friendInfo.userId);
        if (index >= 0)
        {
            list[index] = friendInfo;
            return;
        }
        list.Add(friendInfo);
    }

    /// <summary>
    /// Takes the lord out of the list and returns the entry removed; null when the lord was not
    /// in it. A removed friend loses the new mark.
    /// </summary>
    public FriendInfo RemoveFriend(FriendType type, long userId)
    {
        List<FriendInfo> list = friendLists[type];
        int index = list.FindIndex(friend => friend.userId == userId);
        if (index < 0)
            return null;

        FriendInfo removed = list[index];
        list.RemoveAt(index);

        if (type == FriendType.Game)
            newFriends.Remove(userId);

        return removed;
    }

    /// <summary>
    /// Takes out the entry at the position; nothing happens past the end of the list.
    /// </summary>
    public void RemoveFriendAt(FriendType type, int index)
    {
        List<FriendInfo> list = friendLists[type];
        if (index < 0 || index >= list.Count)
            return;

        RemoveFriend(type, list[index].userId);
    }

    public void Clear(FriendType type)
    {
        friendLists[type].Clear();
        if (type == FriendType.Game)
            newFriends.Clear();
    }

    /// <summary>
    /// Gives the friend the new mark.
    /// </summary>
    public void AddNewFriend(long userId)
    {
        if (newFriends.Contains(userId) == false)
            newFriends.Add(userId);
    }

    /// <summary>
    /// Records that a friend request was sent to the lord.
    /// </summary>
    public void AddAskBeFriendshipUser(long userId)
    {
        if (askBeFriendshipUsers.Contains(userId) == false)
            askBeFriendshipUsers.Add(userId);
    }

    /// <summary>
    /// Marks whether the list must be fetched again. Marking the friend list up to date also
    /// records every friend in it in the friend cache, so the next fetch flags only friends added
    /// since.
    /// </summary>
    public void SetNeedUpdateList(FriendType type, bool isNeedUpdate)
    {
        needUpdateLists[type] = isNeedUpdate;

        if (type == FriendType.Game && isNeedUpdate == false)
            SaveFriendListCache();
    }

    /// <summary>
    /// The day changed: friendship points can be sent to every friend again.
    /// </summary>
    public void ResetDaliyData()
    {
        foreach (FriendInfo friend in friendLists[FriendType.Game])
        {
            friend.isSendFriendshipPoint = false;
        }
        EventGenerator.instance.UpdateFriend(FriendEventType.UpdateGameList, -1);
    }

    /// <summary>
    /// The ES2 file of the friend cache of the lord signed in.
    /// </summary>
    public string GetFriendCacheFileName()
    {
        return string.Format("FriendList_{0}.txt", GetLordId());
    }

    /// <summary>
    /// The ES2 identifier (file and tag) of one friend in the friend cache.
    /// </summary>
    public string GetFriendListCacheTag(long userId)
    {
        return string.Format("{0}?tag={1}", GetFriendCacheFileName(), userId);
    }

    private void SaveFriendListCache()
    {
        // The lord's own tag makes the file exist even while the friend list is empty.
        ES2.Save(GetLordId(), string.Format("{0}?tag=lord", GetFriendCacheFileName()));

        foreach (FriendInfo friend in friendLists[FriendType.Game])
        {
            string tag = GetFriendListCacheTag(friend.userId);
            if (ES2.Exists(tag))
                continue;

            ES2.Save(friend.nickName ?? string.Empty, tag);
        }
    }

    private static long GetLordId()
    {
        LordData lordData = LordUserManager.instance.lordData;
        return lordData != null ? lordData.lordID : -1L;
    }
}
