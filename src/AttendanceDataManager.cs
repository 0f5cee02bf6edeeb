using System.Collections.Generic;

/// <summary>
/// The attendance table (GET_ATTENDANCE_LIST attendance_list): the rows of the attendance book. The
/// server sends the table only when the version the client holds is not current; the table and its
/// version are kept in a cache file (AttendanceData.txt) so a later start can ask with that
/// version.
/// </summary>
public class AttendanceDataManager : CachedTableManagerBase<AttendanceInfo>
{
    public static AttendanceDataManager instance = new AttendanceDataManager();

    private const string CacheFile = "AttendanceData.txt";

    public AttendanceDataManager() : base(CacheFile)
    {
    }

    /// <summary>
    /// Takes the table the server sent and keeps it in the cache; a missing or empty table is
    /// refused (false) and the one held stays.
    /// </summary>
    public bool SetAttendanceData(List<AttendanceInfo> list)
    {
        return SetData(list);
    }

    /// <summary>
    /// Records the version of the table just kept.
    /// </summary>
    public static void SaveData(int version)
    {
        SaveVersion(CacheFile, version);
    }

    /// <summary>
    /// The version to ask the server with: the one recorded, 0 when no table is kept.
    /// </summary>
    public static int LoadVersion()
    {
        return LoadVersion(CacheFile);
    }
}
