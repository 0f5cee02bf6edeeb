using UnityEngine;

/// <summary>
/// The action buttons of the character whose turn it is: one button a skill (off while the skill
/// cools down, with the turns it still needs), the move button and the portal button. A skill
/// button chooses its skill (a second touch lets it go) and shows it in the skill information;
/// the move button is held pressed until the move is done. What the player chose is kept here
/// (selectedSkill, isMoveButtonPressed) and raised for the stage's input (OnSelectSkillEvent,
/// OnMoveButtonEvent, OnPortalButtonEvent).
/// </summary>
public class ActionButtonGUI : InGamePanelGUI
{
    public delegate void OnSelectSkillHandler(Skill skill);
    public delegate void OnMoveButtonHandler(bool isPressed);
    public delegate void OnPortalButtonHandler();

    /// <summary>
    /// Raised when a skill is chosen, or with null when the choice is let go.
    /// </summary>
    public event OnSelectSkillHandler OnSelectSkillEvent;
    public event OnMoveButtonHandler OnMoveButtonEvent;
    public event OnPortalButtonHandler OnPortalButtonEvent;

    public UIButton[] uiSkillButtons;
    public UILabel[] uiSkillCoolTimeLabels;
    public GameObject[] uiSkillSelectedMarks;
    public UIButton uiMoveButton;
    public GameObject uiMovePressedMark;
    public UIButton uiPortalButton;

    private Character owner;
    private Skill[] skills;
    private Skill _selectedSkill;
    private bool _isMoveButtonPressed;

    protected override void Awake()
    {
        skills = new Skill[uiSkillButtons.Length];
        for (int i = 0; i < uiSkillButtons.Length; i++)
            UIEventListener.Get(uiSkillButtons[i].gameObject).onClick += OnSkillButtonPressed;

        UIEventListener.Get(uiMoveButton.gameObject).onClick += OnMoveButtonPressed;
        UIEventListener.Get(uiPortalButton.gameObject).onClick += OnPortalButtonPressed;

        uiPortalButton.gameObject.SetActive(false);
    }

    public override bool CloseWindow()
    {
        ClearSkillInfo();
        return base.CloseWindow();
    }

    /// <summary>
    /// The turn (re)starts for the character whose turn it is: its skills on the buttons, nothing
    /// chosen, the move button up and no portal.
    /// </summary>
    public void InitButtonState()
    {
        owner = GameStage.instance.currentMember;

        _isMoveButtonPressed = false;
        uiMovePressedMark.SetActive(false);
        uiMoveButton.isEnabled = owner != null && owner.DropOut == false;
        HidePortalButton();

        SetSelectedSkill(null, false);
        UpdateSkillButtons();
    }

    /// <summary>
    /// After a move: no skill chosen, and the buttons show the cooldowns as they are now.
    /// </summary>
    public void ResetSkillButton()
    {
        SetSelectedSkill(null, false);
        UpdateSkillButtons();
    }

    public void ResetMoveButtonPreseed()
    {
        _isMoveButtonPressed = false;
        uiMovePressedMark.SetActive(false);
    }

    /// <summary>
    /// Hides the information of the chosen skill; the choice itself stays.
    /// </summary>
    public void ClearSkillInfo()
    {
        SkillInfoGUI skillInfo = GUIManager.instance != null ? GUIManager.instance.GetWindow(WindowType.SkillInfoGUI) as SkillInfoGUI : null;
        if (skillInfo != null)
            skillInfo.HideSkillInfo();
    }

    public void HidePortalButton()
    {
        uiPortalButton.gameObject.SetActive(false);
    }

    private void UpdateSkillButtons()
    {
        for (int i = 0; i < skills.Length; i++)
            skills[i] = null;

        int index = 0;
        if (owner != null)
        {
            foreach (Skill skill in owner.skills)
            {
                if (index >= skills.Length)
                    break;
                if (skill == null || skill.data == null)
                    continue;

                skills[index++] = skill;
            }
        }

        for (int i = 0; i < uiSkillButtons.Length; i++)
        {
            Skill skill = skills[i];
            UIButton button = uiSkillButtons[i];
            button.gameObject.SetActive(skill != null);
            uiSkillSelectedMarks[i].SetActive(skill != null && skill == _selectedSkill);
            if (skill == null)
            {
                uiSkillCoolTimeLabels[i].gameObject.SetActive(false);
                continue;
            }

            button.titleText = skill.data.skillName;
            button.isEnabled = skill.remainCoolTime <= 0;

            uiSkillCoolTimeLabels[i].gameObject.SetActive(skill.remainCoolTime > 0);
            uiSkillCoolTimeLabels[i].text = skill.remainCoolTime > 0 ? skill.remainCoolTime.ToString() : string.Empty;
        }
    }

    private void SetSelectedSkill(Skill skill, bool isRaiseEvent)
    {
        _selectedSkill = skill;
        for (int i = 0; i < uiSkillSelectedMarks.Length; i++)
            uiSkillSelectedMarks[i].SetActive(skill != null && i < skills.Length && skills[i] == skill);

        SkillInfoGUI skillInfo = GUIManager.instance != null ? GUIManager.instance.GetWindow(WindowType.SkillInfoGUI) as SkillInfoGUI : null;
        if (skillInfo != null)
        {
            if (skill != null)
                skillInfo.ShowSkillInfo(skill);
            else
                skillInfo.HideSkillInfo();
        }

        if (isRaiseEvent && OnSelectSkillEvent != null)
            OnSelectSkillEvent(skill);
    }

    private void OnSkillButtonPressed(GameObject go)
    {
        int index = System.Array.FindIndex(uiSkillButtons, button => button.gameObject == go);
        if (index < 0 || skills[index] == null || skills[index].remainCoolTime > 0)
            return;

        SoundManager.PlayTouchSound(UITouchSoundType.ButtonOK);

        if (_isMoveButtonPressed)
        {
            ResetMoveButtonPreseed();
            if (OnMoveButtonEvent != null)
                OnMoveButtonEvent(false);
        }

        Skill skill = skills[index] == _selectedSkill ? null : skills[index];
        SetSelectedSkill(skill, true);
    }

    private void OnMoveButtonPressed(GameObject go)
    {
        SoundManager.PlayTouchSound(UITouchSoundType.ButtonOK);

        if (_selectedSkill != null)
            SetSelectedSkill(null, true);

        _isMoveButtonPressed = !_isMoveButtonPressed;
        uiMovePressedMark.SetActive(_isMoveButtonPressed);

        if (OnMoveButtonEvent != null)
            OnMoveButtonEvent(_isMoveButtonPressed);
    }

    private void OnPortalButtonPressed(GameObject go)
    {
        SoundManager.PlayTouchSound(UITouchSoundType.ButtonOK);

        if (OnPortalButtonEvent != null)
            OnPortalButtonEvent();
    }
}
