using System;
using UnityEngine;
/// <summary>
/// Simple script that animated the alpha of the specified UI elements (texture, label, etc).
/// </summary>

[ExecuteInEditMode]
public class AnimatedAlpha : MonoBehaviour
{
	/// <summary>
	/// Either component may be missing; LateUpdate skips whichever one is null.
	/// </summary>
	UIWidget mWidget;
	UIPanel mPanel;

	[Range(0f, 1f)]
	public float alpha = 1f;

	void OnEnable ()
	{
		mWidget = GetComponent<UIWidget>();
		mPanel = GetComponent<UIPanel>();
		// Applied at once so the alpha shows on the enabling frame, in edit mode too.
		LateUpdate();
	}

	void LateUpdate()
	{
		if (mWidget != null)
		{
			mWidget.alpha = alpha;
		}

		if (mPanel != null)
		{
			mPanel.alpha = alpha;
		}
	}
}
