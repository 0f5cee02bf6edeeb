using UnityEngine;

/// <summary>
/// The message box window of MessageBoxManager: it shows the box first in the queue (title,
/// message, warning line, and the icon with its value when the box has one: a price to confirm)
/// and answers it through MessageBoxManager.Answer with the button the player taps, then goes on
/// to the next box; with none left it closes. Result alarm boxes (MessageAlramBoxData) are the
/// result alarm window's: while one is first, this window waits.
/// Closing the window any other way (the back key, a window closing its boxes) answers the box
/// shown with Cancel.
/// </summary>
public class MessageBoxGUIIcon : WindowGUI
{
    public UILabel uiTitleLabel;
    public UILabel uiMessageLabel;
    public UILabel uiWarningLabel;
    public GameObject uiIconGroup;
    public UISprite uiIconSprite;
    public UILabel uiPriceLabel;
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
    public void Show(MessageBoxIconData data)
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
    /// Boxes queued while the window is open show in their turn.
    /// </summary>
    protected override void Update()
    {
        if (isOpened && (shownData == null || shownData != MessageBoxManager.instance.current))
            UpdateDisplay();
    }

    /// <summary>
    /// Shows the first box of the queue when it is one of this window's; closes the window when
    /// none of its boxes waits.
    /// </summary>
    public void UpdateDisplay()
    {
        UpdateDisplay(true);
    }

    private void UpdateDisplay(bool isCloseWhenEmpty)
    {
        if (isClosing || isOpened == false)
            return;

        MessageBoxData current = MessageBoxManager.instance.current;
        if (current != null && IsOwnBox(current))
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
        uiIconGroup.SetActive(false);
        uiOKButton.gameObject.SetActive(false);
        uiCancelButton.gameObject.SetActive(false);
    }

    /// <summary>
    /// Answers the box shown, as its buttons do; false when no box shows.
    /// </summary>
    public bool Answer(MessageBoxResultType resultType)
    {
        MessageBoxData data = shownData;
        if (data == null || MessageBoxManager.instance.current != data)
            return false;

        shownData = null;
        MessageBoxManager.instance.Answer(resultType);
        UpdateDisplay();
        return true;
    }

    private static bool IsOwnBox(MessageBoxData data)
    {
        return (data is MessageAlramBoxData) == false;
    }

    private void ShowBox(MessageBoxData data)
    {
        shownData = data;

        uiTitleLabel.text = data.titleMessage;
        uiMessageLabel.text = data.messageText;

        bool hasWarning = string.IsNullOrEmpty(data.warningMessage) == false;
        uiWarningLabel.gameObject.SetActive(hasWarning);
        uiWarningLabel.text = hasWarning ? data.warningMessage : string.Empty;

        ShowIcon(data);

        uiOKButton.gameObject.SetActive(true);
        uiOKButton.titleText = string.IsNullOrEmpty(data.OKButtonText) ? StringTableManager.GetString(UIText.OK) : data.OKButtonText;

        bool hasCancel = data.messageBoxButtonType == MessageBoxShowType.OK_CANCEL;
        uiCancelButton.gameObject.SetActive(hasCancel);
        uiCancelButton.titleText = string.IsNullOrEmpty(data.cancelButtonText) ? StringTableManager.GetString(UIText.Cancel) : data.cancelButtonText;
    }

    /// <summary>
    /// The icon and its value: those of an icon box or of a shop box's price; else the icon the
    /// box names by its icon type (a currency, the item of instanceID, the hero of
    /// creatureInstanceID), without a value. No icon hides the group.
    /// </summary>
    private void ShowIcon(MessageBoxData data)
    {
        UIAtlas atlas = null;
        string spriteName = string.Empty;
        string value = string.Empty;

        MessageBoxIconData iconData = data as MessageBoxIconData;
        ShopManager.ShopMessageBoxData shopData = data as ShopManager.ShopMessageBoxData;
        if (iconData != null)
        {
            atlas = iconData.iconAtlas;
            spriteName = iconData.iconSpriteName;
            value = iconData.priceText;
        }
        else if (shopData != null)
        {
            atlas = shopData.priceAtlas;
            spriteName = shopData.priceSpriteName;
            value = shopData.priceText;
        }
        else
        {
            GetIconOfType(data, out atlas, out spriteName);
        }

        bool hasIcon = string.IsNullOrEmpty(spriteName) == false;
        uiIconGroup.SetActive(hasIcon || string.IsNullOrEmpty(value) == false);
        uiIconSprite.gameObject.SetActive(hasIcon);
        if (hasIcon)
        {
            uiIconSprite.atlas = atlas;
            uiIconSprite.spriteName = spriteName;
        }
        uiPriceLabel.text = value ?? string.Empty;
    }

    private static void GetIconOfType(MessageBoxData data, out UIAtlas atlas, out string spriteName)
    {
        atlas = null;
        spriteName = string.Empty;

        RewardType rewardType = RewardType.None;
        switch (data.messageBoxIconType)
        {
            case MessageBoxIconType.Gold: rewardType = RewardType.Gold; break;
            case MessageBoxIconType.RedRuby: rewardType = RewardType.RedRuby; break;
            case MessageBoxIconType.ManaStone: rewardType = RewardType.ManaStone; break;
            case MessageBoxIconType.Coin: rewardType = RewardType.Coin; break;

            case MessageBoxIconType.Item:
                {
                    InventoryItemData item = InventoryItemManager.instance.GetItem(data.instanceID);
                    Item row = item != null ? ItemManager.GetItem(item.dataId) : null;
                    if (row != null)
                    {
                        atlas = AtlasManager.GetAtlasAsAtalsTableSprite(row.icon);
                        spriteName = SpriteManager.GetSpriteAsAtlasTableDisplay(row.icon);
                    }
                }
                return;

            case MessageBoxIconType.Creature:
                {
                    InventoryCreatureData creature = InventoryCreatureManager.instance.GetItem(data.creatureInstanceID);
                    if (creature != null && creature.data != null)
                    {
                        spriteName = GameRule.GetCreatureIllustSpriteName(creature.data.creatureIcon, CreatureIllustType.IllustMini);
                        atlas = AtlasManager.GetAtlasAsCreatureIcon(AtlasType.PlayerIcon, spriteName);
                    }
                }
                return;
        }

        if (rewardType != RewardType.None)
        {
            atlas = AtlasManager.GetAtlasRewardType(rewardType);
            spriteName = SpriteManager.GetRewardType(rewardType);
        }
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
