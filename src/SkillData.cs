/// <summary>
/// A row of the skill table (SkillDataOverlappedManager gives it with a character's overlaps
/// applied).
/// </summary>
public class SkillData
{
    public int skillId;
    public string skillName;
}
