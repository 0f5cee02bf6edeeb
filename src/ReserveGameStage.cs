/*
 * Singleton that keeps GameObjects reserved for the previously entered dungeon and steps through
 * them one per call, instantiating and immediately destroying each.
 */
using UnityEngine;
using System.Collections.Generic;

public class ReserveGameStage
{
    private static readonly ReserveGameStage _instance = new ReserveGameStage();
    public static ReserveGameStage instance { get { return _instance; } }

    private int _despawncount = 0;
    public int despawncount { get { return _despawncount; } }

    private int _preDungeonId = -1;
    private List<GameObject> _reserveGosList = new List<GameObject>();
    public List<GameObject> reserveGosList { get { return _reserveGosList; } }

    /// <summary>
    /// True only when the list is non-empty, the region is not one of the two excluded ids, and
    /// dungeonId matches the last SetCurrentDungeonInfo call.
    /// </summary>
    public bool IsPreDungeonCompare(int dungeonId, int regionId)
    {
        if (reserveGosList == null)
            return false;

        if (reserveGosList.Count <= 0)
            return false;

        if (regionId == 2304 || regionId == 1280) //테마 던전
            return false;

        if (_preDungeonId == dungeonId && reserveGosList.Count > 0)
            return true;

        return false;
    }

    public void SetCurrentDungeonInfo(int dungeonId)
    {
        _preDungeonId = dungeonId;
        reserveGosList.Clear();
    }

    /// <summary>
    /// Each call handles the entry at the counter, advances the counter and returns true. Once the
    /// counter reaches the list length, it resets to zero and returns false, so a caller can loop
    /// until false. Null entries still advance the counter.
    /// </summary>
    public bool PreserveInstnceCreateAfterDestory()
    {
        if (_despawncount >= reserveGosList.Count)
        {
            _despawncount = 0;
            return false;
        }

        GameObject go = reserveGosList[_despawncount++];
        if (go != null)
        {
            go = Object.Instantiate(go) as GameObject;
            go.transform.localScale = Vector3.one;
            Object.DestroyImmediate(go);
        }

        return true;
    }
}
