//==================================================================//
/// Result Packet :: GET_ATTENDANCE_SHORT_LIST
/// 단기 출석부 목록
//==================================================================//
using System.Collections.Generic;

public class Result_GET_ATTENDANCE_SHORT_LIST : ResultPacket
{
    /// <summary>
    /// False when the client's tables (system_attendance_short_update_idx) are current.
    /// </summary>
    public bool is_update;
    public List<AttendanceShortPopupInfo> system_attendance_short_popup;
    public List<AttendanceShortRewardInfo> system_attendance_short_reward;
    public int system_attendance_short_update_idx;
}
