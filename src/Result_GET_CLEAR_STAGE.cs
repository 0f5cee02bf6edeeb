//==================================================================//
/// Result Packet :: GET_CLEAR_STAGE
/// 스테이지 클리어 정보
//==================================================================//
using System.Collections.Generic;

/// <summary>
/// Server reply to GET_CLEAR_STAGE: the command and error number from ResultPacket, plus a list of
/// ClearStageInfo entries.
/// </summary>
public class Result_GET_CLEAR_STAGE : ResultPacket
{
    public List<ClearStageInfo> clear_stage_info;
}
