/// <summary>
/// What a ticket dungeon asks the player to do (GameRule.GetDungeonMissionType).
/// </summary>
public enum DungeonMissionType
{
    None = 0,
    KillAll,
    KillBoss,
    SurviveTurn,
}
