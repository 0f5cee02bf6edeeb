//==================================================================//
/// Result Packet :: GET_REWARD_GUILD
/// 길드 출석 보상
//==================================================================//

public class Result_GET_REWARD_GUILD : ResultPacket
{
    public int reward_count;
}
