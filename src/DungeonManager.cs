using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The player's dungeon progress: which dungeons are cleared (best score and grade) or were tried
/// and lost, the region and dungeon being looked at, each region's clear state, and the dungeons
/// newly opened and not looked at yet (kept on the device). The clear list comes from the server
/// at login (GET_CLEAR_STAGE) and grows with each result.
/// </summary>
public class DungeonManager
{
    /// <summary>
    /// ES2 identifier of the dungeons opened and not looked at yet.
    /// </summary>
    private static readonly string NewOpenDungeonsPath = UtilFunc.SFWSaveFilePath(SFWSaveDataType.SFWUserData, "newOpenDungeons");

    /// <summary>
    /// PlayerPrefs key of the difficulty level last chosen in a dungeon list.
    /// </summary>
    private const string DungeonLevelKey = "DungeonLevelData";

    /// <summary>
    /// Region types whose dungeons show the new mark only while they are in the new-open list:
    /// the dungeon detail removes them from it (DungeonDetailInfoGUI).
    /// </summary>
    private static readonly RegionType[] NewOpenListRegionTypes =
    {
        RegionType.LostIsland, RegionType.DailyDungeon, RegionType.TicketDungeon, RegionType.Defense,
    };

    public static DungeonManager instance = new DungeonManager();

    public int curDungeonId = -1;
    public int curRegionId = -1;

    /// <summary>
    /// The routes of the current region in route order, hidden (event mission) routes included;
    /// the lists filter those themselves. Empty while no region is chosen.
    /// </summary>
    public List<RouteData> routeDatas = new List<RouteData>();

    /// <summary>
    /// The dungeon whose detail was opened last (SetCurrentDungeon); the lists scroll to it when
    /// their region has no dungeon left to play.
    /// </summary>
    public int recentDungeonDetail = -1;

    /// <summary>
    /// The last tower of god event dungeon chosen; the event tower list opens at its level.
    /// </summary>
    public int lastSeenEventTowerDungeon = -1;

    /// <summary>
    /// The dungeon a monster's detail sent the player to for a material; -1 when none. The lists
    /// clear it when left.
    /// </summary>
    public int targetMaterialDungeonID = -1;

    /// <summary>
    /// What a guild raid start spends (res_type).
    /// </summary>
    public ServerResourceType guildRaidResourceType = ServerResourceType.Stamina;

    /// <summary>
    /// The furthest world map region and dungeon the player has reached (FindLastRegionAndDungeon).
    /// </summary>
    public int lastRegionId = -1;
    public int lastDungeonId = -1;

    /// <summary>
    /// Clear records by dungeon id.
    /// </summary>
    public Dictionary<int, DungeonClear> dungeonClears = new Dictionary<int, DungeonClear>();

    /// <summary>
    /// Dungeons played and never cleared (clear count 0), by dungeon id.
    /// </summary>
    public Dictionary<int, ClearStageInfo> dungeonClearFails = new Dictionary<int, ClearStageInfo>();

    /// <summary>
    /// Clear state of each region, made when first asked for.
    /// </summary>
    public Dictionary<int, RegionClear> regionClears = new Dictionary<int, RegionClear>();

    /// <summary>
    /// Today's clears of each dungeon (DungeonClear daily counts); emptied by the daily reset.
    /// </summary>
    public Dictionary<int, int> dailyDungeonClearCounts = new Dictionary<int, int>();

    /// <summary>
    /// Dungeons opened and not looked at yet, in the order they opened.
    /// </summary>
    public List<int> newOpenDungeons;

    /// <summary>
    /// New-open lost island dungeons the lost island popup has already told about.
    /// </summary>
    private HashSet<int> alarmedLostIslandDungeons = new HashSet<int>();

    public DungeonManager()
    {
        newOpenDungeons = LoadNewOpenDungeons();
    }

    public DungeonData curDungeon
    {
        get { return DungeonDataManager.GetData(curDungeonId); }
    }

    /// <summary>
    /// The current region's row; null while no region (or one the table lacks) is chosen.
    /// </summary>
    public RegionData CurRegion
    {
        get { return RegionDataManager.GetData(curRegionId); }
    }

    #region Current region and dungeon

