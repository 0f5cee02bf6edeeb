using UnityEngine;

/// <summary>
/// What the equipment menu's windows that work on one piece share (EquipmentOptionChangeGUI,
/// EquipmentDivertGUI, EquipmentTranscendPopupGUI): the title, the piece's icon, the result line
/// and the close button, one request at a time, and the equipment inventory's events (the replies)
/// while the window shows. The device's back key leaves as the close button does, unless
/// closesOnBackKey says the equipment menu keeps it.
/// </summary>
public abstract class EquipmentWorkBaseGUI : WindowGUI
{
    [SerializeField] protected UILabel uiTitleLabel;
    [SerializeField] protected UILabel uiResultLabel;
    [SerializeField] protected GameObject uiBaseIconParent;
    [SerializeField] protected UIButton uiCloseButton;

    protected bool isWaitingResult;
    protected PortraitIconAsEquip baseIcon;

    /// <summary>
    /// Whether the device's back key acts as the close button while the window shows.
    /// </summary>
    protected virtual bool closesOnBackKey { get { return true; } }

    protected override void Awake()
    {
        uiCloseButton.titleText = StringTableManager.GetString(UIText.Close);
        UIEventListener.Get(uiCloseButton.gameObject).onClick += OnCloseButtonPressed;
    }

    protected override void OnEnable()
    {
        if (closesOnBackKey && InputController.instance != null)
        {
            InputController.instance.PushPopup(OnCloseButtonPressed);
        }
        EventGenerator.instance.OnEquipInventory += OnEquipInventory;
    }

    protected override void OnDisable()
    {
        if (closesOnBackKey && InputController.instance != null)
        {
            InputController.instance.RemoveAtPopupAction(OnCloseButtonPressed);
        }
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

    /// <summary>
    /// Opens the window (when it is not open) for a piece with its table data, and closes it for
    /// none; true when the window is to show the piece.
    /// </summary>
    protected bool OpenFor(InventoryEquipmentData equipData)
    {
        if (equipData == null || equipData.data == null)
        {
            CloseWindow();
            return false;
        }
        if (!isOpened)
        {
            OpenWindow();
        }
        return true;
    }

    protected abstract void OnCloseButtonPressed(GameObject go);

    /// <summary>
    /// The equipment inventory's events while the window shows (the replies among them).
    /// </summary>
    protected abstract void OnEquipInventory(EquipInventoryEventType invenEvent, long instanceID, bool isSuccess, long creatureInstanceID);
}
