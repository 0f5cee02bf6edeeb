/// <summary>
/// One reward slot of the online-time event; is_reward is true once it has been claimed.
/// </summary>
public class OnlineRewardInfo
{
    public bool is_reward;
}
