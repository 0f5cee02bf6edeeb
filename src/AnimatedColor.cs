/*
 * Pushes the public color onto the required UIWidget on enable and on every LateUpdate, including
 * in edit mode.
 */
using UnityEngine;

[ExecuteInEditMode]
[RequireComponent(typeof(UIWidget))]
public class AnimatedColor : MonoBehaviour
{
	UIWidget mWidget;
	public Color color = Color.white;
	
	void OnEnable()
	{
		mWidget = GetComponent<UIWidget>();
		LateUpdate();
	}
	
	void LateUpdate()
	{
		mWidget.color = color;
	}
}
