using System.Collections.Generic;

/// <summary>
/// The nightmare dungeons: their regions (one per ring hero, and the dream merchant's) and what
/// the nightmare list had chosen (hero and route tab), so that it reopens the same way.
/// </summary>
public class DungeonNightmareManager
{
    public static DungeonNightmareManager instance = new DungeonNightmareManager();

    private int selectedCreatureId = -1;
    private int selectedRouteTab;
    private List<RegionData> listNightmareRegions;

    /// <summary>
    /// The hero whose nightmare was chosen last; -1 when none was.
    /// </summary>
    public int SelectedCreatureId
    {
        get { return selectedCreatureId; }
    }

    /// <summary>
    /// The route tab (story, abyss …: a dungeon's miNo) chosen last.
    /// </summary>
    public int SelectedRouteTab
    {
        get { return selectedRouteTab; }
    }

    /// <summary>
    /// The nightmare regions in their order on the map (regionNo), read from the region table once.
    /// </summary>
    public List<RegionData> ListNightmareRegions
    {
        get
        {
            if (listNightmareRegions == null)
            {
                listNightmareRegions = new List<RegionData>();
                foreach (RegionData region in RegionDataManager.instance.data)
                {
                    if (region.regionType == (int)RegionType.NightmareDungeon)
                        listNightmareRegions.Add(region);
                }
                listNightmareRegions.Sort((a, b) => a.regionNo != b.regionNo ? a.regionNo.CompareTo(b.regionNo) : a.regionId.CompareTo(b.regionId));
            }
            return listNightmareRegions;
        }
    }

    public void SetSelectedCreatureId(int creatureId)
    {
        selectedCreatureId = creatureId;
    }

    public void SetSelectedRouteTab(int tabIndex)
    {
        selectedRouteTab = tabIndex < 0 ? 0 : tabIndex;
    }

    /// <summary>
    /// The nightmare lamps (stamina) the lord has now, as shown before the maximum; none when the
    /// lord's stamina is not known yet.
    /// </summary>
    public string GetNightmareLampString()
    {
        LordUser lordUser = LordUserManager.instance.lordUser;
        int lamp = lordUser != null ? lordUser.nightmareStamina : -1;
        return (lamp < 0 ? 0 : lamp).ToString();
    }
}
