using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Scrolling list of shop products (ShopData) on the shared shop row prefab: the products of one
/// shop list (InitShopList, the normal shop's tab), or every product shown under a tab menu
/// (InitShop, which ShopRecommendGUI replaces with its own). Products are listed in display order;
/// a product bought out for good drops out.
/// </summary>
public class ShopListGUI : MonoBehaviour
{
    [SerializeField]
    protected UIScrollView2 scrollView;

    protected GameObject shopListItem;

    protected ShopDataTabMenu currentShopTab = ShopDataTabMenu.None;

    /// <summary>
    /// The shop list shown by InitShopList; -1 while the list shows a tab menu.
    /// </summary>
    protected int currentShopListID = -1;

    protected List<ShopData> shopDataList = new List<ShopData>();

    protected List<UIListItem> scrollItems = new List<UIListItem>();

    /// <summary>
    /// The products of one shop list (ShopData.tabId); equipment products are drawn by the row's
    /// ShopEquipListItem, the others by its ShopListItem. The product ShopManager.startItemID
    /// names, if any, is scrolled to once.
    /// </summary>
    public void InitShopList(int shopListID)
    {
        currentShopListID = shopListID;
        currentShopTab = ShopDataTabMenu.None;

        shopDataList.Clear();
        foreach (ShopData item in ShopDataManager.instance.data)
        {
            if (item.tabId != shopListID)
                continue;

            if (IsEanableSpecificCondition(item) == false)
                continue;

            shopDataList.Add(item);
        }
        shopDataList.Sort(new ShopItemDisplaySort());

        ShowList();

        if (Global.IsValidValue(ShopManager.instance.startItemID))
        {
            int startIndex = shopDataList.FindIndex(item => item.shopId == ShopManager.instance.startItemID);
            if (startIndex >= 0)
            {
                scrollView.ScrollMoveMiddleAtIndex(startIndex);
            }
            ShopManager.instance.startItemID = -1;
        }
    }

    /// <summary>
    /// Every product shown under a tab menu (ShopData.tap).
    /// </summary>
    public virtual void InitShop(ShopDataTabMenu shopTab)
    {
        currentShopListID = -1;
        currentShopTab = shopTab;

        shopDataList.Clear();
        foreach (ShopData item in ShopDataManager.instance.data)
        {
            if (item.tap != (int)shopTab)
                continue;

            if (IsEanableSpecificCondition(item) == false)
                continue;

            shopDataList.Add(item);
        }
        shopDataList.Sort(new ShopItemDisplaySort());

        ShowList();
    }

    /// <summary>
    /// Draws the list again from the products found last (after a purchase, or when the shop list
    /// changed), without scrolling.
    /// </summary>
    public void RefreshList()
    {
        if (Global.IsValidValue(currentShopListID))
        {
            int shopListID = currentShopListID;
            shopDataList.Clear();
            foreach (ShopData item in ShopDataManager.instance.data)
            {
                if (item.tabId == shopListID && IsEanableSpecificCondition(item))
                    shopDataList.Add(item);
            }
            shopDataList.Sort(new ShopItemDisplaySort());
        }
        scrollView.UpdateTotalCount(shopDataList.Count);
        scrollView.UpdateItemCallback();
    }

    private void ShowList()
    {
        InitComponent();

        // The view is sized to the list; when ResetPosition does not redraw, the rows are redrawn
        // here so no stale product stays shown.
        scrollView.Init(shopDataList.Count, UpdateItemsAsDraggable, shopListItem, -1);
        if (scrollView.ResetPosition() == false)
        {
            scrollView.UpdateItemCallback();
        }
    }

    /// <summary>
    /// Takes the shared row prefab with only its plain ShopListItem enabled before the view copies
    /// it; UpdateItemsAsDraggable switches equipment rows over to ShopEquipListItem.
    /// </summary>
    protected virtual void InitComponent()
    {
        WidgetGUIPrefabs prefabs = GUIManager.instance.GetWindow(WindowType.WidgetGUIPrefabs) as WidgetGUIPrefabs;
        shopListItem = prefabs.shopListItem.gameObject;

        ShopRecommendListItem recommendListItem = shopListItem.GetComponent<ShopRecommendListItem>();
        if (recommendListItem != null)
            recommendListItem.enabled = false;
        shopListItem.GetComponent<ShopCoinListItem>().enabled = false;
        shopListItem.GetComponent<ShopEquipListItem>().enabled = false;
        GetPlainListItem(shopListItem).enabled = true;
    }

    /// <summary>
    /// A product is listed unless it can never be bought again: a once-in-a-lifetime product
    /// bought up to its limit.
    /// </summary>
    protected virtual bool IsEanableSpecificCondition(ShopData shopData)
    {
        if ((LimitCountPeriodType)shopData.purchaselimittype == LimitCountPeriodType.Lifely && shopData.purchasecountperlimit >= 0)
        {
            int purchaseCount = LimitCountManager.instance.GetLimitCount(LimitCountType.ShopPurchaseCount, shopData.shopId);
            if (purchaseCount >= shopData.purchasecountperlimit)
                return false;
        }
        return true;
    }

    protected virtual void UpdateItemsAsDraggable(UIListItem item, int index)
    {
        GameObject target = item.Target;

        // The view may ask for more rows than there are products; those rows are hidden.
        if (Global.IsInvalidValue(index) || index >= shopDataList.Count)
        {
            target.SetActive(false);
            return;
        }

        ShopData shopData = shopDataList[index];
        if (Global.IsValidValue(currentShopListID))
        {
            ShopListItem plainListItem = GetPlainListItem(target);
            ShopEquipListItem equipListItem = target.GetComponent<ShopEquipListItem>();
            bool isEquipment = ShopEquipListItem.IsEquipmentProduct(shopData);

            plainListItem.enabled = !isEquipment;
            equipListItem.enabled = isEquipment;
            if (isEquipment)
                equipListItem.SetShopData(shopData);
            else
                plainListItem.SetShopData(shopData);
        }
        else
        {
            // A tab menu list draws with whichever row script its window enabled (the recommend
            // row for ShopRecommendGUI).
            GetEnabledListItem(target).SetShopData(shopData);
        }

        // Shown after drawing: a row may hide its own parts' parents while it draws.
        target.SetActive(true);

        // Each row object is recorded once, however often it is reused while scrolling.
        if (scrollItems.Contains(item) == false)
        {
            scrollItems.Add(item);
        }
    }

    /// <summary>
    /// The row's own ShopListItem (not a derived row script such as the recommend one).
    /// </summary>
    protected static ShopListItem GetPlainListItem(GameObject row)
    {
        ShopListItem[] listItems = row.GetComponents<ShopListItem>();
        foreach (ShopListItem listItem in listItems)
        {
            if (listItem.GetType() == typeof(ShopListItem))
                return listItem;
        }
        return listItems.Length > 0 ? listItems[0] : null;
    }

    /// <summary>
    /// The row's enabled ShopListItem script, or its first one when none is enabled.
    /// </summary>
    protected static ShopListItem GetEnabledListItem(GameObject row)
    {
        ShopListItem[] listItems = row.GetComponents<ShopListItem>();
        foreach (ShopListItem listItem in listItems)
        {
            if (listItem.enabled)
                return listItem;
        }
        return listItems.Length > 0 ? listItems[0] : null;
    }
}
