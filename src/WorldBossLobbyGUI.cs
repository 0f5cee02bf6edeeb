/*
 * Runs the world boss raid lobby window. On enable it fills its labels from the string table and
 * WorldBossRaidManager, hooks the button clicks and the LordInfo window's back and home events,
 * and then calls UpdateWorldBossInfo to draw rank, score and ship HP and
 * UpdateWorldBossLobbyDirection to choose which of three lobby scenes to show. OnDisable removes
 * the same subscriptions, so the two methods must stay paired. EventGenerator world boss events
 * re-run one or both refresh methods, and some branches send repair or reward requests whose
 * replies come back as further events. The isShowVoyageDirection flag blocks the popup buttons
 * while the sail-out animation runs.
 */
using System;
using UnityEngine;

public class WorldBossLobbyGUI : WindowGUI
{
	[SerializeField] private UISprite uiCycleStateIconSprite;
	[SerializeField] private UILabel uiWorldBossRegionLabel;
	[SerializeField] private UILabel uiCycleLeftTimeTitleLabel;
	[SerializeField] private UILabel uiCycleLeftTimeLabel;
	
	[SerializeField] private UILabel uiMyRankTitleLabel;
	[SerializeField] private UILabel uiMyRankLabel;

	[SerializeField] private UILabel uiMyScoreTitleLabel;
	[SerializeField] private UISprite uiMyGradeSprite;
	[SerializeField] private UISprite uiMyGradePlusSprite;
	[SerializeField] private UILabel uiMyScoreLabel;
	[SerializeField] private UILabel uiNextScoreLabel;
	[SerializeField] private SpriteOnOff uiRankInfoButton;
	[SerializeField] private SpriteOnOff uiRewardInfoButton;

	[SerializeField] private MenuButton uiMapButton;

	/// <summary>
	/// Three scene roots, one per lobby state: 0 for preparation, 1 for a ship at sea and 2 for a
	/// ship gone or an ending. UpdateWorldBossLobbyDirection activates only the one at its chosen
	/// index. Its loop reads indices 0 to 2, so the array needs at least three slots; null slots
	/// are skipped.
	/// </summary>
	[SerializeField] private GameObject[] worldBossLobbyObjs = new GameObject[3];

	[SerializeField] private GameObject shipObjParent;

	[SerializeField] private GameObject shipEffectParent;

	/// <summary>
	/// The tween's "to" value is used as the ship's resting position whenever the scene is rebuilt.
	/// When the tween completes, UpdateWorldBossLobbyDirection runs again to switch to the at-sea
	/// scene.
	/// </summary>
	[SerializeField] private TweenPosition shipTweenPosition;

	[SerializeField] private TweenPosition portTweenPosition;

	[SerializeField] private GameObject lightTweenParent;

	[SerializeField] private WorldBossLobbyWaveDirectionControl waveDirectionControl;

	[SerializeField] private UISlider uiShipHPSlider;
	[SerializeField] private UISprite uiShipHPSprite;
	[SerializeField] private UISprite uiShipSprite;

	[SerializeField] private UIButton uiExpeditionButton;

	[SerializeField] private UIButton uiPracticeButton;

	/// <summary>
	/// Starts true, so the buttons work in every state except the Battle voyage case, where it is
	/// recomputed. It is false only while the sail-out animation has been started and not yet
	/// replaced.
	/// </summary>
	private bool isShowVoyageDirection = true;

	protected override void Awake()
	{

	}

