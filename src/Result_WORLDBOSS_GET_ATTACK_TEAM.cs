//==================================================================//
/// Result Packet :: WORLDBOSS_GET_ATTACK_TEAM
/// 월드보스 :: 공격팀
//==================================================================//

public class Result_WORLDBOSS_GET_ATTACK_TEAM : ResultPacket
{
    /// <summary>
    /// Creature indexes of the raid team; null when none is set.
    /// </summary>
    public long[] worldboss_attack_team;
}
