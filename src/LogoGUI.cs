using UnityEngine;

/// <summary>
/// The logo screen of the first scene. Before any sign-in it holds the store channel the game was
/// installed from; the first server info request (NetworkManager.SendGetServerInfo) takes the
/// channel from here, and the sign-in SDK may report another one at login.
/// </summary>
public class LogoGUI : MonoBehaviour
{
    /// <summary>
    /// The channel of the plain build (no store channel given by the SDK).
    /// </summary>
    public const string DefaultChannelId = "0";

    public static string TELDEVIA_CHANNEL_ID = DefaultChannelId;
}
