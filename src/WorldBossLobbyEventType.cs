/// <summary>
/// Kind of a world boss lobby event (the event data's eventType).
/// </summary>
public enum WorldBossLobbyEventType
{
    RepairShop,
    Island,
    Box,
}
