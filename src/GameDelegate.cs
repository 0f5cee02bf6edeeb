using System.Collections.Generic;

/// <summary>
/// Delegates shared by the stage and the objects it spawns.
/// </summary>
public class GameDelegate
{
    /// <summary>
    /// Called when a deferred spawn has finished: the spawned object (null when creation failed)
    /// and the caller's own parameters, handed back unchanged.
    /// </summary>
    public delegate void OnCompleteSpawningObjectHandler(Character spawningObject, List<object> parameters);
}
