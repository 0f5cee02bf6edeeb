using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The battle map: its tiles (the GameMapTiles under it), the tiles a switch or a character has
/// changed (kept so the game snapshot can save them), and how many occupation tiles each camp
/// holds.
/// </summary>
public class GameMap : MonoBehaviour
{
    [System.NonSerialized]
    public List<GameMapTile> switchedTiles = new List<GameMapTile>();
    [System.NonSerialized]
    public List<GameMapTile> TypeChangedTiles = new List<GameMapTile>();

    /// <summary>
    /// How many occupation tiles each camp holds, as last counted.
    /// </summary>
    [System.NonSerialized]
    public Dictionary<GameCampType, int> occupyTileCounts = new Dictionary<GameCampType, int>();

    /// <summary>
    /// Every tile of the map, active or not.
    /// </summary>
    public GameMapTile[] tiles
    {
        get { return GetComponentsInChildren<GameMapTile>(true); }
    }

    /// <summary>
    /// The tile of that name; null for an empty name or when the map has no such tile.
    /// </summary>
    public GameMapTile FindTileWithText(string tileName)
    {
        if (string.IsNullOrEmpty(tileName))
            return null;

        foreach (GameMapTile tile in tiles)
        {
            if (tile.name == tileName)
                return tile;
        }
        return null;
    }

    /// <summary>
    /// Counts again how many occupation tiles campType holds.
    /// </summary>
    public void SetCurrentProcessOfOccupyTile(GameCampType campType)
    {
        int count = 0;
        foreach (GameMapTile tile in tiles)
        {
            if (tile.forOccupation && tile.occupyType == campType)
                count++;
        }
        occupyTileCounts[campType] = count;
    }

    /// <summary>
    /// A restored game goes on: a tile whose moving type was changed goes back to its own when the
    /// change has no turns left or the character that made it has left the stage, and every camp's
    /// occupation is counted again.
    /// </summary>
    public void ResumeGame()
    {
        for (int i = TypeChangedTiles.Count - 1; i >= 0; i--)
        {
            GameMapTile tile = TypeChangedTiles[i];
            if (tile == null)
            {
                TypeChangedTiles.RemoveAt(i);
                continue;
            }

            Character owner = tile.movingTypeChangeOwner;
            if (tile.isMovingTypeChanged && (tile.changedRemainingTurn <= 0 || owner == null || owner.DropOut))
            {
                tile.RestoreTileMovingType();
                TypeChangedTiles.RemoveAt(i);
            }
        }

        occupyTileCounts.Clear();
        foreach (GameMapTile tile in tiles)
        {
            if (tile.forOccupation && tile.isOccupied)
                SetCurrentProcessOfOccupyTile(tile.occupyType);
        }
    }
}
