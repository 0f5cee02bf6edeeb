using UnityEngine;

/// <summary>
/// The stats panel of the hero menu: name, title, level, grade, experience, combat power, the
/// five potential slots and, for a hero known only by its creature data, the costume and soul
/// gears it is shown with. An owned hero (InventoryCreatureData) is redrawn when the inventory
/// reports a change to it. A panel of the hero menu: the menu opens and closes it, the back key
/// belongs to the menu.
/// </summary>
public class HeroInfoDetailInfoGUI : WindowGUI
{
    [SerializeField]
    protected UILabel uiNameLabel;
    [SerializeField]
    protected UILabel uiTitleLabel;
    [SerializeField]
    protected UILabel uiLevelLabel;
    [SerializeField]
    protected UILabel uiGradeLabel;
    [SerializeField]
    protected UILabel uiExpLabel;
    [SerializeField]
    protected UILabel uiCombatPowerLabel;
    [SerializeField]
    protected UILabel uiDescriptionLabel;
    /// <summary>
    /// One line per potential slot (InventoryCreatureData.PotentialSlotCount).
    /// </summary>
    [SerializeField]
    protected UILabel[] uiPotentialLabels;
    /// <summary>
    /// The costume's stat bonuses and the soul gears worn (shown when there are any).
    /// </summary>
    [SerializeField]
    protected UILabel uiCostumeLabel;
    [SerializeField]
    protected UILabel uiSoulGearLabel;

    protected InventoryCreatureData invenCreatureData;
    protected CreatureData creatureData;
    protected CostumeData costumeData;
    protected SoulGearTable[] soulGearTables;

    protected override void OnEnable()
    {
        if (EventGenerator.instance != null)
        {
            EventGenerator.instance.OnInventoryCreature -= OnInventoryCreatureEvent;
            EventGenerator.instance.OnInventoryCreature += OnInventoryCreatureEvent;
        }
    }

    protected override void OnDisable()
    {
        if (EventGenerator.instance != null)
            EventGenerator.instance.OnInventoryCreature -= OnInventoryCreatureEvent;
    }

    /// <summary>
    /// An owned hero: everything comes from the inventory entry (its costume and worn soul gears
    /// included).
    /// </summary>
    public virtual void UpdateDisplay(InventoryCreatureData item)
    {
        invenCreatureData = item;
        creatureData = item != null ? item.data : null;
        costumeData = (item != null && item.costume != null) ? item.costume.data : null;
        soulGearTables = item != null ? item.GetActiveSoulGearTables() : null;
        Refresh();
    }

    /// <summary>
    /// A hero known only by its creature data (not owned, or another lord's): it is shown at level
    /// 1 of the grade its id carries, with the costume and soul gears given.
    /// </summary>
    public virtual void UpdateDisplay(CreatureData item, CostumeData costume, SoulGearTable[] soulGears)
    {
        invenCreatureData = null;
        creatureData = item;
        costumeData = costume;
        soulGearTables = soulGears;
        Refresh();
    }

    protected virtual void Refresh()
    {
        if (creatureData == null)
        {
            SetText(uiNameLabel, string.Empty);
            SetText(uiTitleLabel, string.Empty);
            SetText(uiLevelLabel, string.Empty);
            SetText(uiGradeLabel, string.Empty);
            SetText(uiExpLabel, string.Empty);
            SetText(uiCombatPowerLabel, string.Empty);
            SetText(uiDescriptionLabel, string.Empty);
            ShowPotentials(null);
            ShowCostumeAndSoulGears();
            return;
        }

        SetText(uiNameLabel, creatureData.name);
        SetText(uiTitleLabel, creatureData.title);
        SetText(uiDescriptionLabel, creatureData.description);

        if (invenCreatureData != null)
        {
            SetText(uiLevelLabel, string.Format(StringTableManager.GetString(UIText.HeroLevelMax), invenCreatureData.level, invenCreatureData.maxLevel));
            SetText(uiGradeLabel, string.Format(StringTableManager.GetString(UIText.HeroGrade), invenCreatureData.grade));
            SetText(uiExpLabel, string.Format(StringTableManager.GetString(UIText.HeroExp), invenCreatureData.exp));
            SetText(uiCombatPowerLabel, string.Format(StringTableManager.GetString(UIText.HeroCombatPower), GameRule.GetCombatPower(invenCreatureData, false)));
            ShowPotentials(invenCreatureData.potentials);
        }
        else
        {
            SetText(uiLevelLabel, string.Format(StringTableManager.GetString(UIText.HeroLevel), 1));
            SetText(uiGradeLabel, string.Format(StringTableManager.GetString(UIText.HeroGrade), GameRule.GetCreatureNumbering(creatureData.creatureId).grade));
            SetText(uiExpLabel, string.Empty);
            SetText(uiCombatPowerLabel, string.Empty);
            ShowPotentials(null);
        }

        ShowCostumeAndSoulGears();
    }

