/// <summary>
/// The AI of a boss (a monster tagged "Boss"): besides the last skill it keeps the skill it has
/// announced for its next action.
/// </summary>
public class MonsterBossAI : CharactersAI
{
    /// <summary>
    /// Index of the skill the boss will use next; -1 when none is announced.
    /// </summary>
    public int reserveNextUsingSkillIndex = -1;
    public int restoreReserveNextUsingSkillIndex = -1;

    public MonsterBossAI(Character owner) : base(owner)
    {
    }

    public override void ResumeGame()
    {
        base.ResumeGame();
        reserveNextUsingSkillIndex = restoreReserveNextUsingSkillIndex;
    }
}
