/// <summary>
/// A row of the map object table (MapObjectDataManager): an object placed on a stage map, named in
/// mission texts ("MapObject|id").
/// </summary>
public class MapObjectData
{
    public int objectId;
    public string objectName;
}
