using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// The tutorial's "eyes closing and opening" on the fade screen: the screen darkens (its widget's
/// alpha goes to 1), stays dark a moment, in which the tutorial changes the scene behind it
/// (onClosed), then clears and hides itself. While it plays its object is active, which the
/// windows check to keep their own popups away.
/// </summary>
public class TutorialFadeView : MonoBehaviour
{
    public float closeDuration = 0.5f;
    public float holdDuration = 0.2f;
    public float openDuration = 0.5f;

    private Coroutine playing;

    public bool isPlaying
    {
        get { return playing != null; }
    }

    /// <summary>
    /// Closes and opens the eyes once; onClosed runs while the screen is dark.
    /// </summary>
    public void Play(Action onClosed = null)
    {
        gameObject.SetActive(true);
        if (playing != null)
            StopCoroutine(playing);
        playing = StartCoroutine(IEPlay(onClosed));
    }

    private IEnumerator IEPlay(Action onClosed)
    {
        UIWidget widget = GetComponent<UIWidget>();

        yield return IEFade(widget, 0f, 1f, closeDuration);
        if (onClosed != null)
            onClosed();

        yield return new WaitForSeconds(holdDuration);
        yield return IEFade(widget, 1f, 0f, openDuration);

        playing = null;
        gameObject.SetActive(false);
    }

    private static IEnumerator IEFade(UIWidget widget, float from, float to, float duration)
    {
        float elapsed = 0f;
        while (elapsed < duration)
        {
            if (widget != null)
                widget.alpha = Mathf.Lerp(from, to, elapsed / duration);
            yield return null;
            elapsed += Time.deltaTime;
        }
        if (widget != null)
            widget.alpha = to;
    }

    private void OnDisable()
    {
        playing = null;
    }
}
