using System;

/// <summary>
/// The capsule mileage: each capsule draw adds mileage, and each tier of the mileage reward table
/// (Tables/MileageRewardManager.json) gives its reward when the mileage reaches its maxMileage.
/// data holds the tiers in grade order.
/// </summary>
public class MileageRewardManager
{
    public static MileageRewardManager instance = new MileageRewardManager();

    public MileageReward[] data;

    /// <summary>
    /// The mileage now, and the mileage before the last draw (for the gauge's rise).
    /// </summary>
    public int currentMileage;
    public int preMileage;

    public MileageRewardManager()
    {
        data = GameTable.Load<MileageReward>("MileageRewardManager");
        Array.Sort(data, (a, b) => a.grade.CompareTo(b.grade));
    }

    /// <summary>
    /// The mileage at which the tier at index (in grade order) is reached; 0 for an index out of
    /// the table.
    /// </summary>
    public int GetMaxMileage(int index)
    {
        if (index < 0 || index >= data.Length)
        {
            return 0;
        }
        return data[index].maxMileage;
    }

    /// <summary>
    /// The reward of a tier's grade; null for a grade the table lacks.
    /// </summary>
    public MileageReward GetMileageReward(int grade)
    {
        return Array.Find(data, row => row.grade == grade);
    }
}
