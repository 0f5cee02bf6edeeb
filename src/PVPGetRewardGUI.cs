/*
 * Shows a reward popup that lists PvP season ranking and grade rewards, or weekly arena rewards.
 * OnEnable wires the OK button and the LordInfo close and home buttons to OnClosePopup, then fills
 * the ranking and grade sections from PVPManager season data. OnDisable undoes that wiring and
 * hides every icon collected in rewardIconList. UpdateArenaWeeklyReward switches the popup to
 * arena mode and must run after OnEnable, because OnEnable resets IsArcadeMode to false and hides
 * the arena icon parents again. IsArcadeMode then decides whether closing the popup notifies
 * EventGenerator.
 */
using System.Collections.Generic;
using UnityEngine;

public class PVPGetRewardGUI : WindowGUI
{
	/// <summary>
	/// One merged weekly arena reward entry. itemCode stays 0 for resource types that carry only a
	/// count.
	/// </summary>
	public class rewardInfo
	{
		public ServerResourceType resourceType;
		public int itemCode;
		public int itemCount;
		public rewardInfo( ServerResourceType rt, int IC, int count)
		{
			this.resourceType = rt;
			this.itemCode = IC;
			this.itemCount = count;
		}
	}
	#region SerializeField
	[SerializeField] private UIButton		uiOkButton;

	[SerializeField] UILabel				uiRankingReward;			// 기존) 랭킹 보상, 지난 시즌 보상
	[SerializeField] UILabel				uiRankingRewardMyInfo;		// 기존) 나의 랭킹, 마지막 전투 = 지난시즌 등급 
	[SerializeField] UILabel				uiRankingRewardMyInfoValue;	// 기존) 15위 (146%), 랭킹 N% = 지난시즌 N%, count승
	[SerializeField] UILabel				uiRankingRewardDesc;		// 기존) 랭킹 보상 설명, 성적에 따른 보상 title
	/// <summary>
	/// These are the ranking slots, filled by index in both modes. Each reward goes into slot i, so
	/// the reward count must not exceed the array length, and the hiding loop in
	/// UpdateArenaWeeklyReward assumes at least four entries.
	/// </summary>
	[SerializeField] GameObject[]			uiRankingReward4IconParent = new GameObject[4];
	[SerializeField] GameObject[]			uiArenaRewardIconParents;
	[SerializeField] UISprite				uiCurrentWeekLeague;
	[SerializeField] UISprite				uiNextWeekLeague;
	[SerializeField] UILabel				uiJoinReward;				// 기존) 참가 보상, 등급 보상(명예 경쟁전 보상)
	[SerializeField] UILabel				uiJoinRewardMyInfo;			// 기존) 마지막 전투, 지난시즌 등급
	[SerializeField] UILabel				uiJoinRewardMyInfoValue;	// 기존) 등급만 표시 (카운트 제거), 등급 
	[SerializeField] UILabel				uiJoinRewardDesc;			// 기존) 승리시 증가 트로피, 등급 별 보상 지급
	[SerializeField] GameObject[]			uiJoinReward4IconParent = new GameObject[4];

	/// <summary>
	/// Holds every icon shown: manager icons from the ranking and grade sections, plus instantiated
	/// arena icons. OnDisable deactivates them all, and arena mode reuses entries by position,
	/// whichever section added them.
	/// </summary>
	private List<RewardIcon>				rewardIconList = new List<RewardIcon>();
	private PvpReward						rankingRewardInfo;
	private PvpReward						joinRewardInfo;
	/// <summary>
	/// Set false by both PvP update methods and true by UpdateArenaWeeklyReward; read only by
	/// OnClosePopup.
	/// </summary>
	private bool							IsArcadeMode = false;
	#endregion

	#region Base Mothods
	/// <summary>
	/// Sets the default PvP label texts once per object; arena mode overwrites several of these
	/// later.
	/// </summary>
	protected override void Awake()
	{
		LocalizeDisplayText();
	}


