//==================================================================//
/// Result Packet :: WORLDBOSS_REVIVE_REPAIR
/// 월드보스 :: 부활 수리
//==================================================================//

public class Result_WORLDBOSS_REVIVE_REPAIR : ResultPacket
{
    /// <summary>
    /// Optional; null when no lord value changed.
    /// </summary>
    public LordInfo lord_info;
    public WorldBossPacketStructure.BattleInfo battle_info;
    public WorldBossPacketStructure.ShipInfo ship_info;
    public int[] trophy_update_arr;
}
