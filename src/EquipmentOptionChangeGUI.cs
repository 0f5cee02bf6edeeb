using UnityEngine;

/// <summary>
/// Changing the options of one piece of equipment (WindowType.EquipmentOptionChange): lists the
/// piece's options, each of which can be locked so that it is kept, shows the option change stones
/// held, and sends the change; the reply's result shows the options before and after.
/// </summary>
public class EquipmentOptionChangeGUI : EquipmentWorkBaseGUI
{
    public delegate void OnOptionChangeEquipmentHandler();
    public delegate void OnBaseEquipmentSelectHandler(long baseEquipID);

    /// <summary>
    /// Raised as an option change is sent.
    /// </summary>
    public event OnOptionChangeEquipmentHandler OnOptionChangeEquipmentEvent;

    /// <summary>
    /// The piece's icon was touched (the menu shows or hides its details).
    /// </summary>
    public event OnBaseEquipmentSelectHandler OnBaseEquipmentSelectEvent;

    [SerializeField] private UILabel uiNameLabel;
    [SerializeField] private UILabel uiGradeLabel;
    [SerializeField] private UILabel[] uiOptionLabels;
    [SerializeField] private UIButton[] uiOptionLockButtons;
    [SerializeField] private UILabel uiStoneLabel;
    [SerializeField] private UIButton uiChangeButton;

    private long baseEquipID = -1;

    /// <summary>
    /// One entry per option line: true keeps the option through the change.
    /// </summary>
    private bool[] optionLocks = new bool[0];

    protected override WindowType windowType { get { return WindowType.EquipmentOptionChange; } }

    /// <summary>
    /// The device's back key stays with the equipment menu, which leaves the option change itself.
    /// </summary>
    protected override bool closesOnBackKey { get { return false; } }

    protected override void Awake()
    {
        uiTitleLabel.text = StringTableManager.GetString(UIText.EquipOptionChangeTitle);
        uiChangeButton.titleText = StringTableManager.GetString(UIText.EquipOptionChangeButton);
        base.Awake();

        UIEventListener.Get(uiChangeButton.gameObject).onClick += OnChangeButtonPressed;
        UIEventListener.Get(uiBaseIconParent).onClick += OnBaseIconPressed;
        for (int i = 0; i < uiOptionLockButtons.Length; i++)
        {
            UIEventListener.Get(uiOptionLockButtons[i].gameObject).onClick += OnOptionLockButtonPressed;
        }
    }

    public override bool CloseWindow()
    {
        isWaitingResult = false;
        return base.CloseWindow();
    }

    /// <summary>
    /// Opens the window (when it is not open) on the piece: its options, all unlocked, and the
    /// stones held.
    /// </summary>
    public void UpdateDisplay(long baseEquipID)
    {
        InventoryEquipmentData equipData = InventoryEquipmentManager.instance.GetItem(baseEquipID);
        if (equipData == null || equipData.data == null)
        {
            CloseWindow();
            return;
        }

        if (!isOpened)
        {
            OpenWindow();
            uiResultLabel.text = string.Empty;
        }
        if (this.baseEquipID != baseEquipID || optionLocks.Length != equipData.options.Count)
        {
            optionLocks = new bool[equipData.options.Count];
        }
        this.baseEquipID = baseEquipID;
        isWaitingResult = false;

        uiNameLabel.text = EquipmentDisplayText.GetEquipmentName(equipData.data);
        uiGradeLabel.text = EquipmentDisplayText.GetGradeName(equipData.data.equipGrade);
        UpdateOptions(equipData);
        UpdateStones();

        if (baseIcon == null)
        {
            baseIcon = EquipmentIconFactory.CreateEquipIcon(uiBaseIconParent.transform);
            baseIcon.OnSelectPortraitEvent += OnBaseIconSelected;
        }
        EquipmentIconFactory.ShowEquipment(baseIcon, equipData.data, equipData.enchantCount);
    }

    private void UpdateOptions(InventoryEquipmentData equipData)
    {
        for (int i = 0; i < uiOptionLabels.Length; i++)
        {
            bool show = i < equipData.options.Count;
            uiOptionLabels[i].gameObject.SetActive(show);
            uiOptionLabels[i].text = show ? EquipmentDisplayText.GetOptionText(i, equipData.options[i]) : string.Empty;
            if (i < uiOptionLockButtons.Length)
            {
                uiOptionLockButtons[i].gameObject.SetActive(show);
                bool isLocked = show && optionLocks[i];
                uiOptionLockButtons[i].titleText = StringTableManager.GetString(isLocked ? UIText.EquipOptionLocked : UIText.EquipOptionUnlocked);
            }
        }
        // Every option locked would change nothing.
        uiChangeButton.isEnabled = System.Array.IndexOf(optionLocks, false) >= 0;
    }

