using System.Collections;
using UnityEngine;

/// <summary>
/// Enhancing one rune (WindowType.RuneGradeUp): shows the rune with its enhance level now and
/// after, sends the enhance (one step, or automatically up to the rune's limit) and plays the
/// result before telling the equipment menu. Its back button hands the back action to the menu.
/// </summary>
public class RuneGradeUpPopup : WindowGUI
{
    public delegate void OnGradeUPRuneHandler();
    public delegate void OnForceBackHandler();
    public delegate void OnCompleteComposeEffectHandler(long baseRuneID);

    /// <summary>
    /// Raised as an enhance is sent.
    /// </summary>
    public event OnGradeUPRuneHandler OnGradeUPRuneEvent;

    /// <summary>
    /// The back button: the menu leaves the enhance.
    /// </summary>
    public event OnForceBackHandler OnForceBackEvent;

    /// <summary>
    /// Raised with the rune once the result has been shown.
    /// </summary>
    public event OnCompleteComposeEffectHandler OnCompleteComposeEffectEvent;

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

    private long baseRuneID = -1;
    private bool isWaitingResult;
    private bool isPlayingEffect;
    private PortraitIconAsRune baseIcon;

    protected override WindowType windowType { get { return WindowType.RuneGradeUp; } }

    public GameObject uiGradeUPButtonObj
    {
        get { return uiGradeUPButton != null ? uiGradeUPButton.gameObject : null; }
    }

    protected override void Awake()
    {
        uiTitleLabel.text = StringTableManager.GetString(UIText.RuneEnchantTitle);
        uiGradeUPButton.titleText = StringTableManager.GetString(UIText.EquipEnchantButton);
        uiBackButton.titleText = StringTableManager.GetString(UIText.Close);

        UIEventListener.Get(uiGradeUPButton.gameObject).onClick += OnGradeUPButtonPressed;
        UIEventListener.Get(uiAutoGradeUPButton.gameObject).onClick += OnAutoGradeUPButtonPressed;
        UIEventListener.Get(uiBackButton.gameObject).onClick += OnBackButtonPressed;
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
    /// Shows the rune to enhance: its level now and after one step; a rune at its limit cannot be
    /// enhanced.
    /// </summary>
    public void UpdateDisplay(long baseRuneID)
    {
        this.baseRuneID = baseRuneID;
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
        if (isWaitingResult || isPlayingEffect)
        {
            return;
        }

        string message;
        if (!GameRule.CanRuneEnchantUP(baseRuneID, out message))
        {
            SoundManager.PlayTouchSound(UITouchSoundType.ButtonCancel);
            AlarmManager.instance.AlarmClientMessage(message);
            return;
        }

        SoundManager.PlayTouchSound(UITouchSoundType.ButtonOK);
        uiResultLabel.text = string.Empty;

        InventoryRuneData runeData = InventoryRuneManager.instance.GetItem(baseRuneID);
        bool isSent = isAuto
            ? NetworkManager.instance.SendDecideGradeUpRune(baseRuneID, runeData.maxEnchantCount)
            : NetworkManager.instance.SendGradeUpRune(baseRuneID, false);
        if (!isSent)
        {
            return;
        }

        isWaitingResult = true;
        if (OnGradeUPRuneEvent != null)
        {
            OnGradeUPRuneEvent();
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

    private void OnRuneInventory(RuneInventoryEventType invenEvent, long instanceID, bool isSuccess, long creatureInstanceID)
    {
        if (invenEvent != RuneInventoryEventType.Upgrade || instanceID != baseRuneID || !isOpened)
        {
            return;
        }
        isWaitingResult = false;
        StartCoroutine(PlayComposeEffect(isSuccess));
    }

    private IEnumerator PlayComposeEffect(bool isSuccess)
    {
        isPlayingEffect = true;
        uiEffectObj.SetActive(true);
        uiResultLabel.text = StringTableManager.GetString(isSuccess ? UIText.EquipEnchantSuccess : UIText.EquipEnchantFail);

        yield return new WaitForSeconds(effectSeconds);

        uiEffectObj.SetActive(false);
        isPlayingEffect = false;
        UpdateDisplay(baseRuneID);

        if (OnCompleteComposeEffectEvent != null)
        {
            OnCompleteComposeEffectEvent(baseRuneID);
        }
    }
}
