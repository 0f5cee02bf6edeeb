/// <summary>
/// An item lying on a map tile (the tile's mapItem, not its character): a character that stops on
/// the tile uses it up. Using it is its death: the stage learns of it through OnDieEvent and
/// removes it on OnDeadEvent. Its row of the map object table is odata.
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

    /// <summary>
    /// The character that used the item; null while it lies there.
    /// </summary>
    public Character usedBy { get; private set; }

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

    /// <summary>
    /// user takes the item (once): it leaves its tile and dies.
    /// </summary>
    public void Use(Character user)
    {
        if (isDie)
            return;

        usedBy = user;
        if (assets.tile != null)
            assets.tile.RemoveStageObject(this);
        Die();
    }
}
