/// <summary>
/// The guild skill table (Tables/GuildSkillInfoManager.json): the guild skills in the order the
/// guild skill info popup lists them.
/// </summary>
public class GuildSkillInfoManager
{
    public static GuildSkillInfoManager instance = new GuildSkillInfoManager();

    public GuildSkillInfo[] data;

    public GuildSkillInfoManager()
    {
        data = GameTable.Load<GuildSkillInfo>("GuildSkillInfoManager");
    }
}
