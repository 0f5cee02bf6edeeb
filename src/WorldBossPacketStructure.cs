//==================================================================//
/// 월드보스 :: 패킷 공용 구조체
//==================================================================//
using System;

/// <summary>
/// Records shared by the world boss replies (WORLDBOSS_*). Dates are the server's wall-clock times
/// of the game's time zone (UtilFunc.ToUniversalTime turns them into UTC); enum values travel as
/// their numbers.
/// </summary>
public static class WorldBossPacketStructure
{
    /// <summary>
    /// The cycle (회차) of the world boss: its number, phase and dates, the region and world it is
    /// fought in, and whether the reward of the previous cycle is still to be claimed.
    /// </summary>
    public class CycleInfo
    {
        public int cycle_no;
        /// <summary>
        /// A WorldBossCycleState.
        /// </summary>
        public int cycle_state;
        /// <summary>
        /// Start of the cycle (its preparation phase).
        /// </summary>
        public DateTime start_date;
        /// <summary>
        /// End of the preparation phase, start of the battle phase.
        /// </summary>
        public DateTime battle_start_date;
        /// <summary>
        /// End of the cycle.
        /// </summary>
        public DateTime end_date;
        /// <summary>
        /// The region of the cycle as a hex code (RegionDataManager id).
        /// </summary>
        public string region_code;
        /// <summary>
        /// The world the ship sails in (ShipyardData.worldType).
        /// </summary>
        public int world_type;
        public bool will_get_previous_cycle_reward;
    }

    /// <summary>
    /// The user's rescue (battle) state; rescue_count is the server's running total, not a delta.
    /// </summary>
    public class BattleInfo
    {
        /// <summary>
        /// A WorldBossMyState: voyaging, rowing, in distress or rescued.
        /// </summary>
        public int my_state;
        /// <summary>
        /// A WorldBossEndingState; 0 (EndingNone) while the cycle has not ended for the user.
        /// </summary>
        public int ending_state;
        /// <summary>
        /// Voyages made in this cycle.
        /// </summary>
        public int voyage_count;
        public int rescue_count;
        /// <summary>
        /// When the user last finished a day's voyage; MinValue when never.
        /// </summary>
        public DateTime last_done_date;
    }

    /// 유저의 랭킹 정보
    public class RankInfo
    {
        public long lord_idx = -1;
        public string nick_name = string.Empty;
        public int lord_level;
        /// <summary>
        /// One-based rank; 0 or below is unranked.
        /// </summary>
        public long rank;
        public long score;
    }

    /// 트로피 정보
    public class TrophyInfo
    {
        /// <summary>
        /// Level of the boss the trophy is for.
        /// </summary>
        public int boss_level;
        /// <summary>
        /// Times the user has subjugated a boss of that level.
        /// </summary>
        public int count;
        /// <summary>
        /// When the trophy was first earned; MinValue when not yet.
        /// </summary>
        public DateTime get_date;
    }

    /// 드루이드의 섬 공헌도 순위
    public class TrophyStatistic
    {
        public long rank;
        public long lord_idx = -1;
        public string nick_name = string.Empty;
        /// <summary>
        /// Contribution counted for the ranking.
        /// </summary>
        public long count;
    }

    /// <summary>
    /// The user's ship: its HP, the repair under way and the levels of its parts and skills.
    /// </summary>
    public class ShipInfo
    {
        public int current_hp;
        public int max_hp;
        public bool is_repairing;
        /// <summary>
        /// Start and end of the repair under way; meaningful only while is_repairing.
        /// </summary>
        public DateTime repair_start_date;
        public DateTime repair_end_date;
        public int[] part_levels;
        public int[] skill_levels;
    }

    /// <summary>
    /// The boss of the cycle and the HP it has left.
    /// </summary>
    public class BossInfo
    {
        /// <summary>
        /// The boss's monster code (hex).
        /// </summary>
        public string boss_code;
        public int boss_level;
        public long current_hp;
        public long max_hp;
    }

    /// <summary>
    /// A lobby event of a cycle (an island, a box, a repair shop on the way); event_code is the
    /// hex id of its row in the world boss event table.
    /// </summary>
    public class EventInfo
    {
        public int event_no;
        public int cycle_no;
        public string event_code;
    }
}