	protected override void OnEnable()
	{
		if (uiCycleStateIconSprite != null)
		{
			// The cycle icon, region name and cycle title are read once per enable. The left-time
			// label is the only text that Update refreshes.
			uiCycleStateIconSprite.spriteName = WorldBossRaidManager.instance.GetCycleIconAsWorldBossCycle();
		}

		if (uiWorldBossRegionLabel != null)
		{
			// Falls back to an empty region name when the cycle's region id has no data entry.
			if (RegionDataManager.GetData(WorldBossRaidManager.instance.worldBossRaidInfo.cycleRegionId) != null)
			{
				uiWorldBossRegionLabel.text = RegionDataManager.GetData(WorldBossRaidManager.instance.worldBossRaidInfo.cycleRegionId).regionName;
			}
			else
			{
				uiWorldBossRegionLabel.text = string.Empty;
			}
		}

		if (uiCycleLeftTimeTitleLabel != null)
		{
			uiCycleLeftTimeTitleLabel.text = string.Format("{0} : {1}", WorldBossRaidManager.instance.GetCycleNameAsWorldBossCycle(), StringTableManager.GetString(UIText.WorldBossLeftText));
		}

		if (uiMyRankTitleLabel != null)
		{
			uiMyRankTitleLabel.text = StringTableManager.GetString(UIText.WorldBossMyRankText);
		}

		if (uiMyScoreTitleLabel != null)
		{
			uiMyScoreTitleLabel.text = StringTableManager.GetString(UIText.WorldBossMyScoreText);
		}

		if (uiRankInfoButton != null)
		{
			uiRankInfoButton.SetLabel(StringTableManager.GetString(UIText.WorldBossRankInfoTitle));
			// Each += here has a matching -= in OnDisable. Without them, a window that is enabled
			// twice would run its handlers twice per click.
			UIEventListener.Get(uiRankInfoButton.gameObject).onClick += OnPressedRankInfoButton;
		}

		if (uiRewardInfoButton != null)
		{
			uiRewardInfoButton.SetLabel(StringTableManager.GetString(UIText.WorldBossRewardInfoTitle));
			UIEventListener.Get(uiRewardInfoButton.gameObject).onClick += OnPressedRewardInfoButton;
		}

		if (uiMapButton != null)
		{
			UIEventListener.Get(uiMapButton.gameObject).onClick += OnPressedMapButton;
		}

		if (uiExpeditionButton != null)
		{
			uiExpeditionButton.titleText = StringTableManager.GetString(UIText.Expedition);
			UIEventListener.Get(uiExpeditionButton.gameObject).onClick += OnPressedExpeditionButton;
		}

		if (uiPracticeButton != null)
		{
			uiPracticeButton.titleText = StringTableManager.GetString(UIText.WorldBossDungeonDetailInfoPractice);
			UIEventListener.Get(uiPracticeButton.gameObject).onClick += OnPressedPracticeButton;
		}

		// Info is drawn before the direction is chosen. The direction step may send network
		// requests whose replies trigger OnUpdateWorldBossInfo and redraw this info.
		UpdateWorldBossInfo();

		UpdateWorldBossLobbyDirection();

		LordInfoGUI lordInfoGUI = GUIManager.instance.GetWindow(WindowType.LordInfo) as LordInfoGUI;
		if (lordInfoGUI != null)
		{
			lordInfoGUI.OpenWindow();
			// LordInfo's close button is routed to OnBackButtonPressed and its home button to
			// OnHomeButtonPressed. SetButtonEventsWhileRowing may later swap both handlers.
			lordInfoGUI.InitAsMenu(MenuType.WorldBossLobby);
			lordInfoGUI.AddOnCloseButtonInLordInfoEvent(OnBackButtonPressed);
			lordInfoGUI.OnHomeButtonInLordInfoEvent += OnHomeButtonPressed;
		}

		// Subscribed last, after the window is fully drawn, so that events refresh a window that
		// is already set up.
		EventGenerator.instance.OnUpdateWorldBoss += OnUpdateWorldBossInfo;
	}

	protected override void OnDisable()
	{
		if (uiRankInfoButton != null)
		{
			UIEventListener.Get(uiRankInfoButton.gameObject).onClick -= OnPressedRankInfoButton;
		}

		if (uiRewardInfoButton != null)
		{
			UIEventListener.Get(uiRewardInfoButton.gameObject).onClick -= OnPressedRewardInfoButton;
		}

		if (uiMapButton != null)
		{
			UIEventListener.Get(uiMapButton.gameObject).onClick -= OnPressedMapButton;
		}

		if (uiExpeditionButton != null)
		{
			UIEventListener.Get(uiExpeditionButton.gameObject).onClick -= OnPressedExpeditionButton;
		}

		if (uiPracticeButton != null)
		{
			UIEventListener.Get(uiPracticeButton.gameObject).onClick -= OnPressedPracticeButton;
		}

		LordInfoGUI lordInfoGUI = GUIManager.instance.GetWindow(WindowType.LordInfo) as LordInfoGUI;
		if (lordInfoGUI != null)
		{
			lordInfoGUI.SubOnCloseButtonInLordInfoEvent(OnBackButtonPressed);
			lordInfoGUI.OnHomeButtonInLordInfoEvent -= OnHomeButtonPressed;
			// Closing LordInfo here balances the OpenWindow call made in OnEnable.
			lordInfoGUI.CloseWindow();
		}

		waveDirectionControl.gameObject.SetActive(false);
		EventGenerator.instance.OnUpdateWorldBoss -= OnUpdateWorldBossInfo;

		if (shipTweenPosition != null)
		{
			// Removes the completion hook that the Battle voyage branch may have added, so a tween
			// finishing after the window closes does not rebuild its scene.
			shipTweenPosition.OnCompleteEvent -= UpdateWorldBossLobbyDirection;
		}
	}

	protected override void OnDestroy()
	{

	}

	protected override void Update()
	{
		if (uiCycleLeftTimeLabel != null)
		{
			// Rebuilds the countdown text every frame, so the remaining time stays current without
			// events.
			uiCycleLeftTimeLabel.text = WorldBossRaidManager.instance.GetLeftTimeAsWorldBossCycle();
		}
	}

	public override bool CloseWindow()
	{
		// Child popups and dialogs are closed before the base window closes, so none are left open
		// over the lobby.
		CloseGUI();
		return base.CloseWindow();
	}

