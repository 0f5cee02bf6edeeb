//==================================================================//
/// Result Packet :: GET_MY_MASTERY_INFO
/// 내 로드 마스터리
//==================================================================//
using System.Collections.Generic;

public class Result_GET_MY_MASTERY_INFO : ResultPacket
{
    public List<MasteryInfo> masteries;
}
