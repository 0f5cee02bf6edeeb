using UnityEngine;

/// <summary>
/// The HUD text prefabs of the battle window, one per HudTextType, at the index of its value.
/// </summary>
public class HUDTextsManager : MonoBehaviour
{
    public HUDTextPrefab[] hudTexts;

    public HUDTextPrefab this[int index]
    {
        get { return hudTexts[index]; }
    }

    /// <summary>
    /// Whether the prefab at index shows this text now; false for an index without a prefab.
    /// </summary>
    public bool isContainStringInHudText(int index, string text)
    {
        if (hudTexts == null || index < 0 || index >= hudTexts.Length || hudTexts[index] == null)
            return false;

        return hudTexts[index].IsContainString(text);
    }
}