	private void UpdateWorldBossInfo()
	{
		if (uiMyRankLabel != null)
		{
			// A rank of zero or less means the player is unranked and shows "-". Otherwise the
			// rank goes through the game's ranking formatter.
			uiMyRankLabel.text = WorldBossRaidManager.instance.myRankInfo.rank <= 0 ? "-" : GameRule.instance.GetRankingString(WorldBossRaidManager.instance.myRankInfo.rank);
		}

		// Grade
		WorldBossScoreGradeType gradeType = WorldBossRaidManager.instance.GetGradeTypeAsWorldBossScore(WorldBossRaidManager.instance.myRankInfo.score);
		// The grade sprite and the plus sprite come from the same grade type, which is derived
		// from the current score, so they always match.
		if (uiMyGradeSprite != null)
		{
			uiMyGradeSprite.spriteName = SpriteManager.GetSpriteAsWorldBossScoreGrade(gradeType);
		}

		if (uiMyGradePlusSprite != null)
		{
			uiMyGradePlusSprite.spriteName = SpriteManager.GetSpriteAsWorldBossScoreGradePlus(gradeType);
		}

		if (uiMyScoreLabel != null)
		{
			uiMyScoreLabel.text = string.Format(StringTableManager.GetString(UIText.StatInteger), WorldBossRaidManager.instance.myRankInfo.score);
		}

		if (uiNextScoreLabel != null)
		{
			double nextScore = WorldBossRaidManager.instance.GetNextScoreAsWorldBossScore(WorldBossRaidManager.instance.myRankInfo.score);
			// When GetNextScoreAsWorldBossScore returns zero or less, "-" is shown in place of a
			// target. Otherwise the formatted number is placed inside the next-score sentence.
			uiNextScoreLabel.text = nextScore <= 0 ? "-" : string.Format(StringTableManager.GetString(UIText.WorldBossNextScoreText), string.Format(StringTableManager.GetString(UIText.StatInteger), nextScore));
		}

		// Starts from the server HP. While a repair is in progress, it is replaced by the HP
		// expected by now, so the bar shows recovery without a new server reply.
		int currentShipHp = WorldBossRaidManager.instance.worldBossShipInfo.currentShipHp;
		if (WorldBossRaidManager.instance.worldBossShipInfo.isRepairing)
		{
			ShipyardData repairData = ShipyardDataManager.GetRepairData((byte)WorldBossRaidManager.instance.worldBossRaidInfo.worldType, 1);  // 일정 시간 마다 회복하는 HP
			if (repairData != null)
			{
				int repairMinutesUnit = -1;
				// If timeRequired does not parse, int.TryParse sets the out value to 0 and the
				// initial -1 is overwritten.
				int.TryParse(repairData.timeRequired, out repairMinutesUnit);

				currentShipHp = WorldBossRaidManager.instance.worldBossShipInfo.GetExpectedRepairedHP(repairMinutesUnit, repairData.repairHpValue);
			}
		}

		if (uiShipHPSlider != null)
		{
			float maxHp = WorldBossRaidManager.instance.worldBossShipInfo.maxShipHp;
			float currentHp = currentShipHp;
			// Slider value is a fraction of max HP. For example, 300 current with 1200 max gives
			// 0.25. Both values are floats, so the division is not truncated.
			uiShipHPSlider.value = currentHp / maxHp;
		}

		if (uiShipHPSprite != null)
		{
			// The color is chosen from the grade of the same projected HP used by the slider, so
			// the bar's length and color agree.
			uiShipHPSprite.color = WorldBossRaidManager.instance.worldBossShipInfo.GetColorByGradeOfShipHp(WorldBossRaidManager.instance.worldBossShipInfo.GetCradeOfShipHp(currentShipHp, WorldBossRaidManager.instance.worldBossShipInfo.maxShipHp));
		}

		if (uiShipSprite != null)
		{
			// Atlas and sprite both come from the expedition level, so the ship image follows the
			// player's expedition progress.
			uiShipSprite.atlas = AtlasManager.GetAtlasAsExpeditionLevel(ExpeditionManager.instance.expeditionLevel);
			uiShipSprite.spriteName = SpriteManager.GetSpriteAsExpeditionLevel(ExpeditionManager.instance.expeditionLevel);
		}

		if (uiMapButton != null)
		{
			// The map button exists only during the Battle phase. Its On or Off state reflects
			// whether today's world boss run is done.
			uiMapButton.gameObject.SetActive(WorldBossRaidManager.instance.worldBossRaidInfo.cycleState.Equals(WorldBossCycleState.Battle));

			if (WorldBossRaidManager.instance.isDoneWorldBossToday())
			{
				uiMapButton.state = ButtonState.On;
			}
			else
			{
				uiMapButton.state = ButtonState.Off;
			}
		}
	}

