//==================================================================//
/// Result Packet :: WORLDBOSS_START_GAME
/// 월드보스 :: 전투 시작
//==================================================================//

public class Result_WORLDBOSS_START_GAME : ResultPacket
{
    public int dungeon_key;
    /// <summary>
    /// When true the client records and sends replay data with the result.
    /// </summary>
    public bool replay;
    /// <summary>
    /// Bonus score limit of the raid.
    /// </summary>
    public int bonus_limit;
    public int[] trophy_update_arr;
}
