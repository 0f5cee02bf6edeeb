using UnityEngine;

/// <summary>
/// Enhancing one piece of equipment (WindowType.EquipmentGradeUp): shows the piece with its enhance
/// level now and after, sends the enhance (one step, or automatically up to +9) and plays the
/// result before telling the equipment menu the piece changed. Its back button hands the back
/// action to the menu, which returns to the set list.
/// </summary>
public class EquipmentGradeUpPopup : EquipmentComposePopupBase
{
    public delegate void OnGradeUPEquipmentHandler();

    /// <summary>
    /// Raised as an enhance is sent.
    /// </summary>
    public event OnGradeUPEquipmentHandler OnGradeUPEquipmentEvent;

    /// <summary>
    /// The automatic enhance goes up to this level (NetworkManager.SendDecidedGradeUpEquipment).
    /// </summary>
    private const int AutoGradeUpTarget = 9;

    [SerializeField] private UILabel uiEnchantBeforeLabel;
    [SerializeField] private UILabel uiEnchantAfterLabel;
    [SerializeField] private UIButton uiGradeUPButton;
    [SerializeField] private UIButton uiAutoGradeUPButton;

    protected override WindowType windowType { get { return WindowType.EquipmentGradeUp; } }

    protected override EquipInventoryEventType replyEventType { get { return EquipInventoryEventType.Upgrade; } }

    public GameObject uiGradeUPButtonObj
    {
        get { return uiGradeUPButton != null ? uiGradeUPButton.gameObject : null; }
    }

    protected override void Awake()
    {
        uiTitleLabel.text = StringTableManager.GetString(UIText.EquipEnchantTitle);
        uiGradeUPButton.titleText = StringTableManager.GetString(UIText.EquipEnchantButton);
        uiAutoGradeUPButton.titleText = string.Format(StringTableManager.GetString(UIText.EquipAutoEnchantButton), AutoGradeUpTarget);
        base.Awake();

        UIEventListener.Get(uiGradeUPButton.gameObject).onClick += OnGradeUPButtonPressed;
        UIEventListener.Get(uiAutoGradeUPButton.gameObject).onClick += OnAutoGradeUPButtonPressed;
    }

    /// <summary>
    /// Shows the piece to enhance: its level now and after one step; a piece at its limit shows
    /// the limit and cannot be enhanced.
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

        uiNameLabel.text = EquipmentDisplayText.GetEquipmentName(equipData.data);
        uiGradeLabel.text = EquipmentDisplayText.GetGradeName(equipData.data.equipGrade);
        uiEnchantBeforeLabel.text = EquipmentDisplayText.GetEnchantText(equipData.enchantCount);

        bool isMax = equipData.enchantCount >= equipData.maxEnchantCount;
        uiEnchantAfterLabel.text = isMax
            ? StringTableManager.GetString(UIText.EquipEnchantMaxReached)
            : EquipmentDisplayText.GetEnchantText(equipData.enchantCount + 1);
        uiGradeUPButton.isEnabled = !isMax;
        uiAutoGradeUPButton.gameObject.SetActive(!isMax && equipData.enchantCount < AutoGradeUpTarget
            && equipData.maxEnchantCount >= AutoGradeUpTarget);

        ShowBaseIcon(equipData);
    }

    private void OnGradeUPButtonPressed(GameObject go)
    {
        SendGradeUP(false);
    }

    private void OnAutoGradeUPButtonPressed(GameObject go)
    {
        SendGradeUP(true);
    }

    private void SendGradeUP(bool isAuto)
    {
        if (!CanSend(GameRule.CanEquipmentEnchantUP))
        {
            return;
        }

        bool isSent = Send(() => isAuto
            ? NetworkManager.instance.SendDecidedGradeUpEquipment(baseID)
            : NetworkManager.instance.SendGradeUpEquipment(baseID, false));
        if (isSent && OnGradeUPEquipmentEvent != null)
        {
            OnGradeUPEquipmentEvent();
        }
    }
}
