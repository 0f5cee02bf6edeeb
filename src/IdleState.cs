/// <summary>
/// A stage object with nothing to do: the state it rests in between its actions. It does not end
/// by itself; the next state pushed replaces it.
/// </summary>
public class IdleState : CharacterState
{
}
