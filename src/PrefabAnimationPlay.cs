using UnityEngine;

/// <summary>
/// On a character model shown in a lobby (the nightmare NPC): a touch plays its animation, which
/// a new touch restarts, and says one of its lobby voice lines.
/// </summary>
public class PrefabAnimationPlay : MonoBehaviour
{
    /// <summary>
    /// Length of the touch animation, in seconds of game time.
    /// </summary>
    public float animationSeconds = 2f;

    /// <summary>
    /// The voice lines the model says in a lobby, one picked at random per touch.
    /// </summary>
    public string[] lobbyVoiceNames = new string[0];

    /// <summary>
    /// The voice line said last, null before any.
    /// </summary>
    public string playingVoiceName;

    private float animationLeft;

    public bool isAnimating
    {
        get { return animationLeft > 0f; }
    }

    /// <summary>
    /// Plays the animation from its start, also when it is playing.
    /// </summary>
    public void PlayAnimation()
    {
        animationLeft = animationSeconds;
    }

    /// <summary>
    /// Says a lobby voice line picked at random. The line said last is not said twice in a row:
    /// when the pick falls on it, nothing is said and false comes back (the caller may try once
    /// more); false also when the model has no lines.
    /// </summary>
    public bool PlayVoiceInLobby()
    {
        if (lobbyVoiceNames == null || lobbyVoiceNames.Length == 0)
            return false;

        string voiceName = lobbyVoiceNames[Random.Range(0, lobbyVoiceNames.Length)];
        if (lobbyVoiceNames.Length > 1 && voiceName == playingVoiceName)
            return false;

        playingVoiceName = voiceName;
        Debug.Log("Lobby voice: " + voiceName);
        return true;
    }

    private void Update()
    {
        if (animationLeft > 0f)
            animationLeft = Mathf.Max(0f, animationLeft - Time.deltaTime);
    }
}
