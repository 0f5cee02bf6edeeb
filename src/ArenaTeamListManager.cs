using System;
using System.Collections.Generic;

/// <summary>
/// The arena team list table (Tables/ArenaTeamListManager.json): which hero pairs the arena
/// offers each week. The table's weeks take turns, one a week: the week in force is counted in
/// whole weeks (from Monday 00:00, game time) since the first Monday of 1970, round the weeks the
/// table has, in order.
/// </summary>
public class ArenaTeamListManager
{
    public static ArenaTeamListManager instance = new ArenaTeamListManager();

    private static readonly DateTime FirstMonday = new DateTime(1970, 1, 5, 0, 0, 0, DateTimeKind.Unspecified);

    public ArenaTeamList[] data;

    public ArenaTeamListManager()
    {
        data = GameTable.Load<ArenaTeamList>("ArenaTeamListManager");
    }

    /// <summary>
    /// The table week in force now; -1 when the table is empty.
    /// </summary>
    public static int GetCurrentWeek()
    {
        List<int> weeks = new List<int>();
        foreach (ArenaTeamList row in instance.data)
        {
            if (weeks.Contains(row.week) == false)
                weeks.Add(row.week);
        }
        if (weeks.Count == 0)
            return Global.INVALID_VALUE;
        weeks.Sort();

        DateTime gameNow = UtilFunc.GetUtcNow().AddMinutes(-UtilFunc.GetGameTimeZoneOffset());
        long weeksPassed = (long)Math.Floor((gameNow - FirstMonday).TotalDays / 7d);
        int turn = (int)(((weeksPassed % weeks.Count) + weeks.Count) % weeks.Count);
        return weeks[turn];
    }

    private static List<ArenaTeamList> GetCurrentWeekRows()
    {
        int week = GetCurrentWeek();
        return new List<ArenaTeamList>(Array.FindAll(instance.data, row => row.week == week));
    }

    /// <summary>
    /// How many pairs this week's list has.
    /// </summary>
    public static int GetCurrentWeekCount()
    {
        return GetCurrentWeekRows().Count;
    }

    /// <summary>
    /// A hero of this week's pair at index: the first (member 0) or its partner (member 1); -1
    /// outside the list.
    /// </summary>
    public static int GetCurrentWeekDataofIndex(int index, int member = 0)
    {
        List<ArenaTeamList> rows = GetCurrentWeekRows();
        if (index < 0 || index >= rows.Count)
            return Global.INVALID_VALUE;
        return member == 0 ? rows[index].creatureId01 : rows[index].creatureId02;
    }

    /// <summary>
    /// This week's pair holding a hero of the same kind as creatureId (at whatever grade); null
    /// when none does.
    /// </summary>
    private static ArenaTeamList FindCurrentWeekPair(int creatureId)
    {
        if (Global.IsInvalidValue(creatureId))
            return null;
        return GetCurrentWeekRows().Find(row => GameRule.IsSameCreature(row.creatureId01, creatureId)
                                             || GameRule.IsSameCreature(row.creatureId02, creatureId));
    }

    /// <summary>
    /// The creature id of the hero's partner this week; -1 when the hero is in no pair.
    /// </summary>
    public static int GetPair(int creatureId)
    {
        ArenaTeamList row = FindCurrentWeekPair(creatureId);
        if (row == null)
            return Global.INVALID_VALUE;
        return GameRule.IsSameCreature(row.creatureId01, creatureId) ? row.creatureId02 : row.creatureId01;
    }

    /// <summary>
    /// False only for the second hero of one of this week's pairs; a hero in no pair counts as a
    /// first member (there is no partner to stand for it).
    /// </summary>
    public static bool IsFirstMember(int creatureId)
    {
        ArenaTeamList row = FindCurrentWeekPair(creatureId);
        if (row == null)
            return true;
        return GameRule.IsSameCreature(row.creatureId01, creatureId);
    }
}
