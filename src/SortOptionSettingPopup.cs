using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The filter of a hero list (SetCurrunetFilter names which list's saved filter): only the heroes
/// owned, and which combat types and jobs to show (none checked shows them all; the bits are
/// GameRule's). The options are changed on a copy; the OK button saves it
/// (GameConfig.SetSortOptionFilter) and tells the hero list, the reset button clears it, closing
/// otherwise leaves the saved filter as it was.
/// </summary>
public class SortOptionSettingPopup : WindowGUI
{
    public UILabel uiTitleLabel;
    public SortOptionToggle uiDeckUnitToggle;
    public UILabel uiCombatTypeTitleLabel;
    /// <summary>
    /// One per combat type, Melee first.
    /// </summary>
    public SortOptionToggle[] uiCombatTypeToggles;
    public UILabel uiJobTitleLabel;
    /// <summary>
    /// One per job the heroes of the creature table have; more jobs than toggles get copies of
    /// the first.
    /// </summary>
    public SortOptionToggle[] uiJobToggles;
    public UIButton uiOKButton;
    public UIButton uiResetButton;
    public UIButton uiCloseButton;

    [System.NonSerialized]
    public InventoryFilterSaveType currentFilterType = InventoryFilterSaveType.Hero;

    /// <summary>
    /// The filter as the options show it now (saved by OK).
    /// </summary>
    [System.NonSerialized]
    public int editingFilter;

    private static readonly CombatType[] CombatTypes = { CombatType.Melee, CombatType.Ranged, CombatType.Magic };

    private readonly List<SortOptionToggle> jobToggles = new List<SortOptionToggle>();

    protected override void Awake()
    {
        uiTitleLabel.text = StringTableManager.GetString(UIText.SortOptionTitle);
        uiCombatTypeTitleLabel.text = StringTableManager.GetString(UIText.SortOptionCombatType);
        uiJobTitleLabel.text = StringTableManager.GetString(UIText.SortOptionJob);
        uiOKButton.titleText = StringTableManager.GetString(UIText.OK);
        uiResetButton.titleText = StringTableManager.GetString(UIText.SortOptionReset);
        uiCloseButton.titleText = StringTableManager.GetString(UIText.Cancel);

        uiDeckUnitToggle.SetOption((int)SortOption.DeckUnit, StringTableManager.GetString(UIText.SortOptionDeckUnit), null, null);
        uiDeckUnitToggle.OnToggleEvent += OnToggle;

        for (int i = 0; i < uiCombatTypeToggles.Length; i++)
        {
            SortOptionToggle toggle = uiCombatTypeToggles[i];
            bool isShown = i < CombatTypes.Length;
            toggle.gameObject.SetActive(isShown);
            if (isShown == false)
                continue;

            CombatType combatType = CombatTypes[i];
            toggle.SetOption(1 << (GameRule.CombatTypeFilterShift + (int)combatType), StringTableManager.GetString(GetCombatTypeText(combatType)),
                AtlasManager.GetAtlasSelf(AtlasType.CommonIcon2), SpriteManager.GetCombatType(combatType));
            toggle.OnToggleEvent += OnToggle;
        }

        SetJobToggles();

        UIEventListener.Get(uiOKButton.gameObject).onClick += OnOKButtonPressed;
        UIEventListener.Get(uiResetButton.gameObject).onClick += OnResetButtonPressed;
        UIEventListener.Get(uiCloseButton.gameObject).onClick += OnCloseButtonPressed;
    }

    protected override void OnDestroy()
    {
        if (uiOKButton != null)
            UIEventListener.Get(uiOKButton.gameObject).onClick -= OnOKButtonPressed;
        if (uiResetButton != null)
            UIEventListener.Get(uiResetButton.gameObject).onClick -= OnResetButtonPressed;
        if (uiCloseButton != null)
            UIEventListener.Get(uiCloseButton.gameObject).onClick -= OnCloseButtonPressed;
    }

    /// <summary>
    /// The hero list whose filter the popup edits.
    /// </summary>
    public void SetCurrunetFilter(InventoryFilterSaveType filterType)
    {
        currentFilterType = filterType;
        editingFilter = (int)GameConfig.instance.GetSortOptionFilter(filterType);
        UpdateToggles();
    }

    /// <summary>
    /// Opens with the list's saved filter.
    /// </summary>
    public override bool OpenWindow()
    {
        bool result = base.OpenWindow();
        editingFilter = (int)GameConfig.instance.GetSortOptionFilter(currentFilterType);
        UpdateToggles();
        return result;
    }

    /// <summary>
    /// Saves the filter and tells the hero list of currentFilterType to show it.
    /// </summary>
    public void ApplyFilter()
    {
        GameConfig.instance.SetSortOptionFilter(currentFilterType, (SortOption)editingFilter);
        EventGenerator.instance.UpdateInvenvoryGUISortEvent(GetSortEventType(currentFilterType));
    }

    /// <summary>
    /// The event each hero list redraws its filtered heroes on.
    /// </summary>
    public static InventoryGUISortEventType GetSortEventType(InventoryFilterSaveType filterType)
    {
        switch (filterType)
        {
            case InventoryFilterSaveType.AttackTeam:
                return InventoryGUISortEventType.InventoryFilter;
            case InventoryFilterSaveType.WorldBossAttackTeam:
                return InventoryGUISortEventType.FilterChanged;
            default:
                return InventoryGUISortEventType.OnHeroDeckReorder;
        }
    }

    /// <summary>
    /// A toggle for each job the heroes of the creature table have (a job is shown by its icon).
    /// </summary>
    private void SetJobToggles()
    {
        List<int> jobs = new List<int>();
        foreach (CreatureData creature in CreatureDataManager.instance.data)
        {
            int job = creature.creatureType;
            if (creature.utilization < 0 && job > 0 && job < GameRule.JobFilterCount && jobs.Contains(job) == false)
                jobs.Add(job);
        }
        jobs.Sort();

        jobToggles.AddRange(uiJobToggles);
        while (jobToggles.Count < jobs.Count && jobToggles.Count > 0)
        {
            GameObject copy = NGUITools.AddChild(jobToggles[0].transform.parent.gameObject, jobToggles[0].gameObject);
            jobToggles.Add(copy.GetComponent<SortOptionToggle>());
        }

        for (int i = 0; i < jobToggles.Count; i++)
        {
            SortOptionToggle toggle = jobToggles[i];
            bool isShown = i < jobs.Count;
            toggle.gameObject.SetActive(isShown);
            if (isShown == false)
                continue;

            JobType jobType = (JobType)jobs[i];
            toggle.SetOption(1 << (GameRule.JobFilterShift + jobs[i]), string.Empty, AtlasManager.GetAtlasSelf(AtlasType.CommonIcon2), SpriteManager.GetJobType(jobType));
            toggle.OnToggleEvent += OnToggle;
        }
    }

    private void UpdateToggles()
    {
        uiDeckUnitToggle.SetOn((editingFilter & uiDeckUnitToggle.optionBit) != 0);
        foreach (SortOptionToggle toggle in uiCombatTypeToggles)
            toggle.SetOn((editingFilter & toggle.optionBit) != 0);
        foreach (SortOptionToggle toggle in jobToggles)
            toggle.SetOn((editingFilter & toggle.optionBit) != 0);
    }

    private static UIText GetCombatTypeText(CombatType combatType)
    {
        switch (combatType)
        {
            case CombatType.Ranged: return UIText.SortOptionRanged;
            case CombatType.Magic: return UIText.SortOptionMagic;
            default: return UIText.SortOptionMelee;
        }
    }

    private void OnToggle(SortOptionToggle toggle)
    {
        if (toggle.optionBit == 0)
            return;

        if (toggle.isOn)
            editingFilter |= toggle.optionBit;
        else
            editingFilter &= ~toggle.optionBit;
    }

    private void OnOKButtonPressed(GameObject go)
    {
        SoundManager.PlayTouchSound(UITouchSoundType.ButtonOK);
        ApplyFilter();
        CloseWindow();
    }

    private void OnResetButtonPressed(GameObject go)
    {
        SoundManager.PlayTouchSound(UITouchSoundType.ButtonOK);
        editingFilter = 0;
        UpdateToggles();
    }

    private void OnCloseButtonPressed(GameObject go)
    {
        SoundManager.PlayTouchSound(UITouchSoundType.ButtonCancel);
        CloseWindow();
    }
}
