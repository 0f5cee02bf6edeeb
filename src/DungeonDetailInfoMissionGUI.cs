/*
 * Fills the missions section of a dungeon's details and opens a creature's detail popup when a tap
 * lands on a row whose mission gives a creature. UpdateDisplay rebuilds the missions list from the
 * global mission table. It keeps only the rows of this dungeon, sorts them by mission number and
 * fills row i of the parallel serialized arrays from missions[i], hiding rows that have no
 * mission. GetChallengeMissionFirstButton and the click handler both read that list by row index,
 * so they reflect only the last UpdateDisplay call. Awake attaches the click handler to every row
 * button and OnDestroy detaches it.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The missions part of a dungeon's details: the dungeon's goal and turn limit, then one row per
/// mission of the dungeon (GameRule.dungeonMissionTable, in mission order) with what it asks, the
/// creature it gives (a hero's gene or a monster) and whether the dungeon is cleared. A mission
/// that gives a creature is a challenge mission: a tap on its row shows the creature.
/// </summary>
public class DungeonDetailInfoMissionGUI : MonoBehaviour
{
    [SerializeField]
    private UILabel uiMissionTitle;
    [SerializeField]
    private UILabel uiMainMissionDesc;
    [SerializeField]
    private UILabel uiTurnLimitTitle;
    [SerializeField]
    private UILabel uiTurnLimit;
    /// <summary>
    /// One row per mission: its button, what it asks, the creature it gives and the clear mark.
    /// </summary>
    [SerializeField]
    private GameObject[] uiMissionButtons;
    [SerializeField]
    private UILabel[] uiMissionDescs;
    [SerializeField]
    private UILabel[] uiMissionRewardNames;
    [SerializeField]
    private UISprite[] uiMissionRewardIcons;
    [SerializeField]
    private GameObject[] uiMissionClearMarks;

    private DungeonData currentDungeon;
    /// <summary>
    /// Missions of the shown dungeon in row order, so index i belongs to uiMissionButtons[i] and to
    /// slot i of the other row arrays. The list is empty until UpdateDisplay runs, and empty again
    /// after it is given null.
    /// </summary>
    private readonly List<GameRule.DungeonMissionTable> missions = new List<GameRule.DungeonMissionTable>();

    private void Awake()
    {
        if (uiMissionTitle != null)
            uiMissionTitle.text = StringTableManager.GetString(UIText.DungeonMissionTitle);
        if (uiTurnLimitTitle != null)
            uiTurnLimitTitle.text = StringTableManager.GetString(UIText.CommonTurn);

        if (uiMissionButtons != null)
        {
            for (int i = 0; i < uiMissionButtons.Length; ++i)
            {
                // Every row button gets the same handler, which finds its row by looking the
                // clicked object up in uiMissionButtons.
                if (uiMissionButtons[i] != null)
                    UIEventListener.Get(uiMissionButtons[i]).onClick += OnMissionButtonPressed;
            }
        }
    }

    private void OnDestroy()
    {
        if (uiMissionButtons == null)
            return;

        for (int i = 0; i < uiMissionButtons.Length; ++i)
        {
            if (uiMissionButtons[i] != null)
                UIEventListener.Get(uiMissionButtons[i]).onClick -= OnMissionButtonPressed;
        }
    }

    /// <summary>
    /// Shows the missions of a dungeon.
    /// </summary>
    public void UpdateDisplay(DungeonData dungeon)
    {
        currentDungeon = dungeon;
        // The list is cleared before the null check, so after a null dungeon the tutorial lookup
        // finds nothing and row taps are ignored.
        missions.Clear();
        if (dungeon == null)
            return;

        GameRule.DungeonMissionTable[] table = GameRule.dungeonMissionTable;
        if (table != null)
            missions.AddRange(Array.FindAll(table, row => row.dgId == dungeon.dgId));
        // Rows follow mission number, not table order: table rows numbered 3, 1, 2 show as 1, 2,
        // 3.
        missions.Sort((a, b) => a.missionNo.CompareTo(b.missionNo));

        if (uiMainMissionDesc != null)
            uiMainMissionDesc.text = dungeon.mainDesc;

        MissionData missionData = MissionDataManager.GetData(dungeon.dgId);
        // The turn limit and its title show only for a positive limit. A missing mission entry or
        // a limit of 0 hides both.
        bool hasTurnLimit = missionData != null && missionData.turnlimit > 0;
        if (uiTurnLimit != null)
        {
            uiTurnLimit.gameObject.SetActive(hasTurnLimit);
            uiTurnLimit.text = hasTurnLimit ? missionData.turnlimit.ToString() : string.Empty;
        }
        if (uiTurnLimitTitle != null)
            uiTurnLimitTitle.gameObject.SetActive(hasTurnLimit);

        // There is one cleared state for the whole dungeon, so the clear marks of all filled rows
        // show or hide together.
        bool isCleared = DungeonManager.instance.isClearDungeon(dungeon.dgId);
        int rowCount = uiMissionButtons != null ? uiMissionButtons.Length : 0;
        // Rows past the mission count are hidden, and missions past the row count are not shown.
        // With 5 buttons and 3 missions, rows 3 and 4 are hidden.
        for (int i = 0; i < rowCount; ++i)
        {
            GameRule.DungeonMissionTable mission = i < missions.Count ? missions[i] : null;
            if (uiMissionButtons[i] != null)
                uiMissionButtons[i].SetActive(mission != null);
            SetRowActive(uiMissionDescs, i, mission != null);
            SetRowActive(uiMissionRewardNames, i, mission != null);
            if (mission == null)
            {
                if (uiMissionRewardIcons != null && i < uiMissionRewardIcons.Length && uiMissionRewardIcons[i] != null)
                    uiMissionRewardIcons[i].gameObject.SetActive(false);
                if (uiMissionClearMarks != null && i < uiMissionClearMarks.Length && uiMissionClearMarks[i] != null)
                    uiMissionClearMarks[i].SetActive(false);
                continue;
            }

            SetRowText(uiMissionDescs, i, GetMissionDesc(mission));

            CreatureData reward = GetRewardCreature(mission);
            // A mission that gives no creature shows an empty name and hides its icon.
            SetRowText(uiMissionRewardNames, i, reward != null ? reward.name : string.Empty);

            if (uiMissionRewardIcons != null && i < uiMissionRewardIcons.Length && uiMissionRewardIcons[i] != null)
            {
                UISprite icon = uiMissionRewardIcons[i];
                icon.gameObject.SetActive(reward != null);
                if (reward != null)
                {
                    // The atlas is looked up by the icon name, and spriteName is then set to that
                    // same name.
                    icon.atlas = AtlasManager.GetAtlasAsCreatureIcon(AtlasType.PlayerIcon, reward.creatureIcon);
                    icon.spriteName = reward.creatureIcon;
                }
            }

            if (uiMissionClearMarks != null && i < uiMissionClearMarks.Length && uiMissionClearMarks[i] != null)
                uiMissionClearMarks[i].SetActive(isCleared);
        }
    }

    /// <summary>
    /// The row of the first challenge mission (one that gives a creature), for the tutorial to
    /// point at; null when the dungeon has none.
    /// </summary>
    public GameObject GetChallengeMissionFirstButton()
    {
        if (uiMissionButtons == null)
            return null;

        // The loop is bounded by both the list and the row array, so a mission without a row is
        // never returned.
        for (int i = 0; i < missions.Count && i < uiMissionButtons.Length; ++i)
        {
            if (GetRewardCreature(missions[i]) != null && uiMissionButtons[i] != null)
                return uiMissionButtons[i];
        }
        return null;
    }

    /// <summary>
    /// The row helpers skip a null array, an index past its end or an empty slot, so the label
    /// arrays may be shorter than uiMissionButtons.
    /// </summary>
    private static void SetRowActive(UILabel[] labels, int index, bool active)
    {
        if (labels != null && index < labels.Length && labels[index] != null)
            labels[index].gameObject.SetActive(active);
    }

    private static void SetRowText(UILabel[] labels, int index, string text)
    {
        if (labels != null && index < labels.Length && labels[index] != null)
            labels[index].text = text;
    }

    private static string GetMissionDesc(GameRule.DungeonMissionTable mission)
    {
        DungeonMissionType missionType;
        // The table holds the type as text. Text that fails to parse, or names a type the switch
        // does not handle, gives an empty description.
        if (Enum.TryParse(mission.missionType, out missionType) == false)
            missionType = DungeonMissionType.None;

        switch (missionType)
        {
            case DungeonMissionType.KillAll:
                return StringTableManager.GetString(UIText.DungeonMissionKillAll);
            case DungeonMissionType.KillBoss:
                return StringTableManager.GetString(UIText.DungeonMissionKillBoss);
            case DungeonMissionType.SurviveTurn:
                return StringTableManager.GetString(UIText.DungeonMissionSurviveTurn);
            default:
                return string.Empty;
        }
    }

    /// <summary>
    /// The creature a mission gives: its monster, else the hero of its gene; null for none.
    /// </summary>
    private static CreatureData GetRewardCreature(GameRule.DungeonMissionTable mission)
    {
        if (mission == null)
            return null;
        // monsterId wins over geneId, and both ids go to the same creature table. With monsterId 0
        // and geneId 12 the result is CreatureDataManager.GetData(12); when both are positive,
        // geneId is never looked up.
        if (mission.monsterId > 0)
            return CreatureDataManager.GetData(mission.monsterId);
        if (mission.geneId > 0)
            return CreatureDataManager.GetData(mission.geneId);
        return null;
    }

    private void OnMissionButtonPressed(GameObject go)
    {
        // A button's place in uiMissionButtons is its row and also its index in missions. A button
        // that is not found gives -1 and is ignored.
        int index = Array.IndexOf(uiMissionButtons, go);
        if (index < 0 || index >= missions.Count)
            return;

        CreatureData reward = GetRewardCreature(missions[index]);
        // A tap on a row whose mission gives no creature plays no sound and opens no popup.
        if (reward == null)
            return;

        SoundManager.PlayTouchSound(UITouchSoundType.Popup);
        MonsterDetailPopup popup = GUIManager.instance.OpenAndReturnWindow(WindowType.MonsterDetailPopup) as MonsterDetailPopup;
        if (popup != null)
            popup.UpdateDisplayAsCreatureDataID(InventorySelectModeType.DetailInfoWithoutFunction, reward.creatureId);
    }
}
