/*
 * Hosts the expedition screen as four tabs, each backed by an entry of uiExpeditionGUI. Tab 2 is
 * instead the separate region reward window opened through GUIManager. Tab 3's window opens only
 * after the server's mercenary reply arrives. OnEnable selects tab 1 and connects the shared
 * LordInfo bar; OnDisable disconnects it. backMenuType, set from outside, picks the screen that
 * the exit button goes back to.
 */
using UnityEngine;

public class ExpeditionGUI : WindowGUI
{
	[SerializeField]
	private SpriteOnOff[] uiTabButton;

	[SerializeField]
	public WindowGUI[] uiExpeditionGUI;

	[SerializeField]
	private BaseTabGroup baseTabGroup;

	[SerializeField]
	private UIButton uiTipButton;

	/// <summary>
	/// Tab last chosen by SelectTab; OnUpdateExpedition reads it to drop a mercenary reply that
	/// arrives after the user has left tab 3.
	/// </summary>
	private int selectedTabIndex;

	/// <summary>
	/// Destination for the exit button; None and any value without its own branch in OnClickExit
	/// lead to the main lobby.
	/// </summary>
	private ExpeditionMenuTransferType backMenuType = ExpeditionMenuTransferType.None;

	protected override WindowType windowType
	{
		get
		{
			return WindowType.Expedetion;
		}
	}

	/// <summary>
	/// Subscribes to expedition updates once for this object's lifetime, and OnDestroy removes it.
	/// The tab handlers are attached here too.
	/// </summary>
	protected override void Awake()
	{
		EventGenerator.instance.OnUpdateExpedition += new EventGenerator.DelegateUpdateExpedition(this.OnUpdateExpedition);
		// The four labels follow the tab indexes that SelectTab handles: 0 info, 1 region
		// expedition, 2 region reward, 3 mercenary.
		this.baseTabGroup.SetBaseTabs(new string[]
		{
			StringTableManager.GetString(UIText.ExpeditionInfo),
			StringTableManager.GetString(UIText.RegionExpedition),
			StringTableManager.GetString(UIText.ExpeditionRegionReward),
			StringTableManager.GetString(UIText.Mercanery)
		}, 1, new BaseTab.OnClickDelegate(this.SelectTab));
	}

	protected override void Start()
	{
	}

	/// <summary>
	/// Each enable starts on tab 1 and hooks the LordInfo close and home buttons and the tip
	/// button; OnDisable removes each hookup, so enable and disable must stay paired.
	/// </summary>
	protected override void OnEnable()
	{
		this.SelectTab(1);
		LordInfoGUI lordInfoGUI = GUIManager.instance.GetWindow(WindowType.LordInfo) as LordInfoGUI;
		lordInfoGUI.OpenWindow();
		lordInfoGUI.InitAsMenu(MenuType.ExpeditionMain);
		lordInfoGUI.AddOnCloseButtonInLordInfoEvent(new LordInfoGUI.OnCloseButtonInLordInfoHandler(this.OnClickExit));
		lordInfoGUI.OnHomeButtonInLordInfoEvent += new LordInfoGUI.OnHomeButtonInLordInfoHandler(this.OnClickHome);
		UIEventListener.Get(this.uiTipButton.gameObject).onClick += new UIEventListener.VoidDelegate(this.OnTipButtonPressed);
		// The tip button is hidden while its click handler stays attached.
		this.uiTipButton.gameObject.SetActive(false);
	}

	/// <summary>
	/// Closes the region reward window as well, since tab 2 opens it outside this object's own
	/// children.
	/// </summary>
	protected override void OnDisable()
	{
		if (GUIManager.instance != null)
		{
			GUIManager.instance.CloseWindow(WindowType.ExpedetionRegionReward);
		}
		LordInfoGUI lordInfoGUI = GUIManager.instance.GetWindow(WindowType.LordInfo) as LordInfoGUI;
		if (lordInfoGUI != null)
		{
			lordInfoGUI.CloseWindow();
			lordInfoGUI.SubOnCloseButtonInLordInfoEvent(new LordInfoGUI.OnCloseButtonInLordInfoHandler(this.OnClickExit));
			lordInfoGUI.OnHomeButtonInLordInfoEvent -= new LordInfoGUI.OnHomeButtonInLordInfoHandler(this.OnClickHome);
		}
		if (this.uiTipButton != null)
		{
			UIEventListener.Get(this.uiTipButton.gameObject).onClick -= new UIEventListener.VoidDelegate(this.OnTipButtonPressed);
		}
	}

	/// <summary>
	/// Unsubscribes only while the event source still exists.
	/// </summary>
	protected override void OnDestroy()
	{
		if (EventGenerator.instance != null)
		{
			EventGenerator.instance.OnUpdateExpedition -= new EventGenerator.DelegateUpdateExpedition(this.OnUpdateExpedition);
		}
	}

