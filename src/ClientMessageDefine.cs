/// <summary>
/// Keys of the define string table (StringTableDefineManager): texts needed before the game's
/// tables are loaded.
/// </summary>
public enum ClientMessageDefine
{
    Ok,
    Cancel,
    ERROR_VERSION_CHECK_FAIL,
}
