//==================================================================//
/// Result Packet :: GET_ATTENDANCE_LIST
/// 출석부 목록
//==================================================================//
using System.Collections.Generic;

public class Result_GET_ATTENDANCE_LIST : ResultPacket
{
    /// <summary>
    /// False when the client's attendance table (attendance_time_idx) is current; the list is then
    /// not sent.
    /// </summary>
    public bool is_update;
    public List<AttendanceInfo> attendance_list;
    public int attendance_time_idx;
}
