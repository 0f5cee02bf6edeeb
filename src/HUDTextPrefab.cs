using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Floating texts of one kind (HudTextType): each added text is shown by a label under this
/// object for stayDuration seconds of game time, then removed. The HUD text prefabs of the battle
/// window are HUDTextPrefabs; a character's HUD adds its texts in the style of one of them, and system
/// messages are added to the prefab itself.
/// </summary>
public class HUDTextPrefab : MonoBehaviour
{
    public HudTextType type;

    /// <summary>
    /// Seconds a text stays.
    /// </summary>
    public float stayDuration = 1.5f;

    public Color color = Color.white;

    private class Entry
    {
        public string text;
        public float addedTime;
        public float stayDuration;
        public UILabel label;
    }

    private readonly List<Entry> entries = new List<Entry>();

    /// <summary>
    /// Shows obj as text in the style of the prefab (its colour and stay time); a null prefab means
    /// this object's own style.
    /// </summary>
    public void Add(object obj, HUDTextPrefab prefab)
    {
        HUDTextPrefab style = prefab != null ? prefab : this;
        string text = obj != null ? obj.ToString() : string.Empty;

        GameObject go = new GameObject("HudText");
        go.transform.parent = transform;
        go.layer = gameObject.layer;
        UILabel label = go.AddComponent<UILabel>();
        label.text = text;
        label.color = style.color;

        Entry entry = new Entry();
        entry.text = text;
        entry.addedTime = Time.time;
        entry.stayDuration = style.stayDuration;
        entry.label = label;
        entries.Add(entry);
    }

    /// <summary>
    /// Whether a text equal to this one is shown now.
    /// </summary>
    public bool IsContainString(string text)
    {
        return entries.Exists(entry => entry.text == text);
    }

    /// <summary>
    /// Removes every text shown.
    /// </summary>
    public void AllDelete()
    {
        foreach (Entry entry in entries)
            DestroyLabel(entry);
        entries.Clear();
    }

    void Update()
    {
        for (int i = entries.Count - 1; i >= 0; --i)
        {
            Entry entry = entries[i];
            if (Time.time - entry.addedTime >= entry.stayDuration)
            {
                DestroyLabel(entry);
                entries.RemoveAt(i);
            }
        }
    }

    private static void DestroyLabel(Entry entry)
    {
        if (entry.label != null)
            Destroy(entry.label.gameObject);
    }
}
