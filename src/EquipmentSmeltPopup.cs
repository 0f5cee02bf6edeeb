using System.Collections;
using UnityEngine;

/// <summary>
/// Smelting (refining) one piece of equipment (WindowType.EquipmentSmelt): shows the piece and the
/// smelt materials held, sends the smelt and shows the piece before and after (from the smelt
/// result) before telling the equipment menu. Its back button hands the back action to the menu.
/// </summary>
public class EquipmentSmeltPopup : WindowGUI
{
    public delegate void OnSmeltEquipmentHandler();
    public delegate void OnForceBackHandler();
    public delegate void OnCompleteComposeEffectHandler(long baseEquipID);
    public delegate void OnBaseEquipmentSelectHandler(long baseEquipID);

    /// <summary>
    /// Raised as a smelt is sent.
    /// </summary>
    public event OnSmeltEquipmentHandler OnSmeltEquipmentEvent;

    /// <summary>
    /// The back button: the menu leaves the smelt.
    /// </summary>
    public event OnForceBackHandler OnForceBackEvent;

    /// <summary>
    /// Raised with the piece once the result has been shown.
    /// </summary>
    public event OnCompleteComposeEffectHandler OnCompleteComposeEffectEvent;

    /// <summary>
    /// The piece's icon was touched (the menu shows or hides its details).
    /// </summary>
    public event OnBaseEquipmentSelectHandler OnBaseEquipmentSelectEvent;

    [SerializeField] private UILabel uiTitleLabel;
    [SerializeField] private UILabel uiNameLabel;
    [SerializeField] private UILabel uiGradeLabel;
    [SerializeField] private UILabel uiQualityLabel;
    [SerializeField] private UILabel uiEnchantLabel;
    [SerializeField] private UILabel uiResultLabel;
    [SerializeField] private UILabel uiMaterialTitleLabel;
    [SerializeField] private UILabel[] uiMaterialLabels;
    [SerializeField] private GameObject uiBaseIconParent;
    [SerializeField] private GameObject uiEffectObj;
    [SerializeField] private UIButton uiSmeltButton;
    [SerializeField] private UIButton uiBackButton;

    /// <summary>
    /// How long the result shows before the menu is told.
    /// </summary>
    public float effectSeconds = 1f;

    private long baseEquipID = -1;
    private bool isWaitingResult;
    private bool isPlayingEffect;
    private PortraitIconAsEquip baseIcon;

    protected override WindowType windowType { get { return WindowType.EquipmentSmelt; } }

    protected override void Awake()
    {
        uiTitleLabel.text = StringTableManager.GetString(UIText.EquipSmeltTitle);
        uiMaterialTitleLabel.text = StringTableManager.GetString(UIText.EquipSmeltMaterialTitle);
        uiSmeltButton.titleText = StringTableManager.GetString(UIText.EquipSmeltButton);
        uiBackButton.titleText = StringTableManager.GetString(UIText.Close);

        UIEventListener.Get(uiSmeltButton.gameObject).onClick += OnSmeltButtonPressed;
        UIEventListener.Get(uiBackButton.gameObject).onClick += OnBackButtonPressed;
        UIEventListener.Get(uiBaseIconParent).onClick += OnBaseIconPressed;
    }

    /// <summary>
    /// The device's back key stays with the equipment menu, which leaves the smelt itself.
    /// </summary>
    protected override void OnEnable()
    {
        EventGenerator.instance.OnEquipInventory += OnEquipInventory;
    }

    protected override void OnDisable()
    {
        if (EventGenerator.instance != null)
        {
            EventGenerator.instance.OnEquipInventory -= OnEquipInventory;
        }
    }

    protected override void OnDestroy()
    {
        if (baseIcon != null)
        {
            UtilFunc.Destroy(baseIcon.gameObject);
        }
    }

