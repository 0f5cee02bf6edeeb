/// <summary>
/// A row of the learn skill table (LearnSkillTableManager): the hero grade and level at which a
/// friendly (partner) slot opens. friendlyIndex is the slot, 0 to 2.
/// </summary>
public class LearnSkillTable
{
    public int friendlyIndex;
    public int grade;
    public int level;
}
