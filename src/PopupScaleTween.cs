using UnityEngine;

/// <summary>
/// The scale tweens of a popup: it grows in when opened (PlayOpen), bounces when opened again
/// while showing (PlayReOpen) and shrinks away when closed (PlayClose, over closeTweenDuration,
/// which the popup waits for before it hides). Once hidden the popup gets its own size back.
/// </summary>
public class PopupScaleTween : MonoBehaviour
{
    public float openTweenDuration = 0.2f;
    public float reOpenTweenDuration = 0.15f;
    public float closeTweenDuration = 0.15f;

    /// <summary>
    /// Scale (times the popup's own) the popup grows from when opened and shrinks to when closed.
    /// </summary>
    public float hiddenScaleRate = 0.5f;

    /// <summary>
    /// Scale (times the popup's own) the popup bounces from when opened again.
    /// </summary>
    public float reOpenScaleRate = 0.9f;

    /// <summary>
    /// The popup's own scale, taken before the first tween.
    /// </summary>
    private Vector3 openScale = Vector3.one;
    private bool hasOpenScale;
    private bool isClosing;

    public void PlayOpen()
    {
        CaptureOpenScale();
        isClosing = false;
        Play(openScale * hiddenScaleRate, openScale, openTweenDuration, UITweener.Method.EaseOut);
    }

    public void PlayReOpen()
    {
        CaptureOpenScale();
        isClosing = false;
        Play(openScale * reOpenScaleRate, openScale, reOpenTweenDuration, UITweener.Method.EaseOut);
    }

    public void PlayClose()
    {
        CaptureOpenScale();
        isClosing = true;
        Play(transform.localScale, openScale * hiddenScaleRate, closeTweenDuration, UITweener.Method.EaseIn);
    }

    private void CaptureOpenScale()
    {
        if (hasOpenScale)
            return;

        hasOpenScale = true;
        openScale = transform.localScale;
    }

    private void Play(Vector3 from, Vector3 to, float duration, UITweener.Method method)
    {
        TweenScale tween = UITweener.Begin<TweenScale>(gameObject, duration);
        tween.method = method;
        tween.from = from;
        tween.to = to;
        tween.value = from;
    }

    /// <summary>
    /// A popup hidden after its close tween gets its own size back for the next opening.
    /// </summary>
    private void OnDisable()
    {
        if (isClosing == false)
            return;

        isClosing = false;
        TweenScale tween = GetComponent<TweenScale>();
        if (tween != null)
            tween.enabled = false;
        transform.localScale = openScale;
    }
}