    /// <summary>
    /// Chooses the dungeon whose detail is shown and played; its region becomes the current one.
    /// </summary>
    public void SetCurrentDungeon(int dungeonId)
    {
        curDungeonId = dungeonId;

        DungeonData dungeon = DungeonDataManager.GetData(dungeonId);
        if (dungeon == null)
            return;

        if (dungeon.regionId != curRegionId)
            SetCurrentRegion(dungeon.regionId);

        recentDungeonDetail = dungeonId;
        if (GameRule.instance.IsTOGEventRegion(dungeon.regionId))
            lastSeenEventTowerDungeon = dungeonId;
    }

    /// <summary>
    /// Chooses the region whose dungeon list is shown and loads its routes.
    /// </summary>
    public void SetCurrentRegion(int regionId)
    {
        curRegionId = regionId;

        List<RouteData> routes = RouteDataManager.GetRoutesInRegion(regionId, true, true);
        routeDatas = routes != null ? routes : new List<RouteData>();
    }

    /// <summary>
    /// Finds how far the player has come on the world map: the last normal region that may be
    /// entered, and there the dungeon to play next (or the last one when all are cleared). With
    /// no region chosen yet, that one becomes the current one.
    /// </summary>
    public void FindLastRegionAndDungeon()
    {
        lastRegionId = -1;
        lastDungeonId = -1;

        foreach (RegionData region in GetRegionAsRegionGroup(RegionType.Normal, true))
        {
            int dungeonId = GetLastPossibleDungeonInRegion(region.regionId, false);
            if (Global.IsInvalidValue(dungeonId))
                continue;

            lastRegionId = region.regionId;
            lastDungeonId = dungeonId;
        }

        if (Global.IsInvalidValue(lastRegionId) || RegionDataManager.GetData(curRegionId) != null)
            return;

        SetCurrentRegion(lastRegionId);
        curDungeonId = lastDungeonId;
    }

    /// <summary>
    /// The regions of one kind in their order on the map (regionNo). possibleOnly keeps those the
    /// player may enter (GameRule.PossibleEnterRegion). Never null.
    /// </summary>
    public List<RegionData> GetRegionAsRegionGroup(RegionType regionType, bool possibleOnly)
    {
        List<RegionData> regions = new List<RegionData>();
        foreach (RegionData region in RegionDataManager.instance.data)
        {
            if (region.regionType != (int)regionType)
                continue;

            if (possibleOnly && GameRule.PossibleEnterRegion(region.regionId) == false)
                continue;

            regions.Add(region);
        }

        regions.Sort(CompareRegionOrder);
        return regions;
    }

    /// <summary>
    /// The first dungeon on the route of each region of one kind, in map order: the dungeons that
    /// open when the kind's menu does.
    /// </summary>
    public List<int> GetFirstDungeonsAsRegionGroup(RegionType regionType)
    {
        List<int> dungeons = new List<int>();
        foreach (RegionData region in GetRegionAsRegionGroup(regionType, false))
        {
            List<RouteData> routes = RouteDataManager.GetRoutesInRegion(region.regionId, false, true);
            if (routes == null)
                continue;

            // The route's start: the one no dungeon of the same region leads to, else the first.
            RouteData first = routes.Find(route => IsRouteStartInRegion(route, region.regionId));
            if (first == null)
                first = routes[0];

            dungeons.Add(first.dgId);
        }
        return dungeons;
    }

    /// <summary>
    /// The region before this one among the regions of its kind (map order); -1 at the first.
    /// </summary>
    public int PreviousRegionAtRegionID(int regionId)
    {
        List<RegionData> regions = GetSameKindRegions(regionId);
        int index = regions.FindIndex(region => region.regionId == regionId);
        if (index <= 0)
            return -1;
        return regions[index - 1].regionId;
    }

    /// <summary>
    /// The region after this one among the regions of its kind (map order); -1 at the last.
    /// </summary>
    public int NextRegionAtRegionID(int regionId)
    {
        List<RegionData> regions = GetSameKindRegions(regionId);
        int index = regions.FindIndex(region => region.regionId == regionId);
        if (index < 0 || index + 1 >= regions.Count)
            return -1;
        return regions[index + 1].regionId;
    }

