/*
 * Shows the current guide quest sub-step held by GuideQuestManager: its title, its description,
 * its reward item, and the one action button (Move, Reward or OK) that fits its state. The three
 * EventGenerator subscriptions are added in Awake and removed in OnDestroy, so their handlers can
 * also run while the window is hidden. Button clicks and the back-input popup action are bound in
 * OnEnable and unbound in OnDisable, so they only fire while the window is shown. The Reward
 * button sends a clear request through NetworkManager. The reward event then opens uiRewardPopup,
 * and the clear event re-checks the quest and redraws the window through UpdateDisplay.
 */
using UnityEngine;

public class GuideQuestGUI : WindowGUI
{
	[SerializeField] protected UIButton	showDetailButton;
	[SerializeField] protected UIButton	closeButton;
	[SerializeField] protected UIButton moveButton;
	[SerializeField] protected UIButton rewardButton;
	[SerializeField] protected UIButton okButton;

	[SerializeField] protected UILabel uiSubQuestTitleLabel;
	[SerializeField] protected UILabel uiSubQuestDescLabel;
	[SerializeField] protected UISprite uiRewardImage;
	[SerializeField] protected UILabel uiRewardTitleLabel;
	[SerializeField] protected UILabel uiRewardDescLabel;
	
	[SerializeField] protected GameObject uiIllust;
	[SerializeField] protected GameObject uiClearIllust;

	[SerializeField] private GuideQuestRewardPopup uiRewardPopup;
	
	/// <summary>
	/// Sets the fixed reward header once. It subscribes to the reward, clear and hide events for
	/// the whole life of the object; OnDestroy removes them using the same handler methods.
	/// </summary>
	protected override void Awake()
	{
		uiRewardTitleLabel.text = StringTableManager.GetString(UIText.CommonMailReward);
		EventGenerator.instance.OnGuideQuestSubRewardEvent += new EventGenerator.DelegateGuideQuestSubReward(OnEventShowGuideQuestSubReward);
		EventGenerator.instance.OnGuideQuestSubClearEvent += new EventGenerator.DelegateGuideQuestSubClear(OnEventShowGuideQuestSubClear);
		EventGenerator.instance.OnHideGuideQuestUIEvent += new EventGenerator.DelegateHideGuideQuestUI(OnEventHideGuideQuestUI);
	}

	protected override void OnEnable()
	{
		if(showDetailButton != null)
		{
			UIEventListener.Get(showDetailButton.gameObject).onClick += OnClickDetailButton;
		}
		else
		{
		}

		if(closeButton != null)
		{
			UIEventListener.Get(closeButton.gameObject).onClick += OnClickClose;
		}
		else
		{
		}

		if(moveButton != null)
		{
			UIEventListener.Get(moveButton.gameObject).onClick += OnClickMove;
		}
		else
		{
		}

		if(rewardButton != null)
		{
			UIEventListener.Get(rewardButton.gameObject).onClick += OnClickReward;
		}
		else
		{
		}

		if(okButton != null)
		{
			UIEventListener.Get(okButton.gameObject).onClick += OnClickOk;
		}
		else
		{
		}

		// Registers OnClickClose as the action InputController runs for this popup. OnDisable
		// removes it by passing the same method.
		InputController.instance.PushPopup(OnClickClose, false);

		// The returned flag is not used. Only the call's side effects take place before the
		// display is built.
		if (GuideQuestManager.instance.ChecekQuestClearAndSend())
		{
			
		}

		// Refreshes the window on every enable, so it reflects the current sub-step even if the
		// step changed while the window was hidden.
		UpdateDisplay();
		
		GuideQuestManager.instance.SetShowClearedQuestAutomatically(false);
	}

	protected override void OnDisable()
	{
		if(showDetailButton != null)
		{
			UIEventListener.Get(showDetailButton.gameObject).onClick -= OnClickDetailButton;
		}
		else
		{
		}

		if(closeButton != null)
		{
			UIEventListener.Get(closeButton.gameObject).onClick -= OnClickClose;
		}
		else
		{
		}

		if(moveButton != null)
		{
			UIEventListener.Get(moveButton.gameObject).onClick -= OnClickMove;
		}
		else
		{
		}

		if(rewardButton != null)
		{
			UIEventListener.Get(rewardButton.gameObject).onClick -= OnClickReward;
		}
		else
		{
		}

		if(okButton != null)
		{
			UIEventListener.Get(okButton.gameObject).onClick -= OnClickOk;
		}
		else
		{
		}

		// Unlike in OnEnable, the InputController instance is null-checked here, so disabling does
		// not require one to exist.
		if(InputController.instance != null)
		{
			InputController.instance.RemoveAtPopupAction(OnClickClose);
		}
	}

