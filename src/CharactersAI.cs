/// <summary>
/// The AI state of a stage object that acts by itself (monsters, and heroes in auto play): the
/// skill it used last. The restore* values are what a restored game saved; ResumeGame makes them
/// the AI's own when the game goes on. Choosing and using skills is the battle's.
/// </summary>
public class CharactersAI
{
    public Character owner;

    /// <summary>
    /// Index (in the owner's skills) of the skill used last; -1 for none.
    /// </summary>
    public int preUsedSkillIndex = -1;
    public int restorePreUsedSkillIndex = -1;

    public CharactersAI(Character owner)
    {
        this.owner = owner;
    }

    public virtual void ResumeGame()
    {
        preUsedSkillIndex = restorePreUsedSkillIndex;
    }
}
