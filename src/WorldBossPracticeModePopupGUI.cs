/*
 * Each opening rebuilds the dungeon list from the raid manager's cycle region and the dungeon
 * tables, then fills the fixed rows from it by position. Row i, its labels and its button all show
 * practiceDungeons[i], and a button press finds its dungeon by matching the pressed object to that
 * index. The list lasts only until the next UpdateDisplay, so the rows and the list always match
 * after a refresh.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The world boss practice popup of the lobby: the world boss dungeons that may be practised (those
/// of the cycle's region, else of every world boss region), each with its boss and recommended
/// combat power. Practising one opens its details in practice mode
/// (WorldBossRaidManager.isPracticeMode), which brings this popup back over the lobby when the
/// details are left.
/// </summary>
public class WorldBossPracticeModePopupGUI : WindowGUI
{
    [SerializeField]
    private UILabel uiTitle;
    [SerializeField]
    private UILabel uiDesc;
    /// <summary>
    /// One row per dungeon, in route order.
    /// </summary>
    [SerializeField]
    private GameObject[] uiPracticeRows;
    [SerializeField]
    private UILabel[] uiBossNames;
    [SerializeField]
    private UILabel[] uiRecommendPowers;
    [SerializeField]
    private UIButton[] uiPracticeButtons;
    [SerializeField]
    private GameObject uiEmptyNotice;
    [SerializeField]
    private UIButton uiCloseButton;

    /// <summary>
    /// Filled only by UpdateDisplay, in the order the routes give; its index is the row index.
    /// </summary>
    private readonly List<DungeonData> practiceDungeons = new List<DungeonData>();

    protected override void Awake()
    {
        if (uiTitle != null)
            uiTitle.text = StringTableManager.GetString(UIText.WorldBossDungeonDetailInfoPractice);
        if (uiDesc != null)
            uiDesc.text = StringTableManager.GetString(UIText.WorldBossPracticeDesc);

        if (uiPracticeButtons != null)
        {
            // Every button shares one handler, which finds its row by the pressed object; the
            // handlers added here are removed in OnDestroy.
            foreach (UIButton button in uiPracticeButtons)
            {
                if (button == null)
                    continue;
                button.titleText = StringTableManager.GetString(UIText.WorldBossDungeonDetailInfoPractice);
                UIEventListener.Get(button.gameObject).onClick += OnPracticeButtonPressed;
            }
        }
        if (uiCloseButton != null)
        {
            uiCloseButton.titleText = StringTableManager.GetString(UIText.Close);
            UIEventListener.Get(uiCloseButton.gameObject).onClick += OnCloseButtonPressed;
        }
    }

    protected override void OnDestroy()
    {
        if (uiPracticeButtons != null)
        {
            foreach (UIButton button in uiPracticeButtons)
            {
                if (button != null)
                    UIEventListener.Get(button.gameObject).onClick -= OnPracticeButtonPressed;
            }
        }
        if (uiCloseButton != null)
            UIEventListener.Get(uiCloseButton.gameObject).onClick -= OnCloseButtonPressed;
    }

    public override bool OpenWindow()
    {
        bool result = base.OpenWindow();
        // Refreshes on every opening, so a cycle region that changed since the last opening is
        // picked up.
        UpdateDisplay();
        return result;
    }

    /// <summary>
    /// Lists the dungeons that may be practised.
    /// </summary>
    public void UpdateDisplay()
    {
        // Cleared first so repeated refreshes do not pile up entries. If the cycle's region gives
        // no dungeon (an invalid id or no routes), the dungeons of every world boss region are
        // listed instead.
        practiceDungeons.Clear();
        AddDungeonsOfRegion(WorldBossRaidManager.instance.worldBossRaidInfo.cycleRegionId);
        if (practiceDungeons.Count == 0)
        {
            foreach (RegionData region in DungeonManager.instance.GetRegionAsRegionGroup(RegionType.WorldBossDungeon, false))
                AddDungeonsOfRegion(region.regionId);
        }

        if (uiEmptyNotice != null)
            uiEmptyNotice.SetActive(practiceDungeons.Count == 0);

        // Rows beyond the list are hidden, and dungeons beyond the rows are not shown: 2 dungeons
        // and 4 rows show rows 0 and 1 and hide 2 and 3. The label and button arrays may be
        // shorter than the rows, hence the bounds checks.
        int rowCount = uiPracticeRows != null ? uiPracticeRows.Length : 0;
        for (int i = 0; i < rowCount; ++i)
        {
            DungeonData dungeon = i < practiceDungeons.Count ? practiceDungeons[i] : null;
            if (uiPracticeRows[i] != null)
                uiPracticeRows[i].SetActive(dungeon != null);
            if (uiBossNames != null && i < uiBossNames.Length && uiBossNames[i] != null)
                uiBossNames[i].gameObject.SetActive(dungeon != null);
            if (uiRecommendPowers != null && i < uiRecommendPowers.Length && uiRecommendPowers[i] != null)
                uiRecommendPowers[i].gameObject.SetActive(dungeon != null);
            if (uiPracticeButtons != null && i < uiPracticeButtons.Length && uiPracticeButtons[i] != null)
                uiPracticeButtons[i].gameObject.SetActive(dungeon != null);
            if (dungeon == null)
                continue;

            if (uiBossNames != null && i < uiBossNames.Length && uiBossNames[i] != null)
                uiBossNames[i].text = dungeon.dgName;
            if (uiRecommendPowers != null && i < uiRecommendPowers.Length && uiRecommendPowers[i] != null)
                uiRecommendPowers[i].text = string.Format(StringTableManager.GetString(UIText.StatInteger), dungeon.combatpower);
        }
    }

    private void AddDungeonsOfRegion(int regionId)
    {
        // An invalid region adds nothing, which sends UpdateDisplay to its fallback when it is the
        // cycle's.
        if (Global.IsInvalidValue(regionId))
            return;

        List<RouteData> routes = RouteDataManager.GetRoutesInRegion(regionId, false, true);
        if (routes == null)
            return;

        foreach (RouteData route in routes)
        {
            DungeonData dungeon = DungeonDataManager.GetData(route.dgId);
            // Routes that share a dungeon, or regions that list the same one, add it only once.
            if (dungeon != null && practiceDungeons.Contains(dungeon) == false)
                practiceDungeons.Add(dungeon);
        }
    }

    private void OnPracticeButtonPressed(GameObject go)
    {
        // Bounded by the list too, so a press on a row past the list does nothing.
        for (int i = 0; i < uiPracticeButtons.Length && i < practiceDungeons.Count; ++i)
        {
            if (uiPracticeButtons[i] == null || uiPracticeButtons[i].gameObject != go)
                continue;

            SoundManager.PlaySFX(UISoundType.Button_GoDungeon, gameObject);
            // The flag is raised before this popup closes and the dungeon details open, so it is
            // already set when they open.
            WorldBossRaidManager.instance.isPracticeMode = true;
            CloseWindow();
            GUIManager.instance.dungeonGUIManager.OnEnterDungeonDetail(practiceDungeons[i].dgId);
            return;
        }
    }

    private void OnCloseButtonPressed(GameObject go)
    {
        SoundManager.PlayTouchSound(UITouchSoundType.ButtonCancel);
        CloseWindow();
    }
}
