/// <summary>
/// Positions in the parameter list of a deferred spawn; the list is built in this order.
/// </summary>
public enum SceneSpawningParameterSeq
{
    CompleteSpawningObjectEvent,
    SpawningObjectParameters,
    ObjectType,
    SpawnPoint,
    Direction,
    Scale,
    TagName,
    IsShowVfx,
    IsCallStartGame,
}
