/// <summary>
/// How a hero was recruited (recruit_type); None is not recruited.
/// </summary>
public enum RecruitType
{
    None,
    DNA,
}
