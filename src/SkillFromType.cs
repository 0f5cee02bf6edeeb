/// <summary>
/// Where a Skill came from, kept in its fromType; Character is the only value.
/// </summary>
public enum SkillFromType
{
    Character,
}
