/// <summary>
/// A hero on the stage (also the lord, the guild loader and the crystal skill caster). In auto play
/// it acts by its AI.
/// </summary>
public class Player : Character
{
    public Player()
    {
        characterType = CharacterType.Player;
    }

    protected override CharactersAI CreateAI()
    {
        return new CharactersAI(this);
    }
}
