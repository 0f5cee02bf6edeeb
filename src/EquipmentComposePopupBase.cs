using UnityEngine;

/// <summary>
/// What the enhance and smelt popups for a piece of equipment add to ComposePopupBase
/// (EquipmentGradeUpPopup, EquipmentSmeltPopup): the piece's icon, which the menu is told of when
/// touched (it shows or hides the piece's details), and the equipment inventory's events while the
/// popup shows, of which the one of replyEventType for the piece plays the result.
/// </summary>
public abstract class EquipmentComposePopupBase : ComposePopupBase<PortraitIconAsEquip>
{
    public delegate void OnBaseEquipmentSelectHandler(long baseEquipID);

    /// <summary>
    /// The piece's icon was touched (the menu shows or hides its details).
    /// </summary>
    public event OnBaseEquipmentSelectHandler OnBaseEquipmentSelectEvent;

    /// <summary>
    /// The equipment inventory's event that brings the reply.
    /// </summary>
    protected abstract EquipInventoryEventType replyEventType { get; }

    protected override void Awake()
    {
        base.Awake();
        UIEventListener.Get(uiBaseIconParent).onClick += OnBaseIconPressed;
    }

    /// <summary>
    /// The device's back key stays with the equipment menu, which leaves the popup itself.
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

    /// <summary>
    /// Shows the piece in its icon (made on first use).
    /// </summary>
    protected void ShowBaseIcon(InventoryEquipmentData equipData)
    {
        if (baseIcon == null)
        {
            baseIcon = EquipmentIconFactory.CreateEquipIcon(uiBaseIconParent.transform);
            baseIcon.OnSelectPortraitEvent += OnBaseIconSelected;
        }
        EquipmentIconFactory.ShowEquipment(baseIcon, equipData.data, equipData.enchantCount);
    }

    private void OnBaseIconSelected(PortraitIconBase portrait)
    {
        OnBaseIconPressed(portrait.gameObject);
    }

    private void OnBaseIconPressed(GameObject go)
    {
        if (Global.IsInvalidValue(baseID))
        {
            return;
        }
        SoundManager.PlayTouchSound(UITouchSoundType.ButtonOK);
        if (OnBaseEquipmentSelectEvent != null)
        {
            OnBaseEquipmentSelectEvent(baseID);
        }
    }

    private void OnEquipInventory(EquipInventoryEventType invenEvent, long instanceID, bool isSuccess, long creatureInstanceID)
    {
        if (invenEvent == replyEventType)
        {
            OnComposeReply(instanceID, isSuccess);
        }
    }
}
