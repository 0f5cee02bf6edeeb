/*
 * Builds the season 2 hero info tab, whose buttons open the skill, potential and level up panels
 * and the rebirth or awakening and limit break popups for the hero the base class holds. Awake
 * names and wires the buttons, and Refresh shows each button only when its action applies to the
 * current hero. Every click handler checks the same conditions again before acting. Opening a
 * panel first closes the other two, so at most one of them is open. Closing the tab closes that
 * panel as well.
 */
using UnityEngine;

/// <summary>
/// The info tab of the season 2 hero menu: the stats panel with the buttons that open what the
/// season 1 menu had as tabs of its own (skills, potential, level up) and the rebirth, awakening
/// and limit break popups. Those open over this panel and close with it. Composing is only
/// offered for a hero the player owns, outside a visit.
/// </summary>
public class HeroInfoDetailInfoGUISeason2 : HeroInfoDetailInfoGUI
{
    [SerializeField]
    private UIButton uiSkillButton;
    [SerializeField]
    private UIButton uiPotentialButton;
    [SerializeField]
    private UIButton uiLevelUpButton;
    /// <summary>
    /// Rebirth below the last grade, awakening into it; the title follows the hero's grade.
    /// </summary>
    [SerializeField]
    private UIButton uiRebirthButton;
    [SerializeField]
    private UIButton uiLimitBreakButton;

    protected override void Awake()
    {
        base.Awake();

        // The rebirth button gets no title here because its title depends on the hero's grade, so
        // Refresh sets it.
        uiSkillButton.titleText = StringTableManager.GetString(UIText.CommonSkill);
        uiPotentialButton.titleText = StringTableManager.GetString(UIText.CommonPotential);
        uiLevelUpButton.titleText = StringTableManager.GetString(UIText.ComposeEXP);
        uiLimitBreakButton.titleText = StringTableManager.GetString(UIText.HeroLimitBreak);

        UIEventListener.Get(uiSkillButton.gameObject).onClick += OnClickSkill;
        UIEventListener.Get(uiPotentialButton.gameObject).onClick += OnClickPotential;
        UIEventListener.Get(uiLevelUpButton.gameObject).onClick += OnClickLevelUp;
        UIEventListener.Get(uiRebirthButton.gameObject).onClick += OnClickRebirth;
        UIEventListener.Get(uiLimitBreakButton.gameObject).onClick += OnClickLimitBreak;
    }

    protected override void OnDestroy()
    {
        // Each button is checked because a destroyed Unity object compares equal to null during
        // teardown.
        if (uiSkillButton != null)
            UIEventListener.Get(uiSkillButton.gameObject).onClick -= OnClickSkill;
        if (uiPotentialButton != null)
            UIEventListener.Get(uiPotentialButton.gameObject).onClick -= OnClickPotential;
        if (uiLevelUpButton != null)
            UIEventListener.Get(uiLevelUpButton.gameObject).onClick -= OnClickLevelUp;
        if (uiRebirthButton != null)
            UIEventListener.Get(uiRebirthButton.gameObject).onClick -= OnClickRebirth;
        if (uiLimitBreakButton != null)
            UIEventListener.Get(uiLimitBreakButton.gameObject).onClick -= OnClickLimitBreak;
        base.OnDestroy();
    }

    /// <summary>
    /// The skill, potential and level up windows belong to this tab: they close with it.
    /// </summary>
    public override bool CloseWindow()
    {
        // The sub-windows close before the base window, so none of them stays open over a closed
        // tab.
        CloseSubWindows();
        return base.CloseWindow();
    }

    private void CloseSubWindows()
    {
        // If the GUI manager is already gone, there is nothing left to close.
        if (GUIManager.instance == null)
            return;

        GUIManager.instance.CloseWindow(WindowType.HeroInfoCretureSkill);
        GUIManager.instance.CloseWindow(WindowType.HeroInfoPotentailUP);
        GUIManager.instance.CloseWindow(WindowType.HeroInfoLevelUp);
    }

    private bool canCompose
    {
        get
        {
            // Composing needs a hero from the player's own inventory and no visit in progress; the
            // level up, rebirth and limit break actions all depend on this.
            return invenCreatureData != null
                && GUIManager.instance != null
                && GUIManager.instance.visitMode == VisitMode.None;
        }
    }

    protected override void Refresh()
    {
        base.Refresh();

        bool compose = canCompose;
        // Skills can be shown for any hero data, including one that is not in the inventory;
        // potentials need an inventory hero.
        uiSkillButton.gameObject.SetActive(creatureData != null);
        uiPotentialButton.gameObject.SetActive(invenCreatureData != null);
        uiLevelUpButton.gameObject.SetActive(compose);

        string message;
        // The && stops before invenCreatureData.instanceId is read when there is no owned hero.
        // Refresh asks with false and the click asks with true; the message is not used in either
        // place.
        bool canRebirth = compose && GameRule.CanRebirthCreature(invenCreatureData.instanceId, false, out message);
        uiRebirthButton.gameObject.SetActive(canRebirth);
        if (canRebirth)
            uiRebirthButton.titleText = StringTableManager.GetString(IsAwakening(invenCreatureData) ? UIText.HeroAwakening : UIText.CommonRebirth);

        uiLimitBreakButton.gameObject.SetActive(compose && GameRule.CanLimitBreakLevelUp(invenCreatureData.instanceId));
    }

