/*
 * Variant of TweenCount whose tween length grows with the target. Each new target sets duration to
 * the target divided by 400, and OnUpdate chains queued targets without raising the threshold
 * event.
 */
using UnityEngine;

[AddComponentMenu("NGUI/Tween/CountWithSlice")]
public class TweenCountWithSlice : TweenCount
{
	private bool isAddedCount;
	private float gap = 400f;
	private const int slowValue = 3;
	private int valueOfSlowTime = slowValue;
	
	public override void ResetToBeginning()
	{
		base.ResetToBeginning();

		// This runs after the base has picked the next target, so a target of 800 makes the tween
		// last 2 seconds.
		duration = to / gap;
	}

	public override void AddCount(int count)
	{
		int addValue = count;
		
		scoreQueue.Enqueue(addValue);
		
		if (isFinish)
		{
			ResetToBeginning();
		}
	}

    protected override void OnUpdate(float factor, bool isFinished)
    {
        value = from * (1f - factor) + to * factor;
		
        if (isFinished)
        {
            isFinish = isFinished;
            ResetToBeginning();
        }
    }

    static public TweenCount Begin(GameObject go, float duration)
    {
        TweenCount comp = Begin<TweenCountWithSlice>(go, duration);
        if (duration <= 0f)
        {
            comp.Sample(1f, true);
            comp.enabled = false;
        }
        return comp;
    }
}
