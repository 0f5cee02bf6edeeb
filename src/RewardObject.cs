public class RewardObject
{
    /// <summary>
    /// code is a hex table code (empty when the reward has none); count and level go with it.
    /// </summary>
    public ServerResourceType reward_type;
    public string code;
    public int count;
    public int level;
}
