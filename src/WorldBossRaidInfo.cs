using System;

/// <summary>
/// The world boss state of the player as WorldBossRaidManager keeps it: the cycle (number, phase,
/// dates as UTC, region and world), the player's voyage state from the battle info and the boss
/// from the boss info.
/// </summary>
public class WorldBossRaidInfo
{
    public int cycleNo;
    public WorldBossCycleState cycleState = WorldBossCycleState.Preparation;
    public DateTime startDate = DateTime.MinValue;
    public DateTime battleStartDate = DateTime.MinValue;
    public DateTime endDate = DateTime.MinValue;
    public int cycleRegionId = -1;
    public int worldType;
    /// <summary>
    /// True while the reward of the previous cycle waits to be claimed (the lobby claims it).
    /// </summary>
    public bool willGetPreviousCycleReward;

    public WorldBossMyState myState = WorldBossMyState.Voyage;
    public WorldBossEndingState endingState = WorldBossEndingState.EndingNone;
    public int voyageCount;
    /// <summary>
    /// The rescue total of the last battle info (the server's running count).
    /// </summary>
    public int rescuerCount;
    /// <summary>
    /// When the player last finished a day's voyage, as UTC; MinValue when never.
    /// </summary>
    public DateTime lastDoneDate = DateTime.MinValue;

    public int bossId = -1;
    public int bossLevel;
    public long bossHp;
    public long bossMaxHp;
}
