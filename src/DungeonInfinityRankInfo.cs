/// <summary>
/// One lord of the infinity dungeon ranking. The reply's rank_user_list entries are of this type
/// (rank comes zero-based and is made one-based before it is kept); DungeonInfinityRankingManager
/// keeps its own copies, updated in place by friend_idx.
/// </summary>
public class DungeonInfinityRankInfo
{
    public long friend_idx = -1;
    public int rank;
    public string nick_name = string.Empty;
    public int lord_level;
    public int score;

    public DungeonInfinityRankInfo()
    {
    }

    public DungeonInfinityRankInfo(DungeonInfinityRankInfo info)
    {
        Update(info);
    }

    public void Update(DungeonInfinityRankInfo info)
    {
        if (info == null)
            return;

        friend_idx = info.friend_idx;
        rank = info.rank;
        nick_name = info.nick_name;
        lord_level = info.lord_level;
        score = info.score;
    }
}
