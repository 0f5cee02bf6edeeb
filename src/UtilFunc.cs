using System;
using System.Globalization;
using System.Security.Cryptography;
using System.Text;
using LitJson;
using Shared;
using UnityEngine;

/// <summary>
/// Helpers used all over the game: JSON, encryption of local strings, clocks and time zones,
/// placing and destroying objects, saved-file names.
/// </summary>
public static class UtilFunc
{
    /// <summary>
    /// The game's time zone (the service's, China Standard Time, UTC+8) as the minutes added to a
    /// time of it to reach UTC. The server's dates without a zone (event terms, local_time,
    /// rematch_time) are wall-clock times in it.
    /// </summary>
    public const int GameTimeZoneOffsetMinutes = -8 * 60;

    private static readonly DateTime UnixEpoch = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);

    /// <summary>
    /// The server's clock (Unix seconds) as last received, and the device's clock (Unix seconds)
    /// at that moment; 0 until the server has told its time. GetUtcNow runs on from this pair.
    /// </summary>
    public static uint lastServerTime;
    public static uint lastGetServerTime;

    /// <summary>
    /// Seconds added to the server clock that GetUtcNow derives (a correction the game may set;
    /// a time zone change accepted by the server resets it to 0).
    /// </summary>
    public static int serverTimeOffset;

    /// <summary>
    /// The server's time at login, in the game's time zone; MinValue before a login sent it.
    /// </summary>
    public static DateTime userLoginLocalTime = DateTime.MinValue;

    /// <summary>
    /// userLoginLocalTime as UTC; MinValue before a login sent it.
    /// </summary>
    public static DateTime userLoginUniversalTime
    {
        get
        {
            return userLoginLocalTime == DateTime.MinValue ? DateTime.MinValue : ToUniversalTime(userLoginLocalTime);
        }
    }

    static UtilFunc()
    {
        // An ERROR kept as ErrorCodes travels as its number.
        JsonMapper.RegisterImporter<int, ErrorCodes>(value => value);
        JsonMapper.RegisterExporter<ErrorCodes>((code, writer) => writer.Write((int)code));
    }

    public static string JsonSerialize(object value)
    {
        return JsonMapper.ToJson(value);
    }

    public static T JsonDeserialize<T>(string json)
    {
        return JsonMapper.ToObject<T>(json);
    }

    /// <summary>
    /// AES-256-CBC of the UTF-8 text with the given key and IV, as Base64.
    /// </summary>
    public static string EncryptString(string text, string key, string iv)
    {
        using (Aes aes = CreateAes(key, iv))
        using (ICryptoTransform encryptor = aes.CreateEncryptor())
        {
            byte[] input = Encoding.UTF8.GetBytes(text);
            return Convert.ToBase64String(encryptor.TransformFinalBlock(input, 0, input.Length));
        }
    }

    /// <summary>
    /// Reverses EncryptString. Text that was not made with this key and IV gives an empty string.
    /// </summary>
    public static string DecryptString(string text, string key, string iv)
    {
        try
        {
            using (Aes aes = CreateAes(key, iv))
            using (ICryptoTransform decryptor = aes.CreateDecryptor())
            {
                byte[] input = Convert.FromBase64String(text);
                return new UTF8Encoding(false, true).GetString(decryptor.TransformFinalBlock(input, 0, input.Length));
            }
        }
        catch (Exception)
        {
            return string.Empty;
        }
    }

    private static Aes CreateAes(string key, string iv)
    {
        Aes aes = Aes.Create();
        aes.Key = Encoding.UTF8.GetBytes(key);
        aes.IV = Encoding.UTF8.GetBytes(iv);
        aes.Mode = CipherMode.CBC;
        aes.Padding = PaddingMode.PKCS7;
        return aes;
    }

    //------------------------------------------------------------ clocks and time zones

    /// <summary>
    /// Seconds since 1970-01-01 UTC of a time. A local time of the device is converted to UTC
    /// first; a time without a zone is read as the game's time zone (it came from the server).
    /// Times before 1970 give 0.
    /// </summary>
    public static uint ToUnixTimeStamp(DateTime time)
    {
        double seconds = (ToUniversalTime(time) - UnixEpoch).TotalSeconds;
        if (seconds <= 0d)
            return 0;
        if (seconds >= uint.MaxValue)
            return uint.MaxValue;
        return (uint)seconds;
    }

    /// <summary>
    /// A time as UTC: UTC stays, a local time of the device is converted, a time without a zone
    /// is read as the game's time zone.
    /// </summary>
    public static DateTime ToUniversalTime(DateTime time)
    {
        switch (time.Kind)
        {
            case DateTimeKind.Utc:
                return time;
            case DateTimeKind.Local:
                return time.ToUniversalTime();
            default:
                if (time == DateTime.MinValue || time == DateTime.MaxValue)
                    return DateTime.SpecifyKind(time, DateTimeKind.Utc);
                return DateTime.SpecifyKind(time.AddMinutes(GetGameTimeZoneOffset()), DateTimeKind.Utc);
        }
    }

    /// <summary>
    /// The device's own clock, as UTC.
    /// </summary>
    public static DateTime GetUtcDeviceTime()
    {
        return DateTime.UtcNow;
    }

    /// <summary>
    /// Now, as UTC, by the server's clock: the last server time received moved on by the time
    /// the device clock has run since (plus serverTimeOffset). Before the server told its time,
    /// the device's clock.
    /// </summary>
    public static DateTime GetUtcNow()
    {
        DateTime deviceNow = DateTime.UtcNow;
        if (lastServerTime == 0 || lastGetServerTime == 0)
            return deviceNow.AddSeconds(serverTimeOffset);

        double elapsed = (deviceNow - UnixEpoch).TotalSeconds - lastGetServerTime;
        return UnixEpoch.AddSeconds(lastServerTime + elapsed + serverTimeOffset);
    }

    /// <summary>
    /// Now, as UTC, by the game's own clock (GameRule.totalSecond: the time taken at login moved
    /// on by the time played since), which a change of the device clock does not move.
    /// MinValue before a login set it.
    /// </summary>
    public static DateTime GetCurrentTimeAsUniversalTimeFromGamsStart()
    {
        if (GameRule.startSecond <= 0d)
            return DateTime.MinValue;

        long ticks = (long)(GameRule.totalSecond * TimeSpan.TicksPerSecond);
        if (ticks <= 0 || ticks > DateTime.MaxValue.Ticks)
            return DateTime.MinValue;
        return new DateTime(ticks, DateTimeKind.Utc);
    }

    /// <summary>
    /// The device's time zone, in minutes east of UTC (540 for UTC+9). The server keeps it for the
    /// account (zone_offset).
    /// </summary>
    public static int GetUtcOffset()
    {
        return (int)Math.Round(TimeZoneInfo.Local.GetUtcOffset(DateTime.Now).TotalMinutes);
    }

    /// <summary>
    /// The game's time zone, as the minutes added to a time of it to reach UTC (-480 for UTC+8).
    /// </summary>
    public static int GetGameTimeZoneOffset()
    {
        return GameTimeZoneOffsetMinutes;
    }

    /// <summary>
    /// A time zone given as GetGameTimeZoneOffset gives it, written as its UTC offset: -480 is
    /// "+08:00", 210 is "-03:30".
    /// </summary>
    public static string GetUtcOffsetString(int offsetMinutes)
    {
        int minutes = Math.Abs(offsetMinutes);
        return string.Format(CultureInfo.InvariantCulture, "{0}{1:00}:{2:00}", offsetMinutes > 0 ? "-" : "+", minutes / 60, minutes % 60);
    }

    /// <summary>
    /// The time left until an infinity (event tower) term ends, as the game writes left times.
    /// The term is a date of the game's time zone; addMinutes moves it on.
    /// </summary>
    public static string GetInfinityGMTTimeString(DateTime endTerm, int addMinutes)
    {
        bool isDirect;
        return GameRule.instance.GetLeftTimeString(ToUniversalTime(endTerm).AddMinutes(addMinutes), out isDirect);
    }

    /// <summary>
    /// The time left until a TOG event term (a date of the game's time zone) ends, as the game
    /// writes left times.
    /// </summary>
    public static string GetTOGLeftTimeGMTString(DateTime endTerm)
    {
        bool isDirect;
        return GameRule.instance.GetLeftTimeString(ToUniversalTime(endTerm), out isDirect);
    }

    //------------------------------------------------------------ misc

    /// <summary>
    /// A random number from min to max, both included (0 to 0 gives 0).
    /// </summary>
    public static int RandomRange(int min, int max)
    {
        if (max <= min)
            return min;
        return UnityEngine.Random.Range(min, max + 1);
    }

    public static bool HasFlag<T>(T value, T flag) where T : struct, Enum
    {
        long flagBits = Convert.ToInt64(flag);
        return flagBits != 0 && (Convert.ToInt64(value) & flagBits) == flagBits;
    }

    /// <summary>
    /// A developer trace in the log (not shown to the player).
    /// </summary>
    public static void Trace(string format, params object[] args)
    {
        Debug.Log(args == null || args.Length == 0 ? format : string.Format(format, args));
    }

    /// <summary>
    /// The ES2 identifier of a value the game keeps on the device: one file per kind of data, the
    /// name as its tag.
    /// </summary>
    public static string SFWSaveFilePath(SFWSaveDataType dataType, string name)
    {
        return string.Format("{0}.txt?tag={1}", dataType, name);
    }

    //------------------------------------------------------------ objects

    /// <summary>
    /// Puts an object under a parent with the local position, rotation and scale of a template
    /// transform (the prefab's), on the parent's layer. The template may be the object's own
    /// transform: its values are read before the move.
    /// </summary>
    public static void SetTransform(this GameObject go, Transform parent, Transform origin)
    {
        if (go == null)
            return;

        Transform transform = go.transform;
        Vector3 position = origin != null ? origin.localPosition : transform.localPosition;
        Quaternion rotation = origin != null ? origin.localRotation : transform.localRotation;
        Vector3 scale = origin != null ? origin.localScale : transform.localScale;

        transform.SetParent(parent, false);
        transform.localPosition = position;
        transform.localRotation = rotation;
        transform.localScale = scale;
        if (parent != null)
            go.layer = parent.gameObject.layer;
    }

    /// <summary>
    /// Destroys an object (at the end of the frame, as the engine does).
    /// </summary>
    public static void Destroy(this GameObject go)
    {
        if (go != null)
            UnityEngine.Object.Destroy(go);
    }

    /// <summary>
    /// Destroys the object a component is on, with the component.
    /// </summary>
    public static void Destroy(Component component)
    {
        if (component != null)
            UnityEngine.Object.Destroy(component.gameObject);
    }

    /// <summary>
    /// Destroys every child of an object (at the end of the frame); the object itself stays. The
    /// children stay attached until then, so callers that lay out again at once detach them.
    /// </summary>
    public static void DestroyChild(this GameObject go)
    {
        if (go == null)
            return;

        Transform transform = go.transform;
        for (int i = transform.childCount - 1; i >= 0; i--)
            UnityEngine.Object.Destroy(transform.GetChild(i).gameObject);
    }
}
