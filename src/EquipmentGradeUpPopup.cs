using System.Collections;
using UnityEngine;

/// <summary>
/// Enhancing one piece of equipment (WindowType.EquipmentGradeUp): shows the piece with its enhance
/// level now and after, sends the enhance (one step, or automatically up to +9) and plays the
/// result before telling the equipment menu the piece changed. Its back button hands the back
/// action to the menu, which returns to the set list.
/// </summary>
public class EquipmentGradeUpPopup : WindowGUI
{
    public delegate void OnGradeUPEquipmentHandler();
    public delegate void OnForceBackHandler();
    public delegate void OnCompleteComposeEffectHandler(long baseEquipID);
    public delegate void OnBaseEquipmentSelectHandler(long baseEquipID);

    /// <summary>
    /// Raised as an enhance is sent.
    /// </summary>
    public event OnGradeUPEquipmentHandler OnGradeUPEquipmentEvent;

    /// <summary>
    /// The back button: the menu leaves the enhance.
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

    /// <summary>
    /// The automatic enhance goes up to this level (NetworkManager.SendDecidedGradeUpEquipment).
    /// </summary>
    private const int AutoGradeUpTarget = 9;

    [SerializeField] private UILabel uiTitleLabel;
    [SerializeField] private UILabel uiNameLabel;
    [SerializeField] private UILabel uiGradeLabel;
    [SerializeField] private UILabel uiEnchantBeforeLabel;
    [SerializeField] private UILabel uiEnchantAfterLabel;
    [SerializeField] private UILabel uiResultLabel;
    [SerializeField] private GameObject uiBaseIconParent;
    [SerializeField] private GameObject uiEffectObj;
    [SerializeField] private UIButton uiGradeUPButton;
    [SerializeField] private UIButton uiAutoGradeUPButton;
    [SerializeField] private UIButton uiBackButton;

    /// <summary>
    /// How long the result shows before the menu is told.
    /// </summary>
    public float effectSeconds = 1f;

    private long baseEquipID = -1;
    private bool isWaitingResult;
    private bool isPlayingEffect;
    private PortraitIconAsEquip baseIcon;

    protected override WindowType windowType { get { return WindowType.EquipmentGradeUp; } }

    public GameObject uiGradeUPButtonObj
    {
        get { return uiGradeUPButton != null ? uiGradeUPButton.gameObject : null; }
    }

    protected override void Awake()
    {
        uiTitleLabel.text = StringTableManager.GetString(UIText.EquipEnchantTitle);
        uiGradeUPButton.titleText = StringTableManager.GetString(UIText.EquipEnchantButton);
        uiAutoGradeUPButton.titleText = string.Format(StringTableManager.GetString(UIText.EquipAutoEnchantButton), AutoGradeUpTarget);
        uiBackButton.titleText = StringTableManager.GetString(UIText.Close);

        UIEventListener.Get(uiGradeUPButton.gameObject).onClick += OnGradeUPButtonPressed;
        UIEventListener.Get(uiAutoGradeUPButton.gameObject).onClick += OnAutoGradeUPButtonPressed;
        UIEventListener.Get(uiBackButton.gameObject).onClick += OnBackButtonPressed;
        UIEventListener.Get(uiBaseIconParent).onClick += OnBaseIconPressed;
    }

    /// <summary>
    /// The device's back key stays with the equipment menu, which leaves the enhance itself.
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
    /// Shows the piece to enhance: its level now and after one step; a piece at its limit shows
    /// the limit and cannot be enhanced.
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

        if (baseIcon == null)
        {
            baseIcon = EquipmentIconFactory.CreateEquipIcon(uiBaseIconParent.transform);
            baseIcon.OnSelectPortraitEvent += OnBaseIconSelected;
        }
        EquipmentIconFactory.ShowEquipment(baseIcon, equipData.data, equipData.enchantCount);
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
        if (isWaitingResult || isPlayingEffect)
        {
            return;
        }

        string message;
        if (!GameRule.CanEquipmentEnchantUP(baseEquipID, out message))
        {
            SoundManager.PlayTouchSound(UITouchSoundType.ButtonCancel);
            AlarmManager.instance.AlarmClientMessage(message);
            return;
        }

        SoundManager.PlayTouchSound(UITouchSoundType.ButtonOK);
        uiResultLabel.text = string.Empty;

        bool isSent = isAuto
            ? NetworkManager.instance.SendDecidedGradeUpEquipment(baseEquipID)
            : NetworkManager.instance.SendGradeUpEquipment(baseEquipID, false);
        if (!isSent)
        {
            return;
        }

        isWaitingResult = true;
        if (OnGradeUPEquipmentEvent != null)
        {
            OnGradeUPEquipmentEvent();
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
        if (invenEvent != EquipInventoryEventType.Upgrade || instanceID != baseEquipID || !isOpened)
        {
            return;
        }
        isWaitingResult = false;
        StartCoroutine(PlayComposeEffect(isSuccess));
    }

    /// <summary>
    /// Shows success or failure for effectSeconds, then the piece as it is now, and tells the menu.
    /// </summary>
    private IEnumerator PlayComposeEffect(bool isSuccess)
    {
        isPlayingEffect = true;
        uiEffectObj.SetActive(true);
        uiResultLabel.text = StringTableManager.GetString(isSuccess ? UIText.EquipEnchantSuccess : UIText.EquipEnchantFail);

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
