/// <summary>
/// Whose data the windows show while visiting another player; None is the player's own.
/// </summary>
public enum VisitMode
{
    None,
    PVP,
    PVPResult,
    VisitGuildMember,
}
