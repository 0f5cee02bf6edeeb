using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The crystal skill panel of the world boss raid: one button a crystal skill the ship has learned
/// (CrystalSkillManager.battleSkillIndexes, with its level). A touch reserves the skill for the
/// stage to cast (reservedSkillIndex, OnReserveCrystalSkillEvent); a second touch, or
/// CancelReservedCrystalSkill, lets it go.
/// </summary>
public class CrystalSkillGUI : InGamePanelGUI
{
    public delegate void OnReserveCrystalSkillHandler(int skillIndex);

    /// <summary>
    /// Raised with the reserved skill's index in CrystalSkillManager.skillLevels, or -1 when the
    /// reservation is let go.
    /// </summary>
    public event OnReserveCrystalSkillHandler OnReserveCrystalSkillEvent;

    public UIButton[] uiSkillButtons;
    public GameObject[] uiReservedMarks;

    [System.NonSerialized]
    public bool isPlaying;

    /// <summary>
    /// The crystal skills on the buttons (indexes in CrystalSkillManager.skillLevels).
    /// </summary>
    [System.NonSerialized]
    public List<int> skillIndexes = new List<int>();

    private int _reservedSkillIndex = -1;

    protected override void Awake()
    {
        for (int i = 0; i < uiSkillButtons.Length; i++)
            UIEventListener.Get(uiSkillButtons[i].gameObject).onClick += OnSkillButtonPressed;
    }

    public void StartGame()
    {
        isPlaying = true;

        skillIndexes.Clear();
        skillIndexes.AddRange(CrystalSkillManager.instance.battleSkillIndexes);

        SetReservedSkill(-1, false);
        UpdateButtons();
    }

    public void EndGame()
    {
        isPlaying = false;
        CancelReservedCrystalSkill();
        UpdateButtons();
    }

    public void CancelReservedCrystalSkill()
    {
        if (_reservedSkillIndex < 0)
            return;

        SetReservedSkill(-1, true);
    }

    private void UpdateButtons()
    {
        int[] levels = CrystalSkillManager.instance.skillLevels;
        for (int i = 0; i < uiSkillButtons.Length; i++)
        {
            bool hasSkill = i < skillIndexes.Count;
            uiSkillButtons[i].gameObject.SetActive(hasSkill);
            uiReservedMarks[i].SetActive(hasSkill && skillIndexes[i] == _reservedSkillIndex);
            if (hasSkill == false)
                continue;

            int skillIndex = skillIndexes[i];
            int level = levels != null && skillIndex < levels.Length ? levels[skillIndex] : 0;
            uiSkillButtons[i].titleText = string.Format(StringTableManager.GetString(UIText.InGameCrystalSkill), skillIndex + 1, level);
            uiSkillButtons[i].isEnabled = isPlaying;
        }
    }

    private void SetReservedSkill(int skillIndex, bool isRaiseEvent)
    {
        _reservedSkillIndex = skillIndex;
        for (int i = 0; i < uiReservedMarks.Length; i++)
            uiReservedMarks[i].SetActive(i < skillIndexes.Count && skillIndexes[i] == skillIndex);

        if (isRaiseEvent && OnReserveCrystalSkillEvent != null)
            OnReserveCrystalSkillEvent(skillIndex);
    }

    private void OnSkillButtonPressed(GameObject go)
    {
        if (isPlaying == false)
            return;

        int index = System.Array.FindIndex(uiSkillButtons, button => button.gameObject == go);
        if (index < 0 || index >= skillIndexes.Count)
            return;

        SoundManager.PlayTouchSound(UITouchSoundType.ButtonOK);
        int skillIndex = skillIndexes[index];
        SetReservedSkill(skillIndex == _reservedSkillIndex ? -1 : skillIndex, true);
    }
}
