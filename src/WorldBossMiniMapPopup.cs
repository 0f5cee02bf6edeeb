using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The world boss map popup of the lobby (battle phase): the cycle's region, how far the ship has
/// sailed (a voyage a day of the battle phase), the boss's level and HP, and the battle button,
/// which opens the details of the boss's dungeon for the raid (not a practice). The weekly stamp
/// board (OpenWeeklyStampReward) stamps each day's finished voyage; the lobby opens it once the
/// day's rowing is done.
/// </summary>
public class WorldBossMiniMapPopup : WorldBossPopupBaseGUI
{
    [SerializeField]
    private UILabel uiRegionName;
    [SerializeField]
    private UILabel uiVoyageCount;
    [SerializeField]
    private UISlider uiVoyageProgress;
    /// <summary>
    /// The ship's mark on the route, moved from uiRouteStart to uiRouteEnd as the voyage goes on.
    /// </summary>
    [SerializeField]
    private GameObject uiShipMark;
    [SerializeField]
    private GameObject uiRouteStart;
    [SerializeField]
    private GameObject uiRouteEnd;
    [SerializeField]
    private UILabel uiBossLevel;
    [SerializeField]
    private UISlider uiBossHpSlider;
    [SerializeField]
    private UIButton uiBattleButton;

    [SerializeField]
    private GameObject uiWeeklyStampPanel;
    [SerializeField]
    private UILabel uiWeeklyStampTitle;
    [SerializeField]
    private UILabel uiWeeklyStampDesc;
    /// <summary>
    /// One stamp per day of the week's voyage.
    /// </summary>
    [SerializeField]
    private GameObject[] uiStamps;
    [SerializeField]
    private UIButton uiWeeklyStampCloseButton;

    protected override UIText TitleText
    {
        get { return UIText.WorldBossMapTitle; }
    }

    protected override void Awake()
    {
        base.Awake();
        if (uiWeeklyStampTitle != null)
            uiWeeklyStampTitle.text = StringTableManager.GetString(UIText.WorldBossWeeklyStampTitle);

        if (uiBattleButton != null)
        {
            uiBattleButton.titleText = StringTableManager.GetString(UIText.WorldBossBattleButton);
            UIEventListener.Get(uiBattleButton.gameObject).onClick += OnBattleButtonPressed;
        }
        if (uiWeeklyStampCloseButton != null)
        {
            uiWeeklyStampCloseButton.titleText = StringTableManager.GetString(UIText.OK);
            UIEventListener.Get(uiWeeklyStampCloseButton.gameObject).onClick += OnWeeklyStampCloseButtonPressed;
        }
    }

    protected override void OnDestroy()
    {
        if (uiBattleButton != null)
            UIEventListener.Get(uiBattleButton.gameObject).onClick -= OnBattleButtonPressed;
        if (uiWeeklyStampCloseButton != null)
            UIEventListener.Get(uiWeeklyStampCloseButton.gameObject).onClick -= OnWeeklyStampCloseButtonPressed;
        base.OnDestroy();
    }

    /// <summary>
    /// Opens on the map; the stamp board stays closed until asked for.
    /// </summary>
    public override bool OpenWindow()
    {
        bool result = base.OpenWindow();
        if (uiWeeklyStampPanel != null)
            uiWeeklyStampPanel.SetActive(false);
        UpdateDisplay();
        return result;
    }

    /// <summary>
    /// Shows the weekly stamp board over the map: a stamp for each voyage of the week.
    /// </summary>
    public void OpenWeeklyStampReward()
    {
        if (isOpened == false)
            OpenWindow();

        int stampCount = GetWeeklyStampCount();
        if (uiStamps != null)
        {
            for (int i = 0; i < uiStamps.Length; ++i)
            {
                if (uiStamps[i] != null)
                    uiStamps[i].SetActive(i < stampCount);
            }
        }

        if (uiWeeklyStampDesc != null)
        {
            uiWeeklyStampDesc.text = WorldBossRaidManager.instance.isDoneWorldBossToday()
                ? string.Format(StringTableManager.GetString(UIText.WorldBossWeeklyStampDesc), stampCount, GetStampSlotCount())
                : string.Empty;
        }

        if (uiWeeklyStampPanel != null)
            uiWeeklyStampPanel.SetActive(true);
        SoundManager.PlayTouchSound(UITouchSoundType.Popup);
    }

