/// <summary>
/// Two dungeon event values: the dungeon's result data is ready, or it failed.
/// </summary>
public enum DungeonEvent
{
    ReadyDungeonResultData,
    FailDungeonResultData,
}
