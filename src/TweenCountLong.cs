/*
 * Works like TweenCount's queued counting tween, but the targets are long values. Interpolation
 * still runs on float, so the exact dequeued target is kept in _originValue and written to the
 * label when each tween finishes. After that, the next queued target starts from the current
 * value.
 */
using System.Collections.Generic;
using UnityEngine;

[AddComponentMenu("NGUI/Tween/Count Long")]
public class TweenCountLong : UITweener
{
	private bool isSetSpecificCount;
	private float specificCount;
	private bool isCallHandler;
	public delegate void OnSpecificCountHandler ();
	public event OnSpecificCountHandler OnSpecificCountEvent;
	
	public void SetSpecificCount( float count)
	{
		specificCount = count;
		isSetSpecificCount = true;
	}
	
	public UILabel uiText;
	public float from;
	public float to;
	
	private long _originValue; // divide 업무를 따로 간거라 소수점에서 정수가 될 수 도 있는 값 보정
	private float _value;
	
	public float value
	{
		get
		{
			return _value;
		}
		set
		{
			if(uiText != null)
			{
				// The value is cast to long before formatting. Large longs can lose precision in
				// the float value, which is why the finished text is taken from _originValue.
				string valueString = string.Format(StringTableManager.GetString(UIText.StatInteger), (long)value);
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
		_originValue = 0;
		isFinish = true;
		isCallHandler = false;
		isSetSpecificCount = false;
		scoreQueue.Clear();
	}
	
	protected Queue<long> scoreQueue = new Queue<long>();
	protected bool isFinish = true;
	
	public override void ResetToBeginning()
	{
		from = value;
		
		if (scoreQueue.Count > 0)
		{
			// This is kept apart from to, which is a float, so the final text shows the queued
			// long exactly.
			_originValue = scoreQueue.Dequeue();
			to = _originValue;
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
	

    
    public virtual void AddCount(long count)
	{
		scoreQueue.Enqueue(count);
		
		// While a tween runs, isFinish is false and the count only waits in the queue until
		// OnUpdate picks it up at the end.
		if (isFinish)
		{
			ResetToBeginning();
		}
	}
	
	protected override void OnUpdate(float factor, bool isFinished)
	{
		value = from * (1f - factor) + to * factor;
		
		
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
            if (uiText != null)
            {
                // Overwrites the last interpolated text with the exact target before the next
                // queued tween, if there is one, starts.
                string valueString = string.Format(StringTableManager.GetString(UIText.StatInteger), _originValue);
                uiText.text = string.Format("{0}{1}", colorCodeString, valueString);
            }
			
			ResetToBeginning();
		}
	}

	static public TweenCountLong Begin(GameObject go, float duration)
	{
		TweenCountLong comp = Begin<TweenCountLong>(go, duration);
		if (duration <= 0f)
		{
			comp.Sample(1f, true);
			comp.enabled = false;
		}
		return comp;
	}
}