    /// <summary>
    /// The dungeons of a region, in the table's order, as a new list the caller may change.
    /// </summary>
    public List<DungeonData> GetDungeonsInRegion(DungeonRegion region)
    {
        int regionId = (int)region;
        List<DungeonData> dungeons = new List<DungeonData>();
        foreach (DungeonData dungeon in DungeonDataManager.instance.data)
        {
            if (dungeon.regionId == regionId)
                dungeons.Add(dungeon);
        }
        return dungeons;
    }

    /// <summary>
    /// Walks the region's route in order (hidden event mission routes only once the dungeon before
    /// them is cleared) and stops at the first dungeon not cleared that the route reaches: the one
    /// to play next. onlyNotCleared: -1 when every reachable dungeon is cleared; otherwise the last
    /// cleared one is returned then. -1 for a region without routes or one not reached.
    /// </summary>
    public int GetLastPossibleDungeonInRegion(int regionId, bool onlyNotCleared)
    {
        List<RouteData> routes = RouteDataManager.GetRoutesInRegion(regionId, true, true);
        if (routes == null)
            return -1;

        int lastCleared = -1;
        foreach (RouteData route in routes)
        {
            DungeonData dungeon = DungeonDataManager.GetData(route.dgId);
            if (dungeon == null)
                continue;

            if (dungeon.dgType == (byte)DungeonType.EventMission && isClearDungeon(route.predgId) == false)
                continue;

            if (isClearDungeon(route.dgId))
            {
                lastCleared = route.dgId;
                continue;
            }

            if (GameRule.CheckDungeonClearOrRoute(route.dgId))
                return route.dgId;
        }

        return onlyNotCleared ? -1 : lastCleared;
    }

    #endregion

    #region Clear records

    /// <summary>
    /// The number of dungeons with a clear record.
    /// </summary>
    public int GetDungeonClearCount()
    {
        return dungeonClears.Count;
    }

    /// <summary>
    /// Keeps a cleared stage of the server's list as a new record (replacing one of the same
    /// dungeon) and returns it. A stage without a readable code is returned unkept (dungeonID -1).
    /// </summary>
    public DungeonClear AddDungeonClear(ClearStageInfo info)
    {
        int dungeonId = DataFunc.ConvertHexU32(info.dg_code);

        DungeonClear clear = new DungeonClear();
        if (Global.IsInvalidValue(dungeonId))
        {
            clear.dungeonID = Global.INVALID_VALUE;
            return clear;
        }

        clear.dungeonID = dungeonId;
        clear.dungeonScore = info.score;
        clear.scoreGrade = info.score_type;
        clear.clearCount = info.clear_cnt > 0 ? info.clear_cnt : 1;

        dungeonClears[dungeonId] = clear;
        dungeonClearFails.Remove(dungeonId);
        return clear;
    }

    /// <summary>
    /// Writes a cleared stage into its record, made when the dungeon had none. The score and grade
    /// are taken as given (the result path merges them with the record first). A clear count from
    /// the server replaces the one kept; a stage made here (count 0) is one more clear. The
    /// dungeon leaves the fail list.
    /// </summary>
    public DungeonClear UpdateDungeonClear(ClearStageInfo info)
    {
        int dungeonId = DataFunc.ConvertHexU32(info.dg_code);

        DungeonClear clear;
        if (dungeonClears.TryGetValue(dungeonId, out clear) == false)
            return AddDungeonClear(info);

        clear.dungeonScore = info.score;
        clear.scoreGrade = info.score_type;
        if (info.clear_cnt > 0)
            clear.clearCount = info.clear_cnt;
        else
            clear.clearCount++;

        dungeonClearFails.Remove(dungeonId);
        return clear;
    }

    /// <summary>
    /// A DungeonClear daily count stands for one more clear of its dungeon today; counts of
    /// other types are ignored.
    /// </summary>
    public void UpdateDungeonClear(DailyCountInfo info)
    {
        if (info == null || info.daily_type != LimitCountType.DungeonClear)
            return;

        int dungeonId = DataFunc.ConvertHexU32(info.daily_code);
        if (Global.IsInvalidValue(dungeonId))
            return;

        int count;
        dailyDungeonClearCounts.TryGetValue(dungeonId, out count);
        dailyDungeonClearCounts[dungeonId] = count + 1;
    }

