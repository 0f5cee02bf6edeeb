/// <summary>
/// One row of the short-term attendance popup table (GET_ATTENDANCE_SHORT_LIST
/// system_attendance_short_popup); it is handed whole to ShortAttendPopupManager.
/// </summary>
public class AttendanceShortPopupInfo
{
}
