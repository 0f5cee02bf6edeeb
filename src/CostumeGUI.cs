using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The costume tab of the hero menu (WindowType.CostumeGUI): the costumes made for the hero, each
/// with the stats it adds, whether the player has it and whether the hero wears it. An owned hero
/// puts an owned costume on or takes the worn one off (NetworkManager.SendSetCostume); a hero not
/// owned, or a visited lord's, only shows them.
/// </summary>
public class CostumeGUI : WindowGUI
{
    [SerializeField] private UILabel uiTitleLabel;
    [SerializeField] private UILabel uiHeroNameLabel;
    [SerializeField] private UILabel uiEmptyLabel;
    [SerializeField] private GameObject[] uiCostumeSlots;
    [SerializeField] private UILabel[] uiCostumeNameLabels;
    [SerializeField] private UILabel[] uiCostumeStatLabels;
    [SerializeField] private GameObject[] uiWornMarks;
    [SerializeField] private UIButton[] uiCostumeButtons;

    /// <summary>
    /// The hero shown when it is owned; null for a hero shown from its table row.
    /// </summary>
    private InventoryCreatureData invenCreatureData;
    private CreatureData creatureData;
    private List<CostumeData> costumes = new List<CostumeData>();

    protected override WindowType windowType { get { return WindowType.CostumeGUI; } }

    protected override void Awake()
    {
        uiTitleLabel.text = StringTableManager.GetString(UIText.Costume);
        for (int i = 0; i < uiCostumeButtons.Length; i++)
        {
            UIEventListener.Get(uiCostumeButtons[i].gameObject).onClick += OnCostumeButtonPressed;
        }
    }

    /// <summary>
    /// The tab is part of the hero menu, whose back action stays in charge.
    /// </summary>
    protected override void OnEnable()
    {
        EventGenerator.instance.OnCostume += OnCostume;
    }

    protected override void OnDisable()
    {
        if (EventGenerator.instance != null)
        {
            EventGenerator.instance.OnCostume -= OnCostume;
        }
    }

    /// <summary>
    /// Shows the costumes of an owned hero, which can be put on and taken off.
    /// </summary>
    public void SetCreatureCostume(InventoryCreatureData creature)
    {
        invenCreatureData = creature;
        creatureData = creature != null ? creature.data : null;
        UpdateDisplay();
    }

    /// <summary>
    /// Shows the costumes made for a hero the player does not own.
    /// </summary>
    public void SetCreatureCostume(CreatureData creature)
    {
        invenCreatureData = null;
        creatureData = creature;
        UpdateDisplay();
    }

    private void UpdateDisplay()
    {
        costumes.Clear();
        if (creatureData != null)
        {
            foreach (CostumeData row in CostumeDataManager.instance.data)
            {
                if (GameRule.IsSameCreature(creatureData.creatureId, row.creatureId))
                {
                    costumes.Add(row);
                }
            }
            costumes.Sort((a, b) => a.costumeId.CompareTo(b.costumeId));
        }

        uiHeroNameLabel.text = creatureData != null ? creatureData.name : string.Empty;
        uiEmptyLabel.gameObject.SetActive(costumes.Count == 0);
        uiEmptyLabel.text = costumes.Count == 0 ? StringTableManager.GetString(UIText.CostumeEmpty) : string.Empty;

        bool canChange = invenCreatureData != null && (GUIManager.instance == null || GUIManager.instance.visitMode == VisitMode.None);
        for (int i = 0; i < uiCostumeSlots.Length; i++)
        {
            bool show = i < costumes.Count;
            uiCostumeSlots[i].SetActive(show);
            uiCostumeNameLabels[i].gameObject.SetActive(show);
            uiCostumeStatLabels[i].gameObject.SetActive(show);
            if (!show)
            {
                uiWornMarks[i].SetActive(false);
                uiCostumeButtons[i].gameObject.SetActive(false);
                continue;
            }

            CostumeData costume = costumes[i];
            InventoryCostumeData owned = GetOwnedCostume(costume.costumeId);
            bool isWorn = invenCreatureData != null && invenCreatureData.costume != null && invenCreatureData.costume.dataId == costume.costumeId;

            uiCostumeNameLabels[i].text = string.Format(StringTableManager.GetString(UIText.CostumeNameFormat),
                creatureData.name, i + 1);
            uiCostumeStatLabels[i].text = GetStatText(costume);
            uiWornMarks[i].SetActive(isWorn);

            uiCostumeButtons[i].gameObject.SetActive(canChange);
            if (canChange)
            {
                uiCostumeButtons[i].isEnabled = owned != null;
                uiCostumeButtons[i].titleText = StringTableManager.GetString(
                    isWorn ? UIText.CostumeTakeOffButton : (owned != null ? UIText.CostumeWearButton : UIText.CostumeNotOwned));
            }
        }
    }

