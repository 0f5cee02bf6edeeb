/// <summary>
/// Common part of every owned item (hero, equipment, rune, costume, soul gear, monster, item):
/// instanceId is the server's idx of this piece, dataId the table id of its kind.
/// </summary>
public abstract class InventoryDataBase
{
    public long instanceId = -1;
    public int dataId = -1;
}
