using UnityEngine;

/// <summary>
/// Smelting (refining) one piece of equipment (WindowType.EquipmentSmelt): shows the piece and the
/// smelt materials held, sends the smelt and shows the piece before and after (from the smelt
/// result) before telling the equipment menu. Its back button hands the back action to the menu.
/// </summary>
public class EquipmentSmeltPopup : EquipmentComposePopupBase
{
    public delegate void OnSmeltEquipmentHandler();

    /// <summary>
    /// Raised as a smelt is sent.
    /// </summary>
    public event OnSmeltEquipmentHandler OnSmeltEquipmentEvent;

    [SerializeField] private UILabel uiQualityLabel;
    [SerializeField] private UILabel uiEnchantLabel;
    [SerializeField] private UILabel uiMaterialTitleLabel;
    [SerializeField] private UILabel[] uiMaterialLabels;
    [SerializeField] private UIButton uiSmeltButton;

    protected override WindowType windowType { get { return WindowType.EquipmentSmelt; } }

    protected override EquipInventoryEventType replyEventType { get { return EquipInventoryEventType.Smelt; } }

    protected override void Awake()
    {
        uiTitleLabel.text = StringTableManager.GetString(UIText.EquipSmeltTitle);
        uiMaterialTitleLabel.text = StringTableManager.GetString(UIText.EquipSmeltMaterialTitle);
        uiSmeltButton.titleText = StringTableManager.GetString(UIText.EquipSmeltButton);
        base.Awake();

        UIEventListener.Get(uiSmeltButton.gameObject).onClick += OnSmeltButtonPressed;
    }

    /// <summary>
    /// Opens the popup (when it is not open) on the piece to smelt, with the smelt materials held.
    /// </summary>
    public override void UpdateDisplay(long baseEquipID)
    {
        baseID = baseEquipID;
        InventoryEquipmentData equipData = InventoryEquipmentManager.instance.GetItem(baseEquipID);
        if (equipData == null || equipData.data == null)
        {
            CloseWindow();
            return;
        }

        if (!isOpened)
        {
            OpenWindow();
        }

        uiNameLabel.text = EquipmentDisplayText.GetEquipmentName(equipData.data);
        uiGradeLabel.text = EquipmentDisplayText.GetGradeName(equipData.data.equipGrade);
        uiQualityLabel.text = EquipmentDisplayText.GetQualityText(equipData.data.quality);
        uiEnchantLabel.text = EquipmentDisplayText.GetEnchantWithMaxText(equipData.enchantCount, equipData.maxEnchantCount);

        UpdateMaterials();

        ShowBaseIcon(equipData);
    }

    /// <summary>
    /// Lists the smelt materials (the material table's smelt types) with the count held; true when
    /// any is held.
    /// </summary>
    private bool UpdateMaterials()
    {
        int slot = 0;
        bool hasMaterial = false;
        foreach (GameRule.MaterialItemTable row in GameRule.materialItemTable)
        {
            if (row.smeltType == (int)SmeltMaterialType.None || slot >= uiMaterialLabels.Length)
            {
                continue;
            }
            Item item = ItemManager.GetItem(row.itemId);
            int count = InventoryItemManager.instance.GetItemCount(row.itemId);
            hasMaterial |= count > 0;
            uiMaterialLabels[slot].gameObject.SetActive(true);
            uiMaterialLabels[slot].text = string.Format(StringTableManager.GetString(UIText.EquipMaterialCountFormat),
                item != null ? item.name : string.Empty, count);
            slot++;
        }
        for (; slot < uiMaterialLabels.Length; slot++)
        {
            uiMaterialLabels[slot].gameObject.SetActive(false);
        }
        return hasMaterial;
    }

    private void OnSmeltButtonPressed(GameObject go)
    {
        if (!CanSend(GameRule.CanEquipmentSmelt))
        {
            return;
        }
        if (!UpdateMaterials())
        {
            SoundManager.PlayTouchSound(UITouchSoundType.ButtonCancel);
            AlarmManager.instance.AlarmClientMessage(ClientMessage.NeedSmeltMaterial);
            return;
        }

        if (Send(() => NetworkManager.instance.SendSmeltEquipment(baseID)) && OnSmeltEquipmentEvent != null)
        {
            OnSmeltEquipmentEvent();
        }
    }

    /// <summary>
    /// The piece before and after the smelt (quality and enhance level) and the material used.
    /// </summary>
    protected override string GetResultText(bool isSuccess)
    {
        EquipmentSmeltResult result = ItemTransfromResultContainer.instance.equipmentSmeltResult;
        EquipTable past = EquipTableManager.GetData(result.pastDataId);
        EquipTable current = EquipTableManager.GetData(result.currentDataId);
        Item material = ItemManager.GetItem(result.meterialItemDataID);
        return string.Format(StringTableManager.GetString(UIText.EquipSmeltResultFormat),
            past != null ? past.quality : 0, current != null ? current.quality : 0,
            result.pastEnchantCount, result.currentEnchantCount,
            material != null ? material.name : string.Empty, result.meterialItemCount);
    }
}
