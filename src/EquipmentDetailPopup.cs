using UnityEngine;

/// <summary>
/// Details of one piece of equipment in the equipment menu: its name, grade, quality, enhance
/// level, options and wearer, with the buttons the menu listens to (equip or change, enhance,
/// smelt, option change) and the disassembly lock. The menu makes a left popup (the piece a hero
/// wears) and a right popup (the piece picked in the inventory) from the same prefab; the set and
/// platinum variants and the rune popup derive from this one.
/// </summary>
public class EquipmentDetailPopup : WindowGUI
{
    public delegate void OnEquipmentButtonHandler(long equipID);
    public delegate void OnEquipSetUnSetHandler(InventoryEquipmentData invenEquipData, bool takeOn);

    /// <summary>
    /// Raised with the piece's instance id by the enhance, smelt and option change buttons.
    /// </summary>
    public event OnEquipmentButtonHandler OnGradeUPButtonEvent;
    public event OnEquipmentButtonHandler OnSmeltButtonEvent;
    public event OnEquipmentButtonHandler OnOptionButtonEvent;

    /// <summary>
    /// The set button in change mode: the shown piece replaces the one the hero wears.
    /// </summary>
    public event OnEquipmentButtonHandler OnEquipChangeEvent;

    /// <summary>
    /// The set button in set mode: the shown piece is to be put on (takeOn).
    /// </summary>
    public event OnEquipSetUnSetHandler OnEquipSetUnSetEvent;

    [SerializeField] protected UILabel uiNameLabel;
    [SerializeField] protected UILabel uiGradeLabel;
    [SerializeField] protected UILabel uiEnchantLabel;
    [SerializeField] protected UILabel uiQualityLabel;
    [SerializeField] protected UISprite uiQualitySprite;
    [SerializeField] protected UILabel uiCategoryLabel;
    [SerializeField] protected UILabel[] uiOptionLabels;
    [SerializeField] protected UILabel uiNoOptionLabel;

    /// <summary>
    /// Shows who wears the piece.
    /// </summary>
    [SerializeField] protected GameObject uiWearingGroup;
    [SerializeField] protected UILabel uiWearingLabel;

    /// <summary>
    /// The comparison with the piece the hero wears (change mode).
    /// </summary>
    [SerializeField] protected GameObject uiCompareGroup;
    [SerializeField] protected UILabel uiCompareLabel;

    [SerializeField] protected GameObject uiIconParent;

    [SerializeField] protected UIButton uiCloseButton;
    [SerializeField] protected UIButton uiEquipSetButton;
    [SerializeField] protected UIButton uiEquipEnchantUPButton;
    [SerializeField] protected UIButton uiSmeltButton;
    [SerializeField] protected UIButton uiOptionButton;
    [SerializeField] protected UIButton uiLockButton;

    /// <summary>
    /// Where the popup goes while the disassembly window is open (SetPositionOnAlchemy).
    /// </summary>
    public Vector3 alchemyPosition = new Vector3(-350f, 0f, 0f);

    /// <summary>
    /// Set by the equipment menu: a left popup shows a worn piece and has no set button.
    /// </summary>
    [HideInInspector]
    public bool isLeftPopop;

    [System.NonSerialized]
    public InventoryEquipmentData invenEquipData;

    protected EquipmentDetailPopupType popupType;

    /// <summary>
    /// In change mode the set button swaps the shown piece with the one the hero wears.
    /// </summary>
    protected bool isChangeMode;

    private PortraitIconAsEquip equipIcon;

    private bool isOnAlchemyPosition;
    private Vector3 positionBeforeAlchemy;

    private EquipCategory _category = EquipCategory.None;

    /// <summary>
    /// The slot the shown piece goes in (a rune's slot for the rune popup).
    /// </summary>
    public EquipCategory category
    {
        get { return _category; }
        protected set { _category = value; }
    }

    public GameObject uiEquipEnchantUPButtonObj
    {
        get { return uiEquipEnchantUPButton != null ? uiEquipEnchantUPButton.gameObject : null; }
    }

