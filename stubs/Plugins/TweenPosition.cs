// Stand-in for NGUI (not the real plug-in): TweenPosition, tweens transform.localPosition; OnCompleteEvent is this game's addition.
using UnityEngine;

public class TweenPosition : UITweener
{
    public delegate void OnCompleteHandler();

    /// <summary>Raised when the tween is sampled at its end (before onFinished runs).</summary>
    public event OnCompleteHandler OnCompleteEvent;

    public Vector3 from;
    public Vector3 to;

    public Vector3 value
    {
        get { return transform.localPosition; }
        set { transform.localPosition = value; }
    }

    protected override void OnUpdate(float factor, bool isFinished)
    {
        value = from * (1f - factor) + to * factor;
        if (isFinished && OnCompleteEvent != null)
            OnCompleteEvent();
    }
}
