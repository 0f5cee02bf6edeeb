using System;

/// <summary>
/// The set equipment table (Tables/SetItemTableManager.json): one row per set group and piece
/// count.
/// </summary>
public class SetItemTableManager
{
    public static SetItemTableManager instance = new SetItemTableManager();

    public SetItemTable[] data;

    public SetItemTableManager()
    {
        data = GameTable.Load<SetItemTable>("SetItemTableManager");
    }

    /// <summary>
    /// The bonus of a set group at exactly this many pieces; null when the group has none there.
    /// </summary>
    public SetItemTable GetDataByIdAndCount(int setgroupid, int setCount)
    {
        return Array.Find(data, row => row.setgroupid == setgroupid && row.setCount == setCount);
    }
}
