using UnityEngine;

/// <summary>
/// One tile of the battle map, named "Tile-n" (GameMap.FindTileWithText finds it by that name).
/// It holds the character standing on it and the item lying on it, its prop (the sprite drawn on
/// it and whether it can be passed), its occupation (occupation tiles cast their skill for the
/// camp holding them), the effect shown on it and the GUI mark attached to it. A switch can change
/// its prop for good; a character can change whether it can be passed for some turns.
/// </summary>
public class GameMapTile : MonoBehaviour
{
    /// <summary>
    /// Set on tiles a camp can occupy.
    /// </summary>
    public bool forOccupation;
    /// <summary>
    /// The camp holding the tile; System0 (no one) until a camp occupies it.
    /// </summary>
    public GameCampType occupyType = GameCampType.System0;
    /// <summary>
    /// The skill an occupation tile casts for the camp holding it.
    /// </summary>
    public Skill castskill;

    /// <summary>
    /// The prop sprite drawn on the tile; empty for none.
    /// </summary>
    public string propertySpriteName = string.Empty;
    public TileMovingType movingType = TileMovingType.Movable;
    /// <summary>
    /// Set once a switch has changed the tile's prop.
    /// </summary>
    public bool isSwitched;

    /// <summary>
    /// Set while a character has changed whether the tile can be passed; it lasts
    /// changedRemainingTurn more turns, and the tile's own prop is kept to go back to.
    /// </summary>
    public bool isMovingTypeChanged;
    public int changedRemainingTurn;
    public string originalPropertySpriteName;
    public TileMovingType originalMovingType;

    public TileAttribute tileEffect = TileAttribute.None;
    public bool isTileEffectAnimated;

    /// <summary>
    /// The character standing on the tile (a hero, monster or map object); null when free.
    /// </summary>
    public Character character { get; private set; }
    /// <summary>
    /// The item lying on the tile; null when there is none.
    /// </summary>
    public MapItem mapItem { get; private set; }
    /// <summary>
    /// The character that changed the tile's moving type.
    /// </summary>
    public Character movingTypeChangeOwner { get; private set; }
    /// <summary>
    /// The GUI mark (the destination mark) attached to the tile.
    /// </summary>
    public GameObject guiTileMark { get; private set; }

    /// <summary>
    /// Whether characters can pass the tile.
    /// </summary>
    public bool IsPropsMoving
    {
        get { return movingType == TileMovingType.Movable; }
    }

    public bool isOccupied
    {
        get { return occupyType != GameCampType.System0; }
    }

    /// <summary>
    /// An item becomes the tile's item, anything else its character.
    /// </summary>
    public void SetStageObject(Character stageObject)
    {
        if (stageObject == null)
            return;

        MapItem item = stageObject as MapItem;
        if (item != null)
            mapItem = item;
        else
            character = stageObject;
    }

    /// <summary>
    /// The object leaves the tile (if it is there).
    /// </summary>
    public void RemoveStageObject(Character stageObject)
    {
        if (ReferenceEquals(character, stageObject))
            character = null;
        if (ReferenceEquals(mapItem, stageObject))
            mapItem = null;
    }

    public void SetOccupyType(GameCampType campType)
    {
        occupyType = campType;
    }

    public bool IsEqualPropertySprite(string spriteName)
    {
        return string.Equals(propertySpriteName ?? string.Empty, spriteName ?? string.Empty, System.StringComparison.Ordinal);
    }

    /// <summary>
    /// Puts back what a switch had made of the tile: its prop sprite and whether it can be passed.
    /// </summary>
    public void RestoreSwichTile(string switchTileName, bool isEnableMove)
    {
        propertySpriteName = switchTileName ?? string.Empty;
        movingType = isEnableMove ? TileMovingType.Movable : TileMovingType.Blocked;
        isSwitched = true;
    }

    /// <summary>
    /// owner changes whether the tile can be passed (movingType, a TileMovingType as a number) and
    /// its prop sprite for remainingTurn turns. The tile's own prop is kept from the first change,
    /// so RestoreTileMovingType goes back to it whatever changed since.
    /// </summary>
    public void ChangeTileMovingType(int movingType, string switchTileName, int remainingTurn, Character owner)
    {
        if (!isMovingTypeChanged)
        {
            originalPropertySpriteName = propertySpriteName;
            originalMovingType = this.movingType;
        }

        this.movingType = (TileMovingType)movingType;
        propertySpriteName = switchTileName ?? string.Empty;
        changedRemainingTurn = remainingTurn;
        movingTypeChangeOwner = owner;
        isMovingTypeChanged = true;
    }

    /// <summary>
    /// The tile goes back to the prop it had before ChangeTileMovingType.
    /// </summary>
    public void RestoreTileMovingType()
    {
        if (!isMovingTypeChanged)
            return;

        propertySpriteName = originalPropertySpriteName ?? string.Empty;
        movingType = originalMovingType;
        changedRemainingTurn = 0;
        movingTypeChangeOwner = null;
        isMovingTypeChanged = false;
    }

    public void SetTileEffect(TileAttribute attribute, bool isAnimated)
    {
        tileEffect = attribute;
        isTileEffectAnimated = isAnimated;
    }

    /// <summary>
    /// Moves a GUI mark onto the tile (as its child, in its middle).
    /// </summary>
    public void AttachGUITileMark(GameObject mark)
    {
        if (mark == null)
            return;

        mark.transform.SetParent(transform, false);
        mark.transform.localPosition = Vector3.zero;
        guiTileMark = mark;
    }
}
