using UnityEngine;

/// <summary>
/// The alarm window: it shows the alarms AlarmManager keeps (the client's notices, the server's
/// error messages, tips), oldest first, and then the result alarm boxes queued with
/// MessageBoxManager (MessageAlramBoxData: a shop product's alarm shows the product's picture).
/// The player's button answers the box shown (AlarmManager.Confirm or Answer, MessageBoxManager
/// .Answer), and the window goes on to the next; with none left it closes. Closing the window any
/// other way answers the box shown with Cancel.
/// </summary>
public class MessageBoxGUIResultAlram : WindowGUI
{
    public UILabel uiTitleLabel;
    public UILabel uiMessageLabel;
    public UILabel uiWarningLabel;
    /// <summary>
    /// The shop product's picture of a shop alarm.
    /// </summary>
    public UISprite uiShopImage;
    public UIButton uiOKButton;
    public UIButton uiCancelButton;
    /// <summary>
    /// The dark background; a tap on it closes a box that allows it (a tip) with Cancel.
    /// </summary>
    public GameObject uiBackground;

    /// <summary>
    /// The alarm or box on screen (not answered yet); null while none shows.
    /// </summary>
    [System.NonSerialized]
    public MessageBoxData shownData;

    private bool isClosing;

    protected override void Awake()
    {
        UIEventListener.Get(uiOKButton.gameObject).onClick += OnOKButtonPressed;
        UIEventListener.Get(uiCancelButton.gameObject).onClick += OnCancelButtonPressed;
        UIEventListener.Get(uiBackground).onClick += OnBackgroundPressed;
    }

    protected override void OnDestroy()
    {
        if (uiOKButton != null)
            UIEventListener.Get(uiOKButton.gameObject).onClick -= OnOKButtonPressed;
        if (uiCancelButton != null)
            UIEventListener.Get(uiCancelButton.gameObject).onClick -= OnCancelButtonPressed;
        if (uiBackground != null)
            UIEventListener.Get(uiBackground).onClick -= OnBackgroundPressed;
    }

    /// <summary>
    /// Queues a result alarm box (MessageBoxManager.RequestOpen) and opens the window; the box
    /// shows after the alarms and boxes before it.
    /// </summary>
    public void Show(MessageAlramBoxData data)
    {
        MessageBoxData box = data;
        MessageBoxManager.instance.RequestOpen(ref box);

        if (isOpened)
            UpdateDisplay();
        else
            OpenWindow();
    }

    public override bool OpenWindow()
    {
        bool result = base.OpenWindow();
        shownData = null;
        // A window opened before its box is queued (the caller shows the box next) waits for it;
        // with still nothing to show, it closes on the next frame.
        UpdateDisplay(false);
        return result;
    }

    public override bool CloseWindow()
    {
        isClosing = true;
        try
        {
            if (isPreparingWindow == false)
                Answer(MessageBoxResultType.Cancel);
            shownData = null;
            return base.CloseWindow();
        }
        finally
        {
            isClosing = false;
        }
    }

    /// <summary>
    /// Alarms raised while the window is open show in their turn.
    /// </summary>
    protected override void Update()
    {
        if (isOpened && (shownData == null || shownData != GetCurrent()))
            UpdateDisplay();
    }

    /// <summary>
    /// Shows the first alarm, else the first box when it is a result alarm box; closes the window
    /// when nothing of its own waits.
    /// </summary>
    public void UpdateDisplay()
    {
        UpdateDisplay(true);
    }

    private void UpdateDisplay(bool isCloseWhenEmpty)
    {
        if (isClosing || isOpened == false)
            return;

        MessageBoxData current = GetCurrent();
        if (current != null)
        {
            if (current != shownData)
                ShowBox(current);
            return;
        }

        shownData = null;
        if (MessageBoxManager.instance.messageBoxes.Exists(data => data is MessageAlramBoxData) == false && isCloseWhenEmpty)
        {
            CloseWindow();
            return;
        }

        // Nothing of this window's is first (another window's box, or none yet): it waits.
        uiTitleLabel.text = string.Empty;
        uiMessageLabel.text = string.Empty;
        uiWarningLabel.gameObject.SetActive(false);
        uiShopImage.gameObject.SetActive(false);
        uiOKButton.gameObject.SetActive(false);
        uiCancelButton.gameObject.SetActive(false);
    }

