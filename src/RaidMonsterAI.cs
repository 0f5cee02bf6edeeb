/// <summary>
/// The AI of a guild raid monster: it follows a raid AI pattern (raidAIData) step by step, one step
/// a turn. It keeps how many turns of the pattern have passed and which step comes next.
/// </summary>
public class RaidMonsterAI : CharactersAI
{
    public int raidAIData;
    public int progressTurn;
    public int nextAIIndex;
    public int restoreProgressTurn;
    public int restoreNextAIIndex;

    public RaidMonsterAI(Character owner, int raidAIData) : base(owner)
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
