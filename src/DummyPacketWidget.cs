/// <summary>
/// Makes locally what the server would send for the tutorial dungeons: the recommended ally of the
/// tutorial's dungeon list and the costume it wears, so the tutorial plays the same for everyone.
/// </summary>
public class DummyPacketWidget
{
    /// <summary>
    /// The lord id of the tutorial ally (no real lord has it: the server numbers lords from 1).
    /// </summary>
    public const long TutorialFriendIdx = 0;

    /// <summary>
    /// The tutorial's recommended ally, as a recommend list entry of START_GAME would give it.
    /// </summary>
    public LordFriend CreateDungeonRecommendData()
    {
        LordFriend friend = new LordFriend();
        friend.list_idx = 0;
        friend.friend_idx = TutorialFriendIdx;
        friend.friend_nick = StringTableManager.GetString(UIText.TutorialFriendNickName);
        friend.lord_level = 1;
        friend.line = StringTableManager.GetString(UIText.DefaultMyWord);
        friend.last_play_date = UtilFunc.GetUtcNow();
        friend.hired_soldier = new HiredInfo();
        return friend;
    }

    /// <summary>
    /// The costume of the costume table's code (decimal) for the ally's hero of dataId, as
    /// START_GAME_2ND would send it: not owned by an instance yet (the caller ties it to the hero).
    /// </summary>
    public CostumeInfo_forFriend friendCostumeDataFromTable(int costumeCode, int creatureDataId)
    {
        CostumeInfo_forFriend costume = new CostumeInfo_forFriend();
        costume.costume_idx = Global.INVALID_VALUE;
        costume.crs_idx = Global.INVALID_VALUE;
        costume.costume_code = costumeCode.ToString();
        costume.crs_code = Global.IsValidValue(creatureDataId) ? creatureDataId.ToString("X") : string.Empty;
        return costume;
    }
}
