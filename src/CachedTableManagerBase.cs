using System.Collections.Generic;

/// <summary>
/// A table the server sends only when the version the client holds is not current (the attendance
/// books' tables): the rows (data) and their version are kept in a cache file, named by the
/// concrete class, so a later start can ask with that version. A new manager starts with the rows
/// the cache holds.
/// </summary>
public abstract class CachedTableManagerBase<TInfo>
{
    private readonly string dataTag;

    public List<TInfo> data = new List<TInfo>();

    protected CachedTableManagerBase(string cacheFile)
    {
        dataTag = GetDataTag(cacheFile);
        if (ES2.Exists(dataTag))
        {
            data = ES2.Load<List<TInfo>>(dataTag) ?? new List<TInfo>();
        }
    }

    private static string GetDataTag(string cacheFile)
    {
        return cacheFile + "?tag=data";
    }

    private static string GetVersionTag(string cacheFile)
    {
        return cacheFile + "?tag=version";
    }

    /// <summary>
    /// Takes the table the server sent and keeps it in the cache; a missing or empty table is
    /// refused (false) and the one held stays.
    /// </summary>
    protected bool SetData(List<TInfo> list)
    {
        if (list == null || list.Count == 0)
            return false;

        data = new List<TInfo>(list);
        ES2.Save(data, dataTag);
        return true;
    }

    /// <summary>
    /// Records the version of the table just kept in the cache file.
    /// </summary>
    protected static void SaveVersion(string cacheFile, int version)
    {
        ES2.Save(version, GetVersionTag(cacheFile));
    }

    /// <summary>
    /// The version recorded in the cache file, 0 when no table is kept there.
    /// </summary>
    protected static int LoadVersion(string cacheFile)
    {
        if (ES2.Exists(GetDataTag(cacheFile)) == false || ES2.Exists(GetVersionTag(cacheFile)) == false)
            return 0;

        return ES2.Load<int>(GetVersionTag(cacheFile));
    }
}
