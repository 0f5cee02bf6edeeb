/// <summary>
/// Panels of the in-game UI, as bit flags so one call can switch several.
/// </summary>
[System.Flags]
public enum GameGUIType
{
    None = 0,
    TurnTable = 1 << 0,
    MenuButton = 1 << 1,
    TeamStauts = 1 << 2,
    BattleInfo = 1 << 3,
    StrategyInfo = 1 << 4,
    CoopPlay = 1 << 5,
    SkillTileOccupy = 1 << 6,
    ActionButton = 1 << 7,
    LordSkillIcon = 1 << 8,
    FriendTagIcon = 1 << 9,
    ScoreTable = 1 << 10,
    SkillInfo = 1 << 11,
    PVPInfo = 1 << 12,
}
