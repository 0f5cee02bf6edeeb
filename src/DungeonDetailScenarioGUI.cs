using UnityEngine;

/// <summary>
/// The dungeon details panel of a scenario (story) dungeon, of whatever region: the episode's
/// title, the dungeon's name and story, its region and whether it was played through. The enter
/// button starts the story at once: no mercenary is asked for, and the server's first answer goes
/// straight on to the second start request (OnStartGame).
/// </summary>
public class DungeonDetailScenarioGUI : DungeonDetailPanelGUI
{
    [SerializeField]
    private UILabel uiEpisodeTitle;
    [SerializeField]
    private UILabel uiRegionName;
    [SerializeField]
    private GameObject uiClearMark;

    /// <summary>
    /// Shows a scenario dungeon (a dungeon id the table lacks shows nothing new).
    /// </summary>
    public void UpdateDisplay(int dungeonId)
    {
        DungeonData dungeon = DungeonDataManager.GetData(dungeonId);
        ShowDungeon(dungeon);
        if (dungeon == null)
            return;

        if (uiEpisodeTitle != null)
            uiEpisodeTitle.text = StringTableManager.GetString(UIText.ScenarioTitle);
        // The panel's name line shows the episode; the dungeon's own name goes under it.
        if (uiDungeonNumber != null)
            uiDungeonNumber.text = dungeon.dgName;

        RegionData region = RegionDataManager.GetData(dungeon.regionId);
        if (uiRegionName != null)
            uiRegionName.text = region != null ? region.regionName : string.Empty;

        if (uiClearMark != null)
            uiClearMark.SetActive(DungeonManager.instance.isClearDungeon(dungeon.dgId));
    }

    protected override bool SendStartGame()
    {
        return NetworkManager.instance.SendStartGame(currentDungeon.dgId, false);
    }
}