    public GameObject uiEquipSetButtonObj
    {
        get { return uiEquipSetButton != null ? uiEquipSetButton.gameObject : null; }
    }

    protected override void Awake()
    {
        uiCloseButton.titleText = StringTableManager.GetString(UIText.Close);
        uiEquipEnchantUPButton.titleText = StringTableManager.GetString(UIText.EquipEnchantButton);
        uiSmeltButton.titleText = StringTableManager.GetString(UIText.EquipSmeltButton);
        uiOptionButton.titleText = StringTableManager.GetString(UIText.EquipOptionChangeButton);
        UpdateSetButtonTitle();

        UIEventListener.Get(uiCloseButton.gameObject).onClick += OnCloseButtonPressed;
        UIEventListener.Get(uiEquipSetButton.gameObject).onClick += OnSetButtonPressed;
        UIEventListener.Get(uiEquipEnchantUPButton.gameObject).onClick += OnEnchantButtonPressed;
        UIEventListener.Get(uiSmeltButton.gameObject).onClick += OnSmeltButtonPressed;
        UIEventListener.Get(uiOptionButton.gameObject).onClick += OnOptionButtonPressed;
        UIEventListener.Get(uiLockButton.gameObject).onClick += OnLockButtonPressed;
    }

    /// <summary>
    /// The popups are made shown (instantiated from their prefab): one that was not opened hides
    /// itself until UpdateDisplay opens it.
    /// </summary>
    protected override void OnEnable()
    {
        if (!isOpened)
        {
            gameObject.SetActive(false);
            return;
        }
        base.OnEnable();
        EventGenerator.instance.OnEquipInventory += OnEquipInventory;
    }

    protected override void OnDisable()
    {
        base.OnDisable();
        if (EventGenerator.instance != null)
        {
            EventGenerator.instance.OnEquipInventory -= OnEquipInventory;
        }
    }

    protected override void OnDestroy()
    {
        if (equipIcon != null)
        {
            UtilFunc.Destroy(equipIcon.gameObject);
            equipIcon = null;
        }
    }

    public override bool CloseWindow()
    {
        if (isOnAlchemyPosition)
        {
            transform.localPosition = positionBeforeAlchemy;
            isOnAlchemyPosition = false;
        }
        return base.CloseWindow();
    }

    /// <summary>
    /// Opens the popup on a piece: type says where it was picked (a hero's slot, the inventory,
    /// or the base or a material of a function), which decides the buttons shown. The popup starts
    /// in set mode without comparison; the menu switches it to change mode afterwards.
    /// </summary>
    public virtual void UpdateDisplay(InventoryEquipmentData equipData, EquipmentDetailPopupType type)
    {
        if (equipData == null || equipData.data == null)
        {
            CloseWindow();
            return;
        }

        invenEquipData = equipData;
        popupType = type;
        category = (EquipCategory)equipData.data.equipCategory;
        isChangeMode = false;

        OpenWindow();

        uiNameLabel.text = EquipmentDisplayText.GetEquipmentName(equipData.data);
        uiGradeLabel.text = EquipmentDisplayText.GetGradeName(equipData.data.equipGrade);
        uiCategoryLabel.text = EquipmentDisplayText.GetEquipCategoryName(equipData.data.equipCategory);
        uiEnchantLabel.text = EquipmentDisplayText.GetEnchantWithMaxText(equipData.enchantCount, equipData.maxEnchantCount);
        uiQualityLabel.text = EquipmentDisplayText.GetQualityText(equipData.data.quality);
        uiQualitySprite.spriteName = EquipmentDisplayText.GetQualitySpriteName(equipData.data.quality);
        UpdateOptions(equipData.options);
        UpdateWearer(equipData.creatureInstanceID);
        UpdateLockButton(equipData.isLock);
        UpdateEquipIcon();

        UpdateSetButtonTitle();
        UpdateButtons();
        UpdateEquipStat(null, false);
    }

