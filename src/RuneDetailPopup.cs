using UnityEngine;

/// <summary>
/// Details of one rune in the equipment menu's rune tab: name, slot, grade, enhance level, options
/// and wearer, with the set (or change) and enhance buttons and the disassembly lock. Runes are not
/// smelted and have no option change, so those buttons stay hidden.
/// </summary>
public class RuneDetailPopup : EquipmentDetailPopup
{
    public delegate void OnRuneChangeHandler(long runeID);
    public delegate void OnRuneSetUnSetHandler(InventoryRuneData invenRuneData, bool takeOn);

    /// <summary>
    /// The set button in change mode: the shown rune replaces the one the hero has in the slot.
    /// </summary>
    public event OnRuneChangeHandler OnRuneChangeEvent;

    /// <summary>
    /// The set button in set mode: the shown rune is to be fitted (takeOn).
    /// </summary>
    public event OnRuneSetUnSetHandler OnRuneSetUnSetEvent;

    [System.NonSerialized]
    public InventoryRuneData invenRuneData;

    private PortraitIconAsRune runeIcon;

    protected override void OnEnable()
    {
        base.OnEnable();
        if (isOpened)
        {
            EventGenerator.instance.OnRuneInventory += OnRuneInventory;
        }
    }

    protected override void OnDisable()
    {
        base.OnDisable();
        if (EventGenerator.instance != null)
        {
            EventGenerator.instance.OnRuneInventory -= OnRuneInventory;
        }
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        if (runeIcon != null)
        {
            UtilFunc.Destroy(runeIcon.gameObject);
            runeIcon = null;
        }
    }

    /// <summary>
    /// Opens the popup on a rune; type decides the buttons as for equipment.
    /// </summary>
    public void UpdateDisplay(InventoryRuneData runeData, EquipmentDetailPopupType type)
    {
        if (runeData == null || runeData.data == null)
        {
            CloseWindow();
            return;
        }

        invenRuneData = runeData;
        invenEquipData = null;
        popupType = type;
        category = (EquipCategory)runeData.data.runeSlot;
        isChangeMode = false;

        OpenWindow();

        uiNameLabel.text = EquipmentDisplayText.GetRuneName(runeData.data);
        uiGradeLabel.text = EquipmentDisplayText.GetGradeName(runeData.data.runeGrade);
        uiCategoryLabel.text = EquipmentDisplayText.GetRuneSlotName(runeData.data.runeSlot);
        uiEnchantLabel.text = EquipmentDisplayText.GetEnchantWithMaxText(runeData.enchantCount, runeData.maxEnchantCount);
        uiQualityLabel.text = string.Empty;
        uiQualitySprite.spriteName = string.Empty;
        UpdateOptions(runeData.options);
        UpdateWearer(runeData.creatureInstanceID);
        UpdateLockButton(runeData.isLock);
        UpdateRuneIcon();

        UpdateSetButtonTitle();
        UpdateButtons();
        UpdateRuneStat(null, false);
    }

    /// <summary>
    /// Compares the shown rune with compareData (the rune the hero has in the slot): grade, enhance
    /// level and option count as signed differences; hidden without compareData.
    /// </summary>
    public void UpdateRuneStat(InventoryRuneData compareData, bool isChange = false)
    {
        if (compareData == null || compareData.data == null || invenRuneData == null || invenRuneData.data == null)
        {
            uiCompareGroup.SetActive(false);
            uiCompareLabel.text = string.Empty;
            return;
        }

        int gradeDiff = invenRuneData.data.runeGrade - compareData.data.runeGrade;
        int enchantDiff = invenRuneData.enchantCount - compareData.enchantCount;
        int optionDiff = invenRuneData.options.Count - compareData.options.Count;
        ShowCompare(isChange, gradeDiff, enchantDiff, optionDiff);
    }

    protected override void UpdateButtons()
    {
        bool isVisit = GUIManager.instance != null && GUIManager.instance.visitMode != VisitMode.None;
        bool isSetMenu = !isVisit
            && (popupType == EquipmentDetailPopupType.EquipmentSet_Hero || popupType == EquipmentDetailPopupType.EquipmentSet_Inventory);

        uiEquipSetButton.gameObject.SetActive(isSetMenu && !isLeftPopop && popupType == EquipmentDetailPopupType.EquipmentSet_Inventory);
        uiEquipEnchantUPButton.gameObject.SetActive(isSetMenu);
        uiSmeltButton.gameObject.SetActive(false);
        uiOptionButton.gameObject.SetActive(false);
        uiLockButton.gameObject.SetActive(!isVisit && popupType != EquipmentDetailPopupType.EquipmentCompose_Base);
    }

    protected override void OnSetButtonPressed(GameObject go)
    {
        if (invenRuneData == null)
        {
            return;
        }
        SoundManager.PlayTouchSound(UITouchSoundType.ButtonOK);
        if (isChangeMode)
        {
            if (OnRuneChangeEvent != null)
            {
                OnRuneChangeEvent(invenRuneData.instanceId);
            }
        }
        else if (OnRuneSetUnSetEvent != null)
        {
            OnRuneSetUnSetEvent(invenRuneData, true);
        }
    }

    protected override void OnLockButtonPressed(GameObject go)
    {
        if (invenRuneData == null)
        {
            return;
        }
        SoundManager.PlayTouchSound(UITouchSoundType.ButtonOK);
        NetworkManager.instance.SendSetRuneDisassemblyLock(invenRuneData.instanceId, !invenRuneData.isLock);
    }

    protected override long GetShownInstanceId()
    {
        return invenRuneData != null ? invenRuneData.instanceId : -1;
    }

    private void UpdateRuneIcon()
    {
        if (runeIcon == null)
        {
            runeIcon = EquipmentIconFactory.CreateRuneIcon(uiIconParent.transform);
        }
        runeIcon.gameObject.SetActive(true);
        runeIcon.UpdateDisplay(invenRuneData);
    }

    private void OnRuneInventory(RuneInventoryEventType invenEvent, long instanceID, bool isSuccess, long creatureInstanceID)
    {
        if (invenRuneData == null || instanceID != invenRuneData.instanceId)
        {
            return;
        }
        if (invenEvent == RuneInventoryEventType.DisAssemblyLock)
        {
            UpdateLockButton(invenRuneData.isLock);
        }
    }
}
