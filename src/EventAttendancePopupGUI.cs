/// <summary>
/// The new player's attendance book (LordUser.newUserAttendanceData): NewUserDays days, stamped
/// for the days checked. Once seen it does not open by itself again this login.
/// </summary>
public class EventAttendancePopupGUI : AttendancePopupBaseGUI
{
    public const int NewUserDays = 8;

    protected override int GetDayCount()
    {
        return System.Math.Max(NewUserDays, GetCheckedCount());
    }

    protected override int GetCheckedCount()
    {
        AttendanceShort attendance = LordUserManager.instance.lordUser.newUserAttendanceData;
        return attendance != null && attendance.check_list != null ? attendance.check_list.Count : 0;
    }

    protected override string GetTitle()
    {
        return StringTableManager.GetString(UIText.NewUserAttendanceTitle);
    }

    protected override void OnClosed()
    {
        LordUserManager.instance.lordUser.isNeedShowNewUserAttendance = false;
    }
}
