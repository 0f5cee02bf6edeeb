/// <summary>
/// A dungeon's dgType. The first three are also indexes of the dungeon list item's type graphics
/// (Battle, Boss, Event); type 0 is neither raid type.
/// </summary>
public enum DungeonType
{
    Battle,
    Boss,
    Event,
    EventMission,
    GuildRaid,
    WorldBoss,
    InfinityHard_ArtifactExploration,
}
