/// <summary>
/// The table data of a stage object (Character.data): the id it was spawned with, its creature (a
/// hero's, or a monster's through the monster table) or map object row, and the phase multipliers
/// the dungeon's phases put on its stats (1.0 leaves a stat as it is).
/// </summary>
public class CharacterData
{
    public int dataId;
    public CreatureData creatureData;
    public MonsterData monsterData;
    public MapObjectData mapObjectData;

    public float phaseAP = 1.0f;
    public float phaseDR = 1.0f;
    public float phaseDGR = 1.0f;
    public float phaseHR = 1.0f;
    public float phaseCR = 1.0f;
    public float phaseMastery = 1.0f;
    public float phaseMovePoint = 1.0f;
    public float phaseMPRegen = 1.0f;
    public float phaseCAR = 1.0f;
    public float phaseCADR = 1.0f;
}