	private void UpdateWorldBossLobbyDirection()
	{
		// Resets to a base scene first: ship at the tween end, tweens stopped, and effects and
		// lights off. Each branch then turns on only what its state needs, and this method can
		// safely run repeatedly.
		int lobbyObjIndex = 0;
		shipObjParent.transform.localPosition = shipTweenPosition.to;
		shipObjParent.SetActive(true);
		shipTweenPosition.enabled = false;
		portTweenPosition.enabled = false;
		shipEffectParent.SetActive(false);
		lightTweenParent.SetActive(false);

		SoundSceneType soundSceneType = SoundSceneType.None;
		// Preparation always shows scene 0 with the lights on. Its inner branches handle, in order
		// of priority, a pending previous-cycle reward, a sunk ship, and a once-per-day NPC
		// dialog.
		if (WorldBossRaidManager.instance.worldBossRaidInfo.cycleState.Equals(WorldBossCycleState.Preparation))
		{
			soundSceneType = SoundSceneType.WorldBossLobbyPreparation;

			lobbyObjIndex = 0;
			shipTweenPosition.ResetToBeginning();
			portTweenPosition.ResetToBeginning();

			if (WorldBossRaidManager.instance.worldBossRaidInfo.willGetPreviousCycleReward)
			{
				DateTime utcNow = UtilFunc.GetUtcNow();
				// Uses the time measured from game start when it is available, that is, not
				// DateTime.MinValue. Otherwise it uses the device UTC time.
				if (UtilFunc.GetCurrentTimeAsUniversalTimeFromGamsStart() != DateTime.MinValue)
				{
					utcNow = UtilFunc.GetCurrentTimeAsUniversalTimeFromGamsStart();
				}

				DateTime cycleStartDate =WorldBossRaidManager.instance.worldBossRaidInfo.startDate;
				// Counts from midnight of the cycle start date. TimeSpan.Days truncates, so 1 day
				// 23 hours gives 1.
				TimeSpan timeSpan = utcNow.Subtract(cycleStartDate.Date);

				int elapsedDay = timeSpan.Days;
				// Packs the cycle and the day into one int. For example, cycle 7 on day 2 gives 7
				// * 100 + 2 = 702. Saving it here marks today's preparation dialog as already
				// seen, so the dialog is skipped while the reward is claimed.
				int writeDataWorldBossCycle = WorldBossRaidManager.instance.worldBossRaidInfo.cycleNo * 100 + elapsedDay;
				string filePath = UtilFunc.SFWSaveFilePath(SFWSaveDataType.SFWUserData, "isShowPreparationDirection");
				ES2.Save(writeDataWorldBossCycle, filePath);

				// Asks the server for the previous cycle's reward. The reply comes back through
				// the world boss events.
				NetworkManager.instance.SendGetWorldBossCycleReward(WorldBossRaidManager.instance.worldBossRaidInfo.cycleNo);
			}
			else if (WorldBossRaidManager.instance.currentShipHp <= 0)
			{
				// A sunk ship in preparation requests the repair result right away, in place of
				// the dialog.
				NetworkManager.instance.SendRepairResult(WorldBossRaidManager.instance.worldBossRaidInfo.cycleNo);
			}
			else
			{
				DateTime nowDateTime = UtilFunc.GetUtcNow();
				if (UtilFunc.GetCurrentTimeAsUniversalTimeFromGamsStart() != DateTime.MinValue)
				{
					nowDateTime = UtilFunc.GetCurrentTimeAsUniversalTimeFromGamsStart();
				}

				int elapsedDay = nowDateTime.Subtract(WorldBossRaidManager.instance.worldBossRaidInfo.startDate.Date).Days;
				int writeDataWorldBossCycle = WorldBossRaidManager.instance.worldBossRaidInfo.cycleNo * 100 + elapsedDay;
				string filePath = UtilFunc.SFWSaveFilePath(SFWSaveDataType.SFWUserData, "isShowPreparationDirection");
				// The dialog shows at most once per cycle and day: a stored value equal to today's
				// packed number means it was already shown. For example, a stored 702 on day 3
				// (703) shows it again.
				bool isShowPreparationDirection = ES2.Exists(filePath) ? ES2.Load<int>(filePath) == writeDataWorldBossCycle : false;
				if (isShowPreparationDirection == false)
				{
					// On the first day with no score and no pending reward, a "no cycle reward"
					// message appears before the NPC dialog.
					if (elapsedDay <= 0 && WorldBossRaidManager.instance.myRankInfo.score <= 0 && !WorldBossRaidManager.instance.worldBossRaidInfo.willGetPreviousCycleReward)
					{
						AlarmManager.instance.AlarmClientMessage(StringTableManager.GetString(UIText.WorldBossLobbyNoCycleRewardMessage), delegate (MessageBoxResult resultHandler)
						{
							WorldBossRaidManager.instance.OpenWorldBossNPCDialog(103937, delegate ()
							{
								// nowDateTime is captured when the direction is built, so the
								// repair check in the callback compares against that moment, not
								// the moment the dialog closes.
								if (WorldBossRaidManager.instance.worldBossShipInfo.isRepairing && WorldBossRaidManager.instance.worldBossShipInfo.repairEndTime <= nowDateTime)
								{
									NetworkManager.instance.SendRepairResult(WorldBossRaidManager.instance.worldBossRaidInfo.cycleNo);
								}
							});
							// The marker is saved only after the message box returns, so if the
							// message is not answered, the dialog is offered again on the next
							// visit.
							ES2.Save(writeDataWorldBossCycle, filePath);
						}, false);
					}
					else
					{
						WorldBossRaidManager.instance.OpenWorldBossNPCDialog(103937, delegate ()
						{
							if (WorldBossRaidManager.instance.worldBossShipInfo.isRepairing && WorldBossRaidManager.instance.worldBossShipInfo.repairEndTime <= nowDateTime)
							{
								NetworkManager.instance.SendRepairResult(WorldBossRaidManager.instance.worldBossRaidInfo.cycleNo);
							}
						});
						ES2.Save(writeDataWorldBossCycle, filePath);
					}
				}
				else
				{
					// Even when the dialog is skipped, a repair that has finished by now is
					// reported to the server.
					if (WorldBossRaidManager.instance.worldBossShipInfo.isRepairing && WorldBossRaidManager.instance.worldBossShipInfo.repairEndTime <= nowDateTime)
					{
						NetworkManager.instance.SendRepairResult(WorldBossRaidManager.instance.worldBossRaidInfo.cycleNo);
					}
				}
			}

			// Preparation hides the waves and shows the light tweens, whatever inner branch ran.
			waveDirectionControl.gameObject.SetActive(false);
			lightTweenParent.SetActive(true);
		}
		else if (WorldBossRaidManager.instance.worldBossRaidInfo.cycleState.Equals(WorldBossCycleState.Battle))
		{
			soundSceneType = SoundSceneType.WorldBossLobbyBattle;

			// The sail-out animation applies only to a ship on a voyage that still has HP while no
			// ending is active.
			if (WorldBossRaidManager.instance.worldBossRaidInfo.myState == WorldBossMyState.Voyage && WorldBossRaidManager.instance.currentShipHp > 0 && WorldBossRaidManager.instance.worldBossRaidInfo.endingState == WorldBossEndingState.EndingNone)
			{
				string filePath = UtilFunc.SFWSaveFilePath(SFWSaveDataType.SFWUserData, "isShowVoyageDirection");
				// A nonzero voyage count means the ship has already sailed, so the animation is
				// skipped.
				isShowVoyageDirection = WorldBossRaidManager.instance.worldBossRaidInfo.voyageCount != 0 ? true : false;
				if (isShowVoyageDirection == false)
				{
					// With no voyages yet, the animation is skipped only if the stored value
					// equals this cycle number, meaning it already played this cycle.
					isShowVoyageDirection = ES2.Exists(filePath) ? ES2.Load<int>(filePath) == WorldBossRaidManager.instance.worldBossRaidInfo.cycleNo : false;
				}

				if (isShowVoyageDirection == false)
				{
					shipTweenPosition.enabled = true;
					shipTweenPosition.ResetToBeginning();
					portTweenPosition.enabled = true;
					portTweenPosition.ResetToBeginning();
					waveDirectionControl.gameObject.SetActive(true);
					waveDirectionControl.InitWaveObjTransform();

					// Removing the handler before adding it keeps a single completion
					// subscription, however many times this branch runs.
					shipTweenPosition.OnCompleteEvent -= UpdateWorldBossLobbyDirection;
					shipTweenPosition.OnCompleteEvent += UpdateWorldBossLobbyDirection;
					shipTweenPosition.AddOnFinished(UpdateWorldBossLobbyDirection);

					// Saving the cycle number means the re-run after completion loads a match,
					// sets the flag true and falls into the at-sea branch. For example, cycle 7
					// stores 7 and the next pass reads 7.
					ES2.Save(WorldBossRaidManager.instance.worldBossRaidInfo.cycleNo, filePath);
				}
				else
				{
					// The ship is at sea with its effects shown. If it is damaged and repairing,
					// the repair result is requested.
					lobbyObjIndex = 1;
					shipEffectParent.SetActive(true);

					if (WorldBossRaidManager.instance.currentShipHp < WorldBossRaidManager.instance.maxHpOfShip && WorldBossRaidManager.instance.worldBossShipInfo.isRepairing)
					{
						NetworkManager.instance.SendRepairResult(WorldBossRaidManager.instance.worldBossRaidInfo.cycleNo);
					}
				}
			}
			else if (WorldBossRaidManager.instance.worldBossRaidInfo.endingState != WorldBossEndingState.EndingNone)
			{
				// Any active ending hides the ship and waves and shows scene 2.
				lobbyObjIndex = 2;
				shipObjParent.SetActive(false);
				waveDirectionControl.gameObject.SetActive(false);
			}
			else
			{
				// For Voyage with no HP, Distress, Rowing and Rescued, the ship is hidden and
				// scene 2 shows. Each of them requests the repair result only when HP is zero or
				// less and the voyage count is zero or less.
				if (WorldBossRaidManager.instance.worldBossRaidInfo.myState == WorldBossMyState.Voyage && WorldBossRaidManager.instance.currentShipHp <= 0)
				{
					lobbyObjIndex = 2;
					shipObjParent.SetActive(false);
					waveDirectionControl.gameObject.SetActive(false);

					if (WorldBossRaidManager.instance.currentShipHp <= 0 && WorldBossRaidManager.instance.worldBossRaidInfo.voyageCount <= 0)
					{
						NetworkManager.instance.SendRepairResult(WorldBossRaidManager.instance.worldBossRaidInfo.cycleNo);
					}
				}
				else if (WorldBossRaidManager.instance.worldBossRaidInfo.myState == WorldBossMyState.Distress)
				{
					lobbyObjIndex = 2;
					shipObjParent.SetActive(false);
					waveDirectionControl.gameObject.SetActive(false);

					if (WorldBossRaidManager.instance.currentShipHp <= 0 && WorldBossRaidManager.instance.worldBossRaidInfo.voyageCount <= 0)
					{
						NetworkManager.instance.SendRepairResult(WorldBossRaidManager.instance.worldBossRaidInfo.cycleNo);
					}
				}
				else if (WorldBossRaidManager.instance.worldBossRaidInfo.myState == WorldBossMyState.Rowing)
				{
					soundSceneType = SoundSceneType.WorldBossLobbyBattle;
					lobbyObjIndex = 2;
					shipObjParent.SetActive(false);
					waveDirectionControl.gameObject.SetActive(false);

					if (WorldBossRaidManager.instance.currentShipHp <= 0 && WorldBossRaidManager.instance.worldBossRaidInfo.voyageCount <= 0)
					{
						NetworkManager.instance.SendRepairResult(WorldBossRaidManager.instance.worldBossRaidInfo.cycleNo);
					}
				}
				else if (WorldBossRaidManager.instance.worldBossRaidInfo.myState == WorldBossMyState.Rescued)
				{
					lobbyObjIndex = 2;
					shipObjParent.SetActive(false);
					waveDirectionControl.gameObject.SetActive(false);

					if (WorldBossRaidManager.instance.currentShipHp <= 0 && WorldBossRaidManager.instance.worldBossRaidInfo.voyageCount <= 0)
					{
						NetworkManager.instance.SendRepairResult(WorldBossRaidManager.instance.worldBossRaidInfo.cycleNo);
					}
				}
				else
				{
					// Any other Battle state shows the at-sea scene without ship effects.
					lobbyObjIndex = 1;
				}
			}
		}

		// Exactly one non-null root is active afterward. If the cycle state is neither Preparation
		// nor Battle, the index stays 0.
		for (int i = 0; i < 3; ++i)
		{
			if (worldBossLobbyObjs[i] == null)
			{
				continue;
			}

			worldBossLobbyObjs[i].SetActive(i == lobbyObjIndex);
		}

		// Music changes only for Preparation or Battle. Other states keep whatever is playing.
		if (soundSceneType != SoundSceneType.None)
		{
			SoundManager.PlayBGM(soundSceneType);
		}
	}