	protected override void OnDestroy()
	{
		// The handlers are removed only while an EventGenerator instance still exists.
		if (EventGenerator.instance != null)
		{
			EventGenerator.instance.OnGuideQuestSubRewardEvent -= new EventGenerator.DelegateGuideQuestSubReward(OnEventShowGuideQuestSubReward);
			EventGenerator.instance.OnGuideQuestSubClearEvent -= new EventGenerator.DelegateGuideQuestSubClear(OnEventShowGuideQuestSubClear);
			EventGenerator.instance.OnHideGuideQuestUIEvent -= new EventGenerator.DelegateHideGuideQuestUI(OnEventHideGuideQuestUI);
		}
	}

	/// <summary>
	/// Rebuilds every label and the button visibility from GuideQuestManager.CurrentQuestSub. With
	/// no current sub-step, only the three text labels are cleared. The reward image and the
	/// buttons then keep whatever the previous call set.
	/// </summary>
	public void UpdateDisplay()
	{
		GuideQuestSub guidQuestSub = GuideQuestManager.instance.CurrentQuestSub;
		if(guidQuestSub == null)
		{
			uiSubQuestTitleLabel.text = string.Empty;
			uiSubQuestDescLabel.text = string.Empty;
			uiRewardDescLabel.text = string.Empty;
			
			return;
		}


		LobbyQuestSub table = guidQuestSub.questSubTable;
		
		// A questFlow of 0 shows the bare title. Any other value prefixes num padded to two
		// digits: num 3 with title "Hunt" gives "03 Hunt".
		if(table.questFlow == 0)
		{
			uiSubQuestTitleLabel.text = string.Format("{0}", StringTableManager.GetStringAtValue(table.questTitle));
		}
		else
		{
			uiSubQuestTitleLabel.text = string.Format("{0:00} {1}", table.num, StringTableManager.GetStringAtValue(table.questTitle));
		}
		
		string desc = string.Empty;
		// questDesc2 is used only when it is a valid value and the step has left READY; every
		// other case shows questDesc.
		if(Global.IsValidValue(table.questDesc2) && guidQuestSub.state != GuideQuestSubState.READY)
		{
			desc = StringTableManager.GetStringAtValue(table.questDesc2);
		}
		else
		{
			desc = StringTableManager.GetStringAtValue(table.questDesc);
		}

		uiSubQuestDescLabel.text = desc;
		
		ShopData shopData = ShopDataManager.GetData(table.rewardShopId);
		// If no shop entry exists for rewardShopId, the reward image and name keep their previous
		// contents.
		if(shopData != null)
		{
			ResourceManager.SetImageFromShopData(uiRewardImage, shopData);
			uiRewardDescLabel.text = string.Format("{0}", shopData.name);
		}
		else
		{
		}

		moveButton.titleText = StringTableManager.GetString(UIText.GuideQuestMove);
		rewardButton.titleText = StringTableManager.GetString(UIText.GuideQuestGetReward);
		okButton.titleText = StringTableManager.GetString(UIText.OK);

		// In READY, Move is shown, unless all three questMove fields are invalid, in which case
		// only OK is shown. In CLEAR_AND_NEED_REWARD, only Reward is shown. Any other state leaves
		// the three buttons as they were.
		if(guidQuestSub.state == GuideQuestSubState.READY)
		{
			moveButton.gameObject.SetActive(true);
			rewardButton.gameObject.SetActive(false);
			okButton.gameObject.SetActive(false);
			
			if(Global.IsInvalidValue(guidQuestSub.questSubTable.questMove01) && Global.IsInvalidValue(guidQuestSub.questSubTable.questMove02) && Global.IsInvalidValue(guidQuestSub.questSubTable.questMove03))
			{
				moveButton.gameObject.SetActive(false);
				rewardButton.gameObject.SetActive(false);
				okButton.gameObject.SetActive(true);
			}
		}
		else if(guidQuestSub.state == GuideQuestSubState.CLEAR_AND_NEED_REWARD)
		{
			moveButton.gameObject.SetActive(false);
			rewardButton.gameObject.SetActive(true);
			okButton.gameObject.SetActive(false);
		}


		// Opening or refreshing the window clears the new-guide-quest menu notification and resets
		// the manager's defferedResult flag.
		EventGenerator.instance.UpdateMenuNotify(MenuNotifyType.ShowNewGuideQuest, false);

		GuideQuestManager.instance.defferedResult = false;
	}
	
