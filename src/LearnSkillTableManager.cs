using System;

/// <summary>
/// The learn skill table (Tables/LearnSkillTableManager.json): when a hero's friendly (partner)
/// slots open.
/// </summary>
public class LearnSkillTableManager
{
    public static LearnSkillTableManager instance = new LearnSkillTableManager();

    public LearnSkillTable[] data;

    public LearnSkillTableManager()
    {
        data = GameTable.Load<LearnSkillTable>("LearnSkillTableManager");
    }

    /// <summary>
    /// Whether friendly slot index is open for a hero of this grade and level: a higher grade than
    /// the slot's opens it, the same grade from the slot's level on. A slot the table lacks never
    /// opens.
    /// </summary>
    public bool IsEnableFriendlyHero(int index, int grade, int level)
    {
        LearnSkillTable row = Array.Find(data, element => element.friendlyIndex == index);
        if (row == null)
            return false;

        if (grade != row.grade)
            return grade > row.grade;

        return level >= row.level;
    }
}