	private void OnPressedMapButton(GameObject go)
	{
		// Each click handler first checks that the click came from its own button, then refuses to
		// act while the sail-out animation is pending.
		if (uiMapButton.gameObject != go)
		{
			return;
		}

		if (isShowVoyageDirection == false)
		{
			return;
		}

		SoundManager.PlayTouchSound(UITouchSoundType.Popup);
		// The popup is created through an event before it is fetched, so GetWindow finds an
		// instance to open.
		EventGenerator.instance.UpdateGUI(GUIEventType.Create, WindowType.WorldBossMiniMapPopup);
		WorldBossMiniMapPopup worldBossMiniMapPopup = GUIManager.instance.GetWindow<WorldBossMiniMapPopup>(WindowType.WorldBossMiniMapPopup);
		worldBossMiniMapPopup.OpenWindow();
	}

	private void OnPressedExpeditionButton(GameObject go)
	{
		if (uiExpeditionButton.gameObject != go)
		{
			return;
		}

		if (isShowVoyageDirection == false)
		{
			return;
		}

		SoundManager.PlayTouchSound(UITouchSoundType.ButtonOK);
		// This window closes first, its side windows next, and the Expedition window is then
		// created, opened on the level tab, and told to return here when it closes.
		CloseWindow();
		GUIManager.instance.CloseWindow(WindowType.WorldBossLobbyCrystalGUI);
		GUIManager.instance.CloseWindow(WindowType.WorldBossLobbyRepairGUI);
		GUIManager.instance.CloseWindow(WindowType.WorldBossLeaderBoardGUI);
		EventGenerator.instance.UpdateGUI(GUIEventType.Create, WindowType.Expedetion);
		ExpeditionGUI expeditionGUI = GUIManager.instance.GetWindow(WindowType.Expedetion) as ExpeditionGUI;
		expeditionGUI.OpenWindow();
		expeditionGUI.OnClickTab(ExpeditionTabType.ExpeditionLevel);

		if (expeditionGUI != null)
		{
			expeditionGUI.SetBackMenu(ExpeditionMenuTransferType.FromExpeditionToWorldBossLobby);
		}
	}

