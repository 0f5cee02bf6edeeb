using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Confirms the event coin shop's buy-all: lists each product with how many of it the coins buy
/// and the total in event coins. OK sends the buy-all purchase and closes; cancel and close only
/// close.
/// </summary>
public class EventCoinShopBuyAllCheckPopup : WindowGUI
{
    [SerializeField]
    private UILabel titleLabel;

    [SerializeField]
    private UILabel messageLabel;

    [SerializeField]
    private UILabel totalCoinLabel;

    [SerializeField]
    private UISprite coinSprite;

    /// <summary>
    /// The product lines, one copy of itemLabelTemplate each.
    /// </summary>
    [SerializeField]
    private UITable itemTable;

    [SerializeField]
    private UILabel itemLabelTemplate;

    [SerializeField]
    private UIButton okButton;

    [SerializeField]
    private UIButton cancelButton;

    [SerializeField]
    private UIButton closeButton;

    private readonly List<string> buyShopCodes = new List<string>();
    private readonly List<int> buyCounts = new List<int>();
    private readonly List<GameObject> itemLines = new List<GameObject>();
    private int totalCoin;

    protected override WindowType windowType
    {
        get { return WindowType.EventCoinShopBuyAllCheckPopup; }
    }

    protected override void Awake()
    {
        titleLabel.text = StringTableManager.GetStringAtValue(159745);
        okButton.titleText = StringTableManager.GetString(UIText.OK);
        cancelButton.titleText = StringTableManager.GetString(UIText.Cancel);
        closeButton.titleText = StringTableManager.GetString(UIText.Close);
        itemLabelTemplate.gameObject.SetActive(false);
    }

    protected override void OnEnable()
    {
        base.OnEnable();
        UIEventListener.Get(okButton.gameObject).onClick += OnClickOK;
        UIEventListener.Get(cancelButton.gameObject).onClick += OnClickCancel;
        UIEventListener.Get(closeButton.gameObject).onClick += OnClickCancel;
    }

    protected override void OnDisable()
    {
        base.OnDisable();
        if (okButton != null)
            UIEventListener.Get(okButton.gameObject).onClick -= OnClickOK;
        if (cancelButton != null)
            UIEventListener.Get(cancelButton.gameObject).onClick -= OnClickCancel;
        if (closeButton != null)
            UIEventListener.Get(closeButton.gameObject).onClick -= OnClickCancel;
    }

    /// <summary>
    /// Sets what the buy-all buys: coin is its total in event coins; counts holds one count per
    /// product of shopItems that is not null, in order (the list skips the null entries). Products
    /// the coins buy none of are left out.
    /// </summary>
    public void SetEventCoinShopBuyAllCheckPopup(int coin, List<ShopContentsData> shopItems, List<int> counts)
    {
        totalCoin = coin;
        buyShopCodes.Clear();
        buyCounts.Clear();
        ClearItemLines();

        if (shopItems != null && counts != null)
        {
            int countIndex = 0;
            foreach (ShopContentsData shopItem in shopItems)
            {
                if (shopItem == null)
                    continue;
                if (countIndex >= counts.Count)
                    break;

                int count = counts[countIndex++];
                if (count <= 0)
                    continue;

                buyShopCodes.Add(shopItem.shopId.ToString("X"));
                buyCounts.Add(count);
                AddItemLine(shopItem, count);
            }
        }

        itemTable.Reposition();

        string coinName = EventManager.instance.coinEventName;
        messageLabel.text = string.Format(StringTableManager.GetString(UIText.EventCoinShopBuyAllMessage), totalCoin, coinName);
        totalCoinLabel.text = string.Format(StringTableManager.GetString(UIText.StatInteger), totalCoin);
        coinSprite.atlas = AtlasManager.GetAtlasRewardType(RewardType.CoinEvent);
        coinSprite.spriteName = SpriteManager.GetShopMoneyIconName(RewardType.CoinEvent);

        // Nothing to buy leaves only the way out.
        okButton.isEnabled = buyShopCodes.Count > 0;
    }

    private void AddItemLine(ShopContentsData shopItem, int count)
    {
        ShopData product = ShopDataManager.GetData(shopItem.shopId);
        GameObject line = NGUITools.AddChild(itemTable.gameObject, itemLabelTemplate.gameObject);
        // Zero-padded so the table's name order is the buying order.
        line.name = "item " + itemLines.Count.ToString("D3");
        line.GetComponent<UILabel>().text = string.Format(StringTableManager.GetString(UIText.EventCoinShopBuyAllItemCount),
            product != null ? product.name : string.Empty, count);
        line.SetActive(true);
        itemLines.Add(line);
    }

    private void ClearItemLines()
    {
        foreach (GameObject line in itemLines)
        {
            if (line != null)
            {
                // Hidden at once: the table lays out again before the copy is destroyed.
                line.SetActive(false);
                Object.Destroy(line);
            }
        }
        itemLines.Clear();
    }

    private void OnClickOK(GameObject go)
    {
        if (buyShopCodes.Count == 0)
        {
            SoundManager.PlayTouchSound(UITouchSoundType.ButtonCancel);
            return;
        }

        // The coins may have changed since the popup was opened.
        if (LordUserManager.instance.lordUser.eventCoin < totalCoin)
        {
            SoundManager.PlayTouchSound(UITouchSoundType.ButtonCancel);
            AlarmManager.instance.AlarmClientMessage(string.Format(StringTableManager.GetString(ClientMessage.NotEnoughEventCoin), EventManager.instance.coinEventName), null, false);
            CloseWindow();
            return;
        }

        SoundManager.PlayTouchSound(UITouchSoundType.ButtonOK);
        NetworkManager.instance.SendEventCoinShopBuyAll(new List<string>(buyShopCodes), new List<int>(buyCounts));
        CloseWindow();
    }

    private void OnClickCancel(GameObject go)
    {
        SoundManager.PlayTouchSound(UITouchSoundType.ButtonCancel);
        CloseWindow();
    }
}
