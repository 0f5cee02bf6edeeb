/// <summary>
/// A row of the world boss lobby event table: what happens (a WorldBossLobbyEventType) and the NPC
/// line shown.
/// </summary>
public class WorldBossEventData
{
    public int eventType;
    public int npclineId;
}