    public override bool OpenWindow()
    {
        isWaitingResult = false;
        isPlayingEffect = false;
        uiEffectObj.SetActive(false);
        uiResultLabel.text = string.Empty;
        return base.OpenWindow();
    }

    public override bool CloseWindow()
    {
        StopAllCoroutines();
        isWaitingResult = false;
        isPlayingEffect = false;
        return base.CloseWindow();
    }

    /// <summary>
    /// Opens the popup (when it is not open) on the piece to smelt, with the smelt materials held.
    /// </summary>
    public void UpdateDisplay(long baseEquipID)
    {
        this.baseEquipID = baseEquipID;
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

        if (baseIcon == null)
        {
            baseIcon = EquipmentIconFactory.CreateEquipIcon(uiBaseIconParent.transform);
            baseIcon.OnSelectPortraitEvent += OnBaseIconSelected;
        }
        EquipmentIconFactory.ShowEquipment(baseIcon, equipData.data, equipData.enchantCount);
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
        if (isWaitingResult || isPlayingEffect)
        {
            return;
        }

        string message;
        if (!GameRule.CanEquipmentSmelt(baseEquipID, out message))
        {
            SoundManager.PlayTouchSound(UITouchSoundType.ButtonCancel);
            AlarmManager.instance.AlarmClientMessage(message);
            return;
        }
        if (!UpdateMaterials())
        {
            SoundManager.PlayTouchSound(UITouchSoundType.ButtonCancel);
            AlarmManager.instance.AlarmClientMessage(ClientMessage.NeedSmeltMaterial);
            return;
        }

        SoundManager.PlayTouchSound(UITouchSoundType.ButtonOK);
        uiResultLabel.text = string.Empty;
        if (!NetworkManager.instance.SendSmeltEquipment(baseEquipID))
        {
            return;
        }

        isWaitingResult = true;
        if (OnSmeltEquipmentEvent != null)
        {
            OnSmeltEquipmentEvent();
        }
    }

    private void OnBackButtonPressed(GameObject go)
    {
        if (isWaitingResult || isPlayingEffect)
        {
            return;
        }
        SoundManager.PlayTouchSound(UITouchSoundType.ButtonCancel);
        if (OnForceBackEvent != null)
        {
            OnForceBackEvent();
        }
        else
        {
            CloseWindow();
        }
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

    private void OnEquipInventory(EquipInventoryEventType invenEvent, long instanceID, bool isSuccess, long creatureInstanceID)
    {
        if (invenEvent != EquipInventoryEventType.Smelt || instanceID != baseEquipID || !isOpened)
        {
            return;
        }
        isWaitingResult = false;
        StartCoroutine(PlayComposeEffect());
    }

    /// <summary>
    /// Shows the piece before and after the smelt (quality and enhance level) and the material
    /// used, then the piece as it is now, and tells the menu.
    /// </summary>
    private IEnumerator PlayComposeEffect()
    {
        isPlayingEffect = true;
        uiEffectObj.SetActive(true);

        EquipmentSmeltResult result = ItemTransfromResultContainer.instance.equipmentSmeltResult;
        EquipTable past = EquipTableManager.GetData(result.pastDataId);
        EquipTable current = EquipTableManager.GetData(result.currentDataId);
        Item material = ItemManager.GetItem(result.meterialItemDataID);
        uiResultLabel.text = string.Format(StringTableManager.GetString(UIText.EquipSmeltResultFormat),
            past != null ? past.quality : 0, current != null ? current.quality : 0,
            result.pastEnchantCount, result.currentEnchantCount,
            material != null ? material.name : string.Empty, result.meterialItemCount);

        yield return new WaitForSeconds(effectSeconds);

        uiEffectObj.SetActive(false);
        isPlayingEffect = false;
        UpdateDisplay(baseEquipID);

        if (OnCompleteComposeEffectEvent != null)
        {
            OnCompleteComposeEffectEvent(baseEquipID);
        }
    }
}