    /// <summary>
    /// Shows how the shown piece compares with compareData (the piece the hero wears): quality,
    /// enhance level and option count, each as a signed difference. Without compareData the
    /// comparison is hidden. isChange tells the popup it is part of a change (both popups shown).
    /// </summary>
    public virtual void UpdateEquipStat(InventoryEquipmentData compareData, bool isChange = false)
    {
        if (compareData == null || compareData.data == null || invenEquipData == null || invenEquipData.data == null)
        {
            uiCompareGroup.SetActive(false);
            uiCompareLabel.text = string.Empty;
            return;
        }

        int qualityDiff = invenEquipData.data.quality - compareData.data.quality;
        int enchantDiff = invenEquipData.enchantCount - compareData.enchantCount;
        int optionDiff = invenEquipData.options.Count - compareData.options.Count;
        ShowCompare(isChange, qualityDiff, enchantDiff, optionDiff);
    }

    protected void ShowCompare(bool isChange, int qualityDiff, int enchantDiff, int optionDiff)
    {
        uiCompareGroup.SetActive(isChange);
        uiCompareLabel.text = string.Format(StringTableManager.GetString(UIText.EquipCompareFormat),
            EquipmentDisplayText.GetSignedNumber(qualityDiff),
            EquipmentDisplayText.GetSignedNumber(enchantDiff),
            EquipmentDisplayText.GetSignedNumber(optionDiff));
    }

    /// <summary>
    /// Change mode: the set button replaces the piece the hero wears in the same slot.
    /// </summary>
    public void ChangeSetToChange()
    {
        isChangeMode = true;
        UpdateSetButtonTitle();
    }

    public void ReturnChangeToSet()
    {
        isChangeMode = false;
        UpdateSetButtonTitle();
    }

    /// <summary>
    /// Moves the popup aside while the disassembly window is open; closing puts it back.
    /// </summary>
    public void SetPositionOnAlchemy()
    {
        if (!isOnAlchemyPosition)
        {
            positionBeforeAlchemy = transform.localPosition;
            isOnAlchemyPosition = true;
        }
        transform.localPosition = alchemyPosition;
    }

    protected void UpdateOptions(System.Collections.Generic.List<string> options)
    {
        int count = options != null ? options.Count : 0;
        for (int i = 0; i < uiOptionLabels.Length; i++)
        {
            bool show = i < count;
            uiOptionLabels[i].gameObject.SetActive(show);
            uiOptionLabels[i].text = show ? EquipmentDisplayText.GetOptionText(i, options[i]) : string.Empty;
        }
        uiNoOptionLabel.gameObject.SetActive(count == 0);
        uiNoOptionLabel.text = count == 0 ? StringTableManager.GetString(UIText.EquipNoOption) : string.Empty;
    }

    protected void UpdateWearer(long creatureInstanceID)
    {
        string wearer = EquipmentDisplayText.GetWearerName(creatureInstanceID);
        uiWearingGroup.SetActive(!string.IsNullOrEmpty(wearer));
        uiWearingLabel.text = string.IsNullOrEmpty(wearer)
            ? string.Empty
            : string.Format(StringTableManager.GetString(UIText.EquipWornByFormat), wearer);
    }

    protected void UpdateLockButton(bool isLock)
    {
        uiLockButton.titleText = StringTableManager.GetString(isLock ? UIText.EquipUnlockButton : UIText.EquipLockButton);
    }

    /// <summary>
    /// Which buttons show: a visit shows none, a function's base or material only close; a worn
    /// piece (left) has no set button. Smelt and option change only for what the rules allow.
    /// </summary>
    protected virtual void UpdateButtons()
    {
        bool isVisit = GUIManager.instance != null && GUIManager.instance.visitMode != VisitMode.None;
        bool isSetMenu = !isVisit
            && (popupType == EquipmentDetailPopupType.EquipmentSet_Hero || popupType == EquipmentDetailPopupType.EquipmentSet_Inventory);

        string message;
        uiEquipSetButton.gameObject.SetActive(isSetMenu && !isLeftPopop && popupType == EquipmentDetailPopupType.EquipmentSet_Inventory);
        uiEquipEnchantUPButton.gameObject.SetActive(isSetMenu);
        uiSmeltButton.gameObject.SetActive(isSetMenu && GameRule.CanEquipmentSmelt(invenEquipData.instanceId, out message));
        uiOptionButton.gameObject.SetActive(isSetMenu && GameRule.CanEquipmentChangeOption(invenEquipData.instanceId, out message));
        uiLockButton.gameObject.SetActive(!isVisit && popupType != EquipmentDetailPopupType.EquipmentCompose_Base);
    }

