using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A mission of the dungeon being played; a sub mission (subMissionType) restricts what the
/// player's heroes may do (Character.IsLimitActionBySubMission). A mission is in force while its
/// object is active and enabled.
/// </summary>
public class GameMissionEvent : MonoBehaviour
{
    private static readonly List<GameMissionEvent> activeMissions = new List<GameMissionEvent>();

    public MISSIONTYPE subMissionType;

    /// <summary>
    /// Whether a mission of that type is in force.
    /// </summary>
    public static bool IsActiveSubMission(MISSIONTYPE missionType)
    {
        activeMissions.RemoveAll(mission => mission == null);
        return activeMissions.Exists(mission => mission.subMissionType == missionType);
    }

    protected virtual void OnEnable()
    {
        if (!activeMissions.Contains(this))
            activeMissions.Add(this);
    }

    protected virtual void OnDisable()
    {
        activeMissions.Remove(this);
    }
}
