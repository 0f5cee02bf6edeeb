/// <summary>
/// The daily attendance book (GET_ATTENDANCE_LIST): a day for each row of the attendance table,
/// stamped up to the lord's attendance count.
/// </summary>
public class AttendanceCheckPopupGUI : AttendancePopupBaseGUI
{
    protected override int GetDayCount()
    {
        return System.Math.Max(AttendanceDataManager.instance.data.Count, GetCheckedCount());
    }

    protected override int GetCheckedCount()
    {
        return LordUserManager.instance.lordUser.attendanceCheckCount;
    }

    protected override string GetTitle()
    {
        return StringTableManager.GetString(UIText.AttendanceTitle);
    }
}
