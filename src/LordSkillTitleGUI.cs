using System.Collections;
using UnityEngine;

/// <summary>
/// The banner with the name of a lord skill being cast, shown for a moment.
/// </summary>
public class LordSkillTitleGUI : InGamePanelGUI
{
    /// <summary>
    /// Seconds the banner shows.
    /// </summary>
    public const float ShowTime = 1.5f;

    public UILabel uiSkillNameLabel;

    public void ShowLordSkillTitle(string name)
    {
        uiSkillNameLabel.text = name;

        ShowPanel();
        StopAllCoroutines();
        StartCoroutine(CloseAfter(ShowTime));
    }

    private IEnumerator CloseAfter(float seconds)
    {
        yield return new WaitForSeconds(seconds);
        CloseWindow();
    }
}
