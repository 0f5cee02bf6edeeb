using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The detail popup of a stage object touched in battle (GameGUI.ShowCharacterDetailPopup): its
/// portrait, name, level, HP and MP, skills with their cooldowns and the status effects on it.
/// UpdatePopup opens it for a target; the close button, a touch on the background or the back key
/// close it (CloseDetailPopup), and OnCloseDetailPopupEvent then tells GameGUI which target it
/// showed: null when that target has left the stage meanwhile.
/// </summary>
public class CharacterDetailPopupGUI : WindowGUI
{
    public delegate void OnCloseDetailPopupHandler(Character target);
    public event OnCloseDetailPopupHandler OnCloseDetailPopupEvent;

    public UISprite uiBackground;
    public UISprite uiPortraitSprite;
    public UILabel uiNameLabel;
    public UILabel uiLevelLabel;
    public UILabel uiHpLabel;
    public UISlider uiHpGauge;
    public UILabel uiMpLabel;
    public UISlider uiMpGauge;
    public UILabel[] uiSkillLabels;
    public UILabel uiStatusEffectLabel;
    public UIButton uiCloseButton;

    private Character target;

    protected override void Awake()
    {
        UIEventListener.Get(uiCloseButton.gameObject).onClick += OnCloseButtonPressed;
        UIEventListener.Get(uiBackground.gameObject).onClick += OnCloseButtonPressed;
    }

    // The back key closes the popup as its close button does, so that GameGUI hears of it.
    protected override void OnEnable()
    {
        if (InputController.instance != null)
            InputController.instance.PushPopup(OnCloseButtonPressed);
    }

    protected override void OnDisable()
    {
        if (InputController.instance != null)
            InputController.instance.RemoveAtPopupAction(OnCloseButtonPressed);
    }

    protected override void OnDestroy()
    {
        SetTarget(null);
    }

    /// <summary>
    /// Opens the popup for target (or shows target in place of the one shown).
    /// </summary>
    public void UpdatePopup(Character target)
    {
        SetTarget(target);
        if (isOpened == false)
            OpenWindow();
        Refresh();
    }

    /// <summary>
    /// Shows or hides the dark background behind the popup (a touch on it closes the popup).
    /// </summary>
    public void HideBackground(bool isHide)
    {
        uiBackground.gameObject.SetActive(!isHide);
    }

    /// <summary>
    /// Closes the popup and raises OnCloseDetailPopupEvent with the target it showed (null when
    /// the target has left the stage). Nothing happens when the popup is not open.
    /// </summary>
    public void CloseDetailPopup()
    {
        if (isOpened == false)
            return;

        Character closedTarget = target;
        if (closedTarget != null && (closedTarget.DropOut || closedTarget.isDie))
            closedTarget = null;

        CloseWindow();

        if (OnCloseDetailPopupEvent != null)
            OnCloseDetailPopupEvent(closedTarget);
    }

    /// <summary>
    /// Closes without telling anyone (GameGUI closes it so when the battle ends).
    /// </summary>
    public override bool CloseWindow()
    {
        SetTarget(null);
        return base.CloseWindow();
    }

    private void SetTarget(Character newTarget)
    {
        if (target == newTarget)
            return;

        if (target != null)
            target.stats.OnUpdateStat -= OnUpdateTargetStat;

        target = newTarget;

        if (target != null)
            target.stats.OnUpdateStat += OnUpdateTargetStat;
    }

    private void OnUpdateTargetStat(Character owner)
    {
        Refresh();
    }

    private void Refresh()
    {
        if (target == null)
            return;

        CharacterStats stats = target.stats;

        uiPortraitSprite.spriteName = InGamePanelGUI.GetCharacterIcon(target);
        uiNameLabel.text = InGamePanelGUI.GetCharacterName(target);
        uiLevelLabel.text = string.Format(StringTableManager.GetString(UIText.InGameLevel), stats.level);

        uiHpLabel.text = InGamePanelGUI.GetValueOfMax(stats.hp, stats.maxHp);
        uiHpGauge.value = InGamePanelGUI.GetHpRate(target);

        bool hasMp = stats.maxMp > 0;
        uiMpLabel.gameObject.SetActive(hasMp);
        uiMpGauge.gameObject.SetActive(hasMp);
        if (hasMp)
        {
            uiMpLabel.text = InGamePanelGUI.GetValueOfMax(stats.mp, stats.maxMp);
            uiMpGauge.value = Mathf.Clamp01((float)stats.mp / stats.maxMp);
        }

        // One line a skill, in the order the object has them; slots beyond them are hidden.
        int index = 0;
        foreach (Skill skill in target.skills)
        {
            if (index >= uiSkillLabels.Length)
                break;
            if (skill == null || skill.data == null)
                continue;

            uiSkillLabels[index].gameObject.SetActive(true);
            uiSkillLabels[index].text = SkillInfoGUI.GetSkillText(skill);
            index++;
        }
        for (; index < uiSkillLabels.Length; index++)
            uiSkillLabels[index].gameObject.SetActive(false);

        uiStatusEffectLabel.text = GetStatusEffectText(target);
    }

    /// <summary>
    /// The skills whose effects are on the object, each once, in the order they were put on.
    /// </summary>
    public static string GetStatusEffectText(Character character)
    {
        List<string> names = new List<string>();
        List<int> skillIds = new List<int>();
        foreach (StatusEffect effect in character.effects.statusEffects)
        {
            if (effect == null || skillIds.Contains(effect.skillId))
                continue;

            skillIds.Add(effect.skillId);
            if (effect.skill != null && effect.skill.data != null && string.IsNullOrEmpty(effect.skill.data.skillName) == false)
                names.Add(effect.skill.data.skillName);
        }

        if (names.Count == 0)
            return StringTableManager.GetString(UIText.InGameNoStatusEffect);

        return string.Format(StringTableManager.GetString(UIText.InGameStatusEffects), string.Join(", ", names.ToArray()));
    }

    private void OnCloseButtonPressed(GameObject go)
    {
        SoundManager.PlayTouchSound(UITouchSoundType.ButtonCancel);
        CloseDetailPopup();
    }
}
