// Stand-in for NGUI (not the real plug-in): UITweener, the base of the tweens, sampled each frame over its duration.
using System.Collections.Generic;
using UnityEngine;

public abstract class UITweener : MonoBehaviour
{
    public enum Method
    {
        Linear,
        EaseIn,
        EaseOut,
        EaseInOut,
    }

    public enum Style
    {
        Once,
        Loop,
        PingPong,
    }

    /// <summary>The tween whose onFinished is running.</summary>
    public static UITweener current;

    public Method method = Method.Linear;
    public Style style = Style.Once;
    public bool ignoreTimeScale = true;
    public float delay;
    public float duration = 1f;
    public int tweenGroup;
    public List<EventDelegate> onFinished = new List<EventDelegate>();

    private bool mStarted;
    private float mStartTime;
    private float mFactor;
    private float mDirection = 1f;

    /// <summary>Factor change per second: 1/duration (1000 for no duration), negative when playing in reverse.</summary>
    public float amountPerDelta
    {
        get { return (duration > 0f ? 1f / duration : 1000f) * mDirection; }
    }

    /// <summary>Progress before easing, 0..1.</summary>
    public float tweenFactor
    {
        get { return mFactor; }
        set { mFactor = Mathf.Clamp01(value); }
    }

    void Update()
    {
        float delta = ignoreTimeScale ? Time.unscaledDeltaTime : Time.deltaTime;
        float time = ignoreTimeScale ? Time.unscaledTime : Time.time;
        if (!mStarted)
        {
            // The first frame samples the start; time counts from here, after the delay.
            delta = 0f;
            mStarted = true;
            mStartTime = time + delay;
        }
        if (time < mStartTime)
            return;

        mFactor += duration == 0f ? mDirection : amountPerDelta * delta;

        if (style == Style.Loop)
        {
            if (mFactor > 1f || mFactor < 0f)
                mFactor -= Mathf.Floor(mFactor);
        }
        else if (style == Style.PingPong)
        {
            if (mFactor > 1f)
            {
                mFactor = 1f - (mFactor - Mathf.Floor(mFactor));
                mDirection = -mDirection;
            }
            else if (mFactor < 0f)
            {
                mFactor = -mFactor;
                mFactor -= Mathf.Floor(mFactor);
                mDirection = -mDirection;
            }
        }

        if (style == Style.Once && (duration == 0f || mFactor > 1f || mFactor < 0f))
            Finish();
        else
            Sample(mFactor, false);
    }

    void Finish()
    {
        mFactor = Mathf.Clamp01(mFactor);
        UITweener before = current;
        current = this;
        try
        {
            Sample(mFactor, true);
            EventDelegate.Execute(onFinished);
        }
        finally
        {
            current = before;
            // Stops here unless the calls above started it again (e.g. ResetToBeginning from OnUpdate).
            if ((mFactor == 1f && mDirection > 0f) || (mFactor == 0f && mDirection < 0f))
                enabled = false;
        }
    }

    void OnDisable()
    {
        mStarted = false;
    }

    /// <summary>Eases the factor by method and hands it to OnUpdate.</summary>
    public void Sample(float factor, bool isFinished)
    {
        float val = Mathf.Clamp01(factor);
        if (method == Method.EaseIn)
        {
            val = 1f - Mathf.Sin(0.5f * Mathf.PI * (1f - val));
        }
        else if (method == Method.EaseOut)
        {
            val = Mathf.Sin(0.5f * Mathf.PI * val);
        }
        else if (method == Method.EaseInOut)
        {
            const float pi2 = Mathf.PI * 2f;
            val = val - Mathf.Sin(val * pi2) / pi2;
        }
        OnUpdate(val, isFinished);
    }

    /// <summary>Applies the eased factor (0 = from, 1 = to).</summary>
    protected virtual void OnUpdate(float factor, bool isFinished)
    {
    }

    public void PlayForward()
    {
        Play(true);
    }

    public void PlayReverse()
    {
        Play(false);
    }

    /// <summary>Plays on from the current factor, forward or in reverse.</summary>
    public void Play(bool forward)
    {
        mDirection = forward ? 1f : -1f;
        enabled = true;
    }

    /// <summary>Back to the start of the current direction, sampled there; the delay counts again.</summary>
    public virtual void ResetToBeginning()
    {
        Rewind();
    }

    public virtual void Reset()
    {
        Rewind();
    }

    void Rewind()
    {
        mStarted = false;
        mFactor = mDirection < 0f ? 1f : 0f;
        Sample(mFactor, false);
    }

    public void AddOnFinished(EventDelegate.Callback del)
    {
        EventDelegate.Add(onFinished, del);
    }

    public void AddOnFinished(EventDelegate del)
    {
        EventDelegate.Add(onFinished, del);
    }

    /// <summary>The group-0 tween of that type on the GameObject (added if missing), set to play
    /// once forward from the start over duration, with onFinished cleared.</summary>
    public static T Begin<T>(GameObject go, float duration) where T : UITweener
    {
        T comp = go.GetComponent<T>();
        if (comp != null && comp.tweenGroup != 0)
        {
            comp = null;
            foreach (T t in go.GetComponents<T>())
            {
                if (t != null && t.tweenGroup == 0)
                {
                    comp = t;
                    break;
                }
            }
        }
        if (comp == null)
            comp = go.AddComponent<T>();
        comp.mStarted = false;
        comp.mFactor = 0f;
        comp.mDirection = 1f;
        comp.duration = duration;
        comp.style = Style.Once;
        comp.onFinished.Clear();
        comp.enabled = true;
        return comp;
    }
}
