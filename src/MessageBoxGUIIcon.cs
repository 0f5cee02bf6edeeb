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
public class MessageBoxGUIIcon : MessageBoxBaseGUI
{
    public GameObject uiIconGroup;
    public UISprite uiIconSprite;
    public UILabel uiPriceLabel;

    /// <summary>
    /// Queues the box (MessageBoxManager.RequestOpen) and opens the window; the box shows when
    /// its turn comes.
    /// </summary>
    public void Show(MessageBoxIconData data)
    {
        QueueAndShow(data);
    }

    /// <summary>
    /// The first box of the queue when it is one of this window's.
    /// </summary>
    protected override MessageBoxData GetCurrent()
    {
        MessageBoxData current = MessageBoxManager.instance.current;
        return current != null && IsOwnBox(current) ? current : null;
    }

    protected override bool IsOwnBox(MessageBoxData data)
    {
        return (data is MessageAlramBoxData) == false;
    }

    protected override void ShowExtra(MessageBoxData data)
    {
        if (data == null)
            uiIconGroup.SetActive(false);
        else
            ShowIcon(data);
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
}
