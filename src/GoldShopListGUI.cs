/*
 * Scrolling list of shop entries. InitShop records a content index and tab id and keeps the
 * ShopContentsDataManager rows matching both that pass IsEanableSpecificCondition, sorted with
 * ContentsShopItemSort. It then switches the shared list item prefab to its ShopCoinListItem
 * component and hands the row count and UpdateItemsAsDraggable to the scroll view, which calls
 * back for each row it binds. While the list is enabled, UpdateShopList GUI events empty the
 * filtered rows.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class GoldShopListGUI : MonoBehaviour
{
    [SerializeField]
    protected UIScrollView2 scrollView;

    /// <summary>
    /// Taken from WidgetGUIPrefabs in InitComponent, which also sets which of its list item
    /// components are enabled.
    /// </summary>
    protected GameObject shopListItem;

    protected int currentShopContentIndex;

    protected int currentShopTabID;

    /// <summary>
    /// Rows the scroll view has bound at least once, with no duplicates.
    /// </summary>
    protected List<UIListItem> scrollItems = new List<UIListItem>();

    protected List<ShopContentsData> shopContentsDataList = new List<ShopContentsData>();

    /// <summary>
    /// Price currency exposed to owners; defaults to HonorCoin.
    /// </summary>
    private RewardType _itemPriceType = RewardType.HonorCoin;

    public RewardType itemPriceType
    {
        get
        {
            return _itemPriceType;
        }
        set
        {
            _itemPriceType = value;
        }
    }

    protected virtual void OnEnable()
    {
        EventGenerator.instance.OnGUIEvent += OnGUIEvent;
        // Each enable clears any start item id pending in ShopManager.
        ShopManager.instance.startItemID = -1;
    }

    protected virtual void OnDisable()
    {
        EventGenerator.instance.OnGUIEvent -= OnGUIEvent;
    }

    public void InitShop(int shopContent, int contentShopTabID)
    {
        currentShopContentIndex = shopContent;
        currentShopTabID = contentShopTabID;
        InitDataTable();
        InitComponent();
        scrollView.Init(shopContentsDataList.Count, UpdateItemsAsDraggable, shopListItem);
        // When ResetPosition returns false, the rows are rebound explicitly so they show the newly
        // filtered data.
        bool flag = scrollView.ResetPosition();
        if (!flag)
        {
            scrollView.UpdateItemCallback();
        }
    }

    protected void InitDataTable()
    {
        // Cleared first so repeated InitShop calls do not accumulate rows. For example, content 5
        // with tab 2 keeps only rows whose content is 5 and tab is 2.
        shopContentsDataList.Clear();
        ShopContentsDataManager instance = ShopContentsDataManager.instance;
        foreach (ShopContentsData shopContentsData in instance.data)
        {
            if (shopContentsData.content == currentShopContentIndex && shopContentsData.tab == currentShopTabID && IsEanableSpecificCondition(shopContentsData))
            {
                shopContentsDataList.Add(shopContentsData);
            }
        }
        shopContentsDataList.Sort(new ContentsShopItemSort());
    }

    protected virtual void InitComponent()
    {
        WidgetGUIPrefabs widgetGUIPrefabs = GUIManager.instance.GetWindow(WindowType.WidgetGUIPrefabs) as WidgetGUIPrefabs;
        shopListItem = widgetGUIPrefabs.shopListItem.gameObject;
        shopListItem.GetComponent<ShopEquipListItem>().enabled = false;
        shopListItem.GetComponent<ShopListItem>().enabled = false;
        shopListItem.GetComponent<ShopCoinListItem>().enabled = true;
        shopListItem.GetComponent<ShopRecommendListItem>().enabled = false;
    }

    /// <summary>
    /// Rejects a row only when its shop has ContentsShop event info and GetProceedEventInfo returns
    /// null for it. Rows without event info always pass.
    /// </summary>
    protected virtual bool IsEanableSpecificCondition(ShopContentsData shopData)
    {
        ShopEventInfo eventInfo = ShopManager.instance.GetEventInfo(shopData.shopId, ShopSellEventType.ContentsShop);
        if (eventInfo != null && ShopManager.instance.GetProceedEventInfo(shopData.shopId, ShopSellEventType.ContentsShop) == null)
        {
            return false;
        }
        return true;
    }

    /// <summary>
    /// Hides the row for an invalid index or one at or past the list end; after OnGUIEvent empties
    /// the list, every index is past the end. Otherwise the purchase type selects the price
    /// currency: 2097153 gives HonorCoin, 2097154 BlueCoral, 2097155 RefreshMedal, and anything
    /// else None.
    /// </summary>
    protected virtual void UpdateItemsAsDraggable(UIListItem item, int index)
    {
        ShopListItem component = item.Target.GetComponent<ShopListItem>();
        if (Global.IsInvalidValue(index))
        {
            component.gameObject.SetActive(false);
            return;
        }
        if (index >= shopContentsDataList.Count)
        {
            component.gameObject.SetActive(false);
            return;
        }
        ShopContentsData shopContentsData = shopContentsDataList[index];
        ShopCoinListItem component2 = item.Target.GetComponent<ShopCoinListItem>();
        switch (shopContentsData.purchaseType)
        {
        case 2097153:
            component2.SetShopData(shopContentsData, RewardType.HonorCoin);
            break;
        case 2097154:
            component2.SetShopData(shopContentsData, RewardType.BlueCoral);
            break;
        case 2097155:
            component2.SetShopData(shopContentsData, RewardType.RefreshMedal);
            break;
        default:
            component2.SetShopData(shopContentsData, RewardType.None);
            break;
        }
        component.gameObject.SetActive(true);
        if (!scrollItems.Contains(item))
        {
            scrollItems.Add(item);
        }
    }

    /// <summary>
    /// Only UpdateShopList is handled. It empties the rows without rebuilding them, so they return
    /// on the next InitShop.
    /// </summary>
    protected void OnGUIEvent(GUIEventType guiEvent, WindowType windowType)
    {
        if (guiEvent == GUIEventType.UpdateShopList)
        {
            shopContentsDataList.Clear();
        }
    }
}
