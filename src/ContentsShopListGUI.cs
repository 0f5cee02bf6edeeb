using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Scrolling list of one contents shop section and tab (the honor and guild shops' tabs; the event
/// coin shop's through ContentsShopCoinEventListGUI), priced in the list's coin (itemPriceType), with
/// the products drawn by the shared shop row's ShopCoinListItem. A product tied to a sale event is
/// listed only while that sale runs.
/// </summary>
public class ContentsShopListGUI : MonoBehaviour
{
    [SerializeField]
    protected UIScrollView2 scrollView;

    protected GameObject shopListItem;

    protected int currentShopContentIndex = -1;

    protected int currentShopTabID = -1;

    protected List<UIListItem> scrollItems = new List<UIListItem>();

    protected List<ShopContentsData> shopContentsDataList = new List<ShopContentsData>();

    private RewardType _itemPriceType = RewardType.HonorCoin;

    /// <summary>
    /// The coin the list's products are priced in; the honor coin unless the window sets another.
    /// </summary>
    public RewardType itemPriceType
    {
        get { return _itemPriceType; }
        set { _itemPriceType = value; }
    }

    protected virtual void Awake()
    {
    }

    protected virtual void OnEnable()
    {
        EventGenerator.instance.OnGUIEvent += OnGUIEvent;
        // A start item chosen for another shop is not jumped to here.
        ShopManager.instance.startItemID = -1;
    }

    protected virtual void OnDisable()
    {
        if (EventGenerator.instance != null)
            EventGenerator.instance.OnGUIEvent -= OnGUIEvent;
    }

    protected virtual void OnDestroy()
    {
    }

    /// <summary>
    /// Shows the products of a section (ShopContentsData.content) and tab (1-based).
    /// </summary>
    public void InitShop(int shopContent, int contentShopTabID)
    {
        currentShopContentIndex = shopContent;
        currentShopTabID = contentShopTabID;
        InitDataTable();
        InitComponent();

        // When ResetPosition does not redraw, the rows are redrawn here so no stale product stays.
        scrollView.Init(shopContentsDataList.Count, UpdateItemsAsDraggable, shopListItem, -1);
        if (scrollView.ResetPosition() == false)
        {
            scrollView.UpdateItemCallback();
        }
    }

    protected void InitDataTable()
    {
        shopContentsDataList.Clear();
        foreach (ShopContentsData shopContentsData in ShopContentsDataManager.instance.data)
        {
            if (shopContentsData.content == currentShopContentIndex && shopContentsData.tab == currentShopTabID && IsEanableSpecificCondition(shopContentsData))
            {
                shopContentsDataList.Add(shopContentsData);
            }
        }
        shopContentsDataList.Sort(new ContentsShopItemSort());
    }

    /// <summary>
    /// Takes the shared shop row prefab with only its coin script enabled before the view copies it.
    /// </summary>
    protected virtual void InitComponent()
    {
        WidgetGUIPrefabs widgetGUIPrefabs = GUIManager.instance.GetWindow(WindowType.WidgetGUIPrefabs) as WidgetGUIPrefabs;
        shopListItem = widgetGUIPrefabs.shopListItem.gameObject;

        foreach (ShopListItem listItem in shopListItem.GetComponents<ShopListItem>())
        {
            listItem.enabled = false;
        }
        shopListItem.GetComponent<ShopEquipListItem>().enabled = false;
        shopListItem.GetComponent<ShopCoinListItem>().enabled = true;
    }

    protected virtual bool IsEanableSpecificCondition(ShopContentsData shopData)
    {
        // A product with a sale event is hidden unless the sale runs; one without is always listed.
        ShopEventInfo eventInfo = ShopManager.instance.GetEventInfo(shopData.shopId, ShopSellEventType.ContentsShop);
        if (eventInfo != null && ShopManager.instance.GetProceedEventInfo(shopData.shopId, ShopSellEventType.ContentsShop) == null)
        {
            return false;
        }
        return true;
    }

    protected virtual void UpdateItemsAsDraggable(UIListItem item, int index)
    {
        // The view may ask for more rows than there are products; those rows are hidden.
        if (Global.IsInvalidValue(index) || index >= shopContentsDataList.Count)
        {
            item.Target.SetActive(false);
            return;
        }

        ShopCoinListItem coinListItem = item.Target.GetComponent<ShopCoinListItem>();
        coinListItem.SetShopData(shopContentsDataList[index], itemPriceType);
        item.Target.SetActive(true);

        // Each row object is recorded once, however often it is reused while scrolling.
        if (scrollItems.Contains(item) == false)
        {
            scrollItems.Add(item);
        }
    }

    /// <summary>
    /// A change of the shop list builds the shown section and tab again.
    /// </summary>
    protected void OnGUIEvent(GUIEventType guiEvent, WindowType windowType)
    {
        if (guiEvent != GUIEventType.UpdateShopList)
            return;

        if (gameObject.activeInHierarchy && Global.IsValidValue(currentShopContentIndex))
        {
            InitShop(currentShopContentIndex, currentShopTabID);
        }
        else
        {
            shopContentsDataList.Clear();
        }
    }
}
