using System.Collections.Generic;

/// <summary>
/// Result of dismantling equipment, kept for the dismantle window and its result popup
/// (ItemTransfromResultContainer). The window stores the grade and the alchemy point and set
/// counts before sending; the reply adds the dismantled pieces and the alchemy equipment made
/// (equipInstanceList). setModEquipInstanceID is the option deck card number of the new piece.
/// </summary>
public class EquipmentDisAssemblyResult
{
    public ResultType resultType;
    public int equipGrade;
    public int beforAlchemyPoint;
    public int beforAlchemyCount;
    public long setModEquipInstanceID = -1;

    public List<DisassemblyRewardResult> disassembles = new List<DisassemblyRewardResult>();
    public List<long> equipInstanceList = new List<long>();

    /// <summary>
    /// Starts the reply's part of the result: the dismantled pieces replace the earlier ones and
    /// the list of equipment made is emptied.
    /// </summary>
    public void SetDisAssemblyReward(List<DisassemblyRewardResult> rewards)
    {
        disassembles.Clear();
        equipInstanceList.Clear();
        if (rewards != null)
            disassembles.AddRange(rewards);
    }

    public void AddRewardEquipment(long instanceId)
    {
        equipInstanceList.Add(instanceId);
    }
}
