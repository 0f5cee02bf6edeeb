using System;
using System.Collections.Generic;

/// <summary>
/// The infinity dungeon (지하감옥) of the current month: the month (yymm), the version of the stage
/// list the server last sent (kept on the device with the stage rows it overwrote), this month's
/// clears and the player's rank. Entry is allowed only while the local stage list is known to be
/// the server's (canEnter); the server's list request (UpdateInfinityDungeonSchedule) decides it.
/// </summary>
public class DungeonInfinityManager
{
    /// <summary>
    /// ES2 identifier of the saved stage list (version, month, rows).
    /// </summary>
    private static readonly string CachePath = UtilFunc.SFWSaveFilePath(SFWSaveDataType.SFWUserData, "infinityDungeonData");

    /// <summary>
    /// What SaveInfinityDungeonData keeps on the device.
    /// </summary>
    public class LocalCache
    {
        public int version;
        public int yymm;
        public List<InfinityDungeonData> rows = new List<InfinityDungeonData>();
    }

    public static DungeonInfinityManager instance = new DungeonInfinityManager();

    /// <summary>
    /// Version of the stage list (system_infinity_update_idx); 0 while the shipped table is used.
    /// </summary>
    public int infinityDungeonSystemListVersion;

    /// <summary>
    /// The difficulty the ranking is asked for.
    /// </summary>
    public DungeonInfinityLevelType currentInfinityLevelType = DungeonInfinityLevelType.Normal;

    /// <summary>
    /// The player's rank, one-based; -1 when not ranked.
    /// </summary>
    public int infinityMyRank = -1;

    /// <summary>
    /// True once the month changed to a new season, until the list reply is read again.
    /// </summary>
    public bool isShowNewSeason;

    /// <summary>
    /// Whether the infinity dungeon may be entered: the local stage list was verified against, or
    /// saved from, the server's. A blocked or dropped list clears it.
    /// </summary>
    public bool canEnter;

    /// <summary>
    /// Whether the next floor may be entered after this game; false once the server's month moved
    /// on during the game.
    /// </summary>
    public bool canEtnerNextDungeon = true;

    /// <summary>
    /// This month's clears, by dungeon id.
    /// </summary>
    public Dictionary<int, DungeonClear> infinityClears = new Dictionary<int, DungeonClear>();

    private int _yymm;

    /// <summary>
    /// True between UpdateInfinityDungeonSchedule and the list reply's outcome.
    /// </summary>
    private bool isWaitingEnter;

    public DungeonInfinityManager()
    {
        _yymm = GetCurrentYYMM();
    }

    /// <summary>
    /// The month of the infinity dungeon as yymm (2405 is May 2024); at first the month of the
    /// server's clock. A different month is a new season: last month's clears, rank and ranking
    /// are dropped.
    /// </summary>
    public int yymm
    {
        get { return _yymm; }
        set
        {
            if (value == _yymm)
                return;

            bool isNewSeason = _yymm > 0 && value > 0;
            _yymm = value;
            if (isNewSeason)
            {
                isShowNewSeason = true;
                infinityMyRank = -1;
                ClearInfinityClearRecord();
                DungeonInfinityRankingManager.instance.Clear();
            }
        }
    }

    #region Clears

    /// <summary>
    /// Keeps a cleared floor of this month (dg_code is the dungeon's hex code).
    /// </summary>
    public void AddDungeonClear(InfinityClear info)
    {
        if (info == null)
            return;

        int dungeonId = DataFunc.ConvertHexU32(info.dg_code);
        if (Global.IsInvalidValue(dungeonId))
            return;

        DungeonClear clear;
        if (infinityClears.TryGetValue(dungeonId, out clear))
        {
            clear.clearCount++;
            return;
        }

        clear = new DungeonClear();
        clear.dungeonID = dungeonId;
        clear.clearCount = 1;
        infinityClears.Add(dungeonId, clear);
    }

    /// <summary>
    /// This month's clear of a floor; null when not cleared this month.
    /// </summary>
    public DungeonClear GetDungeonClear(int dungeonId)
    {
        DungeonClear clear;
        return infinityClears.TryGetValue(dungeonId, out clear) ? clear : null;
    }

    public void ClearInfinityClearRecord()
    {
        infinityClears.Clear();
    }

    /// <summary>
    /// A game starts: the flags of the last one are dropped.
    /// </summary>
    public void ClearGameFlag()
    {
        canEtnerNextDungeon = true;
    }

    #endregion

    #region Stage list

