/// <summary>
/// Arena network event outcomes: success, or the arena team's registration failing.
/// </summary>
public enum ArcadeNetworkEventType
{
    Success,
    RegisterArcadeTeamFailed,
}
