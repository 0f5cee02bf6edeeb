using System.Collections;
using UnityEngine;

/// <summary>
/// The message at the start of a camp's turn ("Your Turn", "Enemy Turn"), made from the prefab
/// WidgetGUIPrefabs keeps (turnMessagePrefab): GameGUI makes one each camp turn, SetShowMessage
/// shows it for the camp and it goes away by itself after a moment.
/// </summary>
public class TurnMessageGUI : MonoBehaviour
{
    /// <summary>
    /// Seconds the message shows before it goes away.
    /// </summary>
    public const float ShowTime = 1.5f;

    public UILabel uiMessageLabel;
    public UISprite uiBackgroundSprite;

    [System.NonSerialized]
    public GameCampType campType;

    public void SetShowMessage(GameCampType campType)
    {
        this.campType = campType;

        bool isMyTurn = campType == GameCampType.User || campType == GameCampType.Player;
        uiMessageLabel.text = StringTableManager.GetString(isMyTurn ? UIText.InGameTurnMessageMyTurn : UIText.InGameTurnMessageEnemyTurn);
        uiBackgroundSprite.spriteName = isMyTurn ? "TurnMessage_Player" : "TurnMessage_Enemy";

        gameObject.SetActive(true);
        StopAllCoroutines();
        StartCoroutine(DestroyAfter(ShowTime));
    }

    private IEnumerator DestroyAfter(float seconds)
    {
        yield return new WaitForSeconds(seconds);
        UtilFunc.Destroy(gameObject);
    }
}
