using UnityEngine;

/// <summary>
/// The detail popup for set equipment: besides the piece itself it shows its set, how many pieces
/// of the set the wearer has on, the condition the set bonus asks of the wearer, and the divert and
/// transcend buttons (their windows are opened by the equipment menu through the equipment events).
/// </summary>
public class EquipmentDetailWithSetPopup : EquipmentDetailPopup
{
    /// <summary>
    /// The piece counts a set's bonuses are given for.
    /// </summary>
    private const int FirstBonusCount = 2;
    private const int FullSetCount = 4;

    [SerializeField] private UILabel uiSetNameLabel;
    [SerializeField] private UILabel uiSetCountLabel;
    [SerializeField] private UILabel uiEquipConditionJobLabel;
    [SerializeField] private UIButton uiDivertButton;
    [SerializeField] private UIButton uiTranscendButton;

    public GameObject divertGo
    {
        get { return uiDivertButton != null ? uiDivertButton.gameObject : null; }
    }

    public GameObject transcendGo
    {
        get { return uiTranscendButton != null ? uiTranscendButton.gameObject : null; }
    }

    protected override void Awake()
    {
        base.Awake();
        uiDivertButton.titleText = StringTableManager.GetString(UIText.EquipDivertButton);
        uiTranscendButton.titleText = StringTableManager.GetString(UIText.EquipTranscendButton);
        UIEventListener.Get(uiDivertButton.gameObject).onClick += OnDivertButtonPressed;
        UIEventListener.Get(uiTranscendButton.gameObject).onClick += OnTranscendButtonPressed;
    }

    public override void UpdateDisplay(InventoryEquipmentData equipData, EquipmentDetailPopupType type)
    {
        base.UpdateDisplay(equipData, type);
        if (!isOpened || invenEquipData == null)
        {
            return;
        }

        int setGroupId = invenEquipData.data.setgroupid;
        uiSetNameLabel.text = EquipmentDisplayText.GetSetName(setGroupId);
        uiSetCountLabel.text = string.Format(StringTableManager.GetString(UIText.EquipSetCountFormat),
            GetWornSetPieceCount(setGroupId), GetSetPieceCount(setGroupId));
        uiEquipConditionJobLabel.text = EquipmentDisplayText.GetSetConditionText(setGroupId);
        uiEquipConditionJobLabel.gameObject.SetActive(!string.IsNullOrEmpty(uiEquipConditionJobLabel.text));
    }

    /// <summary>
    /// Draws the eye to the set condition (after the player tried to put the piece on).
    /// </summary>
    public void ActiveuiEquipCondeitionJobTween()
    {
        if (!isOpened || !uiEquipConditionJobLabel.gameObject.activeSelf)
        {
            return;
        }
        TweenScale tween = UITweener.Begin<TweenScale>(uiEquipConditionJobLabel.gameObject, 0.3f);
        tween.from = new Vector3(1.2f, 1.2f, 1f);
        tween.to = Vector3.one;
        tween.ResetToBeginning();
        tween.PlayForward();
    }

    protected override void UpdateButtons()
    {
        base.UpdateButtons();
        bool isVisit = GUIManager.instance != null && GUIManager.instance.visitMode != VisitMode.None;
        bool isSetMenu = !isVisit
            && (popupType == EquipmentDetailPopupType.EquipmentSet_Hero || popupType == EquipmentDetailPopupType.EquipmentSet_Inventory);
        uiDivertButton.gameObject.SetActive(isSetMenu);
        uiTranscendButton.gameObject.SetActive(isSetMenu);
    }

    /// <summary>
    /// The pieces of the set the wearer of this one has on (0 when nobody wears it).
    /// </summary>
    private int GetWornSetPieceCount(int setGroupId)
    {
        if (!invenEquipData.isWeared())
        {
            return 0;
        }
        InventoryCreatureData wearer = InventoryCreatureManager.instance.GetItem(invenEquipData.creatureInstanceID);
        if (wearer == null)
        {
            return 0;
        }
        return wearer.equipments.FindAll(e => e.data != null && e.data.setgroupid == setGroupId
            && e.data.equipGrade == invenEquipData.data.equipGrade).Count;
    }

    /// <summary>
    /// The largest piece count the set table has a bonus for.
    /// </summary>
    private int GetSetPieceCount(int setGroupId)
    {
        if (SetItemTableManager.instance.GetDataByIdAndCount(setGroupId, FullSetCount) != null)
        {
            return FullSetCount;
        }
        return FirstBonusCount;
    }

    private void OnDivertButtonPressed(GameObject go)
    {
        if (invenEquipData == null)
        {
            return;
        }
        SoundManager.PlayTouchSound(UITouchSoundType.ButtonOK);
        EventGenerator.instance.UpdateEquipInventory(EquipInventoryEventType.OpenDivert, invenEquipData.instanceId, true, invenEquipData.creatureInstanceID);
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
