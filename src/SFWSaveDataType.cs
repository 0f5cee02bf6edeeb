/// <summary>
/// Folder of a file the client saves on the device.
/// </summary>
public enum SFWSaveDataType
{
    SFWUserData,
}
