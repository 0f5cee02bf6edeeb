/*
 * UpdateDisplay stores either an owned inventory hero or bare creature data and calls Refresh,
 * which rebuilds the skills list from the skill table and fills the label and button arrays slot
 * by slot. All level-up buttons share one click handler that finds its slot from the clicked
 * button's position in the array. The handler then sends the gene id with that slot's skill id.
 * While enabled, the window listens for inventory creature events and redraws on a SkillLevel
 * event for the hero shown, reloading the hero from the inventory.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The hero's skills: one row per skill slot (InventoryCreatureData.skillLevels) with the skill's
/// name and level, and the genes of the hero the player holds. A skill of an owned hero is
/// levelled up with one of those genes (SKILL_LEVELUP_CREATURE); the row is redrawn when the
/// inventory reports the new level. A hero known only by its creature data shows its skills at
/// level 1 without the level up.
/// The skill table gives no owner per skill: a hero's skills are the table's skills of its job,
/// in table order (a skill id's thousands are the job: 1001, 1002 … for job 1).
/// </summary>
public class HeroInfoCreatureSkillGUI : WindowGUI
{
    public const int SkillSlotCount = 4;
    /// <summary>
    /// Integer division by this gives the job. For example, 2003 / 1000 = 2, so skill 2003 belongs
    /// to a hero whose creatureType is 2.
    /// </summary>
    private const int SkillIdPerJob = 1000;

    [SerializeField]
    private UILabel uiTitleLabel;
    [SerializeField]
    private UILabel uiGeneCountLabel;
    [SerializeField]
    private UILabel[] uiSkillNameLabels;
    [SerializeField]
    private UILabel[] uiSkillLevelLabels;
    [SerializeField]
    private UIButton[] uiSkillLevelUpButtons;
    [SerializeField]
    private UIButton uiCloseButton;

    private InventoryCreatureData invenCreatureData;
    private CreatureData creatureData;
    /// <summary>
    /// Refresh fills this list and OnSkillLevelUpButton reads it, so button i levels up skills[i].
    /// </summary>
    private readonly List<SkillData> skills = new List<SkillData>();

    protected override void Awake()
    {
        base.Awake();

        uiTitleLabel.text = StringTableManager.GetString(UIText.CommonSkill);
        uiCloseButton.titleText = StringTableManager.GetString(UIText.Close);
        UIEventListener.Get(uiCloseButton.gameObject).onClick += OnCloseButton;

        // Every button gets the same handler. The slot is worked out at click time from the
        // button's index.
        for (int i = 0; i < uiSkillLevelUpButtons.Length; i++)
        {
            uiSkillLevelUpButtons[i].titleText = StringTableManager.GetString(UIText.SkillLevelUp);
            UIEventListener.Get(uiSkillLevelUpButtons[i].gameObject).onClick += OnSkillLevelUpButton;
        }
    }

    protected override void OnDestroy()
    {
        if (uiCloseButton != null)
            UIEventListener.Get(uiCloseButton.gameObject).onClick -= OnCloseButton;

        if (uiSkillLevelUpButtons != null)
        {
            for (int i = 0; i < uiSkillLevelUpButtons.Length; i++)
            {
                if (uiSkillLevelUpButtons[i] != null)
                    UIEventListener.Get(uiSkillLevelUpButtons[i].gameObject).onClick -= OnSkillLevelUpButton;
            }
        }
        base.OnDestroy();
    }

    protected override void OnEnable()
    {
        base.OnEnable();
        if (EventGenerator.instance != null)
        {
            // Removing the handler first leaves a single subscription, even if OnEnable runs twice
            // without OnDisable in between.
            EventGenerator.instance.OnInventoryCreature -= OnInventoryCreatureEvent;
            EventGenerator.instance.OnInventoryCreature += OnInventoryCreatureEvent;
        }
    }

    protected override void OnDisable()
    {
        base.OnDisable();
        if (EventGenerator.instance != null)
            EventGenerator.instance.OnInventoryCreature -= OnInventoryCreatureEvent;
    }

    public void UpdateDisplay(InventoryCreatureData item)
    {
        invenCreatureData = item;
        creatureData = item != null ? item.data : null;
        Refresh();
    }

    public void UpdateDisplay(CreatureData item)
    {
        invenCreatureData = null;
        creatureData = item;
        Refresh();
    }

    /// <summary>
    /// The skills of a hero's job, in the table's order, at most SkillSlotCount.
    /// </summary>
    public static List<SkillData> GetCreatureSkills(CreatureData creature)
    {
        List<SkillData> result = new List<SkillData>();
        if (creature == null)
            return result;

        foreach (SkillData row in SkillDataOverlappedManager.data)
        {
            // Rows of other jobs are skipped. The loop stops after SkillSlotCount matches, so a
            // job with six skills shows its first four in table order.
            if (row.skillId / SkillIdPerJob != creature.creatureType)
                continue;

            result.Add(row);
            if (result.Count >= SkillSlotCount)
                break;
        }
        return result;
    }

    private bool canLevelUp
    {
        // Levelling up needs an owned hero and no visit mode. Otherwise the gene count and
        // level-up buttons are hidden.
        get
        {
            return invenCreatureData != null
                && GUIManager.instance != null
                && GUIManager.instance.visitMode == VisitMode.None;
        }
    }

    private void Refresh()
    {
        skills.Clear();
        skills.AddRange(GetCreatureSkills(creatureData));

        // The gene is looked up by the hero's creatureId. Its count is shown only when levelling
        // up is possible.
        GeneData gene = creatureData != null ? GeneDataManager.instance.GetGeneData(creatureData.creatureId) : null;
        uiGeneCountLabel.gameObject.SetActive(canLevelUp && gene != null);
        if (gene != null)
            uiGeneCountLabel.text = string.Format(StringTableManager.GetString(UIText.HeroGeneCount), gene.haveCount, gene.needCount);

        for (int i = 0; i < uiSkillNameLabels.Length; i++)
        {
            bool hasSkill = i < skills.Count;
            uiSkillNameLabels[i].text = hasSkill ? skills[i].skillName : StringTableManager.GetString(UIText.HeroSkillEmpty);

            if (i < uiSkillLevelLabels.Length)
            {
                // The level stays 1 for bare creature data, or when skillLevels is shorter than
                // the slot index.
                int level = 1;
                if (invenCreatureData != null && i < invenCreatureData.skillLevels.Length)
                    level = invenCreatureData.skillLevels[i];
                // Slots past skills.Count show the empty-skill text and hide their level label.
                uiSkillLevelLabels[i].gameObject.SetActive(hasSkill);
                uiSkillLevelLabels[i].text = string.Format(StringTableManager.GetString(UIText.HeroLevel), level);
            }

            if (i < uiSkillLevelUpButtons.Length)
                uiSkillLevelUpButtons[i].gameObject.SetActive(hasSkill && canLevelUp);
        }
    }

    private void OnSkillLevelUpButton(GameObject go)
    {
        // FindIndex returns -1 when no button matches the clicked object.
        int slot = System.Array.FindIndex(uiSkillLevelUpButtons, button => button != null && button.gameObject == go);
        // The check is repeated here because skills can be shorter than the button array. The view
        // may also have changed to bare data or visit mode since the buttons were drawn.
        if (slot < 0 || slot >= skills.Count || canLevelUp == false)
            return;

        GeneData gene = GeneDataManager.instance.GetGeneData(creatureData.creatureId);
        // With no gene held, a cancel sound and an alarm play and nothing is sent.
        if (gene == null || gene.haveCount <= 0)
        {
            SoundManager.PlayTouchSound(UITouchSoundType.ButtonCancel);
            AlarmManager.instance.AlarmClientMessage(ClientMessage.NotEnoughGene);
            return;
        }

        SoundManager.PlayTouchSound(UITouchSoundType.ButtonOK);
        // The request names the gene and the skill, not the slot. The new level comes back through
        // OnInventoryCreatureEvent.
        NetworkManager.instance.SendSkillLevelupCreature(gene.geneID, skills[slot].skillId);
    }

    private void OnInventoryCreatureEvent(CreatureInventoryEventType invenEvent, long instanceID, bool isSuccess)
    {
        // Other event types, other heroes and bare creature data are ignored. isSuccess is not
        // checked, so any SkillLevel event for this hero redraws.
        if (invenEvent != CreatureInventoryEventType.SkillLevel || invenCreatureData == null || instanceID != invenCreatureData.instanceId)
            return;

        InventoryCreatureData item = InventoryCreatureManager.instance.GetItem(instanceID);
        // The held object is kept when the inventory no longer returns the hero.
        UpdateDisplay(item != null ? item : invenCreatureData);
    }

    private void OnCloseButton(GameObject go)
    {
        SoundManager.PlayTouchSound(UITouchSoundType.ButtonCancel);
        CloseWindow();
    }
}
