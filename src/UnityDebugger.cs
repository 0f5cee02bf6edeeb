using UnityEngine;

/// <summary>
/// The game's logger; Debugger writes to the engine's log.
/// </summary>
public class UnityDebugger
{
    public static readonly UnityDebugger Debugger = new UnityDebugger();

    public void LogWarning(object message)
    {
        Debug.LogWarning(message);
    }
}
