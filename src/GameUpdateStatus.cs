/// <summary>
/// Where the client's check for a forced update stands.
/// </summary>
public enum GameUpdateStatus
{
    Queried,
    UpdateSkipped,
    UpdateNeeded,
}
