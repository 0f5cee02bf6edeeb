using System;
using System.Collections.Generic;

/// <summary>
/// The missions of the dungeon being played, as the stage holds them (GameStage.missionMgr): the
/// dungeon's missions of the dungeon mission table (GameRule.dungeonMissionTable) in mission order,
/// its row of the mission table (sub mission, turn limit), and the texts the mission GUI shows.
/// StartGame takes them for the current dungeon; SetMissionToMissionGUI makes the texts.
/// </summary>
public class GameMissionManager
{
    /// <summary>
    /// The dungeon the missions are of; -1 before StartGame.
    /// </summary>
    public int dungeonId = -1;

    public List<GameRule.DungeonMissionTable> missions = new List<GameRule.DungeonMissionTable>();

    /// <summary>
    /// The dungeon's row of the mission table; null when it has none.
    /// </summary>
    public MissionData missionData;

    /// <summary>
    /// One text a mission, in mission order (empty for a mission of no known kind), as
    /// SetMissionToMissionGUI last made them.
    /// </summary>
    public List<string> missionDescs = new List<string>();

    /// <summary>
    /// Set once StartGame has run.
    /// </summary>
    public bool isStarted;

    /// <summary>
    /// What the first mission asks; None when the dungeon has no missions.
    /// </summary>
    public DungeonMissionType mainMissionType
    {
        get { return missions.Count > 0 ? ParseMissionType(missions[0].missionType) : DungeonMissionType.None; }
    }

    /// <summary>
    /// The battle starts (or resumes): the missions of the current dungeon are taken.
    /// </summary>
    public void StartGame()
    {
        dungeonId = DungeonManager.instance.curDungeonId;

        missions.Clear();
        GameRule.DungeonMissionTable[] table = GameRule.dungeonMissionTable;
        if (table != null)
        {
            foreach (GameRule.DungeonMissionTable row in table)
            {
                if (row != null && row.dgId == dungeonId)
                    missions.Add(row);
            }
        }
        missions.Sort((a, b) => a.missionNo.CompareTo(b.missionNo));

        missionData = MissionDataManager.GetData(dungeonId);
        isStarted = true;
    }

    /// <summary>
    /// Makes the texts of the missions for the mission GUI, in mission order.
    /// </summary>
    public void SetMissionToMissionGUI()
    {
        missionDescs.Clear();
        foreach (GameRule.DungeonMissionTable mission in missions)
            missionDescs.Add(GetMissionDesc(ParseMissionType(mission.missionType)));
    }

    private static string GetMissionDesc(DungeonMissionType missionType)
    {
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

    private static DungeonMissionType ParseMissionType(string name)
    {
        DungeonMissionType missionType;
        if (string.IsNullOrEmpty(name) || Enum.TryParse(name, out missionType) == false)
            return DungeonMissionType.None;
        return missionType;
    }
}
