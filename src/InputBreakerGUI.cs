/*
 * Window whose OnEnable and OnDisable are empty, so the base WindowGUI hooks never run.
 */
using UnityEngine;

public class InputBreakerGUI : WindowGUI
{
	protected override void OnEnable()
	{
	}
	
	protected override void OnDisable()
	{
	}
}
