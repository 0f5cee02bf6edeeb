using UnityEngine;

/// <summary>
/// The information of one stage object in battle (the character whose turn it is, or the target
/// it recognised): portrait, name, level, HP and MP, and the effects on it. UpdateBattleInfo shows
/// it for an object and keeps its HP up to date while it shows.
/// </summary>
public class BattleInfoGUI : InGamePanelGUI
{
    public UISprite uiPortraitSprite;
    public UILabel uiNameLabel;
    public UILabel uiLevelLabel;
    public UILabel uiHpLabel;
    public UISlider uiHpGauge;
    public UILabel uiMpLabel;
    public UISlider uiMpGauge;
    public UILabel uiStatusEffectLabel;

    private Character character;

    protected override void OnDestroy()
    {
        SetCharacter(null);
    }

    /// <summary>
    /// A battle starts: nothing is shown until the first object is.
    /// </summary>
    public void StartGame()
    {
        SetCharacter(null);
        CloseWindow();
    }

    public override bool CloseWindow()
    {
        SetCharacter(null);
        return base.CloseWindow();
    }

    public void UpdateBattleInfo(Character character)
    {
        if (character == null)
            return;

        SetCharacter(character);
        ShowPanel();
        Refresh();
    }

    private void SetCharacter(Character newCharacter)
    {
        if (character == newCharacter)
            return;

        if (character != null)
            character.stats.OnUpdateStat -= OnUpdateStat;

        character = newCharacter;

        if (character != null)
            character.stats.OnUpdateStat += OnUpdateStat;
    }

    private void OnUpdateStat(Character owner)
    {
        Refresh();
    }

    private void Refresh()
    {
        if (character == null)
            return;

        CharacterStats stats = character.stats;
        uiPortraitSprite.spriteName = GetCharacterIcon(character);
        uiNameLabel.text = GetCharacterName(character);
        uiLevelLabel.text = string.Format(StringTableManager.GetString(UIText.InGameLevel), stats.level);

        uiHpLabel.text = GetValueOfMax(stats.hp, stats.maxHp);
        uiHpGauge.value = GetHpRate(character);

        bool hasMp = stats.maxMp > 0;
        uiMpLabel.gameObject.SetActive(hasMp);
        uiMpGauge.gameObject.SetActive(hasMp);
        if (hasMp)
        {
            uiMpLabel.text = GetValueOfMax(stats.mp, stats.maxMp);
            uiMpGauge.value = Mathf.Clamp01((float)stats.mp / stats.maxMp);
        }

        uiStatusEffectLabel.text = CharacterDetailPopupGUI.GetStatusEffectText(character);
    }
}
