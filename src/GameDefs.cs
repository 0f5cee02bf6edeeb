/// <summary>
/// Fixed settings of the game client.
/// </summary>
public static class GameDefs
{
    /// <summary>
    /// Codes of the five world boss contribution activities, in the order of their buttons; the
    /// position of a code is the activity's index.
    /// </summary>
    public static readonly string[] ContributeActivityId = { "1", "2", "3", "4", "5" };

    /// <summary>
    /// Store page opened when the client must be updated.
    /// </summary>
    public const string GooglePlayUrl = "https://play.google.com/store/apps";

    /// <summary>
    /// Set at sign-in: false only when the sign-in result's hongCheck is "hongCheck".
    /// </summary>
    public static bool isHongCheck = false;

    /// <summary>
    /// Scale multipliers GUIManager.SetModelScale applies to a 3D model shown in a menu.
    /// </summary>
    public const float modelScaleMultiInLobby = 1.0f;
    public const float modelScaleMultiInCostume = 1.0f;
}
