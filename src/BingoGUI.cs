using UnityEngine;

/// <summary>
/// The golden bingo event (GET_BINGO_VIEW): how many bingos the card has, the numbers drawn so
/// far and the bingo rewards taken. A draw (normal, or special when the card offers one) is bought
/// through the shop; its reply updates the lord and the items spent, and the card is asked for
/// again to show the new number.
/// </summary>
public class BingoGUI : WindowGUI
{
    public UILabel uiTitleLabel;
    public UILabel uiBingoCountLabel;
    public UILabel uiDrawnCountLabel;
    public UILabel uiRewardCountLabel;
    public UILabel uiSpecialPrintLabel;
    public UIButton uiNormalPrintButton;
    public UIButton uiSpecialPrintButton;
    public UIButton uiCloseButton;

    /// <summary>
    /// The bingo event shown, -1 before a view came.
    /// </summary>
    [System.NonSerialized]
    public int eventId = Global.INVALID_VALUE;

    [System.NonSerialized]
    public Result_GET_BINGO_VIEW currentView;

    protected override void Awake()
    {
        UIEventListener.Get(uiNormalPrintButton.gameObject).onClick += OnNormalPrintButtonPressed;
        UIEventListener.Get(uiSpecialPrintButton.gameObject).onClick += OnSpecialPrintButtonPressed;
        UIEventListener.Get(uiCloseButton.gameObject).onClick += OnCloseButtonPressed;

        uiTitleLabel.text = StringTableManager.GetString(UIText.BingoTitle);
        uiNormalPrintButton.titleText = StringTableManager.GetString(UIText.BingoNormalPrint);
        uiSpecialPrintButton.titleText = StringTableManager.GetString(UIText.BingoSpecialPrint);
        uiCloseButton.titleText = StringTableManager.GetString(UIText.Close);
    }

    protected override void OnDestroy()
    {
        if (uiNormalPrintButton != null)
            UIEventListener.Get(uiNormalPrintButton.gameObject).onClick -= OnNormalPrintButtonPressed;
        if (uiSpecialPrintButton != null)
            UIEventListener.Get(uiSpecialPrintButton.gameObject).onClick -= OnSpecialPrintButtonPressed;
        if (uiCloseButton != null)
            UIEventListener.Get(uiCloseButton.gameObject).onClick -= OnCloseButtonPressed;
    }

    /// <summary>
    /// Shows the card the server sent.
    /// </summary>
    public void DisplayView(Result_GET_BINGO_VIEW view)
    {
        if (view == null)
            return;

        currentView = view;
        eventId = view.event_id;

        uiBingoCountLabel.text = string.Format(StringTableManager.GetString(UIText.BingoCount), view.bingo);
        uiDrawnCountLabel.text = string.Format(StringTableManager.GetString(UIText.BingoDrawnCount), view.bingo_card != null ? view.bingo_card.Count : 0);
        uiRewardCountLabel.text = string.Format(StringTableManager.GetString(UIText.BingoRewardCount), view.bingo_reward != null ? view.bingo_reward.Count : 0);
        uiSpecialPrintLabel.gameObject.SetActive(view.special_print != null);
        uiSpecialPrintLabel.text = StringTableManager.GetString(UIText.BingoSpecialPrintReady);

        UpdateButtons();
    }

    /// <summary>
    /// A draw was paid for (the lord and items are already updated): the card is asked for again.
    /// </summary>
    public void UpdateBingoCardInfo(Result_SHOP_BUY result)
    {
        if (Global.IsValidValue(eventId))
            NetworkManager.instance.SendAskGetBingoView(eventId);
    }

    private void UpdateButtons()
    {
        bool canPrint = Global.IsValidValue(eventId);
        uiNormalPrintButton.isEnabled = canPrint;
        uiSpecialPrintButton.isEnabled = canPrint && currentView != null && currentView.special_print != null;
    }

    private void OnNormalPrintButtonPressed(GameObject go)
    {
        if (Global.IsInvalidValue(eventId))
            return;

        SoundManager.PlayTouchSound(UITouchSoundType.ButtonOK);
        NetworkManager.instance.SendAskNormalBingo(eventId);
    }

    private void OnSpecialPrintButtonPressed(GameObject go)
    {
        if (Global.IsInvalidValue(eventId) || currentView == null || currentView.special_print == null)
            return;

        SoundManager.PlayTouchSound(UITouchSoundType.ButtonOK);
        NetworkManager.instance.SendAskSpecialBingo(eventId);
    }

    private void OnCloseButtonPressed(GameObject go)
    {
        SoundManager.PlayTouchSound(UITouchSoundType.ButtonCancel);
        CloseWindow();
    }
}
