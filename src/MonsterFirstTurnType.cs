/// <summary>
/// How a dungeon of the monster-first-turn table plays (MonsterFirstTurnData.firstTurnType, as a
/// number): monsters take the first turn, and in NoLordSkill dungeons the lord's skills are off.
/// </summary>
public enum MonsterFirstTurnType
{
    MonsterFirst = 0,
    NoLordSkill = 1,
}
