/// <summary>
/// An item lying on a map tile (the tile's mapItem, not its character). Its row of the map object
/// table is odata.
/// </summary>
public class MapItem : Character
{
    public MapItem()
    {
        characterType = CharacterType.MapItem;
    }

    public MapObjectData odata
    {
        get { return data.mapObjectData; }
    }

    public override void Init(int dataId, SpawnContainerAdditionalData specialSpawnData, bool[] isActiveEquip, InventoryCreatureData itemData)
    {
        base.Init(dataId, specialSpawnData, isActiveEquip, itemData);
        data.mapObjectData = MapObjectDataManager.GetData(dataId);
    }

    /// <summary>
    /// A restored game goes on: the item lies on its tile again, with its HUD shown.
    /// </summary>
    public override void ResumeGame()
    {
        base.ResumeGame();
        if (assets.hud != null && !DropOut)
            assets.hud.ShowHud();
    }

}
