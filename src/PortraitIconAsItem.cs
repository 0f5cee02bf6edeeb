using UnityEngine;

/// <summary>
/// The icon of an item or of an amount of a currency: its picture, name and count. The goods
/// background is the plain slot behind the icon (an empty reward slot shows only that).
/// </summary>
public class PortraitIconAsItem : PortraitIconBase
{
    [SerializeField] protected GameObject uiGoodsBackground;

    protected override void InitMarks()
    {
        base.InitMarks();
        SetActive(uiGoodsBackground, false);
    }

    /// <summary>
    /// Shows an owned item with the count the player has (an entry of another kind leaves the
    /// icon empty).
    /// </summary>
    public override void UpdateDisplay(InventoryDataBase data)
    {
        base.UpdateDisplay(data);

        InventoryItemData itemData = data as InventoryItemData;
        if (itemData == null)
        {
            curItem = null;
            dataID = Global.INVALID_VALUE;
            return;
        }

        ShowItem(ItemManager.GetItem(itemData.dataId));
        UpdateDisplayAtCount(itemData.count);
    }

    /// <summary>
    /// Shows an item of the table with a count.
    /// </summary>
    public void UpdateDisplay(Item item, int count)
    {
        ClearContent();
        if (item == null)
            return;

        dataID = item.itemId;
        ShowItem(item);
        UpdateDisplayAtCount(count);
    }

    /// <summary>
    /// Shows an amount of a currency (gold, rubies, …) with its icon and name.
    /// </summary>
    public void UpdateDisplayAsCost(RewardType rewardType, int count)
    {
        ClearContent();
        if (rewardType == RewardType.None)
            return;

        dataID = (int)rewardType;
        SetSprite(uiIconSprite, AtlasManager.GetAtlasRewardType(rewardType), SpriteManager.GetRewardType(rewardType));
        string name = StringTableManager.GetString(rewardType);
        SetLabel(uiNameLabel, name, string.IsNullOrEmpty(name) == false);
        UpdateDisplayAtCount(count);
    }

    /// <summary>
    /// Shows a picture with a name and a count (a thing with no table of its own: a capsule, a
    /// box to choose equipment from).
    /// </summary>
    public void UpdateDisplayAsSprite(UIAtlas atlas, string spriteName, string name, int dataId, int count)
    {
        ClearContent();
        dataID = dataId;
        SetSprite(uiIconSprite, atlas, spriteName);
        SetLabel(uiNameLabel, name, string.IsNullOrEmpty(name) == false);
        UpdateDisplayAtCount(count);
    }

    public void ShowGoodsBackground(bool isShow)
    {
        EnsureMarkInitialized();
        SetActive(uiGoodsBackground, isShow);
    }

    private void ShowItem(Item item)
    {
        if (item == null)
            return;

        SetSprite(uiIconSprite, AtlasManager.GetAtlasAsAtalsTableSprite(item.icon, string.Empty), SpriteManager.GetSpriteAsAtlasTableDisplay(item.icon, string.Empty));
        SetLabel(uiNameLabel, item.name, string.IsNullOrEmpty(item.name) == false);
    }
}
