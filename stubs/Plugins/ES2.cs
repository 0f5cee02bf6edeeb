// Stand-in for Easy Save 2 (not the real plug-in): ES2, a file store under persistentDataPath/ES2, values as JSON.
using System;
using System.Collections.Generic;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json;
using System.Text.Json.Nodes;
using UnityEngine;

/// <summary>An identifier is a file name, optionally with ES2's "?tag=name" to keep several values
/// in one file. Each file is one JSON object, tag to value (the untagged value under ""). Saving
/// without a tag replaces the whole file, as ES2 does.</summary>
public static class ES2
{
    static readonly JsonSerializerOptions options = new JsonSerializerOptions { IncludeFields = true };

    public static void Save<T>(T obj, string identifier)
    {
        string file, tag;
        Parse(identifier, out file, out tag);
        string path = PathFor(file);
        JsonObject content = tag.Length == 0 ? new JsonObject() : (Read(path) ?? new JsonObject());
        content[tag] = JsonSerializer.SerializeToNode(obj, options);
        Directory.CreateDirectory(Path.GetDirectoryName(path));
        File.WriteAllText(path, content.ToJsonString());
    }

    /// <summary>Throws when the file or tag is not there, as ES2 does; callers check Exists first.</summary>
    public static T Load<T>(string identifier)
    {
        string file, tag;
        Parse(identifier, out file, out tag);
        JsonObject content = Read(PathFor(file));
        if (content == null)
            throw new FileNotFoundException("ES2: no saved file for \"" + identifier + "\"");
        JsonNode node;
        if (!content.TryGetPropertyValue(tag, out node))
            throw new KeyNotFoundException("ES2: no saved value for \"" + identifier + "\"");
        return node == null ? default(T) : node.Deserialize<T>(options);
    }

    /// <summary>For a plain file name, whether the file exists; with a tag, whether the tag does.</summary>
    public static bool Exists(string identifier)
    {
        string file, tag;
        Parse(identifier, out file, out tag);
        string path = PathFor(file);
        if (!HasTag(identifier))
            return File.Exists(path);
        JsonObject content = Read(path);
        return content != null && content.ContainsKey(tag);
    }

    /// <summary>Deletes the file, or only the tag when one is given.</summary>
    public static void Delete(string identifier)
    {
        string file, tag;
        Parse(identifier, out file, out tag);
        string path = PathFor(file);
        if (!HasTag(identifier))
        {
            if (File.Exists(path))
                File.Delete(path);
            return;
        }
        JsonObject content = Read(path);
        if (content != null && content.Remove(tag))
            File.WriteAllText(path, content.ToJsonString());
    }

    static bool HasTag(string identifier)
    {
        string file, tag;
        Parse(identifier, out file, out tag);
        return tag.Length > 0;
    }

    static void Parse(string identifier, out string file, out string tag)
    {
        if (string.IsNullOrEmpty(identifier))
            throw new ArgumentException("ES2: empty identifier");
        tag = "";
        int query = identifier.IndexOf('?');
        file = query < 0 ? identifier : identifier.Substring(0, query);
        if (query < 0)
            return;
        foreach (string part in identifier.Substring(query + 1).Split('&'))
            if (part.StartsWith("tag=", StringComparison.Ordinal))
                tag = part.Substring(4);
    }

    static JsonObject Read(string path)
    {
        if (!File.Exists(path))
            return null;
        return JsonNode.Parse(File.ReadAllText(path)) as JsonObject;
    }

    /// <summary>The file for an ES2 file name: letters, digits, '-', '_' and inner '.' kept, every
    /// other byte written as %XX, so distinct names never share a file.</summary>
    static string PathFor(string file)
    {
        StringBuilder safe = new StringBuilder();
        foreach (byte b in Encoding.UTF8.GetBytes(file))
        {
            char c = (char)b;
            bool plain = (c >= 'a' && c <= 'z') || (c >= 'A' && c <= 'Z') || (c >= '0' && c <= '9') || c == '-' || c == '_' || (c == '.' && safe.Length > 0);
            if (plain)
                safe.Append(c);
            else
                safe.Append('%').Append(b.ToString("X2"));
        }
        string name = safe.ToString();
        if (name.Length > 200)
            name = name.Substring(0, 150) + "~" + Convert.ToHexString(SHA1.HashData(Encoding.UTF8.GetBytes(file)));
        return Path.Combine(Application.persistentDataPath, "ES2", name);
    }
}
