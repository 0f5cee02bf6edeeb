using System;

/// <summary>
/// The monster table (Tables/MonsterDataManager.json), by monsterId (the number stage texts give
/// as "Monster|id").
/// </summary>
public class MonsterDataManager
{
    public static MonsterDataManager instance = new MonsterDataManager();

    public MonsterData[] data;

    public MonsterDataManager()
    {
        data = GameTable.Load<MonsterData>("MonsterDataManager");
    }

    public static MonsterData GetData(int monsterId)
    {
        return Array.Find(instance.data, row => row.monsterId == monsterId);
    }
}
