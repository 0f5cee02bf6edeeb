/// <summary>
/// One row of the attendance table the server sends (GET_ATTENDANCE_LIST attendance_list); it is
/// handed whole to AttendanceDataManager.SetAttendanceData.
/// </summary>
public class AttendanceInfo
{
}
