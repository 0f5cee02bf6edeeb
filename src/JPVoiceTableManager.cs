using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The logo voice table (Tables/JPVoiceTableManager.json): voice lines said on the logo screens,
/// one picked at random each time a screen shows.
/// </summary>
public class JPVoiceTableManager
{
    public enum LogoVoiceType
    {
        Title,
    }

    public static JPVoiceTableManager instance = new JPVoiceTableManager();

    public JPVoiceTable[] data;
    /// <summary>
    /// The voice line said last, null before any.
    /// </summary>
    public JPVoiceTable playingVoice;

    public JPVoiceTableManager()
    {
        data = GameTable.Load<JPVoiceTable>("JPVoiceTableManager");
    }

    /// <summary>
    /// Says one of the screen's voice lines, picked at random; nothing when the table has none
    /// for it.
    /// </summary>
    public static void PlayLogoVoice(LogoVoiceType type)
    {
        List<JPVoiceTable> voices = new List<JPVoiceTable>(System.Array.FindAll(instance.data, row => row.logoType == (int)type));
        if (voices.Count == 0)
            return;

        instance.playingVoice = voices[Random.Range(0, voices.Count)];
        Debug.Log("Logo voice: " + instance.playingVoice.voiceName);
    }
}
