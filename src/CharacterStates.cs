using System.Collections.Generic;

/// <summary>
/// The state machine of a stage object (Character.states): the state it is in and the states
/// queued after it. With nothing to do the object is in IdleState; a state pushed while it is idle
/// starts at once, otherwise it waits its turn. Character.Update runs it each frame.
/// </summary>
public class CharacterStates
{
    public delegate void OnExitStateHandler(CharacterState state);

    public Character owner;
    private CharacterState current;
    private readonly List<CharacterState> queue = new List<CharacterState>();

    public CharacterStates(Character owner)
    {
        this.owner = owner;
        current = new IdleState();
        current.owner = owner;
        current.isActive = true;
    }

    public bool IsEqualState<T>() where T : CharacterState
    {
        return current is T;
    }

    /// <summary>
    /// Queues a new state of type T; onExit (may be null) is called when it ends.
    /// </summary>
    public T PushToBack<T>(OnExitStateHandler onExit) where T : CharacterState, new()
    {
        T state = new T();
        state.owner = owner;
        state.onExit = onExit;

        if (current == null || (current is IdleState && queue.Count == 0))
            Enter(state);
        else
            queue.Add(state);
        return state;
    }

    /// <summary>
    /// Drops the queued states and ends the current one (its exit handler is called), then enters
    /// a new state of type T, whatever the handler pushed.
    /// </summary>
    public T SetState<T>() where T : CharacterState, new()
    {
        queue.Clear();
        if (current != null)
        {
            CharacterState ended = current;
            current = null;
            ended.Exit();
            if (ended.onExit != null)
                ended.onExit(ended);
            queue.Clear();
        }

        T state = new T();
        state.owner = owner;
        Enter(state);
        return state;
    }

    public void Update(float deltaTime)
    {
        if (current == null)
            return;

        if (!current.isFinished)
            current.Update(deltaTime);

        if (current.isFinished)
            Next();
    }

    private void Next()
    {
        CharacterState ended = current;
        current = null;
        ended.Exit();
        // The handler may push the next state itself; it then starts at once.
        if (ended.onExit != null)
            ended.onExit(ended);

        if (current != null)
            return;

        if (queue.Count > 0)
        {
            CharacterState next = queue[0];
            queue.RemoveAt(0);
            Enter(next);
        }
        else
        {
            IdleState idle = new IdleState();
            idle.owner = owner;
            Enter(idle);
        }
    }

    private void Enter(CharacterState state)
    {
        if (current != null && current != state)
        {
            // Idle has nothing to finish: it is left without a handler call.
            current.Exit();
        }
        current = state;
        state.Enter();
    }
}
