/// <summary>
/// Which friend list a friend belongs to.
/// </summary>
public enum FriendType
{
    Game,
    MakeFriend,
    Search,
    DungeonRecommendMercenary,
    GuildMemberMercenary,
}
