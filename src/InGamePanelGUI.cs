using UnityEngine;

/// <summary>
/// Base of the panels of the battle HUD that GameGUI finds through GUIManager and drives for the
/// whole battle (turn and score tables, action and skill buttons, notices, the boss HUD). A panel
/// is not closed by the device's back key. GameGUI may also only hide a panel's GameObject
/// (PartGUIActive) without closing it, so a panel shows itself through ShowPanel, which handles
/// both. ChangeUIMode puts the panel on the side the player chose (GameConfig.optionDungeonUI):
/// the Right layout turns it round about Y, as GameGUI turns its own UI root.
/// </summary>
public class InGamePanelGUI : WindowGUI
{
    /// <summary>
    /// Seconds a score ball flies to the score it adds to.
    /// </summary>
    public const float ScoreBallFlyTime = 0.4f;

    /// <summary>
    /// Where a score ball starts, from the label it flies to.
    /// </summary>
    public static readonly Vector3 ScoreBallStartOffset = new Vector3(0f, -200f, 0f);

    [System.NonSerialized]
    public DungeonUIMode uiMode = DungeonUIMode.Left;

    protected override void OnEnable()
    {
    }

    protected override void OnDisable()
    {
    }

    public virtual void ChangeUIMode()
    {
        uiMode = (DungeonUIMode)GameConfig.instance.optionDungeonUI;
        transform.localRotation = Quaternion.Euler(0f, uiMode == DungeonUIMode.Right ? 180f : 0f, 0f);
    }

    /// <summary>
    /// Shows the panel: opens it when it is closed, or turns it on again when only its GameObject
    /// was hidden.
    /// </summary>
    protected void ShowPanel()
    {
        if (isOpened == false)
            OpenWindow();
        else if (gameObject.activeSelf == false)
            gameObject.SetActive(true);
    }

    /// <summary>
    /// The name a stage object is shown with: its creature's, else its map object's.
    /// </summary>
    public static string GetCharacterName(Character character)
    {
        if (character == null)
            return string.Empty;

        if (character.data.creatureData != null && string.IsNullOrEmpty(character.data.creatureData.name) == false)
            return character.data.creatureData.name;

        if (character.data.mapObjectData != null && string.IsNullOrEmpty(character.data.mapObjectData.objectName) == false)
            return character.data.mapObjectData.objectName;

        return character.gameObject.name;
    }

    /// <summary>
    /// The illustration sprite of a stage object (its creature's icon); empty for objects without.
    /// </summary>
    public static string GetCharacterIcon(Character character)
    {
        if (character == null || character.data.creatureData == null)
            return string.Empty;

        return character.data.creatureData.creatureIcon ?? string.Empty;
    }

    /// <summary>
    /// HP as a bar fills it, 0 to 1; 0 for an object without HP.
    /// </summary>
    public static float GetHpRate(Character character)
    {
        if (character == null || character.stats.maxHp <= 0)
            return 0f;

        return Mathf.Clamp01((float)character.stats.hp / character.stats.maxHp);
    }

    public static string GetValueOfMax(int value, int max)
    {
        return string.Format(StringTableManager.GetString(UIText.InGameValueOfMax), value, max);
    }

    /// <summary>
    /// A score ball flies from below the target to it, then the target swells once; the ball is
    /// gone when it arrives. Returns the ball.
    /// </summary>
    protected GameObject EmitScoreBall(Transform target)
    {
        GameObject ball = new GameObject("ScoreBall");
        ball.transform.SetParent(target.parent, false);
        UISprite ballSprite = ball.AddComponent<UISprite>();
        ballSprite.spriteName = "ScoreBall";

        TweenPosition fly = UITweener.Begin<TweenPosition>(ball, ScoreBallFlyTime);
        fly.from = target.localPosition + ScoreBallStartOffset;
        fly.to = target.localPosition;
        fly.value = fly.from;
        fly.AddOnFinished(() =>
        {
            UtilFunc.Destroy(ball);

            if (target != null)
            {
                TweenScale punch = UITweener.Begin<TweenScale>(target.gameObject, 0.2f);
                punch.from = new Vector3(1.3f, 1.3f, 1f);
                punch.to = Vector3.one;
            }
        });
        return ball;
    }
}
