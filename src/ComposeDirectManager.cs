using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// The direction a special rebirth or awakening plays over the hero screen: it shows for
/// directSeconds, then EventGenerator's OnEndComposeDirect tells the hero screen to open its result;
/// the screen ends the direction with EndCompose, which raises OnComposeEffectBeforeDestroyEvent
/// before the effect goes. A component of the GUI root (GUIManager.composeDirectManager).
/// </summary>
public class ComposeDirectManager : MonoBehaviour
{
    public delegate void OnComposeEffectBeforeDestroyHandler();
    /// <summary>
    /// Raised by EndCompose just before the direction's effect is removed.
    /// </summary>
    public event OnComposeEffectBeforeDestroyHandler OnComposeEffectBeforeDestroyEvent;

    /// <summary>
    /// How long the direction plays before the result is asked for, in seconds of game time.
    /// </summary>
    public float directSeconds = 2f;

    /// <summary>
    /// The direction's effect: active from the start of a direction to EndCompose.
    /// </summary>
    public GameObject uiComposeEffect;

    [NonSerialized]
    public bool isPlaying;
    [NonSerialized]
    public ComposeTypes composeType;
    /// <summary>
    /// The hero composed, and its data id before and after (-1 when unknown).
    /// </summary>
    [NonSerialized]
    public long targetInstanceID = -1;
    [NonSerialized]
    public int preDataID = -1;
    [NonSerialized]
    public int nextDataID = -1;

    private Coroutine directRoutine;

    private void Awake()
    {
        if (uiComposeEffect != null)
            uiComposeEffect.SetActive(false);
    }

    public void PlayComposeDirectRebirth(long targetInstanceID, int preDataID, int nextDataID)
    {
        PlayComposeDirect(ComposeTypes.CreatureRebirth, targetInstanceID, preDataID, nextDataID);
    }

    public void PlayComposeDirectAwakening(long targetInstanceID, int preDataID, int nextDataID)
    {
        PlayComposeDirect(ComposeTypes.CreatureAwakening, targetInstanceID, preDataID, nextDataID);
    }

    /// <summary>
    /// Ends the direction: OnComposeEffectBeforeDestroyEvent, then the effect is removed. Nothing
    /// happens when no direction is on.
    /// </summary>
    public void EndCompose()
    {
        if (directRoutine != null)
        {
            StopCoroutine(directRoutine);
            directRoutine = null;
        }

        bool hasEffect = uiComposeEffect != null && uiComposeEffect.activeSelf;
        if (hasEffect == false && isPlaying == false)
            return;

        if (OnComposeEffectBeforeDestroyEvent != null)
            OnComposeEffectBeforeDestroyEvent();

        if (uiComposeEffect != null)
            uiComposeEffect.SetActive(false);
        isPlaying = false;
        targetInstanceID = -1;
        preDataID = -1;
        nextDataID = -1;
    }

    private void PlayComposeDirect(ComposeTypes type, long targetInstanceID, int preDataID, int nextDataID)
    {
        if (directRoutine != null)
            StopCoroutine(directRoutine);

        composeType = type;
        this.targetInstanceID = targetInstanceID;
        this.preDataID = preDataID;
        this.nextDataID = nextDataID;
        isPlaying = true;
        if (uiComposeEffect != null)
            uiComposeEffect.SetActive(true);

        directRoutine = StartCoroutine(PlayDirect());
    }

    private IEnumerator PlayDirect()
    {
        yield return new WaitForSeconds(directSeconds);

        directRoutine = null;
        isPlaying = false;
        EventGenerator.instance.UpdateEndComposeDirect(composeType);
    }
}
