/// <summary>
/// Texts needed before the game's own tables are read (version check, age check, account
/// restriction notices). They live in Resources/StringTable.json too: section
/// "ClientMessageDefine" by key name, and "DefineValue" by number, where a numbered block starts
/// at a StringTableOffset value (a server restriction message "n" is EtcFormatForException + n).
/// </summary>
public static class StringTableDefineManager
{
    public static string GetString(ClientMessageDefine key)
    {
        return StringTableManager.GetText("ClientMessageDefine", key.ToString());
    }

    public static string GetStringAtValue(int value)
    {
        return StringTableManager.GetText("DefineValue", value.ToString());
    }
}