	protected void UpdateInfo()
	{
		
	}

	protected void OnClickClose(GameObject go)
	{
		SoundManager.PlayTouchSound(UITouchSoundType.ButtonCancel);
		CloseWindow();
	}

	protected void OnClickDetailButton(GameObject go)
	{
		SoundManager.PlayTouchSound(UITouchSoundType.ButtonOK);
		CloseWindow();

		// Closes this window first, then opens the info popup. The returned window is not used.
		GuideQuestInfoGUI guideQuestInfoGUI = GUIManager.instance.OpenAndReturnWindow(WindowType.GuideQuestInfoPopupGUI) as GuideQuestInfoGUI;
	}

	protected void OnClickReward(GameObject go)
	{
		// Ignores taps while the reward popup is already open, so a second clear request is not
		// sent for the same step during that time.
		if(uiRewardPopup != null
		&& uiRewardPopup.gameObject.activeSelf == true)
		{
			return;
		}
		
		SoundManager.PlayTouchSound(UITouchSoundType.ButtonOK);
		
		GuideQuestSub guideQuestSub = GuideQuestManager.instance.CurrentQuestSub;
		if(guideQuestSub == null) return;
		
		// Sends the current quest and sub-step ids with the value 2. No local state changes here;
		// the display updates when the events arrive.
		NetworkManager.instance.SendGuideQuestSubClear(guideQuestSub.questId, guideQuestSub.questSubId, 2);
	}

	protected void OnClickOk(GameObject go)
	{
		SoundManager.PlayTouchSound(UITouchSoundType.ButtonOK);
		CloseWindow();
	}

	protected void OnClickMove(GameObject go)
	{
		if(GuideQuestManager.instance.CurrentQuestSub == null) return;
		LobbyQuestSub table = GuideQuestManager.instance.CurrentQuestSub.questSubTable;
		
		SoundManager.PlayTouchSound(UITouchSoundType.ButtonOK);
		CloseWindow();
		
		// Inside a stage, a LoadingGUI is spawned under uiAnchor and plays the transition to the
		// lobby with GuideQuestMenu as the next target. Otherwise GuideQuestManager performs the
		// move from the main lobby.
		if(GameStage.instance != null)
		{
			WidgetGUIPrefabs widgetGUIPreFabs = GUIManager.instance.GetWindow(WindowType.WidgetGUIPrefabs) as WidgetGUIPrefabs;
			LoadingGUI loadingScene = Instantiate(widgetGUIPreFabs.loadingGUI) as LoadingGUI;
			UtilFunc.SetTransform (loadingScene.gameObject, GUIManager.instance.uiAnchor.transform, widgetGUIPreFabs.loadingGUI.transform);
			
			loadingScene.PlayLoadingToLobby(DungeonResultNextType.GuideQuestMenu);
		}
		else
		{
			GuideQuestManager.instance.MoveFromMainLobby();
		}
	}

	private void OnEventShowGuideQuestSubReward(int guideQuestSubId)
	{
		// Reacts only to the current sub-step's id. A clearType of 99 opens the final-reward
		// variant of the popup; any other value opens the normal one.
		if(guideQuestSubId != GuideQuestManager.instance.CurrentQuestSub.questSubId) return;
		if(GuideQuestManager.instance.CurrentQuestSub.questSubTable.clearType == 99)
		{
			uiRewardPopup.OpenPopupForFinalReward(GuideQuestManager.instance.CurrentQuestSub);
		}
		else
		{
			uiRewardPopup.OpenPopup(GuideQuestManager.instance.CurrentQuestSub);
		}
	}
	
	private void OnEventShowGuideQuestSubClear(int guideQuestSubId)
	{
		// For the current sub-step, it re-runs the clear check and then redraws, so the buttons
		// switch to match the new state.
		if(guideQuestSubId != GuideQuestManager.instance.CurrentQuestSub.questSubId) return;

		if(GuideQuestManager.instance.ChecekQuestClearAndSend())
		{
			
		}

		UpdateDisplay();
	}

	private void OnEventHideGuideQuestUI()
	{
		CloseWindow();
	}
}
