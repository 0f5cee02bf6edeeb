//==================================================================//
/// Result Packet :: REQ_ONLINE_EVENT_DATA
/// 접속시간이벤트 리스트 가져오기
//==================================================================//

using System.Collections.Generic;


public class Result_REQ_ONLINE_EVENT_DATA : ResultPacket
{
    /// <summary>
    /// DateTime is a value type, so an unassigned check_date holds DateTime.MinValue, never null.
    /// </summary>
    public System.DateTime check_date;
    public List<OnlineRewardInfo> infos;
}
