using UnityEngine;

/// <summary>
/// The information of a skill chosen on the action buttons: its name, who casts it and how many
/// turns it still needs before it can be used. ShowSkillInfo opens it for a skill; HideSkillInfo
/// (GameGUI's SkillInfo part, the action buttons when their choice is cleared) closes it.
/// </summary>
public class SkillInfoGUI : InGamePanelGUI
{
    public UILabel uiSkillNameLabel;
    public UILabel uiCasterNameLabel;
    public UILabel uiCoolTimeLabel;

    private Skill skill;

    public void ShowSkillInfo(Skill skill)
    {
        if (skill == null || skill.data == null)
        {
            HideSkillInfo();
            return;
        }

        this.skill = skill;
        ShowPanel();

        uiSkillNameLabel.text = skill.data.skillName;
        uiCasterNameLabel.text = GetCharacterName(skill.caster);

        uiCoolTimeLabel.gameObject.SetActive(skill.remainCoolTime > 0);
        if (skill.remainCoolTime > 0)
            uiCoolTimeLabel.text = string.Format(StringTableManager.GetString(UIText.InGameSkillCoolTime), skill.remainCoolTime);
    }

    public void HideSkillInfo()
    {
        skill = null;
        CloseWindow();
    }

    /// <summary>
    /// A skill in one line: its name, and while it cools down the turns it still needs.
    /// </summary>
    public static string GetSkillText(Skill skill)
    {
        if (skill == null || skill.data == null)
            return string.Empty;

        if (skill.remainCoolTime > 0)
            return string.Format(StringTableManager.GetString(UIText.InGameSkillWithCoolTime), skill.data.skillName, skill.remainCoolTime);

        return skill.data.skillName;
    }
}
