using UnityEngine;

/// <summary>
/// One floor of the tower of god event list: a dungeon element whose number is the floor ("3F"),
/// or the test room title for the event's test rooms.
/// </summary>
public class DungeonEventTowerElement : DungeonElement
{
    [SerializeField]
    private GameObject uiTestRoomMark;

    /// <summary>
    /// Numbers the floor after UpdateDungeonElement: the dungeon's number in the tower (dgNo), or
    /// routeNumber, its place on the route, for a dungeon without one. A test room shows its title
    /// and mark instead.
    /// </summary>
    public void UpdateDungeonNumberByDungeonID(byte routeNumber)
    {
        if (_dungeonData == null)
            return;

        bool isTestRoom = GameRule.IsTogTestRoom(_dungeonData);
        if (uiTestRoomMark != null)
            uiTestRoomMark.SetActive(isTestRoom);

        string text;
        if (isTestRoom)
        {
            text = StringTableManager.GetString(UIText.TowerTestRoomTitle);
        }
        else
        {
            int floor = _dungeonData.dgNo > 0 ? _dungeonData.dgNo : routeNumber;
            text = string.Format(StringTableManager.GetString(UIText.TowerFloorNumber), floor);
        }

        if (uiNumber != null)
            uiNumber.text = text;
    }
}
