using System.Collections.Generic;
using LitJson;
using UnityEngine;

/// <summary>
/// Texts shown to the player, read from Resources/StringTable.json: one section per key enum
/// ("UIText"), each mapping a key's name to its text.
/// </summary>
public static class StringTableManager
{
    private static Dictionary<string, Dictionary<string, string>> _tables;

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

    private static string GetText(string section, string key)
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
}
