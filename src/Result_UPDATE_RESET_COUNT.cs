//==================================================================//
/// Result Packet :: UPDATE_RESET_COUNT
/// 차원 돌파 스태미나 갱신
//==================================================================//

public class Result_UPDATE_RESET_COUNT : ResultPacket
{
    public int potion_count;
    public int left_seconds;
}
