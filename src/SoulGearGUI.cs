using UnityEngine;

/// <summary>
/// The soul gear tab of the hero menu (WindowType.SoulGearGUI): the hero's three soul gear parts,
/// each with the gear set on it and its enhance level, or whether the player holds a gear for it.
/// An owned hero sets a held gear on its part (NetworkManager.SendSetSoulGear); a hero not owned,
/// or a visited lord's, only shows the parts.
/// </summary>
public class SoulGearGUI : WindowGUI
{
    [SerializeField] private UILabel uiTitleLabel;
    [SerializeField] private UILabel uiHeroNameLabel;
    [SerializeField] private UILabel[] uiPartNameLabels;
    [SerializeField] private UILabel[] uiPartStateLabels;
    [SerializeField] private UIButton[] uiPartButtons;

    private InventoryCreatureData invenCreatureData;
    private CreatureData creatureData;

    protected override WindowType windowType { get { return WindowType.SoulGearGUI; } }

    protected override void Awake()
    {
        uiTitleLabel.text = StringTableManager.GetString(MenuType.SoulGear);
        for (int i = 0; i < uiPartButtons.Length; i++)
        {
            UIEventListener.Get(uiPartButtons[i].gameObject).onClick += OnPartButtonPressed;
        }
    }

    /// <summary>
    /// The tab is part of the hero menu, whose back action stays in charge.
    /// </summary>
    protected override void OnEnable()
    {
        EventGenerator.instance.OnSoulGearEvent += OnSoulGearEvent;
    }

    protected override void OnDisable()
    {
        if (EventGenerator.instance != null)
        {
            EventGenerator.instance.OnSoulGearEvent -= OnSoulGearEvent;
        }
    }

    /// <summary>
    /// Shows an owned hero's soul gear, which can be set.
    /// </summary>
    public void SetCreatureSoulGear(InventoryCreatureData creature)
    {
        invenCreatureData = creature;
        creatureData = creature != null ? creature.data : null;
        UpdateDisplay();
    }

    /// <summary>
    /// Shows the soul gear parts of a hero the player does not own.
    /// </summary>
    public void SetCreatureSoulGear(CreatureData creature)
    {
        invenCreatureData = null;
        creatureData = creature;
        UpdateDisplay();
    }

    private void UpdateDisplay()
    {
        uiHeroNameLabel.text = creatureData != null ? creatureData.name : string.Empty;
        bool canChange = invenCreatureData != null && (GUIManager.instance == null || GUIManager.instance.visitMode == VisitMode.None);

        for (int i = 0; i < uiPartNameLabels.Length; i++)
        {
            bool show = i < InventoryCreatureData.SoulGearPartsCount;
            uiPartNameLabels[i].gameObject.SetActive(show);
            uiPartStateLabels[i].gameObject.SetActive(show);
            if (i < uiPartButtons.Length)
            {
                uiPartButtons[i].gameObject.SetActive(show && canChange);
            }
            if (!show)
            {
                continue;
            }

            SoulGearParts part = (SoulGearParts)(i + 1);
            uiPartNameLabels[i].text = string.Format(StringTableManager.GetString(UIText.SoulGearPartFormat), i + 1);

            InventorySoulGearData active = invenCreatureData != null ? invenCreatureData.GetActiveSoulGear(part) : null;
            InventorySoulGearData held = GetHeldSoulGear(part);
            if (active != null)
            {
                uiPartStateLabels[i].text = string.Format(StringTableManager.GetString(UIText.SoulGearEquippedFormat), active.enchantCount);
            }
            else if (held != null)
            {
                uiPartStateLabels[i].text = StringTableManager.GetString(UIText.SoulGearHeld);
            }
            else if (HasSoulGearForPart(part))
            {
                uiPartStateLabels[i].text = StringTableManager.GetString(UIText.SoulGearNotOwned);
            }
            else
            {
                uiPartStateLabels[i].text = StringTableManager.GetString(UIText.SoulGearNone);
            }

            if (canChange && i < uiPartButtons.Length)
            {
                uiPartButtons[i].isEnabled = held != null;
                uiPartButtons[i].titleText = StringTableManager.GetString(UIText.SoulGearSetButton);
            }
        }
    }

    /// <summary>
    /// A gear for the part the player holds for this hero and nobody has set (it replaces the one
    /// set there), null when none.
    /// </summary>
    private InventorySoulGearData GetHeldSoulGear(SoulGearParts part)
    {
        if (invenCreatureData == null)
        {
            return null;
        }
        return InventorySoulGearManager.instance.items.Find(s => s.data != null && s.data.parts == (int)part
            && !s.isWeared() && GameRule.IsSameCreature(invenCreatureData.dataId, s.data.creatureId));
    }

    /// <summary>
    /// Whether the soul gear table has a gear of this hero for the part.
    /// </summary>
    private bool HasSoulGearForPart(SoulGearParts part)
    {
        if (creatureData == null)
        {
            return false;
        }
        return System.Array.Exists(SoulGearTableManager.instance.data,
            row => row.parts == (int)part && GameRule.IsSameCreature(creatureData.creatureId, row.creatureId));
    }

    private void OnPartButtonPressed(GameObject go)
    {
        int index = System.Array.FindIndex(uiPartButtons, button => button.gameObject == go);
        if (index < 0 || invenCreatureData == null)
        {
            return;
        }

        InventorySoulGearData held = GetHeldSoulGear((SoulGearParts)(index + 1));
        if (held == null)
        {
            SoundManager.PlayTouchSound(UITouchSoundType.ButtonCancel);
            return;
        }

        SoundManager.PlayTouchSound(UITouchSoundType.ButtonOK);
        NetworkManager.instance.SendSetSoulGear(invenCreatureData.instanceId, held.instanceId);
    }

    private void OnSoulGearEvent(SoulGearEvent soulGearEvent, int soulGearID, long soulGearInstanceID)
    {
        if (invenCreatureData != null || creatureData != null)
        {
            UpdateDisplay();
        }
    }
}
