using System.Collections.Generic;
using LitJson;
using UnityEngine;

/// <summary>
/// The lord's masteries (LordData): every mastery of the mastery table with the grades learned,
/// which the server sends as now_grade_cnt. Battle masteries are learned with battle points,
/// support masteries with support points.
/// </summary>
public class LordMasteryPower
{
    public class Mastery
    {
        public int code;
        public LordMasteryType masteryType;
        public int maxGrade;
        /// <summary>
        /// Server's idx of the learned mastery, -1 while it is not learned.
        /// </summary>
        public long instanceId = -1;
        public int gradeCount;
    }

    private static LordMasteryTable[] tableRows;

    public List<Mastery> masteries = new List<Mastery>();

    /// <summary>
    /// Starts the lord's masteries afresh: every mastery of the table, none learned.
    /// </summary>
    public void Create()
    {
        masteries.Clear();
        foreach (LordMasteryTable row in GetTableRows())
            masteries.Add(MakeMastery(row.masteryId, row));
    }

    /// <summary>
    /// Takes the grades the server reports learned for one mastery.
    /// </summary>
    public void UpdateActiveMastery(MasteryInfo info)
    {
        if (info == null)
            return;

        int code = DataFunc.ConvertHexU32(info.mastery_code);
        Mastery mastery = GetMastery(code);
        if (mastery == null)
        {
            mastery = MakeMastery(code, System.Array.Find(GetTableRows(), row => row.masteryId == code));
            masteries.Add(mastery);
        }

        mastery.instanceId = info.mastery_idx;
        mastery.gradeCount = info.now_grade_cnt;
    }

    /// <summary>
    /// Unlearns the masteries of one kind (their points come back); None unlearns all.
    /// </summary>
    public void ResetMastery(LordMasteryType resetType)
    {
        foreach (Mastery mastery in masteries)
        {
            if (resetType != LordMasteryType.None && mastery.masteryType != resetType)
                continue;

            mastery.instanceId = -1;
            mastery.gradeCount = 0;
        }
    }

    public Mastery GetMastery(int code)
    {
        return masteries.Find(m => m.code == code);
    }

    private static Mastery MakeMastery(int code, LordMasteryTable row)
    {
        Mastery mastery = new Mastery();
        mastery.code = code;
        if (row != null)
        {
            mastery.masteryType = (LordMasteryType)row.masteryType;
            mastery.maxGrade = row.maxGrade;
        }
        return mastery;
    }

    private static LordMasteryTable[] GetTableRows()
    {
        if (tableRows == null)
        {
            TextAsset asset = Resources.Load<TextAsset>("Tables/LordMasteryTable");
            List<LordMasteryTable> rows = asset != null ? JsonMapper.ToObject<List<LordMasteryTable>>(asset.text) : null;
            if (rows == null)
                Debug.LogError("Game table not found: Tables/LordMasteryTable");
            tableRows = rows != null ? rows.ToArray() : new LordMasteryTable[0];
        }
        return tableRows;
    }
}
