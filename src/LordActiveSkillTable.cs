/// <summary>
/// A row of the lord active skill table (LordActiveSkillManager): the lord skill skillId opens
/// once the dungeon openDungeonId is cleared.
/// </summary>
public class LordActiveSkillTable
{
    public int skillId;
    public int openDungeonId;
}
