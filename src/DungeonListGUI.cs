using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The map of the current region in the dungeon list window (DungeonListMenuGUI): the region's
/// name, story, picture and clear progress, and one DungeonElement per dungeon on the region's
/// route, placed at the route's dgX, dgY. A cleared dungeon and one the route reaches may be
/// entered; the first one not cleared is marked as the one to play next. The elements are kept and
/// reused while the window lives. The dimension, infinity and guild raid lists are kinds of it.
/// </summary>
public class DungeonListGUI : MonoBehaviour
{
    // -----------------------------------------------------
    // Member Variable
    // -----------------------------------------------------
    [SerializeField]
    protected UILabel uiRegionName;
    [SerializeField]
    protected UILabel uiRegionDesc;
    [SerializeField]
    protected UISprite uiRegionImg;
    [SerializeField]
    protected UISprite uiBackground;
    [SerializeField]
    protected UISlider uiPercent;
    [SerializeField]
    protected UILabel uiPercentLabel;
    /// <summary>
    /// The map the dungeon elements are placed on.
    /// </summary>
    [SerializeField]
    protected GameObject uiDungeonParent;

    protected List<DungeonElement> dungeonElements = new List<DungeonElement>();

    /// <summary>
    /// The routes shown now, in route order, one per active element.
    /// </summary>
    protected List<RouteData> routeDataList = new List<RouteData>();

    private bool _isActivated;

    public bool isActivated
    {
        get { return _isActivated; }
    }

    // -----------------------------------------------------
    // Base Function
    // -----------------------------------------------------
    /// <summary>
    /// Shows the list for the current region (DungeonManager.curRegionId): the dungeons are laid
    /// out again from the region's routes, and the one a clear has just opened is pointed at.
    /// </summary>
    public virtual void Activate()
    {
        _isActivated = true;
        gameObject.SetActive(true);

        UpdateDungeonElements();
        PointOpenedDungeon();
    }

    /// <summary>
    /// Hides the list: the elements are hidden (kept for the next Activate) and what the map was
    /// waiting for is dropped.
    /// </summary>
    public virtual void Deactivate()
    {
        _isActivated = false;
        StopAllCoroutines();

        for (int i = 0; i < dungeonElements.Count; ++i)
        {
            if (dungeonElements[i] != null)
            {
                dungeonElements[i].ShowPointDungeon(false);
                dungeonElements[i].gameObject.SetActive(false);
            }
        }
        routeDataList.Clear();

        if (GUIManager.instance != null && GUIManager.instance.dungeonGUIManager != null)
            GUIManager.instance.dungeonGUIManager.waitForTouchGameObject = null;
    }

    /// <summary>
    /// Shows the current region: name, story, pictures and how far it is cleared.
    /// </summary>
    public virtual void UpdateRegionInfo()
    {
        RegionData region = DungeonManager.instance.CurRegion;
        if (region == null)
            return;

        float progress = GetClearProgressRate();
        string progressText = GetProgressText(progress);

        if (uiRegionName != null)
            uiRegionName.text = region.regionName;
        if (uiRegionDesc != null)
            uiRegionDesc.text = region.regionEpisode;
        if (uiRegionImg != null)
        {
            uiRegionImg.atlas = AtlasManager.GetAtlasAsAtalsTableSprite(region.regionSprite);
            uiRegionImg.spriteName = SpriteManager.GetSpriteAsAtlasTableDisplay(region.regionSprite);
        }
        if (uiBackground != null)
        {
            uiBackground.atlas = AtlasManager.GetAtlasAsAtalsTableSprite(region.regionSprite2);
            uiBackground.spriteName = SpriteManager.GetSpriteAsAtlasTableDisplay(region.regionSprite2);
        }
        if (uiPercent != null)
            uiPercent.value = progress;
        if (uiPercentLabel != null)
            uiPercentLabel.text = progressText;
    }