	protected override void OnEnable()
	{
		// Added on every enable and removed in OnDisable, so repeated enables do not stack
		// handlers that would close the popup more than once.
		UIEventListener.Get(uiOkButton.gameObject).onClick += OnOkButtonPressed;
		// Both update methods set IsArcadeMode to false, so every enable starts in PvP mode.
		UpdateRankingRewardInfo();
		UpdateJoinRewardInfo();

		SoundManager.PlaySFX(UISoundType.Reward, gameObject);

		// Routes the LordInfo close and home buttons to OnClosePopup while this popup is open;
		// OnDisable removes both handlers.
		LordInfoGUI lordInfoGUI = GUIManager.instance.GetWindow(WindowType.LordInfo) as LordInfoGUI;
		if (lordInfoGUI != null)
		{
			lordInfoGUI.OpenWindow();
			lordInfoGUI.InitAsMenu(MenuType.PVPGetReward);
            lordInfoGUI.AddOnCloseButtonInLordInfoEvent(OnClosePopup);
			lordInfoGUI.OnHomeButtonInLordInfoEvent += OnClosePopup;
		}
		// Arena icon parents stay hidden in PvP mode; only UpdateArenaWeeklyReward shows them.
		for (int i = 0; i < uiArenaRewardIconParents.Length; i++)
		{
			uiArenaRewardIconParents[i].gameObject.SetActive(false);
		}
	}
	protected override void OnDisable()
	{
		// Returns the manager-provided icons before the remaining icons are hidden below; the null
		// checks let this run when the managers are already gone.
		if (PVPRewardIconManager.instance != null)
			PVPRewardIconManager.instance.FlushIconsToCache();

		if (uiOkButton != null) UIEventListener.Get(uiOkButton.gameObject).onClick -= OnOkButtonPressed;

		// Without GUIManager the method stops here, skipping the LordInfo cleanup and the hiding
		// of rewardIconList.
		if (GUIManager.instance == null) return;
		LordInfoGUI lordInfoGUI = GUIManager.instance.GetWindow(WindowType.LordInfo) as LordInfoGUI;
		if (lordInfoGUI != null)
		{
			lordInfoGUI.CloseWindow();
			lordInfoGUI.SubOnCloseButtonInLordInfoEvent(OnClosePopup);
			lordInfoGUI.OnHomeButtonInLordInfoEvent -= OnClosePopup;
		}
		for (int i = 0; i < rewardIconList.Count; i++)
		{
			rewardIconList[i].gameObject.SetActive(false);
		}
	}
	protected override void OnDestroy()
	{
	}
	#endregion

	#region General Methods
	private void LocalizeDisplayText()
	{
		string text;

		// 버튼 타이틀
		text = StringTableManager.GetString(UIText.OK);
		uiOkButton.titleText = text;

		text = StringTableManager.GetString(UIText.PVPRankingReward);
		uiRankingReward.text = text; // 기존) 랭킹 보상

		text = StringTableManager.GetString(UIText.PVPRankingRewardMyInfo);
		uiRankingRewardMyInfo.text = text; // 기존) 나의 랭킹

		text = StringTableManager.GetString(UIText.PVPGradeReward);
		uiJoinReward.text = text; // 기존) 참가 보상

		text = StringTableManager.GetString(UIText.PVPPastSeasonGrade);
		uiJoinRewardMyInfo.text = text; // 기존) 마지막 전투
	}