	private void OnBackButtonPressed()
	{
		// Back leaves for the world lobby. CloseWindow also closes every child popup through
		// CloseGUI.
		CloseWindow();
		GUIManager.instance.OpenWindow(WindowType.WorldLobby);
	}

	private void OnHomeButtonPressed()
	{
		// Home closes both this window and the world lobby behind it before opening the main
		// lobby.
		CloseWindow();
		GUIManager.instance.CloseWindow(WindowType.WorldLobby);
		GUIManager.instance.OpenWindow(WindowType.MainLobby);
	}

	private void CloseGUI()
	{
		// WorldBossPracticeModePopup appears twice in this list. Each entry asks GUIManager to
		// close that window type.
		GUIManager.instance.CloseWindow(WindowType.WorldBossLeaderBoardGUI);
		GUIManager.instance.CloseWindow(WindowType.WorldBossRewardInfoPopup);
		GUIManager.instance.CloseWindow(WindowType.WorldBossPracticeModePopup);
		GUIManager.instance.CloseWindow(WindowType.WorldBossLobbyRepairGUI);
		GUIManager.instance.CloseWindow(WindowType.WorldBossLobbyCrystalGUI);
		GUIManager.instance.CloseWindow(WindowType.FlyingShipPartsGradeUPGUI);
		GUIManager.instance.CloseWindow(WindowType.RescueActivityResultPopup);
		GUIManager.instance.CloseWindow(WindowType.NPCDialogGUI);
		GUIManager.instance.CloseWindow(WindowType.ContributeActivitySelectPopup);
		GUIManager.instance.CloseWindow(WindowType.ContributeActivityResultPopup);
		GUIManager.instance.CloseWindow(WindowType.WorldBossMiniMapPopup);
		GUIManager.instance.CloseWindow(WindowType.WorldBossPracticeModePopup);
		GUIManager.instance.CloseWindow(WindowType.MessageBoxGUIIcon);
		GUIManager.instance.CloseWindow(WindowType.MessageBoxGUICount);
		GUIManager.instance.CloseWindow(WindowType.MessageBoxGUIComplete);
	}

