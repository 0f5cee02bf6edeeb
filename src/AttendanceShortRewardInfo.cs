/// <summary>
/// One row of the short-term attendance reward table (GET_ATTENDANCE_SHORT_LIST
/// system_attendance_short_reward); it is handed whole to ShortAttendDataManager.
/// </summary>
public class AttendanceShortRewardInfo
{
}
