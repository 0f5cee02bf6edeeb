/// <summary>
/// A row of the contents reward table (ContentsRewardTableManager). rewardResType is a
/// ServerResourceType; for kinds that name an item, rewardValue01 is its hex code and
/// rewardValue02 the count, otherwise rewardValue01 is the amount.
/// </summary>
public class ContentsRewardTable
{
    public int rewardId;
    public int rewardResType;
    public string rewardValue01;
    public string rewardValue02;
}