    /// <summary>
    /// The button a tutorial step points at: Dungeon0001 and Dungeon0003 the enter button of the
    /// region's first and third dungeon. Null when the list has none.
    /// </summary>
    public virtual GameObject GetDungeonIconGo(TutorialUIBtnPhase uiType)
    {
        int dungeonNumber;
        switch (uiType)
        {
            case TutorialUIBtnPhase.Dungeon0001:
                dungeonNumber = 1;
                break;
            case TutorialUIBtnPhase.Dungeon0003:
                dungeonNumber = 3;
                break;
            default:
                return null;
        }

        DungeonElement element = GetElementAtDungeonNumber(dungeonNumber);
        return element != null ? element.GetDungeonEnterButtonObj() : null;
    }

    /// <summary>
    /// How far the current region is cleared at the level shown, 0 to 1.
    /// </summary>
    public virtual float GetClearProgressRate()
    {
        RegionClear regionClear = DungeonManager.instance.UpdateRegionClearData(DungeonManager.instance.curRegionId, GetDungeonLevel());
        return regionClear != null ? regionClear.progressRate : 0f;
    }

    /// <summary>
    /// The element showing a dungeon; null when none does.
    /// </summary>
    public DungeonElement GetElementAtDungeonID(int dungeonId)
    {
        for (int i = 0; i < dungeonElements.Count; ++i)
        {
            if (dungeonElements[i] != null && dungeonElements[i].gameObject.activeSelf && dungeonElements[i].dungeonId == dungeonId)
                return dungeonElements[i];
        }
        return null;
    }

    // -----------------------------------------------------
    // Local Function
    // -----------------------------------------------------
    /// <summary>
    /// The difficulty level listed: the level last chosen, for a region with several.
    /// </summary>
    protected virtual int GetDungeonLevel()
    {
        RegionData region = DungeonManager.instance.CurRegion;
        if (region == null || region.miNo <= 0)
            return 0;
        return DungeonManager.instance.GetDungeonLevelData();
    }

    /// <summary>
    /// Whether only the dungeons of one level are listed: in a region with several levels.
    /// </summary>
    protected virtual bool isLevelFiltered
    {
        get
        {
            RegionData region = DungeonManager.instance.CurRegion;
            return region != null && region.miNo > 0;
        }
    }

    /// <summary>
    /// The routes to show, in route order: the region's dungeons of the level listed. A hidden
    /// (event mission) dungeon shows once the dungeon before it is cleared.
    /// </summary>
    protected virtual List<RouteData> GetRouteList()
    {
        List<RouteData> routes = new List<RouteData>();
        int level = GetDungeonLevel();
        bool filterLevel = isLevelFiltered;

        foreach (RouteData routeData in DungeonManager.instance.routeDatas)
        {
            DungeonData dungeonData = DungeonDataManager.GetData(routeData.dgId);
            if (dungeonData == null)
                continue;

            if (dungeonData.dgType == (byte)DungeonType.EventMission && DungeonManager.instance.isClearDungeon(routeData.predgId) == false)
                continue;

            if (filterLevel && dungeonData.miNo != level)
                continue;

            routes.Add(routeData);
        }
        return routes;
    }

    /// <summary>
    /// Whether a dungeon may be entered: a cleared one, or one the route reaches.
    /// </summary>
    protected virtual ButtonState GetDungeonState(DungeonData dungeonData)
    {
        if (DungeonManager.instance.isClearDungeon(dungeonData.dgId))
            return ButtonState.On;
        return GameRule.CheckDungeonClearOrRoute(dungeonData.dgId) ? ButtonState.On : ButtonState.Off;
    }