    /// <summary>
    /// Keeps a dungeon played and not cleared; a cleared dungeon has no fail entry.
    /// </summary>
    public void AddDungeonClearFail(ClearStageInfo info)
    {
        int dungeonId = DataFunc.ConvertHexU32(info.dg_code);
        if (Global.IsInvalidValue(dungeonId) || dungeonClears.ContainsKey(dungeonId))
            return;

        dungeonClearFails[dungeonId] = info;
    }

    public void ClearDungeonClearFail()
    {
        dungeonClearFails.Clear();
    }

    /// <summary>
    /// The clear record of a dungeon; null when it was never cleared.
    /// </summary>
    public DungeonClear GetDungeonClear(int dungeonId)
    {
        DungeonClear clear;
        return dungeonClears.TryGetValue(dungeonId, out clear) ? clear : null;
    }

    /// <summary>
    /// Whether the dungeon is cleared. checkInfinityRecord: a dungeon of an infinity region counts
    /// as cleared when this month's infinity record has it (DungeonInfinityManager), as infinity
    /// clears are kept there only.
    /// </summary>
    public bool isClearDungeon(int dungeonId, bool checkInfinityRecord = true)
    {
        if (Global.IsInvalidValue(dungeonId))
            return false;

        if (dungeonClears.ContainsKey(dungeonId))
            return true;

        if (checkInfinityRecord)
        {
            DungeonData dungeon = DungeonDataManager.GetData(dungeonId);
            if (dungeon != null && GameRule.instance.IsInfinityDungeon(dungeon.regionId))
                return DungeonInfinityManager.instance.GetDungeonClear(dungeonId) != null;
        }

        return false;
    }

    /// <summary>
    /// Whether the player has been to the dungeon: cleared it or tried it. A dungeon opened and not
    /// looked at yet is not; in the regions whose new marks follow the new-open list (lost island,
    /// daily, ticket, defense) a dungeon that left the list counts as seen.
    /// </summary>
    public bool IsPlayedDungeon(int dungeonId)
    {
        if (isClearDungeon(dungeonId) || dungeonClearFails.ContainsKey(dungeonId))
            return true;

        if (newOpenDungeons.Contains(dungeonId))
            return false;

        DungeonData dungeon = DungeonDataManager.GetData(dungeonId);
        if (dungeon == null)
            return false;

        RegionData region = RegionDataManager.GetData(dungeon.regionId);
        return region != null && System.Array.IndexOf(NewOpenListRegionTypes, (RegionType)region.regionType) >= 0;
    }

    #endregion

    #region Region clear

    /// <summary>
    /// The clear state of a region, made when first asked for.
    /// </summary>
    public RegionClear GetRegionClear(int regionId)
    {
        RegionClear regionClear;
        if (regionClears.TryGetValue(regionId, out regionClear) == false)
        {
            regionClear = new RegionClear(regionId);
            regionClears.Add(regionId, regionClear);
        }
        return regionClear;
    }

    /// <summary>
    /// Works out how far the region is cleared at one difficulty level: the share of its dungeons
    /// of that level (hidden event mission dungeons left out) that are cleared, 0 to 1. Without a
    /// level (-1), the current dungeon's level when it is in the region, else the level last
    /// chosen in the list.
    /// </summary>
    public RegionClear UpdateRegionClearData(int regionId, int dungeonLevel = -1)
    {
        RegionClear regionClear = GetRegionClear(regionId);

        if (dungeonLevel < 0)
        {
            DungeonData dungeon = curDungeon;
            dungeonLevel = (dungeon != null && dungeon.regionId == regionId) ? dungeon.miNo : GetDungeonLevelData();
        }

        int total = 0;
        int cleared = 0;
        List<RouteData> routes = RouteDataManager.GetRoutesInRegion(regionId, false, true);
        if (routes != null)
        {
            foreach (RouteData route in routes)
            {
                DungeonData dungeon = DungeonDataManager.GetData(route.dgId);
                if (dungeon == null || dungeon.miNo != dungeonLevel)
                    continue;

                total++;
                if (isClearDungeon(route.dgId))
                    cleared++;
            }
        }

        regionClear.progressRate = total > 0 ? (float)cleared / total : 0f;
        return regionClear;
    }

