/// <summary>
/// Why a run has to send its replay although its dungeon does not ask for one (kept in the game
/// snapshot as hasAnotherIsueToSendReplay). 0 means no such issue.
/// </summary>
public enum AbusingScoreCauseKind
{
    None = 0,
    AbnormalStat,
    AbnormalDamage,
    AbnormalTurn,
}
