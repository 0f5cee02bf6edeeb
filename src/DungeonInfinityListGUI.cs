/*
 * Awake labels each difficulty tab and hooks its click, and OnDestroy unhooks it. A tab click goes
 * through SetInfinityLevel, which writes the difficulty into DungeonInfinityManager.instance and
 * then redraws the tabs, the region info and, while activated, the base list. The difficulty
 * level, month (yymm) and rank all live on that manager, so this window only reads them back.
 * Activate and UpdateRegionInfo refresh the time left and the rank after the base work, and Update
 * keeps the time left current between those calls.
 */
using System;
using UnityEngine;

/// <summary>
/// The infinity dungeon's map in the dungeon list window: the floors of the month at one
/// difficulty (tabs Normal, Hard, Hell: DungeonInfinityManager.currentInfinityLevelType), each
/// reached once the floor before it is cleared this month, with the time left until the month's
/// floors are renewed and the player's rank.
/// </summary>
public class DungeonInfinityListGUI : DungeonListGUI
{
    /// <summary>
    /// One tab per DungeonInfinityLevelType, in its order.
    /// </summary>
    [SerializeField]
    private SpriteOnOff[] uiLevelTabs;
    [SerializeField]
    private UILabel uiLevelTitle;
    [SerializeField]
    private UILabel uiInitTimeTitle;
    [SerializeField]
    private UILabel uiInitTime;
    [SerializeField]
    private UILabel uiMyRankTitle;
    [SerializeField]
    private UILabel uiMyRank;

    /// <summary>
    /// Seconds gathered since the last time-left refresh; Update empties it on every refresh.
    /// </summary>
    private float elapsedTimeUpdate;

    private void Awake()
    {
        if (uiLevelTitle != null)
            uiLevelTitle.text = StringTableManager.GetString(UIText.InfinityDungeonLevelTitle);
        if (uiInitTimeTitle != null)
            uiInitTimeTitle.text = StringTableManager.GetString(UIText.InfinityDungeonInitTimeTitle);
        if (uiMyRankTitle != null)
            uiMyRankTitle.text = StringTableManager.GetString(UIText.WorldBossMyRankText);

        if (uiLevelTabs != null)
        {
            for (int i = 0; i < uiLevelTabs.Length; ++i)
            {
                if (uiLevelTabs[i] == null)
                    continue;
                // Tab index i is taken as the level's enum value (Normal 0, Hard 1, Hell 2), so
                // tabs past Hell get the empty name from GetLevelName.
                uiLevelTabs[i].SetLabel(GetLevelName((DungeonInfinityLevelType)i));
                // The handler added here is removed in OnDestroy for every tab that is not null.
                UIEventListener.Get(uiLevelTabs[i].gameObject).onClick += OnLevelTabPressed;
            }
        }
    }

    private void OnDestroy()
    {
        if (uiLevelTabs == null)
            return;

        for (int i = 0; i < uiLevelTabs.Length; ++i)
        {
            if (uiLevelTabs[i] != null)
                UIEventListener.Get(uiLevelTabs[i].gameObject).onClick -= OnLevelTabPressed;
        }
    }

    /// <summary>
    /// The time left is counted down once a second.
    /// </summary>
    private void Update()
    {
        elapsedTimeUpdate += Time.deltaTime;
        if (elapsedTimeUpdate < 1f)
            return;
        // Resetting to zero rather than subtracting a second drops the overshoot: a frame landing
        // at 1.03 s makes the next refresh come a full second after that frame.
        elapsedTimeUpdate = 0f;
        UpdateInitTime();
    }

    public override void Activate()
    {
        // The tab states follow the manager's level before the base list is built.
        UpdateLevelTabs();
        base.Activate();
        UpdateInitTime();
        UpdateMyRank();
    }

    public override void UpdateRegionInfo()
    {
        base.UpdateRegionInfo();
        UpdateInitTime();
        UpdateMyRank();
    }

    protected override bool isLevelFiltered
    {
        get { return true; }
    }

    protected override int GetDungeonLevel()
    {
        // The level is the manager's difficulty as its enum index, so the tabs and the list share
        // one source.
        return (int)DungeonInfinityManager.instance.currentInfinityLevelType;
    }

    /// <summary>
    /// Shows another difficulty: its floors and how far they are cleared.
    /// </summary>
    public void SetInfinityLevel(DungeonInfinityLevelType levelType)
    {
        DungeonInfinityManager.instance.currentInfinityLevelType = levelType;
        UpdateLevelTabs();
        UpdateRegionInfo();
        // While inactive only the data is refreshed; the base list is rebuilt the next time
        // Activate runs.
        if (isActivated)
            base.Activate();
    }

    private void UpdateLevelTabs()
    {
        if (uiLevelTabs == null)
            return;

        int level = GetDungeonLevel();
        for (int i = 0; i < uiLevelTabs.Length; ++i)
        {
            if (uiLevelTabs[i] != null)
                uiLevelTabs[i].state = i == level ? ButtonState.On : ButtonState.Off;
        }
    }

    /// <summary>
    /// The floors are renewed when the month (DungeonInfinityManager.yymm, in the game's time
    /// zone) ends.
    /// </summary>
    private void UpdateInitTime()
    {
        if (uiInitTime == null)
            return;

        int yymm = DungeonInfinityManager.instance.yymm;
        if (yymm <= 0)
        {
            uiInitTime.text = string.Empty;
            return;
        }

        // The month is clamped to 1..12, so a bad yymm cannot throw here. For yymm 2412 this gives
        // year 2000+24 and month 12, and AddMonths(1) then rolls to month 1 of the next year.
        DateTime monthStart = new DateTime(2000 + yymm / 100, Math.Max(1, Math.Min(12, yymm % 100)), 1);
        uiInitTime.text = UtilFunc.GetInfinityGMTTimeString(monthStart.AddMonths(1), 0);
    }

    private void UpdateMyRank()
    {
        if (uiMyRank == null)
            return;

        int rank = DungeonInfinityManager.instance.infinityMyRank;
        // A rank of 0 or -1 (not ranked) shows "-".
        uiMyRank.text = rank <= 0 ? "-" : GameRule.instance.GetRankingString(rank);
    }

    private void OnLevelTabPressed(GameObject go)
    {
        for (int i = 0; i < uiLevelTabs.Length; ++i)
        {
            // The clicked object is matched to its tab to find the index.
            if (uiLevelTabs[i] == null || uiLevelTabs[i].gameObject != go)
                continue;

            // A press on a tab past Hell or on the current tab does nothing, so it plays no sound
            // and causes no reload.
            if (i > (int)DungeonInfinityLevelType.Hell || i == GetDungeonLevel())
                return;

            SoundManager.PlayTouchSound(UITouchSoundType.ButtonOK);
            SetInfinityLevel((DungeonInfinityLevelType)i);
            return;
        }
    }

    private static string GetLevelName(DungeonInfinityLevelType levelType)
    {
        switch (levelType)
        {
            case DungeonInfinityLevelType.Normal:
                return StringTableManager.GetString(UIText.InfinityDungeonLevelNormal);
            case DungeonInfinityLevelType.Hard:
                return StringTableManager.GetString(UIText.InfinityDungeonLevelHard);
            case DungeonInfinityLevelType.Hell:
                return StringTableManager.GetString(UIText.InfinityDungeonLevelHell);
            default:
                return string.Empty;
        }
    }
}