    /// <summary>
    /// Asks the server for this month's stage list (sending the version held), to enter the
    /// infinity dungeon: when the reply leaves a verified or new list, EnterInfinityDungeonRegion
    /// is raised; when it blocks entry, EnterPreventByNotUpdate is raised again with the alarm on.
    /// </summary>
    public void UpdateInfinityDungeonSchedule()
    {
        if (isWaitingEnter == false)
        {
            isWaitingEnter = true;
            EventGenerator.instance.OnInfinityDungeonEvent += OnInfinityDungeonEvent;
        }

        if (NetworkManager.instance.SendInfinityDungeonList(yymm, infinityDungeonSystemListVersion) == false)
            StopWaitingEnter();
    }

    /// <summary>
    /// Puts the stage list saved on the device back over the table, when it was saved for this
    /// month with as many rows as the table has; otherwise the shipped table and version 0 stay.
    /// </summary>
    public void LoadInfinityDungeonSchedule()
    {
        LocalCache cache = ReadCache();
        if (cache == null || cache.rows == null || cache.yymm != yymm)
            return;

        InfinityDungeonData[] rows = InfinityDungeonDataManager.instance.data;
        if (cache.rows.Count != rows.Length || cache.rows.Exists(row => row == null))
            return;

        for (int i = 0; i < rows.Length; i++)
        {
            rows[i].stageId = cache.rows[i].stageId;
            rows[i].mapPrefeb = cache.rows[i].mapPrefeb;
            rows[i].miNo = cache.rows[i].miNo;
        }

        infinityDungeonSystemListVersion = cache.version;
    }

    /// <summary>
    /// Keeps the stage list the server sent (version, month and rows) on the device; the list is
    /// the server's now, so the dungeon may be entered.
    /// </summary>
    public void SaveInfinityDungeonData()
    {
        LocalCache cache = new LocalCache();
        cache.version = infinityDungeonSystemListVersion;
        cache.yymm = yymm;
        foreach (InfinityDungeonData row in InfinityDungeonDataManager.instance.data)
        {
            InfinityDungeonData copy = new InfinityDungeonData();
            copy.stageId = row.stageId;
            copy.mapPrefeb = row.mapPrefeb;
            copy.miNo = row.miNo;
            cache.rows.Add(copy);
        }

        ES2.Save(cache, CachePath);
        canEnter = true;
    }

    /// <summary>
    /// Whether the stage list held may be played this month: every stage row names a stage and a
    /// map, and the schedule has stages for the month. The outcome decides canEnter.
    /// </summary>
    public bool VerificationInfinityDungeon()
    {
        InfinityDungeonData[] rows = InfinityDungeonDataManager.instance.data;
        bool isValid = rows != null && rows.Length > 0;
        if (isValid)
        {
            foreach (InfinityDungeonData row in rows)
            {
                if (row == null || row.stageId <= 0 || Global.IsInvalidValue(row.mapPrefeb))
                {
                    isValid = false;
                    break;
                }
            }
        }

        if (isValid)
        {
            int month = yymm % 100;
            isValid = Array.Exists(InfinityDungeonScheduleManager.instance.data, schedule => schedule.stageMonth == month);
        }

        canEnter = isValid;
        return isValid;
    }

    /// <summary>
    /// Drops the stage list kept on the device and goes back to the shipped table (version 0); the
    /// dungeon may not be entered until the server's list is taken again.
    /// </summary>
    public void ClearLocalCache()
    {
        ES2.Delete(CachePath);
        infinityDungeonSystemListVersion = 0;
        InfinityDungeonDataManager.instance = new InfinityDungeonDataManager();
        canEnter = false;
    }

    #endregion

    private void OnInfinityDungeonEvent(InfinityDungeonEvent dungeonEvent, bool isShowAlram)
    {
        if (dungeonEvent == InfinityDungeonEvent.UpdateInifnityData)
        {
            StopWaitingEnter();
            if (canEnter)
                EventGenerator.instance.UpdateInfinityDungeonEvent(InfinityDungeonEvent.EnterInfinityDungeonRegion);
        }
        else if (dungeonEvent == InfinityDungeonEvent.EnterPreventByNotUpdate)
        {
            StopWaitingEnter();
            if (isShowAlram == false)
                EventGenerator.instance.UpdateInfinityDungeonEvent(InfinityDungeonEvent.EnterPreventByNotUpdate, true);
        }
    }

    private void StopWaitingEnter()
    {
        if (isWaitingEnter == false)
            return;

        isWaitingEnter = false;
        EventGenerator.instance.OnInfinityDungeonEvent -= OnInfinityDungeonEvent;
    }

    private static LocalCache ReadCache()
    {
        if (ES2.Exists(CachePath) == false)
            return null;
        return ES2.Load<LocalCache>(CachePath);
    }

    /// <summary>
    /// The month now by the server's clock, in the game's time zone, as yymm.
    /// </summary>
    private static int GetCurrentYYMM()
    {
        DateTime now = UtilFunc.GetUtcNow().AddMinutes(-UtilFunc.GetGameTimeZoneOffset());
        return (now.Year % 100) * 100 + now.Month;
    }
}