    /// <summary>
    /// Answers what shows: OK is an alarm's confirm answer (also RESEND for an alarm that offers
    /// to send again), Cancel refuses. False when nothing shows.
    /// </summary>
    public bool Answer(MessageBoxResultType resultType)
    {
        MessageBoxData data = shownData;
        if (data == null || GetCurrent() != data)
            return false;

        shownData = null;
        if (data is AlarmData)
        {
            if (resultType == MessageBoxResultType.OK)
                AlarmManager.instance.Confirm();
            else
                AlarmManager.instance.Answer(resultType);
        }
        else
        {
            MessageBoxManager.instance.Answer(resultType);
        }

        UpdateDisplay();
        return true;
    }

    /// <summary>
    /// What this window shows now: the first alarm, else the first box of MessageBoxManager when
    /// it is a result alarm box.
    /// </summary>
    private static MessageBoxData GetCurrent()
    {
        AlarmData alarm = AlarmManager.instance.current;
        if (alarm != null)
            return alarm;

        MessageBoxData box = MessageBoxManager.instance.current;
        return box is MessageAlramBoxData ? box : null;
    }

    private void ShowBox(MessageBoxData data)
    {
        shownData = data;
        AlarmData alarm = data as AlarmData;
        MessageAlramBoxData alramBox = data as MessageAlramBoxData;

        if (string.IsNullOrEmpty(data.titleMessage) == false)
            uiTitleLabel.text = data.titleMessage;
        else if (alarm != null && alarm.alarmType == AlarmType.Tip)
            uiTitleLabel.text = StringTableManager.GetString(UIText.AlarmTitleTip);
        else
            uiTitleLabel.text = StringTableManager.GetString(UIText.AlarmTitleNotice);

        uiMessageLabel.text = data.messageText;

        bool hasWarning = string.IsNullOrEmpty(data.warningMessage) == false;
        uiWarningLabel.gameObject.SetActive(hasWarning);
        uiWarningLabel.text = hasWarning ? data.warningMessage : string.Empty;

        ShopData shopData = alramBox != null && alramBox.isShopAlram ? ShopDataManager.GetData(alramBox.shopId) : null;
        uiShopImage.gameObject.SetActive(shopData != null);
        if (shopData != null)
            ResourceManager.SetImageFromShopData(uiShopImage, shopData);

        uiOKButton.gameObject.SetActive(true);
        if (string.IsNullOrEmpty(data.OKButtonText) == false)
            uiOKButton.titleText = data.OKButtonText;
        else if (alarm != null && alarm.isResendOffer)
            uiOKButton.titleText = StringTableManager.GetString(UIText.AlarmResend);
        else
            uiOKButton.titleText = StringTableManager.GetString(UIText.OK);

        bool hasCancel = data.messageBoxButtonType == MessageBoxShowType.OK_CANCEL;
        uiCancelButton.gameObject.SetActive(hasCancel);
        uiCancelButton.titleText = string.IsNullOrEmpty(data.cancelButtonText) ? StringTableManager.GetString(UIText.Cancel) : data.cancelButtonText;
    }

    private void OnOKButtonPressed(GameObject go)
    {
        SoundManager.PlayTouchSound(UITouchSoundType.ButtonOK);
        Answer(MessageBoxResultType.OK);
    }

    private void OnCancelButtonPressed(GameObject go)
    {
        SoundManager.PlayTouchSound(UITouchSoundType.ButtonCancel);
        Answer(MessageBoxResultType.Cancel);
    }

    private void OnBackgroundPressed(GameObject go)
    {
        if (shownData == null || shownData.allowBackgroundTouch == false)
            return;

        SoundManager.PlayTouchSound(UITouchSoundType.ButtonCancel);
        Answer(MessageBoxResultType.Cancel);
    }
}
