//==================================================================//
/// Result Packet :: REQ_ONLINE_EVENT_REWARD
/// 접속시간이벤트 보상받기
//==================================================================//

using System.Collections.Generic;


public class Result_REQ_ONLINE_EVENT_REWARD : ResultPacket
{
    /// <summary>
    /// infos has no initializer, so it is null until assigned; check it before iterating.
    /// </summary>
    public List<OnlineRewardInfo> infos;
}