    /// <summary>
    /// Shows the voyage and the boss as they stand now.
    /// </summary>
    public void UpdateDisplay()
    {
        WorldBossRaidManager raid = WorldBossRaidManager.instance;
        WorldBossRaidInfo raidInfo = raid.worldBossRaidInfo;

        RegionData region = RegionDataManager.GetData(raidInfo.cycleRegionId);
        if (uiRegionName != null)
            uiRegionName.text = region != null ? region.regionName : string.Empty;

        int voyageDays = GetVoyageDayCount();
        int voyageCount = Mathf.Min(raidInfo.voyageCount, voyageDays);
        float progress = voyageDays > 0 ? (float)voyageCount / voyageDays : 0f;
        if (uiVoyageCount != null)
            uiVoyageCount.text = string.Format("{0}/{1}", voyageCount, voyageDays);
        if (uiVoyageProgress != null)
            uiVoyageProgress.value = progress;
        if (uiShipMark != null && uiRouteStart != null && uiRouteEnd != null)
            uiShipMark.transform.localPosition = Vector3.Lerp(uiRouteStart.transform.localPosition, uiRouteEnd.transform.localPosition, progress);

        if (uiBossLevel != null)
            uiBossLevel.text = string.Format(StringTableManager.GetString(UIText.InGameLevel), raidInfo.bossLevel);
        if (uiBossHpSlider != null)
            uiBossHpSlider.value = raidInfo.bossMaxHp > 0 ? Mathf.Clamp01((float)raidInfo.bossHp / raidInfo.bossMaxHp) : 0f;

        if (uiBattleButton != null)
            uiBattleButton.isEnabled = CanBattle();
    }

    /// <summary>
    /// The raid may be entered during the battle phase, with the ship afloat, before the ending,
    /// once a day.
    /// </summary>
    private static bool CanBattle()
    {
        WorldBossRaidManager raid = WorldBossRaidManager.instance;
        WorldBossRaidInfo raidInfo = raid.worldBossRaidInfo;
        return raidInfo.cycleState == WorldBossCycleState.Battle
            && raidInfo.endingState == WorldBossEndingState.EndingNone
            && raid.currentShipHp > 0
            && raid.isDoneWorldBossToday() == false;
    }

    /// <summary>
    /// The dungeon of the boss of the cycle: in the cycle's region, the one numbered as the boss's
    /// level, else the first on the route; -1 when the region has none.
    /// </summary>
    public static int GetBossDungeonId()
    {
        WorldBossRaidInfo raidInfo = WorldBossRaidManager.instance.worldBossRaidInfo;
        List<RouteData> routes = RouteDataManager.GetRoutesInRegion(raidInfo.cycleRegionId, false, true);
        if (routes == null || routes.Count == 0)
            return -1;

        foreach (RouteData route in routes)
        {
            DungeonData dungeon = DungeonDataManager.GetData(route.dgId);
            if (dungeon != null && dungeon.dgNo == raidInfo.bossLevel)
                return dungeon.dgId;
        }
        return routes[0].dgId;
    }

    /// <summary>
    /// Days of the battle phase (a voyage a day); at least 1.
    /// </summary>
    private static int GetVoyageDayCount()
    {
        WorldBossRaidInfo raidInfo = WorldBossRaidManager.instance.worldBossRaidInfo;
        if (raidInfo.battleStartDate == DateTime.MinValue || raidInfo.endDate <= raidInfo.battleStartDate)
            return 1;
        return Math.Max(1, (int)Math.Ceiling((raidInfo.endDate - raidInfo.battleStartDate).TotalDays));
    }

    private int GetStampSlotCount()
    {
        return uiStamps != null ? uiStamps.Length : 0;
    }

    /// <summary>
    /// The voyages of the week so far: this week's share of the cycle's voyages (a week being
    /// as many days as the board has stamps).
    /// </summary>
    private int GetWeeklyStampCount()
    {
        int slots = GetStampSlotCount();
        if (slots <= 0)
            return 0;

        int voyageCount = WorldBossRaidManager.instance.worldBossRaidInfo.voyageCount;
        if (voyageCount <= 0)
            return 0;
        int stamps = voyageCount % slots;
        return stamps == 0 ? slots : stamps;
    }

    private void OnBattleButtonPressed(GameObject go)
    {
        int dungeonId = GetBossDungeonId();
        if (CanBattle() == false || Global.IsInvalidValue(dungeonId))
        {
            SoundManager.PlayTouchSound(UITouchSoundType.ButtonCancel);
            if (WorldBossRaidManager.instance.isDoneWorldBossToday())
                AlarmManager.instance.AlarmClientMessage(StringTableManager.GetString(UIText.WorldBossDoneToday));
            return;
        }

        SoundManager.PlaySFX(UISoundType.Button_GoDungeon, gameObject);
        WorldBossRaidManager.instance.isPracticeMode = false;
        CloseWindow();
        GUIManager.instance.dungeonGUIManager.OnEnterDungeonDetail(dungeonId);
    }

    protected override void OnUpdateWorldBoss(WorldBossEvent worldBossEvent)
    {
        switch (worldBossEvent)
        {
            case WorldBossEvent.WorldBossGetWorldBossInfo:
            case WorldBossEvent.WorldBossEnterWorldBossLobbySuccessedEvent:
            case WorldBossEvent.WorldBossGameResultEvent:
            case WorldBossEvent.WorldBossResultRowing:
            case WorldBossEvent.SHIP_INFO:
                UpdateDisplay();
                break;
        }
    }

    private void OnWeeklyStampCloseButtonPressed(GameObject go)
    {
        SoundManager.PlayTouchSound(UITouchSoundType.ButtonOK);
        if (uiWeeklyStampPanel != null)
            uiWeeklyStampPanel.SetActive(false);
    }
}