    protected void UpdateSetButtonTitle()
    {
        if (uiEquipSetButton != null)
        {
            uiEquipSetButton.titleText = StringTableManager.GetString(isChangeMode ? UIText.EquipChangeButton : UIText.EquipSetButton);
        }
    }

    private void UpdateEquipIcon()
    {
        if (equipIcon == null)
        {
            equipIcon = EquipmentIconFactory.CreateEquipIcon(uiIconParent.transform);
        }
        EquipmentIconFactory.ShowEquipment(equipIcon, invenEquipData.data, invenEquipData.enchantCount);
    }

    private void OnCloseButtonPressed(GameObject go)
    {
        SoundManager.PlayTouchSound(UITouchSoundType.ButtonCancel);
        CloseWindow();
    }

    protected virtual void OnSetButtonPressed(GameObject go)
    {
        if (invenEquipData == null)
        {
            return;
        }
        SoundManager.PlayTouchSound(UITouchSoundType.ButtonOK);
        if (isChangeMode)
        {
            if (OnEquipChangeEvent != null)
            {
                OnEquipChangeEvent(invenEquipData.instanceId);
            }
        }
        else if (OnEquipSetUnSetEvent != null)
        {
            OnEquipSetUnSetEvent(invenEquipData, true);
        }
    }

    protected virtual void OnEnchantButtonPressed(GameObject go)
    {
        long id = GetShownInstanceId();
        if (id == -1)
        {
            return;
        }
        SoundManager.PlayTouchSound(UITouchSoundType.ButtonOK);
        if (OnGradeUPButtonEvent != null)
        {
            OnGradeUPButtonEvent(id);
        }
    }

    private void OnSmeltButtonPressed(GameObject go)
    {
        if (invenEquipData == null)
        {
            return;
        }
        SoundManager.PlayTouchSound(UITouchSoundType.ButtonOK);
        if (OnSmeltButtonEvent != null)
        {
            OnSmeltButtonEvent(invenEquipData.instanceId);
        }
    }

    private void OnOptionButtonPressed(GameObject go)
    {
        if (invenEquipData == null)
        {
            return;
        }
        SoundManager.PlayTouchSound(UITouchSoundType.ButtonOK);
        if (OnOptionButtonEvent != null)
        {
            OnOptionButtonEvent(invenEquipData.instanceId);
        }
    }

    /// <summary>
    /// Locks or unlocks the piece against disassembly; the reply's event redraws the popup.
    /// </summary>
    protected virtual void OnLockButtonPressed(GameObject go)
    {
        if (invenEquipData == null)
        {
            return;
        }
        SoundManager.PlayTouchSound(UITouchSoundType.ButtonOK);
        NetworkManager.instance.SendSetEquipmentDisassemblyLock(invenEquipData.instanceId, !invenEquipData.isLock);
    }

    /// <summary>
    /// The instance id of what the popup shows, -1 for nothing.
    /// </summary>
    protected virtual long GetShownInstanceId()
    {
        return invenEquipData != null ? invenEquipData.instanceId : -1;
    }

    private void OnEquipInventory(EquipInventoryEventType invenEvent, long instanceID, bool isSuccess, long creatureInstanceID)
    {
        if (invenEquipData == null || instanceID != invenEquipData.instanceId)
        {
            return;
        }
        if (invenEvent == EquipInventoryEventType.DisAssemblyLock)
        {
            UpdateLockButton(invenEquipData.isLock);
        }
    }
}
