/// <summary>
/// An object placed on the map (a gate, a crystal, a signpost): it stands on its tile like a
/// character and can have HP, but does not act by itself. Its row of the map object table is odata.
/// </summary>
public class MapObject : Character
{
    public MapObject()
    {
        characterType = CharacterType.MapObject;
    }

    public override void Init(int dataId, SpawnContainerAdditionalData specialSpawnData, bool[] isActiveEquip, InventoryCreatureData itemData)
    {
        base.Init(dataId, specialSpawnData, isActiveEquip, itemData);
        data.mapObjectData = MapObjectDataManager.GetData(dataId);
    }
}
