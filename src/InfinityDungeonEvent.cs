/// <summary>
/// Infinity dungeon notifications: clear list, schedule and data updates, entry and ranking.
/// </summary>
public enum InfinityDungeonEvent
{
    UpdateClearList,
    UpdateScheduleData,
    UpdateInifnityData,
    EnterInfinityDungeonRegion,
    EnterPreventByNotUpdate,
    RankingRequest,
    ReceiveMyRank,
}
