using System;

/// <summary>
/// The PVP season reward table (Tables/PvpRewardManager.json): ranking rows, best first, and one
/// row per grade.
/// </summary>
public class PvpRewardManager
{
    public static PvpRewardManager instance = new PvpRewardManager();

    public PvpReward[] data;

    public PvpRewardManager()
    {
        data = GameTable.Load<PvpReward>("PvpRewardManager");
    }

    /// <summary>
    /// The reward of a grade; null for a grade the table lacks.
    /// </summary>
    public static PvpReward GetData(int grade)
    {
        return Array.Find(instance.data, row => row.rewardType == Global.INVALID_VALUE && row.grade == grade);
    }

    /// <summary>
    /// Index in data of the first ranking row of the kind whose range holds value (a rank, or a
    /// rank rate in percent); -1 when none does.
    /// </summary>
    public int GetDataIndexByValue(PVPRewardType rewardType, int value)
    {
        return Array.FindIndex(data, row => row.rewardType == (int)rewardType && row.minValue <= value && value <= row.maxValue);
    }
}
