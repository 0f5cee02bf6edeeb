//==================================================================//
/// Result Packet :: WORLDBOSS_SHIP_PART_LEVELUP
/// 월드보스 :: 함선 부품 레벨업
//==================================================================//

public class Result_WORLDBOSS_SHIP_PART_LEVELUP : ResultPacket
{
    /// <summary>
    /// Lord values after the part level-up, with the new ship state; the skill level-up returns
    /// items instead.
    /// </summary>
    public LordInfo lord_info;
    public WorldBossPacketStructure.ShipInfo ship_info;
    public int[] trophy_update_arr;
}
