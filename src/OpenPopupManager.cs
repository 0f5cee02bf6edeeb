using System;

/// <summary>
/// The open popup table (Tables/OpenPopupManager.json), read when first used.
/// </summary>
public class OpenPopupManager
{
    public static OpenPopupManager instance = new OpenPopupManager();

    private OpenPopup[] _data;

    public OpenPopup[] data
    {
        get
        {
            if (_data == null)
                _data = GameTable.Load<OpenPopup>("OpenPopupManager");
            return _data;
        }
    }

    /// <summary>
    /// The popup of the step for the id (in hex form); null when the table has none.
    /// </summary>
    public OpenPopup GetDataDungeonIndex(int dungeonIndex, int groupStep)
    {
        return Array.Find(data, row => row.dungeonIndex == dungeonIndex && row.groupStep == groupStep);
    }
}
