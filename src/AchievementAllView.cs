/// <summary>
/// Rewards of one achievement in a REQ_REWARD_ACHIEVE_ALL reply. Amounts are 0 when not given;
/// the code fields are hex table codes and null when not given.
/// </summary>
public class AchievementAllView
{
    public int reward_jewelry;
    public int reward_gold;
    public int reward_manastone;
    public int reward_friendship_point;
    public int reward_stamina;
    public int reward_lordexp;

    public string reward_monster;
    public string reward_equipment;
    public string reward_genes;
    public string reward_item;
}