    /// <summary>
    /// A slot without a potential instance is still locked; one with an instance but no option
    /// rolled yet is empty.
    /// </summary>
    private void ShowPotentials(PotentialData[] potentials)
    {
        if (uiPotentialLabels == null)
            return;

        for (int i = 0; i < uiPotentialLabels.Length; i++)
        {
            if (uiPotentialLabels[i] == null)
                continue;

            bool hasSlot = potentials != null && i < potentials.Length;
            uiPotentialLabels[i].gameObject.SetActive(hasSlot);
            if (hasSlot)
                uiPotentialLabels[i].text = GetPotentialText(i + 1, potentials[i]);
        }
    }

    public static string GetPotentialText(int slotNo, PotentialData potential)
    {
        if (potential == null || Global.IsInvalidValue(potential.instanceId))
            return string.Format(StringTableManager.GetString(UIText.HeroPotentialLocked), slotNo);

        if (potential.code <= 0)
            return string.Format(StringTableManager.GetString(UIText.HeroPotentialEmpty), slotNo);

        return string.Format(StringTableManager.GetString(UIText.HeroPotentialSlot), slotNo, potential.grade, potential.phase, potential.level);
    }

    private void ShowCostumeAndSoulGears()
    {
        if (uiCostumeLabel != null)
        {
            string costumeText = GetCostumeStatText(costumeData);
            uiCostumeLabel.gameObject.SetActive(string.IsNullOrEmpty(costumeText) == false);
            uiCostumeLabel.text = costumeText;
        }

        if (uiSoulGearLabel != null)
        {
            int worn = 0;
            if (soulGearTables != null)
            {
                foreach (SoulGearTable table in soulGearTables)
                {
                    if (table != null)
                        worn++;
                }
            }
            uiSoulGearLabel.gameObject.SetActive(creatureData != null);
            uiSoulGearLabel.text = string.Format(StringTableManager.GetString(UIText.HeroSoulGearCount), worn, InventoryCreatureData.SoulGearPartsCount);
        }
    }

    /// <summary>
    /// The costume's bonuses, one line each; a stat the costume does not change (-1) is left out.
    /// </summary>
    private static string GetCostumeStatText(CostumeData costume)
    {
        if (costume == null)
            return string.Empty;

        System.Text.StringBuilder text = new System.Text.StringBuilder();
        AppendStat(text, UIText.CommonHp, costume.costumeHp);
        AppendStat(text, UIText.CommonMp, costume.costumeMp);
        AppendStat(text, UIText.CommonAp, costume.costumeAttack);
        AppendStat(text, UIText.CommonMoveRange, costume.costumeMovePoint);
        AppendStat(text, UIText.CommonManaRegen, costume.costumeMpRegen);
        return text.ToString();
    }

    private static void AppendStat(System.Text.StringBuilder text, UIText statName, int value)
    {
        if (value < 0)
            return;

        if (text.Length > 0)
            text.Append('\n');
        text.Append(string.Format(StringTableManager.GetString(UIText.HeroStatBonus), StringTableManager.GetString(statName), value));
    }

    protected static void SetText(UILabel label, string text)
    {
        if (label != null)
            label.text = text;
    }

    /// <summary>
    /// A compose, rebirth or potential change of the hero shown redraws the panel.
    /// </summary>
    private void OnInventoryCreatureEvent(CreatureInventoryEventType invenEvent, long instanceID, bool isSuccess)
    {
        if (isSuccess == false || IsEventOfHero(invenCreatureData, instanceID) == false)
            return;

        InventoryCreatureData item = InventoryCreatureManager.instance.GetItem(invenCreatureData.instanceId);
        UpdateDisplay(item != null ? item : invenCreatureData);
    }

    /// <summary>
    /// Whether an inventory event concerns the hero: its own id, the id of one of its potential
    /// slots (an unlock reports the slot) or -1 (an event that names no hero).
    /// </summary>
    public static bool IsEventOfHero(InventoryCreatureData hero, long instanceID)
    {
        if (hero == null)
            return false;

        if (Global.IsInvalidValue(instanceID) || instanceID == hero.instanceId)
            return true;

        foreach (PotentialData potential in hero.potentials)
        {
            if (potential != null && potential.instanceId == instanceID)
                return true;
        }
        return false;
    }
}
