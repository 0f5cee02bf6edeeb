using UnityEngine;

/// <summary>
/// Plays the music of each scene and the UI sounds. There are no sound files here: what is asked
/// for is kept (the music that is playing, the sound played last and how many were played), so a
/// reader can see it.
/// </summary>
public class SoundManager
{
    /// <summary>
    /// The music playing now; None when none is.
    /// </summary>
    public static SoundSceneType currentBGM = SoundSceneType.None;
    /// <summary>
    /// The object the music was started from (null: the sound manager's own source).
    /// </summary>
    public static GameObject currentBGMSource;
    /// <summary>
    /// How many times the music changed (asking again for the music that is playing goes on with it
    /// and is not counted).
    /// </summary>
    public static int bgmChangeCount;

    /// <summary>
    /// The UI sound effect played last (null before the first) and the object it was played from.
    /// </summary>
    public static UISoundType? lastSFX;
    public static GameObject lastSFXSource;
    public static int sfxPlayCount;

    /// <summary>
    /// The button touch sound played last (null before the first).
    /// </summary>
    public static UITouchSoundType? lastTouchSound;
    public static int touchSoundPlayCount;

    /// <summary>
    /// Switches the music to a scene's. The music already playing goes on rather than starting
    /// again; None stops the music (callers that want the current music to keep playing do not call
    /// with None).
    /// </summary>
    public static void PlayBGM(SoundSceneType soundSceneType, GameObject source = null)
    {
        if (soundSceneType == currentBGM)
            return;

        currentBGM = soundSceneType;
        currentBGMSource = soundSceneType == SoundSceneType.None ? null : source;
        bgmChangeCount++;
    }

    /// <summary>
    /// Plays a UI sound effect from an object (the window or item that makes it).
    /// </summary>
    public static void PlaySFX(UISoundType soundType, GameObject source)
    {
        lastSFX = soundType;
        lastSFXSource = source;
        sfxPlayCount++;
    }

    /// <summary>
    /// Plays a button's touch sound.
    /// </summary>
    public static void PlayTouchSound(UITouchSoundType touchSoundType)
    {
        lastTouchSound = touchSoundType;
        touchSoundPlayCount++;
    }
}
