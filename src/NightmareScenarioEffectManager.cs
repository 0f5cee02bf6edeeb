/*
 * Lazily creates two scenario overlay screens, one fade and one hole, from prefabs held by the
 * WidgetGUIPrefabs window, each placed under this object's transform on first access.
 */
using UnityEngine;

public class NightmareScenarioEffectManager : MonoBehaviour
{
	private GameObject _fadeScreenObj;
	private GameObject _holeScreenObj;
	public GameObject fadeScreenObj
	{
		get
		{
			// Unity's null check is also true once the instance has been destroyed, so the next
			// access builds a fresh copy.
			if(_fadeScreenObj == null)
			{
				WidgetGUIPrefabs widget = GUIManager.instance.GetWindow(WindowType.WidgetGUIPrefabs) as WidgetGUIPrefabs;
				_fadeScreenObj = Instantiate(widget.scenarioFadeScreen) as GameObject;
				_fadeScreenObj.gameObject.SetTransform(transform, widget.scenarioFadeScreen.transform);
			}
			return _fadeScreenObj;
		}
	}

	public GameObject holeScreenObj
	{
		get
		{
			if(_holeScreenObj == null)
			{
				WidgetGUIPrefabs widget = GUIManager.instance.GetWindow(WindowType.WidgetGUIPrefabs) as WidgetGUIPrefabs;
				_holeScreenObj = Instantiate(widget.scenarioHoleScreen) as GameObject;
				_holeScreenObj.gameObject.SetTransform(transform, widget.scenarioHoleScreen.transform);
			}
			return _holeScreenObj;
		}
	}

	private void Awake()
	{
	}

	private void Start()
	{
	}

	private void OnEnable()
	{

	}
	private void OnDisable()
	{
	}
}