	#region Ranking
    /// <summary>
    /// For Item, Gacha and GachaRune, the reward data holds an item code in rewardValue01 (hex) and
    /// the count in rewardValue02. Other types hold only a count, in rewardValue01.
    /// </summary>
    public bool isNeedItemCodeType(ServerResourceType SRT)
    {
        return SRT == ServerResourceType.Item || 
			   SRT == ServerResourceType.Gacha ||
			   SRT == ServerResourceType.GachaRune ;
    }
	/// <summary>
	/// Builds the arena view for the league in LastArenaInfo. When LastArenaInfo is null, it
	/// returns after switching LordInfo to the BattleArena menu and setting arena mode, leaving the
	/// slots as OnEnable set them.
	/// </summary>
	public void UpdateArenaWeeklyReward()
	{
		IsArcadeMode = true;

		LordInfoGUI lordInfoGUI = GUIManager.instance.GetWindow(WindowType.LordInfo) as LordInfoGUI;
		if (lordInfoGUI != null)
		{
			lordInfoGUI.InitAsMenu(MenuType.BattleArena);
		}

		if (ArcadeDungeonManager.instance.LastArenaInfo == null)
			return;

		for (int i = 0; i < uiArenaRewardIconParents.Length; i++)
		{
			uiArenaRewardIconParents[i].gameObject.SetActive(true);
		}

		int league = ArcadeDungeonManager.instance.LastArenaInfo.league;
		WidgetGUIPrefabs prefab = GUIManager.instance.GetWindow(WindowType.WidgetGUIPrefabs) as WidgetGUIPrefabs;
		// rewardList supplies the icons, while the single reward supplies only the description
		// text set further down.
		List<ArenaReward> rewardList = ArenaRewardManager.GetAccumulatedReward(ArcadeRewardTabType.WeeklyReward, league);
		ArenaReward reward = ArenaRewardManager.GetReward(ArcadeRewardTabType.WeeklyReward, league);

		#region Have to Initializing
		// Merges entries of the same kind. For example, Gold 100 and Gold 50 become one Gold 150.
		// Items with different codes stay separate, and items with the same code sum their counts.
		List<rewardInfo> rewardInfoList = new List<rewardInfo>();
		for (int i = 0; i < rewardList.Count; i++)
		{
			ContentsRewardTable data = ContentsRewardTableManager.GetRewardByRewardID(rewardList[i].rewradCode01);
			ServerResourceType SRT = (ServerResourceType)data.rewardResType;
			int itemCode = 0, count = 0;
			if(isNeedItemCodeType(SRT))
			{
				itemCode = DataFunc.ConvertHexU32(data.rewardValue01);
				count = DataFunc.ConvertU32(data.rewardValue02);
			}
			else
			{
				itemCode = 0;
				count = DataFunc.ConvertU32(data.rewardValue01);
			}
			// Linear scan of the merged list; at most one existing entry is updated, and the scan
			// stops at the first match.
			bool hasSameType = false;
			for (int j = 0; j < rewardInfoList.Count; j++)
			{
				if (rewardInfoList[j].resourceType == SRT)
				{ 
					if(isNeedItemCodeType(SRT))
					{
						if (rewardInfoList[j].itemCode == itemCode)
						{
							rewardInfoList[j].itemCount += count;
							hasSameType = true; 
							break;
						}
					}
					else
					{
						rewardInfoList[j].itemCount += count;
						hasSameType = true;
						break;
					}

				}
			}

			if (hasSameType == false)
				rewardInfoList.Add( new rewardInfo( SRT, itemCode, count));
		}
		#endregion

		// Reuses the icon at index i when one exists, and otherwise instantiates one and appends
		// it. In both cases the icon is parented under ranking slot i.
		for (int i = 0; i < rewardInfoList.Count; i++)
		{

			ServerResourceType type = rewardInfoList[i].resourceType;
			RewardIcon icon = null;
			if (i >= rewardIconList.Count)
			{
				icon = Instantiate(prefab.rewardIconPrefab) as RewardIcon;
				rewardIconList.Add(icon);
				UtilFunc.SetTransform(icon.gameObject, uiRankingReward4IconParent[i].transform, prefab.itemIconPrefab.transform);
			}
			else
			{
				icon = rewardIconList[i];
				UtilFunc.SetTransform(icon.gameObject, uiRankingReward4IconParent[i].transform, prefab.itemIconPrefab.transform);
			}

			// Only Item, Gacha, Gold and Manastone get a visible icon. GachaRune and other types
			// hide the icon, but their slot is still activated below.
			if (type == ServerResourceType.Item)
			{
				int itemCount = rewardInfoList[i].itemCount;
				Item item = ItemManager.GetItem(rewardInfoList[i].itemCode);
				icon.ShowIconAsItem(item, itemCount, true, true, false, false, false);
				icon.gameObject.SetActive(true);
			}
			else if (type == ServerResourceType.Gacha)
			{
				int itemCount = rewardInfoList[i].itemCount;
				icon.ShowIconAsGacha(RewardType.Gacha, rewardInfoList[i].itemCode, itemCount, true, true, true);
				icon.gameObject.SetActive(true);
			}
			else if (type == ServerResourceType.Gold)
			{
				int item_count = rewardInfoList[i].itemCount;
				icon.ShowIconAsCost(RewardType.Gold, item_count, true, true, true, false, false, false);
				icon.gameObject.SetActive(true);
			}
            else if (type == ServerResourceType.Manastone)
            {
                int item_count = rewardInfoList[i].itemCount;
                icon.ShowIconAsCost(RewardType.ManaStone, item_count, true, true, true, false, false, false);
                icon.gameObject.SetActive(true);
            }
            else
			{
				icon.gameObject.SetActive(false);
			}
			uiRankingReward4IconParent[i].gameObject.SetActive(true);
		}

		// Hides unused slots. For example, two merged rewards leave slots 2 and 3 hidden.
		for (int i = rewardInfoList.Count; i < 4; i++)
		{
			uiRankingReward4IconParent[i].gameObject.SetActive(false);
		}

		uiRankingRewardDesc.text = reward.rewardTitle;

		#region League 정보 셋팅
		// uiCurrentWeekLeague shows the league from LastArenaInfo, and uiNextWeekLeague shows the
		// one from MyArenaInfo. Each is set only when the league is valid and its data exists.
		if (ArcadeDungeonManager.instance != null)
		{
			ArenaInfo myArena = ArcadeDungeonManager.instance.MyArenaInfo;
			if (myArena != null && Global.IsValidValue(myArena.league))
			{
				ArenaLeagueData myData = ArenaLeagueDataManager.GetData(myArena.league);
				if (myData != null)
				{
					uiNextWeekLeague.atlas = AtlasManager.GetAtlasAsAtalsTableSprite(myData.leagueIcon, string.Empty);
					uiNextWeekLeague.spriteName = SpriteManager.GetSpriteAsAtlasTableDisplay(myData.leagueIcon, string.Empty);
				}
			}

			ArenaInfo lastArena = ArcadeDungeonManager.instance.LastArenaInfo;
			if (lastArena != null)
			{
				if (Global.IsValidValue(lastArena.league))
				{
					ArenaLeagueData lastData = ArenaLeagueDataManager.GetData(lastArena.league);
					if (lastData != null)
					{
						uiCurrentWeekLeague.atlas = AtlasManager.GetAtlasAsAtalsTableSprite(lastData.leagueIcon, string.Empty);
						uiCurrentWeekLeague.spriteName = SpriteManager.GetSpriteAsAtlasTableDisplay(lastData.leagueIcon, string.Empty);
					}
				}
				
				// Replaces the PvP texts set in Awake with the last league name and win count.
				uiRankingReward.text = StringTableManager.GetString(UIText.ArenaSeasonReward); // 기존) 랭킹 보상
				uiRankingRewardMyInfo.text = string.Format(StringTableManager.GetString(UIText.ArenaLastLeague), ArcadeDungeonManager.instance.GetLeagueName(lastArena.league)); // 기존) 나의 랭킹
				uiRankingRewardMyInfoValue.text = string.Format(StringTableManager.GetString(UIText.ArenaLastWinCount), lastArena.win_count);

				uiJoinReward.text = StringTableManager.GetString(UIText.ArenaLeagueResult);	// 기존) 참가 보상
				uiJoinRewardMyInfo.text = string.Empty;	// 기존) 마지막 전투
				uiJoinRewardMyInfoValue.text = string.Empty;	// 기존) 등급만 표시 (카운트 제거)

				// Shows the preserved text only when both infos exist and their leagues match; a
				// null MyArenaInfo counts as changed.
				if (myArena != null && lastArena.league == myArena.league)
				{
					uiJoinRewardDesc.text = StringTableManager.GetString(UIText.ArenaLeaguePreserved);// 기존) 승리시 증가 트로피
				}
				else
				{
					uiJoinRewardDesc.text = StringTableManager.GetString(UIText.ArenaLeagueChanged);// 기존) 승리시 증가 트로피
				}
			}

		}
		#endregion

	}
	/// <summary>
	/// Picks one ranking reward from two lookups, one by absolute rank and one by rank rate, then
	/// fills the description and icons. A negative index means no match.
	/// </summary>
	private void UpdateRankingRewardInfo()
	{
		IsArcadeMode = false;

		#region Disalbe Ranking Slot
		foreach (var iconParent in uiRankingReward4IconParent)
		{
			iconParent.gameObject.SetActive(false);
		}
		#endregion

		#region Init Ranking
		int rankConstIndex = PvpRewardManager.instance.GetDataIndexByValue(PVPRewardType.RankConst, PVPManager.instance.seasonRewardInfo.rank);
		int rankRateIndex = PvpRewardManager.instance.GetDataIndexByValue(PVPRewardType.RankRate, PVPManager.instance.seasonRewardInfo.rankRate);
		// Uses whichever index exists, or the lower of the two when both do. For example, 3 and 5
		// give 3, and -1 and 5 give 5. Two -1 values clear both labels and stop.
		int index = rankConstIndex < 0 ? rankRateIndex :
					rankRateIndex < 0 ? rankConstIndex :
										Mathf.Min(rankConstIndex, rankRateIndex);

		if (index < 0)
		{
			uiRankingRewardMyInfoValue.text = string.Empty;
			uiRankingRewardDesc.text = string.Empty;
			return;
		}

		rankingRewardInfo = PvpRewardManager.instance.data[index];

		// With a valid entry, rank > 0 shows the ranking string plus rankRate/100 in percent
		// format (rankRate 146 gives 1.46, about "146 %"). Otherwise the RankInteger text is built
		// for 0 and every '0' character in it becomes '-'. The description's " + " separators
		// become line breaks.
		if (rankingRewardInfo == null)
		{
			uiRankingRewardMyInfoValue.text = string.Empty;
			uiRankingRewardDesc.text = string.Empty;
			return;
		}

		// 랭킹 상세 정보
		if (PVPManager.instance.seasonRewardInfo.rank > 0)
			uiRankingRewardMyInfoValue.text = string.Format("{0} ({1:P})", GameRule.instance.GetRankingString(PVPManager.instance.seasonRewardInfo.rank), PVPManager.instance.seasonRewardInfo.rankRate / 100f);
		else
			uiRankingRewardMyInfoValue.text = string.Format("{0} (0%)", string.Format(StringTableManager.GetString(UIText.RankInteger), 0).Replace('0', '-'));

		// 랭킹 보상 설명
		uiRankingRewardDesc.text = rankingRewardInfo.description.Replace(" + ", "\n");

		// 랭킹 보상 아이콘
		List<RewardIcon> icons = PVPRewardIconManager.instance.GetRewardIcons(rankingRewardInfo);
		// Icons fill slots by index, so more icons than slots would overrun the array. Each icon
		// is recorded for OnDisable.
		if (icons != null && icons.Count > 0)
		{
			GameObject[] iconParents = uiRankingReward4IconParent;
			for (int i = 0; i < icons.Count; i++)
			{
				iconParents[i].gameObject.SetActive(true);
				UtilFunc.SetTransform(icons[i].gameObject, iconParents[i].transform, PVPRewardIconManager.instance.iconOriginTransform);
				icons[i].gameObject.SetActive(true);
				icons[i].ShowIconWithEffect(EffectId.RewardIconEffectSmall, true, true, false);

				rewardIconList.Add(icons[i]);
			}
		}
		#endregion
	}
	#endregion

