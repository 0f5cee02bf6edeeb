using System.Collections.Generic;

/// <summary>
/// The attendance table (GET_ATTENDANCE_LIST attendance_list): the rows of the attendance book. The
/// server sends the table only when the version the client holds is not current; the table and its
/// version are kept in a cache file (AttendanceData.txt) so a later start can ask with that
/// version.
/// </summary>
public class AttendanceDataManager
{
    public static AttendanceDataManager instance = new AttendanceDataManager();

    private const string CacheFile = "AttendanceData.txt";
    private const string DataTag = CacheFile + "?tag=data";
    private const string VersionTag = CacheFile + "?tag=version";

    public List<AttendanceInfo> data = new List<AttendanceInfo>();

    public AttendanceDataManager()
    {
        if (ES2.Exists(DataTag))
        {
            data = ES2.Load<List<AttendanceInfo>>(DataTag) ?? new List<AttendanceInfo>();
        }
    }

    /// <summary>
    /// Takes the table the server sent and keeps it in the cache; a missing or empty table is
    /// refused (false) and the one held stays.
    /// </summary>
    public bool SetAttendanceData(List<AttendanceInfo> list)
    {
        if (list == null || list.Count == 0)
            return false;

        data = new List<AttendanceInfo>(list);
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
