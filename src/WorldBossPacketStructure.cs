//==================================================================//
/// 월드보스 :: 패킷 공용 구조체
//==================================================================//

/// <summary>
/// Records shared by the world boss replies (WORLDBOSS_*).
/// </summary>
public static class WorldBossPacketStructure
{
    /// <summary>
    /// The user's rescue (battle) state; rescue_count is the server's running total, not a delta.
    /// </summary>
    public class BattleInfo
    {
        public int rescue_count;
    }

    /// 유저의 랭킹 정보
    public class RankInfo
    {
    }

    /// 트로피 정보
    public class TrophyInfo
    {
    }

    /// 드루이드의 섬 공헌도 순위
    public class TrophyStatistic
    {
    }

    public class ShipInfo
    {
    }

    public class BossInfo
    {
    }

    public class EventInfo
    {
    }
}
