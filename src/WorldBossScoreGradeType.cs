/// <summary>
/// Grade a world boss score reaches (WorldBossRaidManager.GetGradeTypeAsWorldBossScore), shown
/// with a grade sprite and a plus sprite. The uses name no grade.
/// </summary>
public enum WorldBossScoreGradeType
{
    None = 0,
}
