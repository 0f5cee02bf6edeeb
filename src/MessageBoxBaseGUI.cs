using UnityEngine;

/// <summary>
/// What the message box windows share: a title, a message, a warning line and the OK and Cancel
/// buttons of the box first in line (GetCurrent), which the player's button (or a tap on the
/// background of a box that allows it) answers before the window goes on to the next; with none of
/// its boxes left it closes. A window opened before its box is queued waits for it; closing the
/// window any other way answers the box shown with Cancel. The windows tell which boxes are
/// theirs, how an answer is passed on and what they show besides.
/// </summary>
public abstract class MessageBoxBaseGUI : WindowGUI
{
    public UILabel uiTitleLabel;
    public UILabel uiMessageLabel;
    public UILabel uiWarningLabel;
    public UIButton uiOKButton;
    public UIButton uiCancelButton;
    /// <summary>
    /// The dark background; a tap on it cancels a box that allows it.
    /// </summary>
    public GameObject uiBackground;

    /// <summary>
    /// The box on screen (not answered yet); null while the window waits or is closed.
    /// </summary>
    [System.NonSerialized]
    public MessageBoxData shownData;

    private bool isClosing;

    /// <summary>
    /// What this window shows now; null when nothing of its own is first.
    /// </summary>
    protected abstract MessageBoxData GetCurrent();

    /// <summary>
    /// Whether a box queued with MessageBoxManager is one of this window's.
    /// </summary>
    protected abstract bool IsOwnBox(MessageBoxData data);

    /// <summary>
    /// Shows or hides what the window shows besides the texts and buttons, for the box (null
    /// while the window waits).
    /// </summary>
    protected abstract void ShowExtra(MessageBoxData data);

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
    /// Queues the box (MessageBoxManager.RequestOpen) and opens the window; the box shows when
    /// its turn comes.
    /// </summary>
    protected void QueueAndShow(MessageBoxData box)
    {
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
    /// Boxes queued while the window is open show in their turn.
    /// </summary>
    protected override void Update()
    {
        if (isOpened && (shownData == null || shownData != GetCurrent()))
            UpdateDisplay();
    }

    /// <summary>
    /// Shows what is first when it is this window's; closes the window when none of its boxes
    /// waits.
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
        if (MessageBoxManager.instance.messageBoxes.Exists(IsOwnBox) == false && isCloseWhenEmpty)
        {
            CloseWindow();
            return;
        }

        // Nothing of this window's is first (another window's box, or none yet): it waits.
        uiTitleLabel.text = string.Empty;
        uiMessageLabel.text = string.Empty;
        uiWarningLabel.gameObject.SetActive(false);
        ShowExtra(null);
        uiOKButton.gameObject.SetActive(false);
        uiCancelButton.gameObject.SetActive(false);
    }

    /// <summary>
    /// Answers the box shown, as its buttons do; false when no box shows.
    /// </summary>
    public bool Answer(MessageBoxResultType resultType)
    {
        MessageBoxData data = shownData;
        if (data == null || GetCurrent() != data)
            return false;

        shownData = null;
        PassAnswer(data, resultType);
        UpdateDisplay();
        return true;
    }

    /// <summary>
    /// Passes the answer to the box shown on: MessageBoxManager.Answer.
    /// </summary>
    protected virtual void PassAnswer(MessageBoxData data, MessageBoxResultType resultType)
    {
        MessageBoxManager.instance.Answer(resultType);
    }

    /// <summary>
    /// The title of the box: its own.
    /// </summary>
    protected virtual string GetTitleText(MessageBoxData data)
    {
        return data.titleMessage;
    }

    /// <summary>
    /// The OK button's text: the box's own, else OK.
    /// </summary>
    protected virtual string GetOKButtonText(MessageBoxData data)
    {
        return string.IsNullOrEmpty(data.OKButtonText) ? StringTableManager.GetString(UIText.OK) : data.OKButtonText;
    }

    private void ShowBox(MessageBoxData data)
    {
        shownData = data;

        uiTitleLabel.text = GetTitleText(data);
        uiMessageLabel.text = data.messageText;

        bool hasWarning = string.IsNullOrEmpty(data.warningMessage) == false;
        uiWarningLabel.gameObject.SetActive(hasWarning);
        uiWarningLabel.text = hasWarning ? data.warningMessage : string.Empty;

        ShowExtra(data);

        uiOKButton.gameObject.SetActive(true);
        uiOKButton.titleText = GetOKButtonText(data);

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
