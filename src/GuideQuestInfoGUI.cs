/*
 * Shows a static guide quest explanation popup whose labels are filled from the string table each
 * time it is enabled. Closing it through the OK button, the background or back input reopens
 * GuideQuestGUI, pairing with that window's detail button, which opens this one. While the
 * EquipmentDivert window is open, enabling and disabling this popup sends open and close
 * message-box notices to the equipment inventory. The reward button only activates a nested reward
 * detail panel.
 */
using UnityEngine;

public class GuideQuestInfoGUI : WindowGUI
{
	[SerializeField] private UIButton showRewardButton;
	[SerializeField] private UIButton OkButton;

	[SerializeField] private UILabel popupTileLabel;
	[SerializeField] private UILabel infoNameLabel;
	[SerializeField] private UILabel infoDescLabel;
	[SerializeField] private UILabel rewardItemNameLabel;
	[SerializeField] private UILabel rewardConditionLabel;
	[SerializeField] private UIPanel rewardDetailPopup;
	[SerializeField] private UILabel popupRewardItemNameLabel;
	[SerializeField] private UILabel popupRewardDescriptionLabel;

	[SerializeField] private UISprite uiBackground;
	
	protected override void Awake()
	{
		if(OkButton != null)
		{
			OkButton.titleText = StringTableManager.GetString(UIText.OK);
		}
	}
	
	protected override void OnEnable()
	{
		if( GUIManager.instance != null )
		{
			// The open notice is sent only if EquipmentDivert is open at enable time. OnDisable
			// checks again, so the two notices pair up only when that window's state stays the
			// same.
			if( GUIManager.instance.IsOpen( WindowType.EquipmentDivert ) )
			{
				EventGenerator.instance.UpdateEquipInventory( EquipInventoryEventType.OpenMessageBox, -1, true );
			}
		}
		
		
		if(showRewardButton != null)
		{
			UIEventListener.Get(showRewardButton.gameObject).onClick += OnClickRewardButton;
		}
		else
		{
		}


		// The OK button, the background sprite and back input all route to OnClickOKButton.
		// OnDisable removes all three.
		InputController.instance.PushPopup(OnClickOKButton, false);

		if(uiBackground != null)
		{
			UIEventListener.Get(uiBackground.gameObject).onClick += OnClickOKButton;
		}
		
		if(OkButton != null)
		{
			UIEventListener.Get(OkButton.gameObject).onClick += OnClickOKButton;
		}
		else
		{
		}


		// The texts are reassigned on every enable, not only in Awake. This covers the nested
		// reward panel's two labels as well.
		popupTileLabel.text = StringTableManager.GetString(UIText.GuideQuestInfoPopupTitle);
		infoNameLabel.text = StringTableManager.GetString(UIText.GuideQuestInfoName);
		infoDescLabel.text = StringTableManager.GetString(UIText.GuideQuestInfoDesc);
		rewardItemNameLabel.text = StringTableManager.GetString(UIText.GuideQuestRewardName);
		rewardConditionLabel.text = StringTableManager.GetString(UIText.GuideQuestRewardCondition);
		popupRewardItemNameLabel.text = StringTableManager.GetString(UIText.GuideQuestRewardName);
		popupRewardDescriptionLabel.text = StringTableManager.GetString(UIText.GuideQuestRewardDesc);
	}

	protected override void OnDisable()
	{
		if( GUIManager.instance != null )
		{
			if( GUIManager.instance.IsOpen( WindowType.EquipmentDivert ) )
			{
				EventGenerator.instance.UpdateEquipInventory( EquipInventoryEventType.CloseMessageBox, -1, true );
			}
		}
		
		
		if(showRewardButton != null)
		{
			UIEventListener.Get(showRewardButton.gameObject).onClick -= OnClickRewardButton;
		}
		else
		{
		}

		if(InputController.instance != null)
		{
			InputController.instance.RemoveAtPopupAction(OnClickOKButton);
		}

		if(uiBackground != null)
		{
			UIEventListener.Get(uiBackground.gameObject).onClick -= OnClickOKButton;
		}
		
		if(OkButton != null)
		{
			UIEventListener.Get(OkButton.gameObject).onClick -= OnClickOKButton;
		}
		else
		{
		}
	}
	
	private void OnClickOKButton(GameObject go)
	{
		SoundManager.PlayTouchSound(UITouchSoundType.ButtonOK);
		
		CloseWindow();

		// Closing always reopens the guide quest window. The returned reference is not used.
		GuideQuestGUI guideQuestInfoGUI = GUIManager.instance.OpenAndReturnWindow(WindowType.GuideQuestPopupGUI) as GuideQuestGUI;
	}

	protected virtual void OnClickRewardButton(GameObject go)
	{
		SoundManager.PlayTouchSound(UITouchSoundType.ButtonOK);

		// Only activates the panel; nothing in this class deactivates it again.
		rewardDetailPopup.gameObject.SetActive(true);
	}
}
