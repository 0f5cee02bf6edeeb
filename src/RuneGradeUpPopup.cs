using UnityEngine;

/// <summary>
/// Enhancing one rune (WindowType.RuneGradeUp): shows the rune with its enhance level now and
/// after, sends the enhance (one step, or automatically up to the rune's limit) and plays the
/// result before telling the equipment menu. Its back button hands the back action to the menu.
/// </summary>
public class RuneGradeUpPopup : ComposePopupBase<PortraitIconAsRune>
{
    public delegate void OnGradeUPRuneHandler();

    /// <summary>
    /// Raised as an enhance is sent.
    /// </summary>
    public event OnGradeUPRuneHandler OnGradeUPRuneEvent;

    [SerializeField] private UILabel uiEnchantBeforeLabel;
    [SerializeField] private UILabel uiEnchantAfterLabel;
    [SerializeField] private UIButton uiGradeUPButton;
    [SerializeField] private UIButton uiAutoGradeUPButton;

    protected override WindowType windowType { get { return WindowType.RuneGradeUp; } }

    protected override void Awake()
    {
        uiTitleLabel.text = StringTableManager.GetString(UIText.RuneEnchantTitle);
        uiGradeUPButton.titleText = StringTableManager.GetString(UIText.EquipEnchantButton);
        base.Awake();

        UIEventListener.Get(uiGradeUPButton.gameObject).onClick += OnGradeUPButtonPressed;
        UIEventListener.Get(uiAutoGradeUPButton.gameObject).onClick += OnAutoGradeUPButtonPressed;
    }

    /// <summary>
    /// The device's back key stays with the equipment menu, which leaves the enhance itself.
    /// </summary>
    protected override void OnEnable()
    {
        EventGenerator.instance.OnRuneInventory += OnRuneInventory;
    }

    protected override void OnDisable()
    {
        if (EventGenerator.instance != null)
        {
            EventGenerator.instance.OnRuneInventory -= OnRuneInventory;
        }
    }

    /// <summary>
    /// Shows the rune to enhance: its level now and after one step; a rune at its limit cannot be
    /// enhanced.
    /// </summary>
    public override void UpdateDisplay(long baseRuneID)
    {
        baseID = baseRuneID;
        InventoryRuneData runeData = InventoryRuneManager.instance.GetItem(baseRuneID);
        if (runeData == null || runeData.data == null)
        {
            CloseWindow();
            return;
        }

        uiNameLabel.text = EquipmentDisplayText.GetRuneName(runeData.data);
        uiGradeLabel.text = EquipmentDisplayText.GetGradeName(runeData.data.runeGrade);
        uiEnchantBeforeLabel.text = EquipmentDisplayText.GetEnchantText(runeData.enchantCount);

        bool isMax = runeData.enchantCount >= runeData.maxEnchantCount;
        uiEnchantAfterLabel.text = isMax
            ? StringTableManager.GetString(UIText.EquipEnchantMaxReached)
            : EquipmentDisplayText.GetEnchantText(runeData.enchantCount + 1);
        uiGradeUPButton.isEnabled = !isMax;
        // The automatic enhance goes to the limit, so it is offered while more than one step is left.
        uiAutoGradeUPButton.gameObject.SetActive(runeData.maxEnchantCount - runeData.enchantCount > 1);
        uiAutoGradeUPButton.titleText = string.Format(StringTableManager.GetString(UIText.EquipAutoEnchantButton), runeData.maxEnchantCount);

        if (baseIcon == null)
        {
            baseIcon = EquipmentIconFactory.CreateRuneIcon(uiBaseIconParent.transform);
        }
        baseIcon.gameObject.SetActive(true);
        baseIcon.UpdateDisplay(runeData);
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
        if (!CanSend(GameRule.CanRuneEnchantUP))
        {
            return;
        }

        bool isSent = Send(() =>
        {
            InventoryRuneData runeData = InventoryRuneManager.instance.GetItem(baseID);
            return isAuto
                ? NetworkManager.instance.SendDecideGradeUpRune(baseID, runeData.maxEnchantCount)
                : NetworkManager.instance.SendGradeUpRune(baseID, false);
        });
        if (isSent && OnGradeUPRuneEvent != null)
        {
            OnGradeUPRuneEvent();
        }
    }

    private void OnRuneInventory(RuneInventoryEventType invenEvent, long instanceID, bool isSuccess, long creatureInstanceID)
    {
        if (invenEvent == RuneInventoryEventType.Upgrade)
        {
            OnComposeReply(instanceID, isSuccess);
        }
    }
}
