/// <summary>
/// Guild raid events; the dungeon detail panel alerts the player on WrongDay and WhildCheckTime.
/// </summary>
public enum GuildRaidEventType
{
    OpenGuildRaidList,
    WhildCheckTime,
    WrongDay,
}
