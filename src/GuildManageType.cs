/// <summary>
/// What a guild master does to a member or applicant (manage_idx).
/// </summary>
public enum GuildManageType
{
    Accept,
    Refuse,
    Eliminate,
    Takeover,
}
