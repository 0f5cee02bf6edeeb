/*
 * Tweens a UISprite's fillAmount linearly between the from and to fields, and fetches the sprite
 * lazily on the first write.
 */
using UnityEngine;

[AddComponentMenu("NGUI/Tween/FillAmount")]
public class TweenFillAmount : UITweener
{
	UISprite mSprite;
	
	public float from = 1f;
	public float to = 1f;
	
	
	public float value
	{
		get
		{
			if (mSprite != null)
			{
				return (float)mSprite.fillAmount;
			}
			// Reads 0 until the setter has cached the sprite.
			return 0;	
		}
		set
		{
			if (mSprite == null)
			{
				mSprite = ((Component)this).GetComponent<UISprite>();
			}
			
			mSprite.fillAmount = value;
		}
	}
	
	protected override void OnUpdate (float factor, bool isFinished) 
    { 
		value = Mathf.Lerp (from, to, factor);	
	}
	
	static public TweenFillAmount Begin (GameObject go, float duration)
	{
		TweenFillAmount comp = Begin<TweenFillAmount> (go, duration);
		if (duration <= 0f)
		{
			comp.Sample(1f, true);
			comp.enabled = false;
		}
		return comp;
	}
	
	public override void ResetToBeginning()
	{
		// Sets the start fill before the base resets the tween, so the sprite shows the from value
		// at once.
		value = from;
		base.ResetToBeginning();
	}
	
}
