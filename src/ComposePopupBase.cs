using System.Collections;
using UnityEngine;

/// <summary>
/// What the equipment menu's enhance and smelt popups share (EquipmentGradeUpPopup,
/// RuneGradeUpPopup, EquipmentSmeltPopup): the piece (TIcon is the kind of its icon) with its name
/// and grade, one request at a time, checked by the rules first, and the reply's result shown for
/// effectSeconds before the piece is shown as it is now and the menu is told. Its back button
/// hands the back action to the menu; the device's back key stays with the menu, which leaves the
/// popup itself.
/// </summary>
public abstract class ComposePopupBase<TIcon> : WindowGUI where TIcon : PortraitIconBase
{
    public delegate void OnForceBackHandler();
    public delegate void OnCompleteComposeEffectHandler(long baseID);

    /// <summary>
    /// A rule that tells whether the piece may be sent, with the message to show when not.
    /// </summary>
    protected delegate bool SendRule(long baseID, out string message);

    /// <summary>
    /// The back button: the menu leaves the popup.
    /// </summary>
    public event OnForceBackHandler OnForceBackEvent;

    /// <summary>
    /// Raised with the piece once the result has been shown.
    /// </summary>
    public event OnCompleteComposeEffectHandler OnCompleteComposeEffectEvent;

    [SerializeField] protected UILabel uiTitleLabel;
    [SerializeField] protected UILabel uiNameLabel;
    [SerializeField] protected UILabel uiGradeLabel;
    [SerializeField] protected UILabel uiResultLabel;
    [SerializeField] protected GameObject uiBaseIconParent;
    [SerializeField] protected GameObject uiEffectObj;
    [SerializeField] protected UIButton uiBackButton;

    /// <summary>
    /// How long the result shows before the menu is told.
    /// </summary>
    public float effectSeconds = 1f;

    /// <summary>
    /// The instance ID of the piece shown (-1 before the first).
    /// </summary>
    protected long baseID = -1;
    protected bool isWaitingResult;
    protected bool isPlayingEffect;
    protected TIcon baseIcon;

    /// <summary>
    /// Shows the piece as it is now (also after a result has been shown).
    /// </summary>
    public abstract void UpdateDisplay(long baseID);

    protected override void Awake()
    {
        uiBackButton.titleText = StringTableManager.GetString(UIText.Close);
        UIEventListener.Get(uiBackButton.gameObject).onClick += OnBackButtonPressed;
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

    protected override void OnDestroy()
    {
        if (baseIcon != null)
        {
            UtilFunc.Destroy(baseIcon.gameObject);
        }
    }

    /// <summary>
    /// True when no request is on its way or showing its result and the rule allows the piece;
    /// a piece the rule refuses gets its message.
    /// </summary>
    protected bool CanSend(SendRule rule)
    {
        if (isWaitingResult || isPlayingEffect)
        {
            return false;
        }

        string message;
        if (!rule(baseID, out message))
        {
            SoundManager.PlayTouchSound(UITouchSoundType.ButtonCancel);
            AlarmManager.instance.AlarmClientMessage(message);
            return false;
        }
        return true;
    }

    /// <summary>
    /// Clears the last result and sends (send tells whether the request went out); true when it
    /// went out, and the popup then waits for its reply.
    /// </summary>
    protected bool Send(System.Func<bool> send)
    {
        SoundManager.PlayTouchSound(UITouchSoundType.ButtonOK);
        uiResultLabel.text = string.Empty;
        isWaitingResult = send();
        return isWaitingResult;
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

    /// <summary>
    /// The reply for a piece: the piece's while the popup is open plays its result.
    /// </summary>
    protected void OnComposeReply(long instanceID, bool isSuccess)
    {
        if (instanceID != baseID || !isOpened)
        {
            return;
        }
        isWaitingResult = false;
        StartCoroutine(PlayComposeEffect(isSuccess));
    }

    /// <summary>
    /// The result to show: by default whether the enhance succeeded.
    /// </summary>
    protected virtual string GetResultText(bool isSuccess)
    {
        return StringTableManager.GetString(isSuccess ? UIText.EquipEnchantSuccess : UIText.EquipEnchantFail);
    }

    /// <summary>
    /// Shows the result for effectSeconds, then the piece as it is now, and tells the menu.
    /// </summary>
    private IEnumerator PlayComposeEffect(bool isSuccess)
    {
        isPlayingEffect = true;
        uiEffectObj.SetActive(true);
        uiResultLabel.text = GetResultText(isSuccess);

        yield return new WaitForSeconds(effectSeconds);

        uiEffectObj.SetActive(false);
        isPlayingEffect = false;
        UpdateDisplay(baseID);

        if (OnCompleteComposeEffectEvent != null)
        {
            OnCompleteComposeEffectEvent(baseID);
        }
    }
}
