/// <summary>
/// Client version for one store, as the server sends it (GET_SERVER_INFO, version_info).
/// Versions are "x.y.z" strings.
/// </summary>
public class VersionInfo
{
    public byte storetype;
    public string version;
    public string inspect_verion;
}
