/*
 * Loads the map object rows once, through the static instance, and looks rows up by objectId.
 */
using System;

/// <summary>
/// The map object table (Tables/MapObjectDataManager.json), by objectId.
/// </summary>
public class MapObjectDataManager
{
    public static MapObjectDataManager instance = new MapObjectDataManager();

    public MapObjectData[] data;

    public MapObjectDataManager()
    {
        data = GameTable.Load<MapObjectData>("MapObjectDataManager");
    }

    public static MapObjectData GetData(int objectId)
    {
        // Linear search; null when no row matches, and the first match in table order on duplicate
        // ids.
        return Array.Find(instance.data, row => row.objectId == objectId);
    }
}
