using System;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// The route table (Tables/RouteDataManager.json): where each dungeon sits on its region's map and
/// which dungeons come before and after it. Routes of event mission dungeons are hidden ones: the
/// map shows them only once the dungeon before them is cleared.
/// </summary>
public class RouteDataManager
{
    /// <summary>
    /// The hidden High Human dungeon at the end of the world map.
    /// </summary>
    public const int HideHighHumanDungeonId = 1081696;

    public static RouteDataManager instance = new RouteDataManager();

    public RouteData[] data;
    /// <summary>
    /// Route of the hidden High Human dungeon: once its predgId is cleared and it is not, the
    /// world map scrolls to it. Without that route in the table, a route with no dungeons
    /// (predgId -1).
    /// </summary>
    public RouteData preHideHighHumandRouteData;

    public RouteDataManager()
    {
        data = GameTable.Load<RouteData>("RouteDataManager");

        preHideHighHumandRouteData = Array.Find(data, row => row.dgId == HideHighHumanDungeonId);
        if (preHideHighHumandRouteData == null)
        {
            preHideHighHumandRouteData = new RouteData();
            preHideHighHumandRouteData.regionId = -1;
            preHideHighHumandRouteData.dgId = -1;
            preHideHighHumandRouteData.predgId = -1;
            preHideHighHumandRouteData.nextdgId = -1;
        }
    }

    /// <summary>
    /// The route of a dungeon; null for a dungeon without one.
    /// </summary>
    public static RouteData GetRouteAtDungeonId(int dgId)
    {
        return Array.Find(instance.data, row => row.dgId == dgId);
    }

    /// <summary>
    /// The routes of a region as a new list, null when the region has none. includeHidden keeps
    /// the routes of hidden (event mission) dungeons; sortByRoute orders the list by routeId,
    /// otherwise it keeps the table's order.
    /// </summary>
    public static List<RouteData> GetRoutesInRegion(int regionId, bool includeHidden, bool sortByRoute)
    {
        List<RouteData> routes = new List<RouteData>();
        foreach (RouteData route in instance.data)
        {
            if (route.regionId != regionId)
                continue;

            if (includeHidden == false && IsHiddenRoute(route))
                continue;

            routes.Add(route);
        }

        if (routes.Count == 0)
            return null;

        if (sortByRoute)
        {
            // OrderBy is stable: routes with the same routeId keep the table's order.
            routes = routes.OrderBy(route => route.routeId).ToList();
        }

        return routes;
    }

    private static bool IsHiddenRoute(RouteData route)
    {
        DungeonData dungeon = DungeonDataManager.GetData(route.dgId);
        return dungeon != null && dungeon.dgType == (byte)DungeonType.EventMission;
    }
}
