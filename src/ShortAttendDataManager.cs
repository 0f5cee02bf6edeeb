using System.Collections.Generic;

/// <summary>
/// The short-term attendance reward table (GET_ATTENDANCE_SHORT_LIST
/// system_attendance_short_reward): the rewards of the short-term, returning-player and new-player
/// attendance books. The server sends the table only when the version the client holds is not
/// current; the table and its version are kept in a cache file (ShortAttendData.txt) so a later
/// start can ask with that version.
/// </summary>
public class ShortAttendDataManager : CachedTableManagerBase<AttendanceShortRewardInfo>
{
    public static ShortAttendDataManager instance = new ShortAttendDataManager();

    private const string CacheFile = "ShortAttendData.txt";

    public ShortAttendDataManager() : base(CacheFile)
    {
    }

    /// <summary>
    /// Takes the table the server sent and keeps it in the cache; a missing or empty table is
    /// refused (false) and the one held stays.
    /// </summary>
    public bool SetShortTermAttendanceData(List<AttendanceShortRewardInfo> list)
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
