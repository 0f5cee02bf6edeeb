/// <summary>
/// Device OS sent at account creation (os_type): 0 is iOS, 1 is Android.
/// </summary>
public enum OSType
{
    IOS = 0,
    ANDROID = 1,
}
