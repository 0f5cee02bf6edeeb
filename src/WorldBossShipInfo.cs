using System;
using UnityEngine;

/// <summary>
/// The player's world boss ship as WorldBossRaidManager keeps it from the ship info of the
/// replies: HP, the repair under way (times as UTC) and the levels of its parts and skills.
/// </summary>
public class WorldBossShipInfo
{
    /// <summary>
    /// How damaged the ship looks: the share of its HP left, at least 70% High, at least 30%
    /// Middle, below that Low.
    /// </summary>
    public enum HpGrade
    {
        High,
        Middle,
        Low,
    }

    public const float HighHpRate = 0.7f;
    public const float MiddleHpRate = 0.3f;

    public int currentShipHp;
    public int maxShipHp;
    public bool isRepairing;
    public DateTime repairStartTime = DateTime.MinValue;
    public DateTime repairEndTime = DateTime.MinValue;
    public int[] partLevels = new int[0];
    public int[] skillLevels = new int[0];

    public void SetShipInfo(WorldBossPacketStructure.ShipInfo info)
    {
        if (info == null)
            return;

        currentShipHp = info.current_hp;
        maxShipHp = info.max_hp;
        isRepairing = info.is_repairing;
        repairStartTime = ToUtc(info.repair_start_date);
        repairEndTime = ToUtc(info.repair_end_date);
        partLevels = info.part_levels != null ? (int[])info.part_levels.Clone() : new int[0];
        skillLevels = info.skill_levels != null ? (int[])info.skill_levels.Clone() : new int[0];
    }

    /// <summary>
    /// The HP the ship has by now while a repair is under way: repairHpValue for every whole
    /// repairMinutesUnit minutes since the repair started, up to the ship's maximum, and the
    /// maximum once the repair has ended. For example 2000 HP, 1000 HP every 10 minutes, 25
    /// minutes in gives 4000. Without a repair (or without a time unit) the HP the server sent.
    /// </summary>
    public int GetExpectedRepairedHP(int repairMinutesUnit, int repairHpValue)
    {
        if (isRepairing == false)
            return currentShipHp;

        DateTime now = GetNow();
        if (repairEndTime != DateTime.MinValue && now >= repairEndTime)
            return Math.Max(currentShipHp, maxShipHp);

        if (repairMinutesUnit <= 0 || repairHpValue <= 0 || repairStartTime == DateTime.MinValue || now <= repairStartTime)
            return currentShipHp;

        long units = (long)((now - repairStartTime).TotalMinutes / repairMinutesUnit);
        long hp = currentShipHp + units * repairHpValue;
        if (hp > maxShipHp)
            hp = maxShipHp;
        return (int)Math.Max(hp, currentShipHp);
    }

    /// <summary>
    /// The grade of an HP out of a maximum (a maximum of 0 or less counts as Low).
    /// </summary>
    public HpGrade GetCradeOfShipHp(int currentHp, float maxHp)
    {
        if (maxHp <= 0f)
            return HpGrade.Low;

        float rate = currentHp / maxHp;
        if (rate >= HighHpRate)
            return HpGrade.High;
        if (rate >= MiddleHpRate)
            return HpGrade.Middle;
        return HpGrade.Low;
    }

    /// <summary>
    /// The colour of the HP gauge for a grade: green, yellow, red.
    /// </summary>
    public Color GetColorByGradeOfShipHp(HpGrade grade)
    {
        switch (grade)
        {
            case HpGrade.High:
                return Color.green;
            case HpGrade.Middle:
                return Color.yellow;
            default:
                return Color.red;
        }
    }

    /// <summary>
    /// Now as UTC by the game's own clock when it runs, else by the server's (as the lobby reads
    /// the time).
    /// </summary>
    private static DateTime GetNow()
    {
        DateTime now = UtilFunc.GetCurrentTimeAsUniversalTimeFromGamsStart();
        return now != DateTime.MinValue ? now : UtilFunc.GetUtcNow();
    }

    private static DateTime ToUtc(DateTime serverTime)
    {
        return serverTime == DateTime.MinValue ? DateTime.MinValue : UtilFunc.ToUniversalTime(serverTime);
    }
}
