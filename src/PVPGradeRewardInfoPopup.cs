/*
 * Lists every grade guide entry in a recycled scroll view. OpenWindow pushes OnCloseButtonPressed
 * onto the InputController popup stack, opens, and then builds the list. CloseWindow removes that
 * action and asks EventGenerator to destroy the popup. The close button and the popup stack both
 * end in CloseWindow.
 */
using System.Collections.Generic;
using UnityEngine;

public class PVPGradeRewardInfoPopup : WindowGUI
{
	#region SerializeField
	[SerializeField] UILabel				uiPopupTitle;
	[SerializeField] UIScrollView2			uiListParent;
	[SerializeField] UIButton				uiCloseButton;

	/// <summary>
	/// 현재 Element Count
	/// </summary>
	private int						currentDataMaxCount = 0;

	/// <summary>
	/// 생성된 Element Drag를 위한 Container List
	/// </summary>
	private List<PVPGradeRewardListItem> elements = new List<PVPGradeRewardListItem>();
	#endregion



	#region WindowGUI Methods
	protected override void Awake()
	{
		uiPopupTitle.text = StringTableManager.GetString(UIText.PVPGradeInformation);
		// Subscribed for the object's whole lifetime and removed in OnDestroy, not per enable.
		UIEventListener.Get(uiCloseButton.gameObject).onClick += OnCloseButtonPressed;
	}

	protected override void OnEnable()
	{
	}

	protected override void OnDisable()
	{
	}

	protected override void Start()
	{
	}

	protected override void OnDestroy()
	{
		if (uiCloseButton != null)
			UIEventListener.Get(uiCloseButton.gameObject).onClick -= OnCloseButtonPressed;
	}
	#endregion

	#region Open & Close
	public override bool OpenWindow()
	{
		// The close action is registered before opening, so the popup stack can close this popup.
		InputController.instance.PushPopup(OnCloseButtonPressed, false);

		bool ret = base.OpenWindow();

		UpdateDisplay();

		return ret;
	}

	public override bool CloseWindow()
	{
		if (InputController.instance != null)
			InputController.instance.RemoveAtPopupAction(OnCloseButtonPressed);

		bool ret = base.CloseWindow();

		EventGenerator.instance.UpdateGUI(GUIEventType.Destory, WindowType.PVPGradeRewardInfoPopup);

		return ret;
	}
	#endregion




	#region UpdateDisplay
	private void UpdateDisplay()
	{
		WidgetGUIPrefabs prefab = GUIManager.instance.GetWindow(WindowType.WidgetGUIPrefabs) as WidgetGUIPrefabs;
		PVPGradeRewardListItem listItem = prefab.pvpGradeRewardListItem;

		// The row count equals the grade guide table length; UpdateItemsAsDraggable hides any row
		// past it.
		currentDataMaxCount = PvPGradeGuideManager.instance.data.Length;
		uiListParent.Init(currentDataMaxCount, UpdateItemsAsDraggable, listItem.gameObject, -1);				// element에서 컴포넌트를 가져다 element를 만들고, 처음의 elt를 지역변수로 만들어 Dragpanel의 Map에 넘긴다. 그리고 클래스 내부의 UpdateItemsAsDraggable를 call back으로 넘긴다.

		// When ResetPosition returns false, UpdateItemCallback is called explicitly so the rows
		// are still filled.
		bool resetPosition = uiListParent.ResetPosition();
		if (!resetPosition)
			uiListParent.UpdateItemCallback();
	}

	/// <summary>
	/// Called for each visible row. Rows are recycled, so the same component can return with a
	/// different index; elements records each distinct one once. Out-of-range indexes or missing
	/// data hide the row.
	/// </summary>
	private void UpdateItemsAsDraggable(UIListItem item, int index)
	{
		PVPGradeRewardListItem listItem = item.Target.GetComponent<PVPGradeRewardListItem>();
		if (!elements.Contains(listItem))
		{
			elements.Add(listItem);
		}

		if (currentDataMaxCount <= index)
		{
			listItem.gameObject.SetActive(false);
			return;
		}

		PvPGradeGuide data = PvPGradeGuideManager.instance.GetDataByIndex(index, true);
		if (data == null)
		{
			listItem.gameObject.SetActive(false);
			return;
		}

		listItem.UpdateReward(data);
		listItem.gameObject.SetActive(true);
	}
	#endregion

	#region UI Events
	private void OnCloseButtonPressed(GameObject go)
	{
		SoundManager.PlayTouchSound(UITouchSoundType.ButtonOK);

		CloseWindow();
	}
	#endregion
}
