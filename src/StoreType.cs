/// <summary>
/// App store of a version entry in the server info (storetype).
/// </summary>
public enum StoreType
{
    GooglePlay,
}
