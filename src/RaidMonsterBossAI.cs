/// <summary>
/// The AI of a guild raid boss: a boss (it announces its next skill) that follows a raid AI pattern
/// like RaidMonsterAI, so a restore gives it the fields of both.
/// </summary>
public class RaidMonsterBossAI : MonsterBossAI
{
    public int raidAIData;
    public int progressTurn;
    public int nextAIIndex;
    public int restoreProgressTurn;
    public int restoreNextAIIndex;

    public RaidMonsterBossAI(Character owner, int raidAIData) : base(owner)
    {
        this.raidAIData = raidAIData;
    }

    public override void ResumeGame()
    {
        base.ResumeGame();
        progressTurn = restoreProgressTurn;
        nextAIIndex = restoreNextAIIndex;
    }
}
