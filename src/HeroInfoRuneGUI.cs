using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The rune tab of the hero menu: the hero's rune slots (RuneCategory 1 to 3), one selected at a
/// time, with the rune in it. For a hero that takes runes (InventoryCreatureData.CanEquipRune) and
/// the player owns, the free runes of the selected slot are listed a page at a time: tapping one
/// fits it (RUNE_MOUNT; the rune in the slot comes off), "unequip" empties the slot
/// (RUNE_UNDRESS). The tab follows the rune inventory's reports. Another lord's hero, or none, is
/// only shown.
/// </summary>
public class HeroInfoRuneGUI : WindowGUI
{
    public const int RuneSlotCount = 3;

    [SerializeField]
    private UILabel uiTitleLabel;
    [SerializeField]
    private UILabel uiHeroLabel;
    [SerializeField]
    private UIButton[] uiSlotButtons;
    [SerializeField]
    private GameObject[] uiSlotSelectMarks;
    [SerializeField]
    private UIButton[] uiSpareButtons;
    [SerializeField]
    private UIButton uiSparePrevButton;
    [SerializeField]
    private UIButton uiSpareNextButton;
    [SerializeField]
    private UILabel uiSparePageLabel;
    [SerializeField]
    private UILabel uiNoSpareLabel;
    [SerializeField]
    private UIButton uiTakeOffButton;

    private InventoryCreatureData invenCreatureData;
    private RuneCategory selectedSlot = RuneCategory.Weapon;
    private readonly List<InventoryRuneData> spareRunes = new List<InventoryRuneData>();
    private int sparePage;

    protected override void Awake()
    {
        base.Awake();

        uiTitleLabel.text = StringTableManager.GetString(MenuType.Rune);
        uiNoSpareLabel.text = StringTableManager.GetString(UIText.RuneNoSpare);
        uiTakeOffButton.titleText = StringTableManager.GetString(UIText.RuneTakeOff);

        for (int i = 0; i < uiSlotButtons.Length; i++)
            UIEventListener.Get(uiSlotButtons[i].gameObject).onClick += OnSlotButton;
        for (int i = 0; i < uiSpareButtons.Length; i++)
            UIEventListener.Get(uiSpareButtons[i].gameObject).onClick += OnSpareButton;
        UIEventListener.Get(uiSparePrevButton.gameObject).onClick += OnSparePrevButton;
        UIEventListener.Get(uiSpareNextButton.gameObject).onClick += OnSpareNextButton;
        UIEventListener.Get(uiTakeOffButton.gameObject).onClick += OnTakeOffButton;
    }

    protected override void OnDestroy()
    {
        if (uiSlotButtons != null)
        {
            for (int i = 0; i < uiSlotButtons.Length; i++)
            {
                if (uiSlotButtons[i] != null)
                    UIEventListener.Get(uiSlotButtons[i].gameObject).onClick -= OnSlotButton;
            }
        }
        if (uiSpareButtons != null)
        {
            for (int i = 0; i < uiSpareButtons.Length; i++)
            {
                if (uiSpareButtons[i] != null)
                    UIEventListener.Get(uiSpareButtons[i].gameObject).onClick -= OnSpareButton;
            }
        }
        if (uiSparePrevButton != null)
            UIEventListener.Get(uiSparePrevButton.gameObject).onClick -= OnSparePrevButton;
        if (uiSpareNextButton != null)
            UIEventListener.Get(uiSpareNextButton.gameObject).onClick -= OnSpareNextButton;
        if (uiTakeOffButton != null)
            UIEventListener.Get(uiTakeOffButton.gameObject).onClick -= OnTakeOffButton;
        base.OnDestroy();
    }

    /// <summary>
    /// A tab of the hero menu: the back key belongs to the menu.
    /// </summary>
    protected override void OnEnable()
    {
        if (EventGenerator.instance != null)
        {
            EventGenerator.instance.OnRuneInventory -= OnRuneInventoryEvent;
            EventGenerator.instance.OnRuneInventory += OnRuneInventoryEvent;
        }
    }

    protected override void OnDisable()
    {
        if (EventGenerator.instance != null)
            EventGenerator.instance.OnRuneInventory -= OnRuneInventoryEvent;
    }

    public void UpdateDisplay(InventoryCreatureData item)
    {
        invenCreatureData = item;
        selectedSlot = RuneCategory.Weapon;
        sparePage = 0;
        Refresh();
    }

    private bool canChange
    {
        get
        {
            return invenCreatureData != null
                && invenCreatureData.CanEquipRune()
                && GUIManager.instance != null
                && GUIManager.instance.visitMode == VisitMode.None;
        }
    }

    public static string GetRuneText(InventoryRuneData rune)
    {
        if (rune == null || rune.data == null)
            return StringTableManager.GetString(UIText.RuneSlotEmpty);

        return string.Format(StringTableManager.GetString(UIText.RuneSummary), rune.data.runeGrade, rune.enchantCount);
    }

    private int spareSize
    {
        get { return Mathf.Max(1, uiSpareButtons.Length); }
    }

