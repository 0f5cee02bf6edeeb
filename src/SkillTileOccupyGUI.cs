using UnityEngine;

/// <summary>
/// The notice of the tile a character has stepped on (a skill tile or an item tile): its title
/// and what it does, framed in the colours of the player's side or of the opponent's, and marked
/// when the tile's skill takes effect. It stays until the character moves on: HideSkillTileOccupy
/// fades it out, CloseWindow takes it away at once.
/// </summary>
public class SkillTileOccupyGUI : InGamePanelGUI
{
    public const string PlayerFrameSprite = "SkillTile_Frame_Player";
    public const string OpponentFrameSprite = "SkillTile_Frame_Enemy";

    /// <summary>
    /// Seconds the notice takes to fade out.
    /// </summary>
    public const float FadeOutTime = 0.3f;

    public UISprite uiFrameSprite;
    public UILabel uiTitleLabel;
    public UILabel uiDescLabel;
    public GameObject uiApplyMark;

    private UIPanel panel;

    protected override void Awake()
    {
        panel = GetComponent<UIPanel>();
    }

    public void ShowSkillTileOccupy(string title, string desc, bool isPlayer, bool isApply)
    {
        uiTitleLabel.text = title;
        uiDescLabel.text = desc;
        uiFrameSprite.spriteName = isPlayer ? PlayerFrameSprite : OpponentFrameSprite;
        uiApplyMark.SetActive(isApply);

        TweenAlpha fade = GetComponent<TweenAlpha>();
        if (fade != null)
            fade.enabled = false;
        panel.alpha = 1f;

        ShowPanel();
    }

    public void HideSkillTileOccupy()
    {
        if (gameObject.activeInHierarchy == false)
        {
            CloseWindow();
            return;
        }

        TweenAlpha fade = UITweener.Begin<TweenAlpha>(gameObject, FadeOutTime);
        fade.from = panel.alpha;
        fade.to = 0f;
        fade.AddOnFinished(OnFadeOutFinished);
    }

    public override bool CloseWindow()
    {
        TweenAlpha fade = GetComponent<TweenAlpha>();
        if (fade != null)
            fade.enabled = false;
        panel.alpha = 1f;

        return base.CloseWindow();
    }

    private void OnFadeOutFinished()
    {
        CloseWindow();
    }
}
