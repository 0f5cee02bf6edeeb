using System.Collections;
using UnityEngine;

/// <summary>
/// The notice that one of the player's side is under attack, with the names of the attacker and
/// of the one attacked, shown for a moment.
/// </summary>
public class UnderAttackNoticeGUI : InGamePanelGUI
{
    /// <summary>
    /// Seconds the notice shows.
    /// </summary>
    public const float ShowTime = 2f;

    public UILabel uiNoticeLabel;

    public void ShowNotice(string attackerName, string attackeeName)
    {
        uiNoticeLabel.text = string.Format(StringTableManager.GetString(UIText.InGameUnderAttackNotice), attackerName, attackeeName);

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
