/*
 * Extends the shared detail popup: the base class fills the shared labels and buttons, then these
 * overrides add the platinum mark and description and show or hide the transcend button. The
 * transcend button opens no window itself; it raises an equipment inventory event that carries the
 * piece and its wearer.
 */
using UnityEngine;

/// <summary>
/// The detail popup for platinum equipment: the piece with its platinum mark, and the transcend
/// button platinum pieces have (the equipment menu opens the transcend window on its event).
/// </summary>
public class EquipmentDetailWithPlatinumPopup : EquipmentDetailPopup
{
    [SerializeField] private GameObject uiPlatinumMark;
    [SerializeField] private UILabel uiPlatinumLabel;
    [SerializeField] private UIButton uiTranscendButton;

    protected override void Awake()
    {
        base.Awake();
        uiTranscendButton.titleText = StringTableManager.GetString(UIText.EquipTranscendButton);
        UIEventListener.Get(uiTranscendButton.gameObject).onClick += OnTranscendButtonPressed;
    }

    public override void UpdateDisplay(InventoryEquipmentData equipData, EquipmentDetailPopupType type)
    {
        base.UpdateDisplay(equipData, type);
        // With null data the base call closes the window and keeps the earlier piece, so the
        // platinum mark is only updated for an opened popup.
        if (!isOpened || invenEquipData == null)
        {
            return;
        }

        bool isPlatinum = invenEquipData.isPlatinumEquip();
        uiPlatinumMark.SetActive(isPlatinum);
        uiPlatinumLabel.text = isPlatinum ? StringTableManager.GetString(UIText.EquipPlatinumDesc) : string.Empty;
    }

    protected override void UpdateButtons()
    {
        // The transcend button follows the enhance button's rule: shown only outside a visit and
        // for the two set menu types.
        base.UpdateButtons();
        bool isVisit = GUIManager.instance != null && GUIManager.instance.visitMode != VisitMode.None;
        uiTranscendButton.gameObject.SetActive(!isVisit
            && (popupType == EquipmentDetailPopupType.EquipmentSet_Hero || popupType == EquipmentDetailPopupType.EquipmentSet_Inventory));
    }

    private void OnTranscendButtonPressed(GameObject go)
    {
        if (invenEquipData == null)
        {
            return;
        }
        SoundManager.PlayTouchSound(UITouchSoundType.ButtonOK);
        EventGenerator.instance.UpdateEquipInventory(EquipInventoryEventType.OpenTranscendPopup, invenEquipData.instanceId, true, invenEquipData.creatureInstanceID);
    }
}
