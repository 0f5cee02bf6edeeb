using System.Collections.Generic;

/// <summary>
/// Orders for hero list rows. The Pair orders are for arena lists, where each row stands for a
/// hero and its partner (ArenaTeamListManager.GetPair). Ties fall back to the creature id.
/// </summary>
public static class InventoryCreatureShowDataSort
{
    private static int CompareNulls(InventoryCreatureShowData x, InventoryCreatureShowData y, out bool decided)
    {
        decided = true;
        if (ReferenceEquals(x, y))
            return 0;
        if (x == null || x.creatureData == null)
            return 1;
        if (y == null || y.creatureData == null)
            return -1;

        decided = false;
        return 0;
    }

    private static int CompareId(InventoryCreatureShowData x, InventoryCreatureShowData y)
    {
        return x.creatureData.creatureId.CompareTo(y.creatureData.creatureId);
    }

    private static InventoryCreatureData GetPairCreature(InventoryCreatureShowData data)
    {
        return InventoryCreatureManager.instance.GetItemAsSameCreature(ArenaTeamListManager.GetPair(data.creatureData.creatureId));
    }

    private static int GetPairCombatPower(InventoryCreatureShowData data)
    {
        int power = data.invenCreatureData != null ? GameRule.GetCombatPower(data.invenCreatureData) : 0;
        InventoryCreatureData pair = GetPairCreature(data);
        if (pair != null)
            power += GameRule.GetCombatPower(pair);
        return power;
    }

    private static int GetPairGradeSum(InventoryCreatureShowData data)
    {
        int grade = data.invenCreatureData != null ? data.invenCreatureData.grade : 0;
        InventoryCreatureData pair = GetPairCreature(data);
        if (pair != null)
            grade += pair.grade;
        return grade;
    }

    /// <summary>
    /// Creature id, lowest first.
    /// </summary>
    public class DataIDTypes : IComparer<InventoryCreatureShowData>
    {
        public int Compare(InventoryCreatureShowData x, InventoryCreatureShowData y)
        {
            bool decided;
            int result = CompareNulls(x, y, out decided);
            return decided ? result : CompareId(x, y);
        }
    }

    /// <summary>
    /// Combat power of the hero and its partner together (heroes not owned count 0), highest
    /// first.
    /// </summary>
    public class PairCombatPowerTypes : IComparer<InventoryCreatureShowData>
    {
        public int Compare(InventoryCreatureShowData x, InventoryCreatureShowData y)
        {
            bool decided;
            int result = CompareNulls(x, y, out decided);
            if (decided)
                return result;

            result = GetPairCombatPower(y).CompareTo(GetPairCombatPower(x));
            return result != 0 ? result : CompareId(x, y);
        }
    }

    /// <summary>
    /// Grades of the hero and its partner added up (heroes not owned count 0), highest first.
    /// </summary>
    public class PairGradeSumTypes : IComparer<InventoryCreatureShowData>
    {
        public int Compare(InventoryCreatureShowData x, InventoryCreatureShowData y)
        {
            bool decided;
            int result = CompareNulls(x, y, out decided);
            if (decided)
                return result;

            result = GetPairGradeSum(y).CompareTo(GetPairGradeSum(x));
            return result != 0 ? result : CompareId(x, y);
        }
    }

    /// <summary>
    /// Job type of the hero, in job order.
    /// </summary>
    public class PairJobTypes : IComparer<InventoryCreatureShowData>
    {
        public int Compare(InventoryCreatureShowData x, InventoryCreatureShowData y)
        {
            bool decided;
            int result = CompareNulls(x, y, out decided);
            if (decided)
                return result;

            int xJob = (int)GameRule.GetCreatureNumbering(x.creatureData.creatureId).jobType;
            int yJob = (int)GameRule.GetCreatureNumbering(y.creatureData.creatureId).jobType;
            result = xJob.CompareTo(yJob);
            return result != 0 ? result : CompareId(x, y);
        }
    }

    /// <summary>
    /// Hero collection order: owned heroes first, then by how far the hero's genes are
    /// collected (have / need), furthest first.
    /// </summary>
    public class GeneTypes : IComparer<InventoryCreatureShowData>
    {
        private static float GetGeneRate(InventoryCreatureShowData data)
        {
            GeneData gene = GeneDataManager.instance.GetGeneData(data.creatureData.creatureId);
            if (gene == null || gene.needCount <= 0)
                return 0f;
            return (float)gene.haveCount / gene.needCount;
        }

        public int Compare(InventoryCreatureShowData x, InventoryCreatureShowData y)
        {
            bool decided;
            int result = CompareNulls(x, y, out decided);
            if (decided)
                return result;

            result = y.isInvenData().CompareTo(x.isInvenData());
            if (result != 0)
                return result;

            result = GetGeneRate(y).CompareTo(GetGeneRate(x));
            return result != 0 ? result : CompareId(x, y);
        }
    }
}
