using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Moves between the dungeon screens (world lobby, a region's dungeon list, a dungeon's details
/// and the lobbies they lead back to): each Enter/Return closes the dungeon screens open and opens
/// the one asked for, with DungeonManager's current region and dungeon set for it. Also plays the
/// region clear direction over those screens and points the map at a dungeon a clear has just
/// opened. A component of the GUI root (GUIManager.dungeonGUIManager).
/// </summary>
public class DungeonGUIManager : MonoBehaviour
{
    /// <summary>
    /// Regions below this id are the first world's, above it the second world's; the region
    /// itself is the bridge between them.
    /// </summary>
    public const int BridgeRegionId = 274;

    /// <summary>
    /// The screens of the dungeon flow that CloseDungeonWindow closes.
    /// </summary>
    private static readonly WindowType[] dungeonWindows =
    {
        WindowType.DungeonInfo,
        WindowType.DungeonDetailInfoPopup,
        WindowType.DungeonList,
        WindowType.DungeonDaily,
        WindowType.NightmareDungeonList,
        WindowType.NightmareLobby,
        WindowType.TicketDungeonListMenuGUI,
        WindowType.TOGEventDungeonListMenuGUI,
        WindowType.WorldBossLobby,
        WindowType.WorldChoiceLobby,
        WindowType.WorldLobby,
    };

    /// <summary>
    /// A dungeon a clear has just opened: the map points at it (and waits for a touch on it)
    /// until its details open; -1 when there is none.
    /// </summary>
    [NonSerialized]
    public int openDirectDungeonID = -1;

    /// <summary>
    /// The button the map waits to be touched (the opened dungeon's), null when it waits for none.
    /// </summary>
    [NonSerialized]
    public GameObject waitForTouchGameObject;

    /// <summary>
    /// True while a region clear direction plays over the map.
    /// </summary>
    [NonSerialized]
    public bool isPlayingWorldMapDirect;

    /// <summary>
    /// The region and dungeon last entered through this manager, -1 when none (resetCurrentID).
    /// </summary>
    [NonSerialized]
    public int currentRegionID = -1;
    [NonSerialized]
    public int currentDungeonID = -1;

    /// <summary>
    /// Regions whose clear direction waits to be played, in the order they were cleared.
    /// </summary>
    [NonSerialized]
    public List<int> reservedClearDirections = new List<int>();

    /// <summary>
    /// How long a region clear direction shows, in seconds of game time.
    /// </summary>
    public float clearDirectionSeconds = 2f;

    /// <summary>
    /// Shown while a region clear direction plays.
    /// </summary>
    public GameObject uiRegionClearDirection;

    // The dungeon being played (OnStartGameCompleted) and whether it and its region were cleared
    // before, to tell afterwards what that game cleared for the first time.
    private int playingDungeonID = -1;
    private bool wasPlayingDungeonCleared;
    private int playingRegionID = -1;
    private bool wasPlayingRegionCleared;

    private void Awake()
    {
        if (uiRegionClearDirection != null)
            uiRegionClearDirection.SetActive(false);
    }

    #region Enter / Return
    /// <summary>
    /// The dungeon list of a region: the region kind's own list screen (nightmare, ticket and
    /// event tower regions), else the dungeon list.
    /// </summary>
    public void OnEnterDungeonList(int regionId)
    {
        DungeonManager.instance.SetCurrentRegion(regionId);
        currentRegionID = regionId;

        CloseDungeonWindow();
        GUIManager.instance.OpenWindow(GetListWindowType(regionId));
    }

    /// <summary>
    /// The details of a dungeon, in its region.
    /// </summary>
    public void OnEnterDungeonDetail(int dungeonId)
    {
        DungeonManager.instance.SetCurrentDungeon(dungeonId);
        currentDungeonID = dungeonId;
        currentRegionID = DungeonManager.instance.curRegionId;

        CloseDungeonWindow();
        GUIManager.instance.OpenWindow(WindowType.DungeonInfo);
    }

    /// <summary>
    /// The first world's map: the dungeon list of its region the player last played in, else of
    /// the furthest region open to the player.
    /// </summary>
    public void OnEnterWorldMap()
    {
        EnterWorldRegion(regionId => regionId < BridgeRegionId);
    }

    /// <summary>
    /// The bridge between the two worlds.
    /// </summary>
    public void OnEnterWorldMapBridge()
    {
        EnterWorldRegion(regionId => regionId == BridgeRegionId);
    }

    /// <summary>
    /// The second world's map, as OnEnterWorldMap.
    /// </summary>
    public void OnEnterWorldMapS2()
    {
        EnterWorldRegion(regionId => regionId > BridgeRegionId);
    }

    public void ReturnMainLobby()
    {
        CloseDungeonWindow();
        resetCurrentID();
        GUIManager.instance.OpenWindow(WindowType.MainLobby);
    }

    public void ReturnWorldLobby()
    {
        CloseDungeonWindow();
        GUIManager.instance.OpenWindow(WindowType.WorldLobby);
    }

    public void ReturnWorldChoiceLobby()
    {
        CloseDungeonWindow();
        GUIManager.instance.OpenWindow(WindowType.WorldChoiceLobby);
    }

    public void ReturnNightmareLobby()
    {
        CloseDungeonWindow();
        GUIManager.instance.OpenWindow(WindowType.NightmareLobby);
    }

    /// <summary>
    /// Closes every dungeon screen that is open.
    /// </summary>
    public void CloseDungeonWindow()
    {
        foreach (WindowType windowType in dungeonWindows)
        {
            if (GUIManager.instance.IsOpen(windowType))
                GUIManager.instance.CloseWindow(windowType);
        }
    }

    /// <summary>
    /// Forgets the region and dungeon entered and what the map pointed at (leaving the dungeon
    /// screens for the lobby).
    /// </summary>
    public void resetCurrentID()
    {
        currentRegionID = -1;
        currentDungeonID = -1;
        openDirectDungeonID = -1;
        waitForTouchGameObject = null;
    }

    private static WindowType GetListWindowType(int regionId)
    {
        RegionData region = RegionDataManager.GetData(regionId);
        RegionType regionType = region != null ? (RegionType)region.regionType : RegionType.None;
        switch (regionType)
        {
            case RegionType.NightmareDungeon: return WindowType.NightmareDungeonList;
            case RegionType.TicketDungeon: return WindowType.TicketDungeonListMenuGUI;
            case RegionType.TOGEventDungeon: return WindowType.TOGEventDungeonListMenuGUI;
            default: return WindowType.DungeonList;
        }
    }

    private void EnterWorldRegion(Predicate<int> isWorldRegion)
    {
        int regionId = -1;

        DungeonData lastPlayed = DungeonDataManager.GetData(GameConfig.instance.lastPlayedDungeonID);
        if (lastPlayed != null && IsWorldMapRegion(lastPlayed.regionId) && isWorldRegion(lastPlayed.regionId))
        {
            regionId = lastPlayed.regionId;
        }

        if (regionId == -1)
        {
            foreach (RegionType regionType in new RegionType[] { RegionType.Normal, RegionType.WorldMap })
            {
                List<RegionData> possibleRegions = DungeonManager.instance.GetRegionAsRegionGroup(regionType, true);
                if (possibleRegions == null)
                    continue;
                foreach (RegionData region in possibleRegions)
                {
                    if (isWorldRegion(region.regionId) && region.regionId > regionId)
                        regionId = region.regionId;
                }
            }
        }

        // Nothing open yet: the world's first region.
        if (regionId == -1)
        {
            foreach (RegionData region in RegionDataManager.instance.data)
            {
                if (IsWorldMapRegion(region.regionId) && isWorldRegion(region.regionId) && (regionId == -1 || region.regionId < regionId))
                    regionId = region.regionId;
            }
        }

        if (regionId == -1)
        {
            Debug.LogError("DungeonGUIManager: no region for this world map");
            return;
        }

        OnEnterDungeonList(regionId);
    }

    private static bool IsWorldMapRegion(int regionId)
    {
        RegionData region = RegionDataManager.GetData(regionId);
        return region != null && (region.regionType == (int)RegionType.Normal || region.regionType == (int)RegionType.WorldMap);
    }
    #endregion

    #region Directions
    /// <summary>
    /// A dungeon game has started: what its dungeon and region had cleared is noted, so that back
    /// on the map a first clear is directed; a world map dungeon is kept as the last one played.
    /// </summary>
    public void OnStartGameCompleted()
    {
        playingDungeonID = DungeonManager.instance.curDungeonId;
        wasPlayingDungeonCleared = playingDungeonID != -1 && DungeonManager.instance.isClearDungeon(playingDungeonID);
        playingRegionID = DungeonManager.instance.curRegionId;
        wasPlayingRegionCleared = IsRegionCleared(playingRegionID);

        // The world lobby's world map button goes back to the world of the dungeon played last.
        if (playingDungeonID != -1 && IsWorldMapRegion(playingRegionID))
            GameConfig.instance.lastPlayedDungeonID = playingDungeonID;
    }

    /// <summary>
    /// After login: every region fully cleared whose clear direction was never shown gets it
    /// reserved, to play the next time its map is shown.
    /// </summary>
    public void DicideFiveStarDirectionWithoutClearRegion()
    {
        foreach (RegionData region in RegionDataManager.instance.data)
        {
            if (IsClearDirectionShown(region.regionId))
                continue;
            if (IsRegionCleared(region.regionId))
                ReserveClearDirection(region.regionId);
        }
    }

    /// <summary>
    /// A map is shown: what the last game cleared for the first time is directed. A dungeon that
    /// clear opened becomes openDirectDungeonID; a region it cleared plays its clear direction.
    /// In the world lobby (isWorldLobby) every reserved region of regionType plays, in a region's
    /// own list only that region's.
    /// </summary>
    public void DoRegionClearDirection(bool isWorldLobby, RegionType regionType)
    {
        CheckPlayedGame();

        if (isPlayingWorldMapDirect)
            return;

        int currentRegion = DungeonManager.instance.curRegionId;
        List<int> toPlay = new List<int>();
        foreach (int regionId in reservedClearDirections)
        {
            RegionData region = RegionDataManager.GetData(regionId);
            if (region == null || (RegionType)region.regionType != regionType)
                continue;
            if (isWorldLobby == false && regionId != currentRegion)
                continue;
            toPlay.Add(regionId);
        }

        if (toPlay.Count > 0)
            StartCoroutine(PlayClearDirections(toPlay));
    }

    /// <summary>
    /// Compares the game played last with what was noted when it started.
    /// </summary>
    private void CheckPlayedGame()
    {
        if (playingDungeonID != -1)
        {
            if (wasPlayingDungeonCleared == false && DungeonManager.instance.isClearDungeon(playingDungeonID))
            {
                RouteData route = RouteDataManager.GetRouteAtDungeonId(playingDungeonID);
                if (route != null && route.nextdgId != -1 && DungeonManager.instance.isClearDungeon(route.nextdgId) == false)
                    openDirectDungeonID = route.nextdgId;
            }
            playingDungeonID = -1;
        }

        if (playingRegionID != -1)
        {
            if (wasPlayingRegionCleared == false && IsRegionCleared(playingRegionID) && IsClearDirectionShown(playingRegionID) == false)
                ReserveClearDirection(playingRegionID);
            playingRegionID = -1;
        }
    }

    private IEnumerator PlayClearDirections(List<int> regionIds)
    {
        isPlayingWorldMapDirect = true;
        GUIManager.instance.OpenWindow(WindowType.InputBreaker);

        foreach (int regionId in regionIds)
        {
            if (uiRegionClearDirection != null)
                uiRegionClearDirection.SetActive(true);

            yield return new WaitForSeconds(clearDirectionSeconds);

            if (uiRegionClearDirection != null)
                uiRegionClearDirection.SetActive(false);

            reservedClearDirections.Remove(regionId);
            ES2.Save<bool>(true, GetClearDirectionKey(regionId));
        }

        GUIManager.instance.CloseWindow(WindowType.InputBreaker);
        isPlayingWorldMapDirect = false;
    }

    private void ReserveClearDirection(int regionId)
    {
        if (reservedClearDirections.Contains(regionId) == false)
            reservedClearDirections.Add(regionId);
    }

    /// <summary>
    /// A region is cleared when every dungeon on its map (hidden routes aside) is cleared.
    /// </summary>
    private static bool IsRegionCleared(int regionId)
    {
        if (regionId == -1)
            return false;

        List<RouteData> routes = RouteDataManager.GetRoutesInRegion(regionId, false, false);
        if (routes == null)
            return false;

        foreach (RouteData route in routes)
        {
            if (DungeonManager.instance.isClearDungeon(route.dgId) == false)
                return false;
        }
        return true;
    }

    /// <summary>
    /// A region's clear direction plays once: the saved flag's existence says it has.
    /// </summary>
    private static bool IsClearDirectionShown(int regionId)
    {
        return ES2.Exists(GetClearDirectionKey(regionId));
    }

    private static string GetClearDirectionKey(int regionId)
    {
        return UtilFunc.SFWSaveFilePath(SFWSaveDataType.SFWUserData, "regionClearDirection_" + regionId);
    }
    #endregion
}
