/*
 * List row for the recommend shop. It shows only the title, product icon, a New or Hot badge and a
 * recommend button, and hides every price and count widget from the base row. Tapping select opens
 * the shop result alarm box for the row's shop ID.
 */
using UnityEngine;

public class ShopRecommendListItem : ShopListItem
{
    [SerializeField]
    GameObject uiCashGroup;

    /// <summary>
    /// Does not run the base Awake; it only labels the recommend button.
    /// </summary>
    protected override void Awake()
    {
        uiRecommendButton.SetLabel(StringTableManager.GetString(UIText.RecommendButotnTitle));
    }

    /// <summary>
    /// Attached on each enable and removed on disable, so repeated enable and disable cycles keep a
    /// single subscription.
    /// </summary>
    protected override void OnEnable()
    {
        UIEventListener.Get(selectButton.gameObject).onClick += OnClickSelect;
    }

    protected override void OnDisable()
    {
        if (selectButton != null)
            UIEventListener.Get(selectButton.gameObject).onClick -= OnClickSelect;
    }

    protected override void Start()
    {

    }

    protected override void OnDestroy()
    {
        shopItemSpriteRecommend.Clear();
    }

    /// <summary>
    /// Stores the data for OnClickSelect, then turns off every base-row widget, including the
    /// parent of the gene image group.
    /// </summary>
    override public void SetShopData(ShopData shopData)
    {
        currentShopData = shopData;
        titleLabel.text = shopData.name;

        UIAtlas atlas = AtlasManager.GetAtlasAsShopData(shopData);
        string spriteName = SpriteManager.GetSpriteAsShopData(shopData);

        if (shopItemSpriteRecommend != null)
        {
            shopItemSpriteRecommend.atlas = atlas;
            shopItemSpriteRecommend.spriteName = spriteName;
            shopItemSpriteRecommend.gameObject.SetActive(true);
        }
        SetColor(shopData.frame);
        newShopProduct.SetActive(false);
        hotShopProduct.SetActive(false);
        cashParentGameObject.SetActive(false);
        friendPointParentGameObject.SetActive(false);
        coinPriceParentGameObject.SetActive(false);
        realMoneyGameObject.SetActive(false);
        geneImageParent.SetActive(false);
        portraitParentObject.SetActive(false);
        goldCountLabelParentGo.SetActive(false);
        manastoneCountLabelParentGo.SetActive(false);
        currentMonsterCountParent.SetActive(false);
        firstPurchaseLabelParent.SetActive(false);
        geneImageParent.transform.parent.gameObject.SetActive(false);
        disablePurchase.SetActive(false);
        uiCashGroup.SetActive(false);


        // iconTag is truncated to a byte before the enum cast. Values other than None, New and Hot
        // fall to default and leave both badges off from the reset above.
        int tag = shopData.iconTag;
        switch ((ShopIconTag)(byte)tag)
        {
            case ShopIconTag.None:
                newShopProduct.SetActive(false);
                hotShopProduct.SetActive(false);
                break;
            case ShopIconTag.New:
                newShopProduct.SetActive(true);
                hotShopProduct.SetActive(false);
                break;
            case ShopIconTag.Hot:
                newShopProduct.SetActive(false);
                hotShopProduct.SetActive(true);
                break;
            default:
                break;
        }

        uiRecommendButton.gameObject.SetActive(true);
    }

    /// <summary>
    /// Requests creation of the alarm window before fetching it. If the window is already showing,
    /// the tap is ignored rather than replacing its contents.
    /// </summary>
    protected override void OnClickSelect(GameObject go)
    {
        SoundManager.PlayTouchSound(UITouchSoundType.ButtonOK);
        
        EventGenerator.instance.UpdateGUI(GUIEventType.Create, WindowType.MessageBoxGUIResultAlram);
        MessageBoxGUIResultAlram messageBox = GUIManager.instance.GetWindow(WindowType.MessageBoxGUIResultAlram) as MessageBoxGUIResultAlram;
        if (messageBox.isOpened) return;
        
        MessageAlramBoxData messageBoxData = new MessageAlramBoxData();
        messageBoxData.SetMessageBoxAsShop(currentShopData.shopId);
        messageBox.Show(messageBoxData);
    }
}
