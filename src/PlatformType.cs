/// <summary>
/// Sign-in platform sent at login (platform_type).
/// </summary>
public enum PlatformType
{
    CHINA,
    TSILOGIN,
}
