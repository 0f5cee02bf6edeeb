using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A dungeon event: a trigger and the actions it sets off (LoadGameEvent builds one per block of
/// the event file, all on one object). Once the trigger fires, the actions run one after the
/// other, each when the one before has finished; then the event is done. It only runs while its
/// object is active.
/// </summary>
public class GameEvent : MonoBehaviour
{
    private EventTrigger _trigger;
    private readonly List<EventAction> actions = new List<EventAction>();

    /// <summary>
    /// Index of the action running (or next to run).
    /// </summary>
    public int actionIndex;
    public bool isRunning;
    public bool isDone;

    public EventTrigger trigger
    {
        get { return _trigger; }
        set { _trigger = value; }
    }

    public void AddAction(EventAction action)
    {
        if (action == null)
            return;
        actions.Add(action);
    }

    void Update()
    {
        if (isDone || _trigger == null)
            return;

        if (!isRunning)
        {
            if (!_trigger.IsTriggered())
                return;
            isRunning = true;
            actionIndex = 0;
        }

        RunActions();
    }

    /// <summary>
    /// Starts the current action and moves on past every action that has finished; actions that
    /// finish at once all run in the same frame.
    /// </summary>
    private void RunActions()
    {
        while (actionIndex < actions.Count)
        {
            EventAction action = actions[actionIndex];
            if (action == null)
            {
                actionIndex++;
                continue;
            }

            action.Execute();
            if (!action.isFinished)
                return;
            actionIndex++;
        }

        isRunning = false;
        isDone = true;
    }
}