    /// <summary>
    /// The costume of that kind the player holds for this hero: the one it wears, else one nobody
    /// wears; null when none.
    /// </summary>
    private InventoryCostumeData GetOwnedCostume(int costumeId)
    {
        if (invenCreatureData == null)
        {
            return null;
        }
        if (invenCreatureData.costume != null && invenCreatureData.costume.dataId == costumeId)
        {
            return invenCreatureData.costume;
        }
        return InventoryCostumeManager.instance.items.Find(c => c.dataId == costumeId && c.creatureInstanceID == -1);
    }

    /// <summary>
    /// The stats a costume adds, one a line; the rate stats are shown multiplied by 10000 as the
    /// costume table keeps them.
    /// </summary>
    private static string GetStatText(CostumeData costume)
    {
        List<string> lines = new List<string>();
        AddStat(lines, UIText.CostumeStatHp, costume.costumeHp);
        AddStat(lines, UIText.CostumeStatMp, costume.costumeMp);
        AddStat(lines, UIText.CostumeStatAttack, costume.costumeAttack);
        AddRate(lines, UIText.CostumeStatDamageReduction, costume.costumeDr);
        AddRate(lines, UIText.CostumeStatCriticalRate, costume.costumeCr);
        AddRate(lines, UIText.CostumeStatDodgeRate, costume.costumeDgr);
        AddRate(lines, UIText.CostumeStatHitRate, costume.costumeHr);
        AddRate(lines, UIText.CostumeStatCriticalDamage, costume.costumeCadr);
        AddRate(lines, UIText.CostumeStatMastery, costume.costumeMastery);
        AddRate(lines, UIText.CostumeStatCounterAttackRate, costume.costumeCar);
        AddStat(lines, UIText.CostumeStatMovePoint, costume.costumeMovePoint);
        AddStat(lines, UIText.CostumeStatMpRegen, costume.costumeMpRegen);
        return string.Join("\n", lines.ToArray());
    }

    private static void AddStat(List<string> lines, UIText stat, int value)
    {
        if (Global.IsValidValue(value))
        {
            lines.Add(string.Format(StringTableManager.GetString(UIText.CostumeStatValueFormat), StringTableManager.GetString(stat), value));
        }
    }

    private static void AddRate(List<string> lines, UIText stat, float value)
    {
        if (Global.IsValidValue(value))
        {
            lines.Add(string.Format(StringTableManager.GetString(UIText.CostumeStatValueFormat), StringTableManager.GetString(stat),
                Mathf.RoundToInt(value * 10000f)));
        }
    }

    /// <summary>
    /// Puts the owned costume on, or takes the worn one off (sent without a costume).
    /// </summary>
    private void OnCostumeButtonPressed(GameObject go)
    {
        int index = System.Array.FindIndex(uiCostumeButtons, button => button.gameObject == go);
        if (index < 0 || index >= costumes.Count || invenCreatureData == null)
        {
            return;
        }

        InventoryCostumeData owned = GetOwnedCostume(costumes[index].costumeId);
        if (owned == null)
        {
            SoundManager.PlayTouchSound(UITouchSoundType.ButtonCancel);
            return;
        }

        SoundManager.PlayTouchSound(UITouchSoundType.ButtonOK);
        bool isWorn = invenCreatureData.costume != null && invenCreatureData.costume.instanceId == owned.instanceId;
        NetworkManager.instance.SendSetCostume(invenCreatureData.instanceId, isWorn ? -1 : owned.instanceId);
    }

    private void OnCostume(CostumeEvent costumeEvent, int costumeID, long costumeInstanceID, long creatureInstanceID)
    {
        if (invenCreatureData != null && creatureInstanceID == invenCreatureData.instanceId)
        {
            UpdateDisplay();
        }
    }
}