    /// <summary>
    /// The option change stones held (the material table's stone types).
    /// </summary>
    private void UpdateStones()
    {
        System.Text.StringBuilder text = new System.Text.StringBuilder();
        foreach (GameRule.MaterialItemTable row in GameRule.materialItemTable)
        {
            if (row.optionChangeStoneType == 0)
            {
                continue;
            }
            Item item = ItemManager.GetItem(row.itemId);
            if (text.Length > 0)
            {
                text.Append('\n');
            }
            text.Append(string.Format(StringTableManager.GetString(UIText.EquipMaterialCountFormat),
                item != null ? item.name : string.Empty, InventoryItemManager.instance.GetItemCount(row.itemId)));
        }
        uiStoneLabel.text = text.ToString();
    }

    private void OnOptionLockButtonPressed(GameObject go)
    {
        int index = System.Array.FindIndex(uiOptionLockButtons, button => button.gameObject == go);
        if (index < 0 || index >= optionLocks.Length || isWaitingResult)
        {
            return;
        }
        SoundManager.PlayTouchSound(UITouchSoundType.ButtonOK);
        optionLocks[index] = !optionLocks[index];

        InventoryEquipmentData equipData = InventoryEquipmentManager.instance.GetItem(baseEquipID);
        if (equipData != null)
        {
            UpdateOptions(equipData);
        }
    }

    /// <summary>
    /// Sends the change with the locked options' positions (NetworkManager sends each valid entry's
    /// index).
    /// </summary>
    private void OnChangeButtonPressed(GameObject go)
    {
        if (isWaitingResult)
        {
            return;
        }

        string message;
        if (!GameRule.CanEquipmentChangeOption(baseEquipID, out message))
        {
            SoundManager.PlayTouchSound(UITouchSoundType.ButtonCancel);
            AlarmManager.instance.AlarmClientMessage(message);
            return;
        }
        int[] optionLock = new int[optionLocks.Length];
        for (int i = 0; i < optionLocks.Length; i++)
        {
            optionLock[i] = optionLocks[i] ? i : -1;
        }

        SoundManager.PlayTouchSound(UITouchSoundType.ButtonOK);
        uiResultLabel.text = string.Empty;
        if (!NetworkManager.instance.SendOptionChangeEquipment(baseEquipID, optionLock))
        {
            return;
        }

        isWaitingResult = true;
        if (OnOptionChangeEquipmentEvent != null)
        {
            OnOptionChangeEquipmentEvent();
        }
    }

    protected override void OnCloseButtonPressed(GameObject go)
    {
        if (isWaitingResult)
        {
            return;
        }
        SoundManager.PlayTouchSound(UITouchSoundType.ButtonCancel);
        CloseWindow();
    }

    private void OnBaseIconSelected(PortraitIconBase portrait)
    {
        OnBaseIconPressed(portrait.gameObject);
    }

    private void OnBaseIconPressed(GameObject go)
    {
        if (Global.IsInvalidValue(baseEquipID))
        {
            return;
        }
        SoundManager.PlayTouchSound(UITouchSoundType.ButtonOK);
        if (OnBaseEquipmentSelectEvent != null)
        {
            OnBaseEquipmentSelectEvent(baseEquipID);
        }
    }

    /// <summary>
    /// The reply: the options before (from the result) and after, and the stones used.
    /// </summary>
    protected override void OnEquipInventory(EquipInventoryEventType invenEvent, long instanceID, bool isSuccess, long creatureInstanceID)
    {
        if (invenEvent != EquipInventoryEventType.OptionChange || instanceID != baseEquipID || !isOpened)
        {
            return;
        }
        isWaitingResult = false;

        EquipmentOptionChangeResult result = ItemTransfromResultContainer.instance.equipmentOptionChangeResult;
        InventoryEquipmentData equipData = InventoryEquipmentManager.instance.GetItem(baseEquipID);
        int changed = 0;
        if (equipData != null)
        {
            for (int i = 0; i < equipData.options.Count; i++)
            {
                if (i >= result.pastOptions.Count || result.pastOptions[i] != equipData.options[i])
                {
                    changed++;
                }
            }
        }
        UpdateDisplay(baseEquipID);
        uiResultLabel.text = string.Format(StringTableManager.GetString(UIText.EquipOptionChangeResultFormat), changed, result.costStone);
    }
}
