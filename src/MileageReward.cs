/// <summary>
/// A row of the gacha mileage reward table; value01 holds the rewarded equipment select list id
/// (EquipSelectData.equipListId, hex form) as text.
/// grade is the reward's tier (1 the first); maxMileage the mileage at which the tier is reached.
/// </summary>
public class MileageReward
{
    public int grade;
    public int maxMileage;
    public string rewardTitle;
    public string rewardDesc;
    public string value01;
}
