/*
 * Tweens a UILabel's number through a queue of target scores, one tween per score. AddCount
 * enqueues a target and starts it at once only when the counter is idle. When a tween finishes,
 * OnUpdate marks the counter idle and calls ResetToBeginning, which starts the next queued target
 * from the value currently shown. A threshold set with SetSpecificCount raises
 * OnSpecificCountEvent once, and Init clears the queue and all of this state.
 */
using System.Collections.Generic;
using UnityEngine;

[AddComponentMenu("NGUI/Tween/Count")]
public class TweenCount : UITweener
{
	private bool isSetSpecificCount;
	private float specificCount;
	private bool isCallHandler;
	public delegate void OnSpecificCountHandler ();
	public event OnSpecificCountHandler OnSpecificCountEvent;

    public void SetSpecificCount(float count)
    {
        specificCount = count;
        isSetSpecificCount = true;
    }

    public UILabel uiText;
    public float from;
    public float to;
    private float _value;
   
    public float value
    {
        get { return _value; }
        set
        {
            if (uiText != null)
            {
                // The value is truncated to int before formatting, so 14.9 shows as 14, and the
                // colour code from SetColor is put in front.
                string valueString = string.Format(StringTableManager.GetString(UIText.StatInteger), (int)value);
                uiText.text = string.Format("{0}{1}", colorCodeString, valueString);
            }
            _value = value;
        }
    }

    private string colorCodeString = string.Empty;
    public void SetColor(string colorCode)
    {
        colorCodeString = string.Format("{0}", colorCode);
    }

    public void Init()
    {
        from = 0;
        to = 0;
        value = 0;
        isFinish = true;
        isCallHandler = false;
        isSetSpecificCount = false;
        scoreQueue.Clear();
    }

    protected Queue<int> scoreQueue = new Queue<int>();
    protected bool isFinish = true;

    public override void ResetToBeginning()
    {
        // Starting from the current value keeps the count continuous. With an empty queue, to
        // equals value, so the tween holds still.
        from = value;

        if (scoreQueue.Count > 0)
        {
            to = scoreQueue.Dequeue();
            // Running now: later scores wait in the queue until this one finishes.
            isFinish = false;
            base.ResetToBeginning();
            this.enabled = true;
        }
        else
        {
            to = value;
        }
    }

    public override void Reset()
    {
        Init();
        base.Reset();
    }

    public virtual void AddCount(int count)
    {
        scoreQueue.Enqueue(count);

        if (isFinish)
        {
            ResetToBeginning();
        }
    }

    protected override void OnUpdate(float factor, bool isFinished)
    {
        // This is a linear blend: from 10 and to 20 at factor 0.5 give 15.
        value = from * (1f - factor) + to * factor;


        // The event fires only once until Init, and only after the value has risen to or past the
        // threshold.
        if (!isCallHandler)
        {
            if (isSetSpecificCount && value >= specificCount)
            {
                isCallHandler = true;
                if (OnSpecificCountEvent != null)
                {
                    OnSpecificCountEvent();
                }
            }
        }

        if (isFinished)
        {
            isFinish = isFinished;
            ResetToBeginning();
        }
    }

    static public TweenCount Begin(GameObject go, float duration)
    {
        TweenCount comp = Begin<TweenCount>(go, duration);
        // A non-positive duration jumps straight to the end value and leaves the tweener disabled.
        if (duration <= 0f)
        {
            comp.Sample(1f, true);
            comp.enabled = false;
        }
        return comp;
    }

}
