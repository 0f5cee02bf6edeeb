/// <summary>
/// The relay attendance book of a returning (dormant) player (LordUser
/// ShortAttendanceDormantRelay): RelayDays days, stamped for the days checked.
/// </summary>
public class ShortTermDormantAttendancePopupGUI : AttendancePopupBaseGUI
{
    public const int RelayDays = 7;

    protected override int GetDayCount()
    {
        return System.Math.Max(RelayDays, GetCheckedCount());
    }

    protected override int GetCheckedCount()
    {
        return GetShortAttendanceCheckedCount(LordUser.ShortAttendanceDormantRelay);
    }

    protected override string GetTitle()
    {
        return StringTableManager.GetString(UIText.DormantAttendanceTitle);
    }
}