    private int sparePageCount
    {
        get { return Mathf.Max(1, (spareRunes.Count + spareSize - 1) / spareSize); }
    }

    private void ReadSpareRunes()
    {
        spareRunes.Clear();
        if (canChange)
        {
            foreach (InventoryRuneData rune in InventoryRuneManager.instance.items)
            {
                if (rune == null || rune.data == null || rune.data.runeSlot != (int)selectedSlot)
                    continue;
                if (rune.creatureInstanceID == invenCreatureData.instanceId || GameRule.CanWeared(rune, invenCreatureData) == false)
                    continue;
                spareRunes.Add(rune);
            }
            spareRunes.Sort((a, b) =>
            {
                int result = b.data.runeGrade.CompareTo(a.data.runeGrade);
                if (result == 0)
                    result = b.enchantCount.CompareTo(a.enchantCount);
                return result != 0 ? result : a.instanceId.CompareTo(b.instanceId);
            });
        }
        sparePage = Mathf.Clamp(sparePage, 0, sparePageCount - 1);
    }

    private void Refresh()
    {
        ReadSpareRunes();

        uiHeroLabel.text = invenCreatureData != null ? invenCreatureData.name : string.Empty;

        for (int i = 0; i < uiSlotButtons.Length; i++)
        {
            RuneCategory category = (RuneCategory)(i + 1);
            bool hasSlot = invenCreatureData != null && i < RuneSlotCount;
            uiSlotButtons[i].gameObject.SetActive(hasSlot);
            if (hasSlot)
            {
                uiSlotButtons[i].titleText = string.Format(StringTableManager.GetString(UIText.RuneSlot), i + 1, GetRuneText(invenCreatureData.GetRune(category)));
            }

            if (uiSlotSelectMarks != null && i < uiSlotSelectMarks.Length && uiSlotSelectMarks[i] != null)
                uiSlotSelectMarks[i].SetActive(hasSlot && category == selectedSlot);
        }

        int first = sparePage * spareSize;
        for (int i = 0; i < uiSpareButtons.Length; i++)
        {
            int index = first + i;
            uiSpareButtons[i].gameObject.SetActive(index < spareRunes.Count);
            if (index < spareRunes.Count)
                uiSpareButtons[i].titleText = GetRuneText(spareRunes[index]);
        }
        uiNoSpareLabel.gameObject.SetActive(canChange && spareRunes.Count == 0);
        uiSparePageLabel.gameObject.SetActive(canChange);
        uiSparePageLabel.text = string.Format(StringTableManager.GetString(UIText.PageNumber), sparePage + 1, sparePageCount);
        uiSparePrevButton.gameObject.SetActive(canChange && sparePageCount > 1);
        uiSpareNextButton.gameObject.SetActive(canChange && sparePageCount > 1);

        uiTakeOffButton.gameObject.SetActive(canChange);
        uiTakeOffButton.isEnabled = canChange && invenCreatureData.GetRune(selectedSlot) != null;
    }

    private void OnSlotButton(GameObject go)
    {
        int slot = System.Array.FindIndex(uiSlotButtons, button => button != null && button.gameObject == go);
        if (slot < 0)
            return;

        SoundManager.PlayTouchSound(UITouchSoundType.ButtonOK);
        selectedSlot = (RuneCategory)(slot + 1);
        sparePage = 0;
        Refresh();
    }

    private void OnSpareButton(GameObject go)
    {
        int slot = System.Array.FindIndex(uiSpareButtons, button => button != null && button.gameObject == go);
        int index = sparePage * spareSize + slot;
        if (slot < 0 || index >= spareRunes.Count || canChange == false)
            return;

        SoundManager.PlayTouchSound(UITouchSoundType.ButtonOK);
        NetworkManager.instance.SendSetRune(invenCreatureData.instanceId, spareRunes[index].instanceId);
    }

    private void OnTakeOffButton(GameObject go)
    {
        if (canChange == false || invenCreatureData.GetRune(selectedSlot) == null)
            return;

        SoundManager.PlayTouchSound(UITouchSoundType.ButtonOK);
        NetworkManager.instance.SendTakeOffRune(invenCreatureData.instanceId, new List<int> { (int)selectedSlot }, string.Empty);
    }

    private void OnSparePrevButton(GameObject go)
    {
        MovePage(-1);
    }

    private void OnSpareNextButton(GameObject go)
    {
        MovePage(1);
    }

    /// <summary>
    /// The pages go round: past the last comes the first.
    /// </summary>
    private void MovePage(int step)
    {
        int pageCount = sparePageCount;
        if (pageCount <= 1)
            return;

        SoundManager.PlayTouchSound(UITouchSoundType.ButtonOK);
        sparePage = (sparePage + step + pageCount) % pageCount;
        Refresh();
    }

    private void OnRuneInventoryEvent(RuneInventoryEventType invenEvent, long instanceID, bool isSuccess, long creatureInstanceID)
    {
        if (invenCreatureData == null)
            return;

        InventoryCreatureData item = InventoryCreatureManager.instance.GetItem(invenCreatureData.instanceId);
        if (item != null)
            invenCreatureData = item;
        Refresh();
    }
}
