/// <summary>
/// Two restore outcomes, numbered 0 (RestoreExist) and 1 (RestoreNonExist) by default.
/// </summary>
public enum PotentialRestoreResultType
{
    RestoreExist,
    RestoreNonExist,
}