	private void OnPressedRankInfoButton(GameObject go)
	{
		if (uiRankInfoButton.gameObject != go)
		{
			return;
		}

		if (isShowVoyageDirection == false)
		{
			return;
		}

		SoundManager.PlayTouchSound(UITouchSoundType.Popup);
		// Like the map, reward and practice handlers, this creates the window through
		// EventGenerator and then fetches it by type to open it.
		EventGenerator.instance.UpdateGUI(GUIEventType.Create, WindowType.WorldBossLeaderBoardGUI);
		WorldBossLeaderBoardGUI worldBossLeaderBoardGUI = GUIManager.instance.GetWindow<WorldBossLeaderBoardGUI>(WindowType.WorldBossLeaderBoardGUI);
		worldBossLeaderBoardGUI.OpenWindow();
	}

	private void OnPressedRewardInfoButton(GameObject go)
	{
		if (uiRewardInfoButton.gameObject != go)
		{
			return;
		}

		if (isShowVoyageDirection == false)
		{
			return;
		}

		SoundManager.PlayTouchSound(UITouchSoundType.Popup);
		EventGenerator.instance.UpdateGUI(GUIEventType.Create, WindowType.WorldBossRewardInfoPopup);
		WorldBossRewardInfoPopup worldBossRewardInfoPopup = GUIManager.instance.GetWindow<WorldBossRewardInfoPopup>(WindowType.WorldBossRewardInfoPopup);
		worldBossRewardInfoPopup.OpenWindow();
	}

	private void OnPressedPracticeButton(GameObject go)
	{
		if (uiPracticeButton.gameObject != go)
		{
			return;
		}

		if (isShowVoyageDirection == false)
		{
			return;
		}

		SoundManager.PlayTouchSound(UITouchSoundType.Popup);
		EventGenerator.instance.UpdateGUI(GUIEventType.Create, WindowType.WorldBossPracticeModePopup);
		WorldBossPracticeModePopupGUI worldBossPracticeModePopupGUI = GUIManager.instance.GetWindow<WorldBossPracticeModePopupGUI>(WindowType.WorldBossPracticeModePopup);
		worldBossPracticeModePopupGUI.OpenWindow();
	}

	#region Event
	private void OnUpdateWorldBossInfo(WorldBossEvent worldBossEvent)
	{
		// These events change only displayed data, so just the info panel is redrawn.
		if (worldBossEvent == WorldBossEvent.WorldBossGetWorldBossInfo ||
			worldBossEvent == WorldBossEvent.WorldBossEnterWorldBossLobbySuccessedEvent ||
			worldBossEvent == WorldBossEvent.WorldBossContributeSuccessedEvent ||
			worldBossEvent == WorldBossEvent.WorldBossGetWorldBossEventInfo)
		{
			UpdateWorldBossInfo();
		}
		else if (worldBossEvent == WorldBossEvent.SHIP_INFO)
		{
			// In Preparation, new ship info can change the scene, so both refresh methods run,
			// followed by the repair message.
			if (WorldBossRaidManager.instance.worldBossRaidInfo.cycleState.Equals(WorldBossCycleState.Preparation))
			{
				UpdateWorldBossInfo();
				UpdateWorldBossLobbyDirection();

				AlarmManager.instance.AlarmClientMessage(StringTableManager.GetString(UIText.WorldBossLobbyRepairMessage));
			}
			else if (WorldBossRaidManager.instance.worldBossRaidInfo.cycleState.Equals(WorldBossCycleState.Battle) && WorldBossRaidManager.instance.currentShipHp != 1)
			{
				UpdateWorldBossInfo();
				AlarmManager.instance.AlarmClientMessage(StringTableManager.GetString(UIText.WorldBossLobbyRepairMessage));
			}
		}
		else if (worldBossEvent == WorldBossEvent.WorldBossGameResultEvent ||
				 worldBossEvent == WorldBossEvent.SHIP_REPAIR_USE_CASH ||
				 worldBossEvent == WorldBossEvent.SHIP_REPAIR_USE_TIME ||
				 worldBossEvent == WorldBossEvent.WorldBossRequestVoyageFull)
		{
			// Results and repairs can change the ship state, so both the info and the scene are
			// rebuilt.
			UpdateWorldBossInfo();
			UpdateWorldBossLobbyDirection();
		}
		else if (worldBossEvent == WorldBossEvent.WorldBossResultRowing)
		{
			UpdateWorldBossInfo();
			UpdateWorldBossLobbyDirection();

			// After rowing, if today's run is done and no ending is active, the mini map opens
			// straight to the weekly stamp reward.
			if (WorldBossRaidManager.instance.isDoneWorldBossToday() && WorldBossRaidManager.instance.worldBossRaidInfo.endingState == WorldBossEndingState.EndingNone)
			{
				EventGenerator.instance.UpdateGUI(GUIEventType.Create, WindowType.WorldBossMiniMapPopup);
				WorldBossMiniMapPopup worldBossMiniMapPopup = GUIManager.instance.GetWindow<WorldBossMiniMapPopup>(WindowType.WorldBossMiniMapPopup);
				worldBossMiniMapPopup.OpenWindow();
				worldBossMiniMapPopup.OpenWeeklyStampReward();
			}
		}
		else if (worldBossEvent == WorldBossEvent.WorldBossGetWorldBossRescueResult)
		{
			UpdateWorldBossInfo();

			// Reopens LordInfo after the rescue result. Removing each handler before adding it
			// keeps exactly one back and one home subscription.
			LordInfoGUI lordInfoGUI = GUIManager.instance.GetWindow(WindowType.LordInfo) as LordInfoGUI;
			if (lordInfoGUI != null)
			{
				lordInfoGUI.OpenWindow();
				lordInfoGUI.InitAsMenu(MenuType.WorldBossLobby);
				lordInfoGUI.SubOnCloseButtonInLordInfoEvent(OnBackButtonPressed);
				lordInfoGUI.AddOnCloseButtonInLordInfoEvent(OnBackButtonPressed);
				lordInfoGUI.OnHomeButtonInLordInfoEvent -= OnHomeButtonPressed;
				lordInfoGUI.OnHomeButtonInLordInfoEvent += OnHomeButtonPressed;
			}
		}
		else if (worldBossEvent == WorldBossEvent.WorldBossInfoNotAvailableEvent)
		{
			// When world boss info is unavailable, the lobby leaves as if Back had been pressed.
			OnBackButtonPressed();
		}
	} 
	#endregion

