using System;
using System.Collections.Generic;

/// <summary>
/// The skill table (Tables/SkillDataOverlappedManager.json) with the rows that particular
/// characters overlap: a character whose skill differs from the table's (a skill level bonus of
/// its gear, a skill changed in battle) has its own copy of the row, registered under its
/// instance id. GetData gives a character's copy before the table's row.
/// </summary>
public class SkillDataOverlappedManager
{
    private static SkillData[] _data;
    private static readonly Dictionary<long, Dictionary<int, SkillData>> _overlapped = new Dictionary<long, Dictionary<int, SkillData>>();

    /// <summary>
    /// The table's rows, read when first used.
    /// </summary>
    public static SkillData[] data
    {
        get
        {
            if (_data == null)
                _data = GameTable.Load<SkillData>("SkillDataOverlappedManager");
            return _data;
        }
    }

    /// <summary>
    /// The skill as the character with this instance id has it: its own copy when one is
    /// registered, else the table's row; null when the table has no such skill.
    /// </summary>
    public static SkillData GetData(int skillId, long instanceId)
    {
        Dictionary<int, SkillData> skills;
        SkillData overlapped;
        if (_overlapped.TryGetValue(instanceId, out skills) && skills.TryGetValue(skillId, out overlapped))
            return overlapped;

        return Array.Find(data, row => row.skillId == skillId);
    }

}
