/// <summary>
/// The short-term relay attendance book the server runs for the account (LordUser
/// ShortAttendanceRelay): RelayDays days, stamped for the days checked.
/// </summary>
public class ShortTermAttendaceCheckPopupGUI : AttendancePopupBaseGUI
{
    public const int RelayDays = 7;

    protected override int GetDayCount()
    {
        return System.Math.Max(RelayDays, GetCheckedCount());
    }

    protected override int GetCheckedCount()
    {
        return GetShortAttendanceCheckedCount(LordUser.ShortAttendanceRelay);
    }

    protected override string GetTitle()
    {
        return StringTableManager.GetString(UIText.ShortTermAttendanceTitle);
    }
}