	/// <summary>
	/// Swaps the rank and reward clicks and LordInfo's back and home events between their normal
	/// handlers and the empty rowing handler. Passing false restores the same wiring as OnEnable.
	/// </summary>
	public void SetButtonEventsWhileRowing(bool bIsRowing)
	{
		if (bIsRowing)
		{
			if (uiRankInfoButton != null)
			{
				UIEventListener.Get(uiRankInfoButton.gameObject).onClick -= OnPressedRankInfoButton;
			}
			UIEventListener.Get(uiRankInfoButton.gameObject).onClick += OnPressedButtonWhileRowingWithGo;

			if (uiRewardInfoButton != null)
			{
				UIEventListener.Get(uiRewardInfoButton.gameObject).onClick -= OnPressedRewardInfoButton;
			}
			UIEventListener.Get(uiRewardInfoButton.gameObject).onClick += OnPressedButtonWhileRowingWithGo;

			LordInfoGUI lordInfoGUI = GUIManager.instance.GetWindow(WindowType.LordInfo) as LordInfoGUI;
			if (lordInfoGUI != null)
			{
				lordInfoGUI.SubOnCloseButtonInLordInfoEvent(OnBackButtonPressed);
				lordInfoGUI.OnHomeButtonInLordInfoEvent -= OnHomeButtonPressed;

				// Every rowing subscription is removed before it is added, so repeated calls with
				// true leave only one subscription.
				lordInfoGUI.SubOnCloseButtonInLordInfoEvent(OnPressedButtonWhileRowing);
				lordInfoGUI.OnHomeButtonInLordInfoEvent -= OnPressedButtonWhileRowing;
				lordInfoGUI.AddOnCloseButtonInLordInfoEvent(OnPressedButtonWhileRowing);
				lordInfoGUI.OnHomeButtonInLordInfoEvent += OnPressedButtonWhileRowing;
			}
		}
		else
		{
			if (uiRankInfoButton != null)
			{
				UIEventListener.Get(uiRankInfoButton.gameObject).onClick -= OnPressedButtonWhileRowingWithGo;
			}
			UIEventListener.Get(uiRankInfoButton.gameObject).onClick += OnPressedRankInfoButton;

			if (uiRewardInfoButton != null)
			{
				UIEventListener.Get(uiRewardInfoButton.gameObject).onClick -= OnPressedButtonWhileRowingWithGo;
			}
			UIEventListener.Get(uiRewardInfoButton.gameObject).onClick += OnPressedRewardInfoButton;

			LordInfoGUI lordInfoGUI = GUIManager.instance.GetWindow(WindowType.LordInfo) as LordInfoGUI;
			if (lordInfoGUI != null)
			{
				// Restoring removes both the rowing and the normal handlers before adding the
				// normal ones again, so calling with false repeatedly does not stack them.
				lordInfoGUI.SubOnCloseButtonInLordInfoEvent(OnPressedButtonWhileRowing);
				lordInfoGUI.OnHomeButtonInLordInfoEvent -= OnPressedButtonWhileRowing;

				lordInfoGUI.SubOnCloseButtonInLordInfoEvent(OnBackButtonPressed);
				lordInfoGUI.OnHomeButtonInLordInfoEvent -= OnHomeButtonPressed;

				lordInfoGUI.AddOnCloseButtonInLordInfoEvent(OnBackButtonPressed);
				lordInfoGUI.OnHomeButtonInLordInfoEvent += OnHomeButtonPressed;
			}
		}
	}

	/// <summary>
	/// Empty on purpose as a target: while rowing, back, home, rank and reward presses land here
	/// and have no effect.
	/// </summary>
	private void OnPressedButtonWhileRowing()
	{

	}

	/// <summary>
	/// Adapts the GameObject click signature of UIEventListener to the parameterless rowing
	/// handler.
	/// </summary>
	private void OnPressedButtonWhileRowingWithGo(GameObject go)
	{
		OnPressedButtonWhileRowing();
	}
}
