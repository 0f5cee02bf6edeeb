using System;

/// <summary>
/// The sub scene (side story) table (Tables/SubSceneDataManager.json), by ssCode.
/// </summary>
public class SubSceneDataManager
{
    public static SubSceneDataManager instance = new SubSceneDataManager();

    public SubSceneData[] data;

    public SubSceneDataManager()
    {
        data = GameTable.Load<SubSceneData>("SubSceneDataManager");
    }

    /// <summary>
    /// The row of a side story code; null when the table has none.
    /// </summary>
    public static SubSceneData GetData(int ssCode)
    {
        return Array.Find(instance.data, row => row.ssCode == ssCode);
    }
}
