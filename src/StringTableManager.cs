using System.Collections.Generic;
using System.Reflection;
using LitJson;
using Shared;
using UnityEngine;

/// <summary>
/// Texts shown to the player, read from Resources/StringTable.json: one section per key enum
/// ("UIText", "ClientMessage", "MenuType", …), each mapping a key's name to its text. Numbered
/// texts sit in "Value" under their number, the guild texts in "GuildText", the event tooltips in
/// "EventDescAsRewardType", the server's error texts in "ErrorCodes" under the constant's name.
/// </summary>
public static class StringTableManager
{
    private static Dictionary<string, Dictionary<string, string>> _tables;

    /// <summary>ErrorCodes value → name of its constant (the first one declared for that value).</summary>
    private static Dictionary<int, string> _errorCodeNames;

    public static void Load()
    {
        TextAsset asset = Resources.Load<TextAsset>("StringTable");
        _tables = asset == null
            ? new Dictionary<string, Dictionary<string, string>>()
            : JsonMapper.ToObject<Dictionary<string, Dictionary<string, string>>>(asset.text);
    }

    /// <summary>
    /// The text of a key; a key the table lacks is logged and shown as its name.
    /// </summary>
    public static string GetString(UIText key)
    {
        return GetText("UIText", key.ToString());
    }

    public static string GetString(UIText? key)
    {
        return key.HasValue ? GetString(key.Value) : NoKey("UIText");
    }

    public static string GetString(ClientMessage key)
    {
        return GetText("ClientMessage", key.ToString());
    }

    /// <summary>
    /// A menu's title (the lord info bar, tab and button labels).
    /// </summary>
    public static string GetString(MenuType key)
    {
        return GetText("MenuType", key.ToString());
    }

    /// <summary>
    /// The notice shown when a menu is still locked.
    /// </summary>
    public static string GetString(MenuLockType key)
    {
        return GetText("MenuLockType", key.ToString());
    }

    public static string GetString(MenuLockType? key)
    {
        return key.HasValue ? GetString(key.Value) : NoKey("MenuLockType");
    }

    /// <summary>
    /// The name of a reward kind or currency. Kinds named by their own table row (an item, a
    /// monster, a capsule, an equipment) have an empty text, so that callers build the name from
    /// that row.
    /// </summary>
    public static string GetString(RewardType key)
    {
        return GetText("RewardType", key.ToString());
    }

    public static string GetString(ShopPopupMessage key)
    {
        return GetText("ShopPopupMessage", key.ToString());
    }

    public static string GetString(TipMessage key)
    {
        return GetText("TipMessage", key.ToString());
    }

    /// <summary>
    /// A job's name; a job number the enum does not name is looked up by its number.
    /// </summary>
    public static string GetString(JobType key)
    {
        return GetText("JobType", key.ToString());
    }

    /// <summary>
    /// The label of a sort button.
    /// </summary>
    public static string GetString(InventoryCreatureSortType key)
    {
        return GetText("InventoryCreatureSortType", key.ToString());
    }

    public static string GetString(InventoryCreatureSortType? key)
    {
        return key.HasValue ? GetString(key.Value) : NoKey("InventoryCreatureSortType");
    }

    public static string GetString(MissionLevel key)
    {
        return GetText("MissionLevel", key.ToString());
    }

    /// <summary>
    /// The text of a server error (an ErrorCodes value), found under the name of its ErrorCodes
    /// constant; a number no constant names is looked up, and shown, as the number.
    /// </summary>
    public static string GetString(int errorCode)
    {
        return GetText("ErrorCodes", GetErrorCodeName(errorCode));
    }

    /// <summary>
    /// A text known by its number (ids written in the code or held by table rows).
    /// </summary>
    public static string GetStringAtValue(int value)
    {
        return GetText("Value", value.ToString());
    }

    public static string GetGuildText(GuildText key)
    {
        return GetText("GuildText", key.ToString());
    }

    /// <summary>
    /// The tooltip of a region event that gives the reward kind; a format with {0} for the
    /// region's name.
    /// </summary>
    public static string GetEventDescAsRewardType(RewardType rewardType)
    {
        return GetText("EventDescAsRewardType", rewardType.ToString());
    }

    /// <summary>
    /// The text of key in section; a key the table lacks is logged and shown as its name.
    /// Also read by StringTableDefineManager for its own sections.
    /// </summary>
    internal static string GetText(string section, string key)
    {
        if (_tables == null)
        {
            Load();
        }

        Dictionary<string, string> table;
        string text;
        if (_tables.TryGetValue(section, out table) && table.TryGetValue(key, out text))
        {
            return text;
        }

        Debug.LogError("StringTable has no " + section + "." + key);
        return key;
    }

    /// <summary>
    /// A null key has no name to show: it is logged and shown as nothing.
    /// </summary>
    private static string NoKey(string section)
    {
        Debug.LogError("StringTable asked for a null " + section + " key");
        return string.Empty;
    }

    private static string GetErrorCodeName(int errorCode)
    {
        if (_errorCodeNames == null)
        {
            Dictionary<int, string> names = new Dictionary<int, string>();
            foreach (FieldInfo field in typeof(ErrorCodes).GetFields(BindingFlags.Public | BindingFlags.Static))
            {
                if (field.IsLiteral && field.FieldType == typeof(int))
                {
                    int value = (int)field.GetRawConstantValue();
                    if (!names.ContainsKey(value))
                    {
                        names.Add(value, field.Name);
                    }
                }
            }
            _errorCodeNames = names;
        }

        string name;
        return _errorCodeNames.TryGetValue(errorCode, out name) ? name : errorCode.ToString();
    }
}
