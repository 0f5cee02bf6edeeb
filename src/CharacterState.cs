/// <summary>
/// One state of a stage object's state machine (Character.states). A state runs from Enter until
/// it calls Finish; the machine then calls Exit and the handler it was pushed with.
/// </summary>
public abstract class CharacterState
{
    public Character owner;
    public CharacterStates.OnExitStateHandler onExit;
    public bool isActive;
    public bool isFinished;
    /// <summary>
    /// Seconds since the state was entered.
    /// </summary>
    public float elapsedTime;

    public virtual void Enter()
    {
        isActive = true;
        isFinished = false;
        elapsedTime = 0.0f;
    }

    public virtual void Update(float deltaTime)
    {
        elapsedTime += deltaTime;
    }

    public virtual void Exit()
    {
        isActive = false;
    }

    public void Finish()
    {
        isFinished = true;
    }
}
