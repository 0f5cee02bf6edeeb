using UnityEngine;

/// <summary>
/// Transcending a piece of equipment (WindowType.EquipmentTranscend): the base piece and the
/// material the player picks in the equipment menu's inventory (another piece of the same
/// equipment), and the transcend itself. Closing tells the menu (CloseTranscendPopup); a finished
/// transcend shows the enhance level before and after and has the menu list the materials again.
/// </summary>
public class EquipmentTranscendPopupGUI : EquipmentWorkBaseGUI
{
    [SerializeField] private UILabel uiBaseNameLabel;
    [SerializeField] private UILabel uiBaseEnchantLabel;
    [SerializeField] private UILabel uiMaterialNameLabel;
    [SerializeField] private UILabel uiMaterialGuideLabel;
    [SerializeField] private GameObject uiMaterialIconParent;
    [SerializeField] private UIButton uiTranscendButton;

    [System.NonSerialized]
    public InventoryEquipmentData baseEquipData;

    [System.NonSerialized]
    public InventoryEquipmentData materialEquipData;

    private PortraitIconAsEquip materialIcon;

    protected override WindowType windowType { get { return WindowType.EquipmentTranscend; } }

    protected override void Awake()
    {
        uiTitleLabel.text = StringTableManager.GetString(UIText.EquipTranscendTitle);
        uiMaterialGuideLabel.text = StringTableManager.GetString(UIText.EquipTranscendMaterialGuide);
        uiTranscendButton.titleText = StringTableManager.GetString(UIText.EquipTranscendButton);
        base.Awake();

        UIEventListener.Get(uiTranscendButton.gameObject).onClick += OnTranscendButtonPressed;
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        if (materialIcon != null)
        {
            UtilFunc.Destroy(materialIcon.gameObject);
        }
    }

    public override bool CloseWindow()
    {
        isWaitingResult = false;
        baseEquipData = null;
        materialEquipData = null;
        return base.CloseWindow();
    }

    /// <summary>
    /// Shows the base piece, without a material yet.
    /// </summary>
    public void UpdateDisplay(InventoryEquipmentData invenEquipData)
    {
        if (!OpenFor(invenEquipData))
        {
            return;
        }

        baseEquipData = invenEquipData;
        isWaitingResult = false;
        uiResultLabel.text = string.Empty;
        uiBaseNameLabel.text = EquipmentDisplayText.GetEquipmentName(baseEquipData.data);
        uiBaseEnchantLabel.text = EquipmentDisplayText.GetEnchantWithMaxText(baseEquipData.enchantCount, baseEquipData.maxEnchantCount);

        if (baseIcon == null)
        {
            baseIcon = EquipmentIconFactory.CreateEquipIcon(uiBaseIconParent.transform);
        }
        EquipmentIconFactory.ShowEquipment(baseIcon, baseEquipData.data, baseEquipData.enchantCount);

        AddMaterial(null);
    }

    /// <summary>
    /// Puts the picked piece in the material slot; null empties it. A piece the rules do not take
    /// as material is not put in.
    /// </summary>
    public void AddMaterial(InventoryEquipmentData invenEquipData)
    {
        if (invenEquipData != null && !GameRule.CanEquipmentTranscendMaterial(baseEquipData, invenEquipData, false))
        {
            invenEquipData = null;
        }
        materialEquipData = invenEquipData;

        if (materialEquipData == null)
        {
            uiMaterialNameLabel.text = string.Empty;
            uiMaterialGuideLabel.gameObject.SetActive(true);
            if (materialIcon != null)
            {
                materialIcon.gameObject.SetActive(false);
            }
        }
        else
        {
            uiMaterialNameLabel.text = string.Format(StringTableManager.GetString(UIText.EquipNameWithEnchantFormat),
                EquipmentDisplayText.GetEquipmentName(materialEquipData.data), materialEquipData.enchantCount);
            uiMaterialGuideLabel.gameObject.SetActive(false);
            if (materialIcon == null)
            {
                materialIcon = EquipmentIconFactory.CreateEquipIcon(uiMaterialIconParent.transform);
            }
            EquipmentIconFactory.ShowEquipment(materialIcon, materialEquipData.data, materialEquipData.enchantCount);
        }
        uiTranscendButton.isEnabled = baseEquipData != null;
    }

    private void OnTranscendButtonPressed(GameObject go)
    {
        if (isWaitingResult || baseEquipData == null)
        {
            return;
        }
        if (materialEquipData == null)
        {
            SoundManager.PlayTouchSound(UITouchSoundType.ButtonCancel);
            AlarmManager.instance.AlarmClientMessage(ClientMessage.NeedTranscendMaterial);
            return;
        }

        SoundManager.PlayTouchSound(UITouchSoundType.ButtonOK);
        uiResultLabel.text = string.Empty;
        isWaitingResult = NetworkManager.instance.SendTranscendEquipmentByEquipment(baseEquipData.instanceId, materialEquipData.instanceId);
    }

    /// <summary>
    /// Closes the transcend and tells the menu; the back key closes it this way too.
    /// </summary>
    protected override void OnCloseButtonPressed(GameObject go)
    {
        if (isWaitingResult)
        {
            return;
        }
        SoundManager.PlayTouchSound(UITouchSoundType.ButtonCancel);
        long baseId = baseEquipData != null ? baseEquipData.instanceId : -1;
        CloseWindow();
        EventGenerator.instance.UpdateEquipInventory(EquipInventoryEventType.CloseTranscendPopup, baseId);
    }

    /// <summary>
    /// The reply: the piece is shown as it is now with its level before, the material slot is
    /// emptied and the menu lists the materials for the piece again.
    /// </summary>
    protected override void OnEquipInventory(EquipInventoryEventType invenEvent, long instanceID, bool isSuccess, long creatureInstanceID)
    {
        if (invenEvent != EquipInventoryEventType.CompleteTranscend || baseEquipData == null || instanceID != baseEquipData.instanceId)
        {
            return;
        }
        isWaitingResult = false;

        EquipmentTranscendResult result = ItemTransfromResultContainer.instance.equipmentTranscendResult;
        InventoryEquipmentData updated = InventoryEquipmentManager.instance.GetItem(instanceID);
        UpdateDisplay(updated);
        if (updated != null)
        {
            uiResultLabel.text = string.Format(StringTableManager.GetString(UIText.EquipTranscendResultFormat),
                result.beforeEnchantCount, updated.enchantCount);
            EventGenerator.instance.UpdateEquipInventory(EquipInventoryEventType.ChoiceTranscendItem, instanceID, true, updated.creatureInstanceID);
        }
    }
}
