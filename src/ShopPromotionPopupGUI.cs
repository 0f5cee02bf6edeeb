/*
 * Toggles two child panels, a buy prompt and a completion notice, chosen by OpenMessageBoxType,
 * and sets their text. Confirming hides the prompt, shows the completion panel and raises
 * OnBuyItemEvent; cancelling only hides the prompt.
 */
using UnityEngine;

public class ShopPromotionPopupGUI : MonoBehaviour {

	public delegate void OnBuyItemEventHandler();
	public event OnBuyItemEventHandler OnBuyItemEvent;

	[SerializeField]
	private GameObject jewelBuyPopupGUI;
	[SerializeField]
	private GameObject jewleCompletePopupGUI;

	[SerializeField]
	private UILabel purchasedLabel;
	[SerializeField]
	private UILabel completeDescLabel;

	/// <summary>
	/// Only NormalPopupGUI and CompletedPopupGUI are handled; any other type leaves both labels
	/// untouched.
	/// </summary>
	public void SetGUIText(OpenMessageBoxType guiType, string desc)
	{
		switch (guiType)
		{
		case OpenMessageBoxType.NormalPopupGUI:
			purchasedLabel.text = desc;
			break;
		case OpenMessageBoxType.CompletedPopupGUI:
			completeDescLabel.text = desc;
			break;
		}
	}

	public void TurnOnGUI(OpenMessageBoxType guitype)
	{
		switch (guitype)
		{
		case OpenMessageBoxType.NormalPopupGUI:
			jewelBuyPopupGUI.SetActive(true);
			break;
		case OpenMessageBoxType.CompletedPopupGUI:
			jewleCompletePopupGUI.SetActive(true);
			break;
		}
	}

	public void TurnOffGUI(OpenMessageBoxType guitype)
	{
		switch (guitype)
		{
		case OpenMessageBoxType.NormalPopupGUI:
			jewelBuyPopupGUI.SetActive(false);
			break;
		case OpenMessageBoxType.CompletedPopupGUI:
			jewleCompletePopupGUI.SetActive(false);
			break;
		}
	}

	public void Start()
	{
		TurnOffGUI(OpenMessageBoxType.NormalPopupGUI);
		TurnOffGUI(OpenMessageBoxType.CountPopupGUI);
	}

	public void EventCompletedBuy()
	{
		TurnOffGUI(OpenMessageBoxType.CompletedPopupGUI);
	}

	/// <summary>
	/// The completion panel is shown before subscribers run, so their handlers can still change its
	/// text through SetGUIText.
	/// </summary>
	public void EventBuySomeItemOK()
	{
		TurnOffGUI(OpenMessageBoxType.NormalPopupGUI);
		TurnOnGUI(OpenMessageBoxType.CompletedPopupGUI);
		
		if (OnBuyItemEvent != null)
		{
			OnBuyItemEvent();
		}
	}

	public void EventBuySomeItemCancel()
	{
		TurnOffGUI(OpenMessageBoxType.NormalPopupGUI);
	}

	/// <summary>
	/// Drops every subscriber at once, not just one handler.
	/// </summary>
	public void DeletedEventItem()
	{
		OnBuyItemEvent = null;
	}
}