    /// <summary>
    /// The rebirth that takes a hero into the last grade is its awakening.
    /// </summary>
    public static bool IsAwakening(InventoryCreatureData hero)
    {
        // For example, with a maximum grade of 6, a grade 5 hero gives 5 + 1 >= 6, so the popup is
        // an awakening; a grade 4 hero gets a rebirth. A null hero is never an awakening.
        return hero != null && hero.grade + 1 >= GameRule.MaxCreatureGrade;
    }

    public void OnClickSkill(GameObject go)
    {
        if (creatureData == null)
            return;

        // A null go means the call came from code, so no touch sound plays.
        if (go != null)
            SoundManager.PlayTouchSound(UITouchSoundType.ButtonOK);

        CloseSubWindows();
        HeroInfoCreatureSkillGUI skill = GUIManager.instance.GetWindow(WindowType.HeroInfoCretureSkill) as HeroInfoCreatureSkillGUI;
        if (skill == null)
            return;

        // Inventory data is preferred when the hero is owned; otherwise the bare creature data is
        // shown.
        if (invenCreatureData != null)
            skill.UpdateDisplay(invenCreatureData);
        else
            skill.UpdateDisplay(creatureData);
        skill.OpenWindow();
    }

    public void OnClickPotential(GameObject go)
    {
        if (invenCreatureData == null)
            return;

        // A visited lord's potentials are shown as well; only the unlock check applies to them.
        if (GUIManager.instance.visitMode == VisitMode.None && GameRule.CanOpenMenuByDungeonClear(MenuLockType.PotentailGradeUP) == false)
        {
            // This check is skipped in visit mode. For the player's own hero, a locked menu plays
            // the cancel sound, posts the lock message and opens nothing.
            SoundManager.PlayTouchSound(UITouchSoundType.ButtonCancel);
            AlarmManager.instance.AlarmClientMessage(StringTableManager.GetString(MenuLockType.PotentailGradeUP), null, false);
            return;
        }

        if (go != null)
            SoundManager.PlayTouchSound(UITouchSoundType.ButtonOK);

        CloseSubWindows();
        HeroInfoPotentialUPGUI potential = GUIManager.instance.GetWindow(WindowType.HeroInfoPotentailUP) as HeroInfoPotentialUPGUI;
        if (potential == null)
            return;

        potential.UpdateDisplay(invenCreatureData);
        potential.OpenWindow();
    }

    public void OnClickLevelUp(GameObject go)
    {
        if (canCompose == false)
            return;

        if (GameRule.CanOpenMenuByDungeonClear(MenuLockType.EXPCompose) == false)
        {
            SoundManager.PlayTouchSound(UITouchSoundType.ButtonCancel);
            AlarmManager.instance.AlarmClientMessage(StringTableManager.GetString(MenuLockType.EXPCompose), null, false);
            return;
        }

        if (go != null)
            SoundManager.PlayTouchSound(UITouchSoundType.ButtonOK);

        CloseSubWindows();
        HeroInfoLevelUpGUI levelUp = GUIManager.instance.GetWindow(WindowType.HeroInfoLevelUp) as HeroInfoLevelUpGUI;
        if (levelUp == null)
            return;

        levelUp.UpdateDisplay(invenCreatureData);
        levelUp.OpenWindow();
    }

    private void OnClickRebirth(GameObject go)
    {
        if (canCompose == false)
            return;

        string message;
        // The rule is checked again at click time because the hero may have changed since the
        // button was last shown.
        if (GameRule.CanRebirthCreature(invenCreatureData.instanceId, true, out message) == false)
        {
            SoundManager.PlayTouchSound(UITouchSoundType.ButtonCancel);
            return;
        }

        SoundManager.PlayTouchSound(UITouchSoundType.ButtonOK);

        // The popup is created through a GUI event and then looked up. Both popup types are
        // fetched as HeroInfoRebirthPopupGUI.
        WindowType popupType = IsAwakening(invenCreatureData) ? WindowType.HeroInfoAwakeningPopupGUI : WindowType.HeroInfoRebirthPopupGUI;
        EventGenerator.instance.UpdateGUI(GUIEventType.Create, popupType);
        HeroInfoRebirthPopupGUI popup = GUIManager.instance.GetWindow<HeroInfoRebirthPopupGUI>(popupType);
        if (popup != null)
            popup.OpenPopup(invenCreatureData);
    }

    private void OnClickLimitBreak(GameObject go)
    {
        // The limit break rule is checked again at click time, for the same reason as rebirth; a
        // failed check returns silently.
        if (canCompose == false || GameRule.CanLimitBreakLevelUp(invenCreatureData.instanceId) == false)
            return;

        SoundManager.PlayTouchSound(UITouchSoundType.ButtonOK);

        EventGenerator.instance.UpdateGUI(GUIEventType.Create, WindowType.HeroInfoLimitBreakPopupGUI);
        HeroInfoLimitBreakPopupGUI popup = GUIManager.instance.GetWindow<HeroInfoLimitBreakPopupGUI>(WindowType.HeroInfoLimitBreakPopupGUI);
        if (popup != null)
            popup.OpenPopup(invenCreatureData);
    }
}
