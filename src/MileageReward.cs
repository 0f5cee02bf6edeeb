/// <summary>
/// A row of the gacha mileage reward table; value01 holds the rewarded equipment id as text.
/// </summary>
public class MileageReward
{
    public string rewardTitle;
    public string rewardDesc;
    public string value01;
}