	#region Join

	/// <summary>
	/// Looks up the grade reward for the season grade. The grade title comes from a separate table;
	/// if that entry is missing, the value label keeps its previous text.
	/// </summary>
	private void UpdateJoinRewardInfo()
	{
		IsArcadeMode = false;

		#region Disalbe Join Slot
		foreach (var iconParent in uiJoinReward4IconParent)
		{
			iconParent.gameObject.SetActive(false);
		}
		#endregion

		#region Init Join
		joinRewardInfo = PvpRewardManager.GetData(PVPManager.instance.seasonRewardInfo.grade);
		if (joinRewardInfo == null)
		{
			uiJoinRewardMyInfoValue.text = string.Empty;
			uiJoinRewardDesc.text = string.Empty;
			return;
		}

		PvPGradeGuide grade = PvPGradeGuideManager.GetData(PVPManager.instance.seasonRewardInfo.grade);
		if (grade != null)
		{
			uiJoinRewardMyInfoValue.text = grade.gradeTitle;
		}

		// 참가 보상 설명
		uiJoinRewardDesc.text = joinRewardInfo.description.Replace(" + ", "\n");

		// 참가 보상 아이콘
		List<RewardIcon> icons = PVPRewardIconManager.instance.GetRewardIcons(joinRewardInfo);
		if (icons != null && icons.Count > 0)
		{
			GameObject[] iconParents = uiJoinReward4IconParent;
			for (int i = 0; i < icons.Count; i++)
			{
				iconParents[i].gameObject.SetActive(true);
				UtilFunc.SetTransform(icons[i].gameObject, iconParents[i].transform, PVPRewardIconManager.instance.iconOriginTransform);
				icons[i].gameObject.SetActive(true);
				icons[i].ShowIconWithEffect(EffectId.RewardIconEffectSmall, true, true, false);

				rewardIconList.Add(icons[i]);
			}
		}
		#endregion
	}
	#endregion
	#endregion

	#region UI Events
	/// <summary>
	/// OK click and the LordInfo buttons all end in OnClosePopup.
	/// </summary>
	private void OnOkButtonPressed(GameObject go)
	{
		SoundManager.PlayTouchSound(UITouchSoundType.ButtonOK);

		OnClosePopup();
	}
	#endregion

	#region UI Callbacks
	/// <summary>
	/// In PvP mode, closing also reports the closed window to EventGenerator; arena mode closes
	/// without notifying.
	/// </summary>
	private void OnClosePopup()
	{
		CloseWindow();

		if(IsArcadeMode == false)
			EventGenerator.instance.UpdatePVPPopupGUIClosed(WindowType.PVPGetReward);

	}
	#endregion
}
