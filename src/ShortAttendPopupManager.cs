using System.Collections.Generic;

/// <summary>
/// The short-term attendance popup table (GET_ATTENDANCE_SHORT_LIST system_attendance_short_popup):
/// how the short-term attendance popups look. The server sends the table only when the version the
/// client holds is not current; the table and its version are kept in a cache file
/// (ShortAttendPopup.txt) so a later start can ask with that version.
/// </summary>
public class ShortAttendPopupManager
{
    public static ShortAttendPopupManager instance = new ShortAttendPopupManager();

    private const string CacheFile = "ShortAttendPopup.txt";
    private const string DataTag = CacheFile + "?tag=data";
    private const string VersionTag = CacheFile + "?tag=version";

    public List<AttendanceShortPopupInfo> data = new List<AttendanceShortPopupInfo>();

    public ShortAttendPopupManager()
    {
        if (ES2.Exists(DataTag))
        {
            data = ES2.Load<List<AttendanceShortPopupInfo>>(DataTag) ?? new List<AttendanceShortPopupInfo>();
        }
    }

    /// <summary>
    /// Takes the table the server sent and keeps it in the cache; a missing or empty table is
    /// refused (false) and the one held stays.
    /// </summary>
    public bool SetShortTermAttendanceData(List<AttendanceShortPopupInfo> list)
    {
        if (list == null || list.Count == 0)
            return false;

        data = new List<AttendanceShortPopupInfo>(list);
        ES2.Save(data, DataTag);
        return true;
    }

    /// <summary>
    /// Records the version of the table just kept.
    /// </summary>
    public static void SaveData(int version)
    {
        ES2.Save(version, VersionTag);
    }

    /// <summary>
    /// The version to ask the server with: the one recorded, 0 when no table is kept.
    /// </summary>
    public static int LoadVersion()
    {
        if (ES2.Exists(DataTag) == false || ES2.Exists(VersionTag) == false)
            return 0;

        return ES2.Load<int>(VersionTag);
    }
}
