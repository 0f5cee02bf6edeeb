/// <summary>
/// A row of the monster-first-turn table (MonsterFirstTurnManager): a dungeon in which monsters
/// act first. firstTurnType is a MonsterFirstTurnType as a number.
/// </summary>
public class MonsterFirstTurnData
{
    public int dgId;
    public byte firstTurnType;
}
