/// <summary>
/// Builds the sweep request of a dungeon: tower of god event dungeons are swept with
/// TOG_SWEEP_GAME, every other dungeon with DUNGEON_SWEEP.
/// </summary>
public class DungeonSweepPackgetFactory
{
    public static DungeonSweepPackgetFactory instance = new DungeonSweepPackgetFactory();

    /// <summary>
    /// The sweep packet of sweepCount runs of the dungeon with the team in slot activeTeamIndex.
    /// The clear it reports is the dungeon's best record (score and grade), as a sweep replays a
    /// cleared dungeon.
    /// </summary>
    public Packet_SWEEP createSweepPacktet(DungeonData dgData, int activeTeamIndex, long[] attackTeams, int sweepCount)
    {
        Packet_SWEEP packet;
        if (GameRule.instance.IsTOGEventRegion(dgData.regionId))
            packet = new Packet_TOG_SWEEP_GAME();
        else
            packet = new Packet_DUNGEON_SWEEP();

        packet.dg_code = string.Format("{0:X}", dgData.dgId);
        packet.active_slot = activeTeamIndex;
        packet.attack_team = attackTeams;
        packet.sweep_count = sweepCount;

        packet.clear_stage = new ClearStageInfo(dgData.dgId);
        DungeonClear clear = DungeonManager.instance.GetDungeonClear(dgData.dgId);
        if (clear != null)
        {
            packet.clear_stage.score = clear.dungeonScore;
            packet.clear_stage.score_type = clear.scoreGrade;
            packet.clear_stage.clear_cnt = clear.clearCount;
        }

        return packet;
    }
}