    /// <summary>
    /// Lays the dungeons out: each route's element at its place, with its state; the first one
    /// reached and not cleared is the current one. Elements left over are hidden.
    /// </summary>
    protected void UpdateDungeonElements()
    {
        routeDataList = GetRouteList();
        GameStageType stageType = GameRule.GetGameStageTypeFromRegionId(DungeonManager.instance.curRegionId);

        bool currentFound = false;
        for (int i = 0; i < routeDataList.Count; ++i)
        {
            RouteData routeData = routeDataList[i];
            DungeonData dungeonData = DungeonDataManager.GetData(routeData.dgId);
            DungeonElement element = GetDungeonElementAtIndex(i);

            element.name = string.Format("{0} : {1}", dungeonData.dgNo, dungeonData.dgName);
            element.transform.localPosition = new Vector3(routeData.dgX, routeData.dgY, 0f);
            element.gameObject.SetActive(true);

            ButtonState state = GetDungeonState(dungeonData);
            element.UpdateDungeonElement(dungeonData, stageType, routeData.routeId, state);

            bool isCurrent = currentFound == false && state == ButtonState.On && DungeonManager.instance.isClearDungeon(dungeonData.dgId) == false;
            element.SetCurrentDungeon(isCurrent);
            if (isCurrent)
                currentFound = true;
        }

        for (int i = routeDataList.Count; i < dungeonElements.Count; ++i)
        {
            if (dungeonElements[i] != null)
                dungeonElements[i].gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Points at the dungeon a clear has just opened (DungeonGUIManager.openDirectDungeonID).
    /// </summary>
    protected void PointOpenedDungeon()
    {
        DungeonGUIManager dungeonGUIManager = GUIManager.instance.dungeonGUIManager;
        if (Global.IsInvalidValue(dungeonGUIManager.openDirectDungeonID))
            return;

        DungeonElement element = GetElementAtDungeonID(dungeonGUIManager.openDirectDungeonID);
        if (element != null)
            element.ShowPointDungeon(true);
    }

    /// <summary>
    /// The element at a place of the list, made when the list has fewer.
    /// </summary>
    protected DungeonElement GetDungeonElementAtIndex(int index)
    {
        while (dungeonElements.Count <= index)
        {
            DungeonElement element = CreateDungeonElement();
            dungeonElements.Add(element);
        }
        return dungeonElements[index];
    }

    /// <summary>
    /// A new element from the shared widget prefabs, on the map.
    /// </summary>
    protected virtual DungeonElement CreateDungeonElement()
    {
        Transform parent = uiDungeonParent != null ? uiDungeonParent.transform : transform;

        WidgetGUIPrefabs widgetGUIPrefabs = GUIManager.instance.GetWindow(WindowType.WidgetGUIPrefabs) as WidgetGUIPrefabs;
        GameObject prefab = (widgetGUIPrefabs != null && widgetGUIPrefabs.dungeonElementPrefab != null) ? widgetGUIPrefabs.dungeonElementPrefab.gameObject : null;

        GameObject go;
        if (prefab != null)
        {
            go = Instantiate(prefab);
            UtilFunc.SetTransform(go, parent, prefab.transform);
        }
        else
        {
            go = new GameObject("DungeonElement");
            go.transform.SetParent(parent, false);
        }

        DungeonElement element = go.GetComponent<DungeonElement>();
        if (element == null)
            element = go.AddComponent<DungeonElement>();
        return element;
    }

    /// <summary>
    /// The element of the dungeon with that number (dgNo) in the region; null when none shows.
    /// </summary>
    protected DungeonElement GetElementAtDungeonNumber(int dungeonNumber)
    {
        for (int i = 0; i < dungeonElements.Count; ++i)
        {
            DungeonElement element = dungeonElements[i];
            if (element == null || element.gameObject.activeSelf == false || element.dungeonData == null)
                continue;
            if (element.dungeonData.dgNo == dungeonNumber)
                return element;
        }
        return null;
    }

    /// <summary>
    /// "57%"; "0%" for nothing cleared ("{0:#%}" prints no digit for 0).
    /// </summary>
    protected static string GetProgressText(float progress)
    {
        return progress <= 0f ? "0%" : string.Format("{0:#%}", progress);
    }
}
