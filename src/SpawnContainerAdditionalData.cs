/// <summary>
/// What a special spawn (an object spawned by a skill or an event rather than by the map) carries
/// besides the usual spawn arguments: the creature to spawn and where, the tag of the object that
/// made it, a teleport, the AI state and the extra levels of infinity dungeon monsters. spawnType,
/// creaturetype and aIStateDataType hold their enums as numbers, as the game snapshot keeps them.
/// </summary>
public class SpawnContainerAdditionalData
{
    public int spawnType;

    public int creaturetype;
    public int creatureId;
    public GameMapTile spawntile;
    public DirectionType direction;
    /// <summary>
    /// Tag of the object that made this spawn.
    /// </summary>
    public string parentTagName;

    /// <summary>
    /// How many creatures the spawn has made so far.
    /// </summary>
    public int createCreatureCount;
    /// <summary>
    /// The tile the object moves to on turn teleportInTurn; null for no teleport.
    /// </summary>
    public GameMapTile teleportTile;
    public int teleportInTurn;
    public int aIStateDataType;

    /// <summary>
    /// Levels added to the creature's level and to its skills' levels (infinity dungeon).
    /// </summary>
    public int creatureBonusLevel;
    public int creatureBonusSkillLevel;
    /// <summary>
    /// The raid AI pattern the monster follows (guild raid); 0 for none.
    /// </summary>
    public int raidAIData;

    public SpawnContainerAdditionalData(int spawnType)
    {
        this.spawnType = spawnType;
    }
}
