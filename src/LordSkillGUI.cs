using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The lord skill panel: the lord, the lord gauge (LordData.lordGauge) and one button a skill the
/// battle offers - the lord's active skills opened for it (LordActiveSkillManager), or in a guild
/// raid the guild's skills (GuildSkillManager). A touch on a skill button reserves it for the
/// stage to cast (reservedSkillIndex, OnReserveLordSkillEvent); a second touch, or
/// CancelReservedLordSkill, lets it go. The gauge counts up or down to its value while the battle
/// runs; LordGaugeUpdateNoDirect sets it at once. Before the first turn only the lord shows
/// (ShowEntireGUI shows the rest).
/// </summary>
public class LordSkillGUI : InGamePanelGUI
{
    /// <summary>
    /// Gauge points a second the gauge counts by.
    /// </summary>
    public const float GaugeDirectSpeed = 30f;

    public delegate void OnReserveLordSkillHandler(int skillIndex);

    /// <summary>
    /// Raised when a skill is reserved (its index among the battle's skills) or the reservation
    /// is let go (-1).
    /// </summary>
    public event OnReserveLordSkillHandler OnReserveLordSkillEvent;

    public UISprite uiLordSprite;
    public UILabel uiLordGaugeLabel;
    public GameObject uiEntireRoot;
    public UIButton[] uiSkillButtons;
    public GameObject[] uiReservedMarks;
    public UIButton uiAutoButton;
    public UILabel uiAutoLabel;

    [System.NonSerialized]
    public bool isPlaying;

    /// <summary>
    /// Names of the skills the battle offers, in the order of the buttons.
    /// </summary>
    [System.NonSerialized]
    public List<string> skillNames = new List<string>();

    /// <summary>
    /// Ids of the lord skills on the buttons; empty in a guild raid, whose skills have none.
    /// </summary>
    [System.NonSerialized]
    public List<int> skillIds = new List<int>();

    private int _reservedSkillIndex = -1;
    private float displayedGauge;

    /// <summary>
    /// The gauge as the panel shows it now.
    /// </summary>
    public int shownGauge
    {
        get { return Mathf.RoundToInt(displayedGauge); }
    }

    protected override void Awake()
    {
        for (int i = 0; i < uiSkillButtons.Length; i++)
            UIEventListener.Get(uiSkillButtons[i].gameObject).onClick += OnSkillButtonPressed;
        UIEventListener.Get(uiAutoButton.gameObject).onClick += OnAutoButtonPressed;
    }

    protected override void Update()
    {
        if (isPlaying == false)
            return;

        float gauge = GetLordGauge();
        if (Mathf.Approximately(displayedGauge, gauge))
            return;

        displayedGauge = Mathf.MoveTowards(displayedGauge, gauge, GaugeDirectSpeed * Time.deltaTime);
        uiLordGaugeLabel.text = shownGauge.ToString();
    }

    /// <summary>
    /// Before the battle starts: its skills on the buttons (off until it starts), nothing
    /// reserved, the gauge as it is and only the lord shown.
    /// </summary>
    public void PreStartGame()
    {
        isPlaying = false;
        BuildSkills();
        SetReservedSkill(-1, false);
        uiEntireRoot.SetActive(false);
        LordGaugeUpdateNoDirect();
        UpdateButtons();
    }

    public void StartGame()
    {
        isPlaying = true;

        // A guild raid starts without PreStartGame and shows its skills from the start.
        if (GameStage.instance.IsGuildSkillDungeon())
        {
            BuildSkills();
            SetReservedSkill(-1, false);
            uiEntireRoot.SetActive(true);
        }

        LordGaugeUpdateNoDirect();
        UpdateButtons();
    }

    public void ShowEntireGUI()
    {
        uiEntireRoot.SetActive(true);
    }

    public void EndGame()
    {
        isPlaying = false;
        CancelReservedLordSkill();
        UpdateButtons();
    }

    public void CancelReservedLordSkill()
    {
        if (_reservedSkillIndex < 0)
            return;

        SetReservedSkill(-1, true);
    }

    public void LordGaugeUpdateNoDirect()
    {
        displayedGauge = GetLordGauge();
        uiLordGaugeLabel.text = shownGauge.ToString();
    }

    private static int GetLordGauge()
    {
        LordData lordData = LordUserManager.instance.lordData;
        return lordData != null ? lordData.lordGauge : 0;
    }

    private void BuildSkills()
    {
        skillNames.Clear();
        skillIds.Clear();

        if (GameStage.instance.IsGuildSkillDungeon())
        {
            foreach (GuildSkillInfo skillInfo in GuildSkillManager.instance.guildSkillList)
                skillNames.Add(skillInfo.skillName);
        }
        else
        {
            foreach (int skillId in LordActiveSkillManager.instance.battleSkillIds)
            {
                SkillData skillData = SkillDataOverlappedManager.GetData(skillId, Global.INVALID_VALUE);
                skillIds.Add(skillId);
                skillNames.Add(skillData != null ? skillData.skillName : skillId.ToString());
            }
        }

        LordData lordData = LordUserManager.instance.lordData;
        uiLordSprite.spriteName = lordData != null ? lordData.illustName : string.Empty;
    }

    private void UpdateButtons()
    {
        for (int i = 0; i < uiSkillButtons.Length; i++)
        {
            bool hasSkill = i < skillNames.Count;
            uiSkillButtons[i].gameObject.SetActive(hasSkill);
            if (hasSkill)
            {
                uiSkillButtons[i].titleText = skillNames[i];
                uiSkillButtons[i].isEnabled = isPlaying;
            }
            uiReservedMarks[i].SetActive(hasSkill && i == _reservedSkillIndex);
        }

        uiAutoButton.isEnabled = isPlaying;
        uiAutoLabel.text = StringTableManager.GetString(GameConfig.instance.isAutoLordSkill ? UIText.InGameAutoLordSkillOn : UIText.InGameAutoLordSkillOff);
    }

    private void SetReservedSkill(int index, bool isRaiseEvent)
    {
        _reservedSkillIndex = index;
        for (int i = 0; i < uiReservedMarks.Length; i++)
            uiReservedMarks[i].SetActive(i == index && i < skillNames.Count);

        if (isRaiseEvent && OnReserveLordSkillEvent != null)
            OnReserveLordSkillEvent(index);
    }

    private void OnSkillButtonPressed(GameObject go)
    {
        if (isPlaying == false)
            return;

        int index = System.Array.FindIndex(uiSkillButtons, button => button.gameObject == go);
        if (index < 0 || index >= skillNames.Count)
            return;

        SoundManager.PlayTouchSound(UITouchSoundType.ButtonOK);
        SetReservedSkill(index == _reservedSkillIndex ? -1 : index, true);
    }

    private void OnAutoButtonPressed(GameObject go)
    {
        if (isPlaying == false)
            return;

        SoundManager.PlayTouchSound(UITouchSoundType.ButtonOK);
        GameConfig.instance.isAutoLordSkill = !GameConfig.instance.isAutoLordSkill;
        UpdateButtons();
    }
}
