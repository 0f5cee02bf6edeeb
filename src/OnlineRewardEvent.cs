/// <summary>
/// An enum with a single value, GetReward, which takes the default number zero.
/// </summary>
public enum OnlineRewardEvent
{
    GetReward,
}
