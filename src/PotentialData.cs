/// <summary>
/// One potential slot of a hero. slotNo is pt_no (1 to 5); code is the rolled option, whose grade
/// (a PotentialGrade) comes from the potential table; phase and level are the slot's upgrade.
/// </summary>
public class PotentialData
{
    public long instanceId = -1;
    public int slotNo;
    public int code = -1;
    public int phase;
    public int level;
    public int grade;

    public void CopyPotential(PotentialInfo info)
    {
        instanceId = info.idx;
        slotNo = info.pt_no;
        phase = info.pt_phase;
        level = info.pt_level;
        SetCode(info.pt_code);
    }

    /// <summary>
    /// A multi reroll offers ten options for one slot; index (0 to 9) picks pt_code1 .. pt_code10.
    /// </summary>
    public void CopyPotential(PotentialMultiInfo info, int index)
    {
        instanceId = info.idx;
        slotNo = info.pt_no;
        phase = info.pt_phase;
        level = info.pt_level;

        int[] codes =
        {
            info.pt_code1, info.pt_code2, info.pt_code3, info.pt_code4, info.pt_code5,
            info.pt_code6, info.pt_code7, info.pt_code8, info.pt_code9, info.pt_code10,
        };
        SetCode(codes[index]);
    }

    public void DeepCopy(PotentialData source)
    {
        if (source == null)
            return;

        instanceId = source.instanceId;
        slotNo = source.slotNo;
        code = source.code;
        phase = source.phase;
        level = source.level;
        grade = source.grade;
    }

    private void SetCode(int newCode)
    {
        code = newCode;
        PotentialTable table = PotentialTableManager.GetData(newCode);
        grade = table != null ? table.grade : 0;
    }
}
