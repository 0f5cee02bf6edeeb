using System;

/// <summary>
/// The monster-first-turn table (Tables/MonsterFirstTurnManager.json): dungeons in which monsters
/// take the first turn, some of them without the lord's skills. A dungeon the table lacks plays
/// as usual.
/// </summary>
public class MonsterFirstTurnManager
{
    public static MonsterFirstTurnManager instance = new MonsterFirstTurnManager();

    public MonsterFirstTurnData[] data;

    public MonsterFirstTurnManager()
    {
        data = GameTable.Load<MonsterFirstTurnData>("MonsterFirstTurnManager");
    }

    /// <summary>
    /// The row of a dungeon; null when monsters do not move first there.
    /// </summary>
    public MonsterFirstTurnData GetData(int dungeonId)
    {
        return Array.Find(data, row => row.dgId == dungeonId);
    }

    /// <summary>
    /// Whether the dungeon is one where the lord's skills are off (its icon is hidden).
    /// </summary>
    public bool IsNoLordSkillTypeDungion(int dungeonId)
    {
        MonsterFirstTurnData row = GetData(dungeonId);
        return row != null && row.firstTurnType == (byte)MonsterFirstTurnType.NoLordSkill;
    }
}