    /// <summary>
    /// A new day (period Daily): today's region and dungeon clear counts start again. Other
    /// periods keep nothing here.
    /// </summary>
    public void ResetDaliyData(LimitCountPeriodType periodType)
    {
        if (periodType != LimitCountPeriodType.Daily)
            return;

        foreach (RegionClear regionClear in regionClears.Values)
            regionClear.clearCount = 0;

        dailyDungeonClearCounts.Clear();
    }

    #endregion

    #region Dungeon level

    /// <summary>
    /// The difficulty level last chosen in a dungeon list, no higher than the current region's
    /// highest level.
    /// </summary>
    public int GetDungeonLevelData()
    {
        int level = PlayerPrefs.GetInt(DungeonLevelKey, 0);
        RegionData region = CurRegion;
        if (region != null && level > region.miNo)
            level = region.miNo;
        return level < 0 ? 0 : level;
    }

    public void SaveDungeonLevelData(int level)
    {
        PlayerPrefs.SetInt(DungeonLevelKey, level);
        PlayerPrefs.Save();
    }

    #endregion

    #region New dungeons

    /// <summary>
    /// A dungeon just opened: it shows the new mark until looked at. The list is saved at once.
    /// </summary>
    public void SaveNewDungeon(int dungeonId)
    {
        if (Global.IsInvalidValue(dungeonId) || newOpenDungeons.Contains(dungeonId) || isClearDungeon(dungeonId))
            return;

        newOpenDungeons.Add(dungeonId);
        SaveNewDungeonCurrent();
    }

    /// <summary>
    /// The dungeon was looked at; SaveNewDungeonCurrent keeps the change.
    /// </summary>
    public void RemoveNewOpenDungeonList(int dungeonId)
    {
        newOpenDungeons.Remove(dungeonId);
        alarmedLostIslandDungeons.Remove(dungeonId);
    }

    /// <summary>
    /// Saves the new-open list as it is now.
    /// </summary>
    public void SaveNewDungeonCurrent()
    {
        ES2.Save(new List<int>(newOpenDungeons), NewOpenDungeonsPath);
    }

    /// <summary>
    /// Tells the player once about lost island dungeons that opened and were not looked at yet,
    /// when the lost island is open.
    /// </summary>
    public void OpenLostIslandAlramPopup()
    {
        if (GameRule.CanOpenMenuByDungeonClear(MenuLockType.LostIsland) == false)
            return;

        bool hasNew = false;
        foreach (int dungeonId in newOpenDungeons)
        {
            DungeonData dungeon = DungeonDataManager.GetData(dungeonId);
            if (dungeon == null || alarmedLostIslandDungeons.Contains(dungeonId))
                continue;

            RegionData region = RegionDataManager.GetData(dungeon.regionId);
            if (region == null || region.regionType != (int)RegionType.LostIsland)
                continue;

            alarmedLostIslandDungeons.Add(dungeonId);
            hasNew = true;
        }

        if (hasNew)
            AlarmManager.instance.AlarmClientMessage(StringTableManager.GetStringAtValue(9255));
    }

    private static List<int> LoadNewOpenDungeons()
    {
        if (ES2.Exists(NewOpenDungeonsPath))
        {
            List<int> saved = ES2.Load<List<int>>(NewOpenDungeonsPath);
            if (saved != null)
                return saved;
        }
        return new List<int>();
    }

    #endregion

    private static int CompareRegionOrder(RegionData a, RegionData b)
    {
        int order = a.regionNo.CompareTo(b.regionNo);
        return order != 0 ? order : a.regionId.CompareTo(b.regionId);
    }

    private List<RegionData> GetSameKindRegions(int regionId)
    {
        RegionData region = RegionDataManager.GetData(regionId);
        if (region == null)
            return new List<RegionData>();
        return GetRegionAsRegionGroup((RegionType)region.regionType, false);
    }

    private static bool IsRouteStartInRegion(RouteData route, int regionId)
    {
        DungeonData before = DungeonDataManager.GetData(route.predgId);
        return before == null || before.regionId != regionId;
    }
}
