/// <summary>
/// A row of the guild skill table (GuildSkillInfoManager).
/// </summary>
public class GuildSkillInfo
{
    public string skillName;
}
