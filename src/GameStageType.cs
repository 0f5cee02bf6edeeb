/// <summary>
/// Kind of stage being played. Order matters: every type from Basic to Advent uses the normal or
/// scenario dungeon panel, and every type from PVP to GuildMatch counts as player-versus-player.
/// </summary>
public enum GameStageType
{
    Tutorial,
    Basic,
    Story,
    Naked,
    Awaken,
    Bastard,
    OwnerDungeon,
    CreatureLord,
    DailyDungeon,
    ChallengeIsland,
    InfinityDungeon,
    Advent,
    PVP,
    ArcadeDungeon,
    GuildMatch,
    GuildRaidDungeon,
    DimensionBreak,
    Defense,
    DefenseNormal,
    NightMare,
    WorldBoss,
    TicketDungeon,
    TowerOfGodEventDungeon,
}