	/// <summary>
	/// Closes this window, then opens the screen chosen by backMenuType; the achievement screen is
	/// created before it is opened.
	/// </summary>
	public void OnClickExit()
	{
		GUIManager.instance.CloseWindow(WindowType.Expedetion);
		if (this.backMenuType == ExpeditionMenuTransferType.None)
		{
			GUIManager.instance.OpenWindow(WindowType.MainLobby);
		}
		else if (this.backMenuType == ExpeditionMenuTransferType.FromExpeditionToWorldBossLobby)
		{
			WorldBossRaidManager.instance.EnterWorldBossLobby();
		}
		else if (this.backMenuType == ExpeditionMenuTransferType.FromExpeditionToAchievement)
		{
			EventGenerator.instance.UpdateGUI(GUIEventType.Create, WindowType.Achievement);
			GUIManager.instance.OpenWindow(WindowType.Achievement);
		}
		else
		{
			GUIManager.instance.OpenWindow(WindowType.MainLobby);
		}
	}

	private void OnClickHome()
	{
		GUIManager.instance.CloseWindow(WindowType.Expedetion);
		GUIManager.instance.OpenWindow(WindowType.MainLobby);
	}

	/// <summary>
	/// Selects every tab whose button is go; a GameObject matching no button changes nothing.
	/// </summary>
	public void OnClickTab(GameObject go)
	{
		SoundManager.PlayTouchSound(UITouchSoundType.ButtonOK);
		for (int i = 0; i < this.uiTabButton.Length; i++)
		{
			if (this.uiTabButton[i].gameObject == go)
			{
				this.SelectTab(i);
			}
		}
	}

	public void OnClickTab(ExpeditionTabType tabType)
	{
		this.SelectTab((int)tabType);
	}

	public void SetBackMenu(ExpeditionMenuTransferType type)
	{
		this.backMenuType = type;
	}

	/// <summary>
	/// Opens the chosen tab and closes all others. Tab 2 is opened and closed through GUIManager.
	/// Choosing tab 3 only sends the hired soldier request, and its window opens later in
	/// OnUpdateExpedition. When tab 3 is not chosen, its window is closed like the others.
	/// </summary>
	private void SelectTab(int index)
	{
		this.selectedTabIndex = index;
		this.baseTabGroup.SetOn(index);
		for (int i = 0; i < this.uiExpeditionGUI.Length; i++)
		{
			if (index == i)
			{
				// Opening tab 2 goes through GUIManager, not through uiExpeditionGUI[2].
				if (i == 2)
				{
					GUIManager.instance.OpenWindow(WindowType.ExpedetionRegionReward);
				}
				else if (i == 3)
				{
					// Only the request is sent here; the tab 3 window opens in OnUpdateExpedition.
					NetworkManager.instance.SendGetHiredSoldier();
				}
				else
				{
					this.uiExpeditionGUI[i].OpenWindow();
				}
			}
			else if (i == 2)
			{
				// The region reward window is closed through GUIManager whenever another tab is
				// chosen.
				GUIManager.instance.CloseWindow(WindowType.ExpedetionRegionReward);
			}
			else
			{
				this.uiExpeditionGUI[i].CloseWindow();
			}
		}
	}

	/// <summary>
	/// Opens the mercenary tab only for a GetMercenary update, and only while tab 3 is still
	/// selected and this component is active and enabled.
	/// </summary>
	private void OnUpdateExpedition(ExpeditionEvent expeditionEvent, long param)
	{
		if (expeditionEvent == ExpeditionEvent.GetMercenary && this.selectedTabIndex == 3 && this.isActiveAndEnabled)
		{
			this.uiExpeditionGUI[3].OpenWindow();
		}
	}

	private void OnTipButtonPressed(GameObject go)
	{
		SoundManager.PlayTouchSound(UITouchSoundType.ButtonOK);
		TipURLManager.instance.OpenWebByTipURL(TipURLType.Expedition);
	}

	/// <summary>
	/// Points the tutorial at the object for the given phase: buttons inside the region expedition
	/// tab (index 1), or the tab buttons at index 1 and 0. A phase with no case, or an inactive
	/// object, leaves the tutorial button unchanged.
	/// </summary>
	public void OnRegisterEventButton(TutorialEventButton evnetbtn, Transform tutorialPanelTrans, TutorialUIBtnPhase uiType, int dataID)
	{
		GameObject gameObject = null;
		switch (uiType)
		{
		case TutorialUIBtnPhase.ExpeditionSetParty:
		{
			ExpeditionListGUI expeditionListGUI = this.uiExpeditionGUI[1] as ExpeditionListGUI;
			gameObject = expeditionListGUI.GetSetPartyFirstObject;
			break;
		}
		case TutorialUIBtnPhase.ExpeditionInstanlyClear:
		{
			ExpeditionListGUI expeditionListGUI2 = this.uiExpeditionGUI[1] as ExpeditionListGUI;
			gameObject = expeditionListGUI2.GetInstalyClearButtonObj;
			break;
		}
		case TutorialUIBtnPhase.ExpeditionTab:
			gameObject = this.uiTabButton[1].gameObject;
			break;
		case TutorialUIBtnPhase.ExpeditionLevelTab:
			gameObject = this.uiTabButton[0].gameObject;
			break;
		}
		if (gameObject != null && gameObject.activeSelf)
		{
			evnetbtn.SetEventGameObject(gameObject, gameObject.transform.parent, -1, true, true);
		}
	}
}
