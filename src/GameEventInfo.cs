using System;

/// <summary>
/// One timed event of the event table (an EventTable row, kept by EventManager): while it runs,
/// the dungeons of its region (or only its dungeon, when it names one) give more of some rewards
/// and may cost less stamina. It runs from the start to the end of its window, on the marked
/// weekdays only (no day marked: every day); a game day begins EventManager.midnightOffsetMinute
/// minutes after midnight.
/// </summary>
public class GameEventInfo
{
    public int idx;
    /// <summary>
    /// Region and dungeon of the event, -1 when the row names none.
    /// </summary>
    public int regionId = -1;
    public int dungeonId = -1;
    public DateTime startTime;
    public DateTime endTime;
    /// <summary>
    /// The row as the server sent it last (rates, tooltip, weekday flags).
    /// </summary>
    public EventTable eventTable;

    public GameEventInfo(EventTable table)
    {
        UpdateEventInfo(table);
    }

    /// <summary>
    /// Takes the row's values; the date and the time of day of the start and of the end come in
    /// separate fields and are combined here.
    /// </summary>
    public void UpdateEventInfo(EventTable table)
    {
        eventTable = table;
        idx = table.idx;
        regionId = string.IsNullOrEmpty(table.region_code) ? -1 : DataFunc.ConvertHexU32(table.region_code);
        dungeonId = string.IsNullOrEmpty(table.dungeon_code) ? -1 : DataFunc.ConvertHexU32(table.dungeon_code);
        startTime = table.start_date.Date + table.start_time.TimeOfDay;
        endTime = table.end_date.Date + table.end_time.TimeOfDay;
    }

    /// <summary>
    /// When the event's present run ends: the end of the last marked game day in a row from today,
    /// and never after the end of the window. An event that is not running shows its window's end.
    /// </summary>
    public DateTime displayEndEventTerm
    {
        get { return GetRunEnd(UtilFunc.GetUtcNow()); }
    }

    /// <summary>
    /// True when the event is for regionId and runs now.
    /// </summary>
    public bool IsValidEventRegion(int regionId)
    {
        return this.regionId == regionId && IsRunning(UtilFunc.GetUtcNow());
    }

    public bool IsRunning(DateTime now)
    {
        return startTime <= now && now < endTime && IsMarkedDay(GetGameDay(now));
    }

    /// <summary>
    /// Before: the window has not begun, or today is not one of its days; Progress: it runs now;
    /// End: the window is over.
    /// </summary>
    public EventTimeLineType GetTimeLineType(DateTime now)
    {
        if (now >= endTime)
            return EventTimeLineType.End;
        if (IsRunning(now))
            return EventTimeLineType.Progress;
        return EventTimeLineType.Before;
    }

    /// <summary>
    /// When the next run begins after now, or DateTime.MaxValue when the window holds no other run.
    /// </summary>
    public DateTime GetNextStart(DateTime now)
    {
        DateTime day = GetGameDay(now < startTime ? startTime : now);
        // One week ahead covers every weekday.
        for (int i = 0; i <= 7; ++i, day = day.AddDays(1))
        {
            DateTime dayStart = day + MidnightOffset();
            DateTime runStart = dayStart < startTime ? startTime : dayStart;
            if (runStart >= endTime)
                break;
            if (runStart > now && IsMarkedDay(day))
                return runStart;
        }
        return DateTime.MaxValue;
    }

    public DateTime GetRunEnd(DateTime now)
    {
        if (IsRunning(now) == false || IsEveryDay())
            return endTime;

        DateTime day = GetGameDay(now).AddDays(1);
        while (IsMarkedDay(day) && day + MidnightOffset() < endTime)
            day = day.AddDays(1);

        DateTime runEnd = day + MidnightOffset();
        return runEnd < endTime ? runEnd : endTime;
    }

    bool IsMarkedDay(DateTime gameDay)
    {
        if (IsEveryDay())
            return true;

        switch (gameDay.DayOfWeek)
        {
            case DayOfWeek.Monday: return eventTable.monday;
            case DayOfWeek.Tuesday: return eventTable.tuesday;
            case DayOfWeek.Wednesday: return eventTable.wednesday;
            case DayOfWeek.Thursday: return eventTable.thursday;
            case DayOfWeek.Friday: return eventTable.friday;
            case DayOfWeek.Saturday: return eventTable.saturday;
            default: return eventTable.sunday;
        }
    }

    bool IsEveryDay()
    {
        EventTable t = eventTable;
        if (t == null)
            return true;
        bool any = t.monday || t.tuesday || t.wednesday || t.thursday || t.friday || t.saturday || t.sunday;
        bool all = t.monday && t.tuesday && t.wednesday && t.thursday && t.friday && t.saturday && t.sunday;
        return any == false || all;
    }

    static TimeSpan MidnightOffset()
    {
        return TimeSpan.FromMinutes(EventManager.instance.midnightOffsetMinute);
    }

    /// <summary>
    /// The calendar date of the game day that time falls in.
    /// </summary>
    static DateTime GetGameDay(DateTime time)
    {
        return (time - MidnightOffset()).Date;
    }
}
