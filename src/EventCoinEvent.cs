using System;
using System.Collections.Generic;

/// <summary>
/// One event coin event as EventManager keeps it (the event coin event table,
/// SendGetEventCoinEvent). From startTime to endTime its coin drops in the dungeons of regionIds
/// (all of their dungeons, or only dungeonIds when that list has any); from startTime to
/// funcEndTime the coin can be spent on useTypes.
/// </summary>
public class EventCoinEvent
{
    public int idx;
    public EventCoinEventInfo info = new EventCoinEventInfo();
    public string name = string.Empty;
    public string tooltip = string.Empty;
    public List<int> regionIds = new List<int>();
    public List<int> dungeonIds = new List<int>();
    public List<CoinEventUseType> useTypes = new List<CoinEventUseType>();
    public DateTime startTime;
    public DateTime endTime;
    public DateTime funcEndTime;
}
