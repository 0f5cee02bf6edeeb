/// <summary>
/// Base values of numbered blocks in the define string table: a server message "n" reads the
/// entry at EtcFormatForException + n (StringTableDefineManager.GetStringAtValue).
/// </summary>
public enum StringTableOffset
{
    EtcFormatForException,
}
