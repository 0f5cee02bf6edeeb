/*
 * Builds the recommended-items list. It keeps shop table rows for the given tab that pass the
 * inherited specific condition and an open-popup visibility rule, sorts them, and gives the count
 * to the scroll view. Rows come from the shared list-item prefab, switched to its recommend
 * component.
 */
using UnityEngine;

public class ShopRecommendGUI : ShopListGUI
{
    void Awake()
    {

    }

    void OnEnable()
    {

    }

    void OnDisable()
    {
    }

    void Start()
    {

    }

    void OnDestroy()
    {
    }

    override public void InitShop(ShopDataTabMenu shopTab)
    {
        shopDataList.Clear();
        currentShopTab = shopTab;

        int cnt = ShopDataManager.instance.data.Length;
        for (int i = 0; i < cnt; i++)
        {
            ShopData item = ShopDataManager.instance.data[i];

            if (item.tap != (int)shopTab)
                continue;

            if(IsEanableSpecificCondition(item) == false)
                continue;

            if (IsVisibleCondition(item.shopId) == false)
                continue;

            shopDataList.Add(item);
        }

        shopDataList.Sort(new ShopItemDisplaySort());
       
        // The prefab from WidgetGUIPrefabs is shared, so these enable flags stay on it and decide
        // which list-item script is active on it afterwards.
        WidgetGUIPrefabs prefabs = GUIManager.instance.GetWindow(WindowType.WidgetGUIPrefabs) as WidgetGUIPrefabs;
        shopListItem = prefabs.shopListItem.gameObject;
        shopListItem.GetComponent<ShopListItem>().enabled = false;
        shopListItem.GetComponent<ShopCoinListItem>().enabled = false;
        shopListItem.GetComponent<ShopEquipListItem>().enabled = false;
        shopListItem.GetComponent<ShopRecommendListItem>().enabled = true;

        scrollView.Init(shopDataList.Count, UpdateItemsAsDraggable, shopListItem, -1);
        scrollView.UpdateItemCallback();
    }

    /// <summary>
    /// Hidden unless an OpenPopup shop row exists for the converted ID; if the conversion throws,
    /// -1 is looked up. Expedition-level rows hide from level 10 on, and friend-add rows from 100
    /// friends; for example, level 9 shows and level 10 hides.
    /// </summary>
    bool IsVisibleCondition(int shopID)
    {
        int hexShopID = -1;
        try
        {
            hexShopID = DataFunc.ConvertDecToHex(shopID);
        }
        catch
        {
        }

        OpenPopup data = OpenPopupManager.instance.GetDataDungeonIndex(hexShopID, (int)OpenPopupGroupStep.Shop);
        if (data == null)
            return false;

        ShopRecommendMoveMenu moveType = (ShopRecommendMoveMenu)data.place;
        if (moveType == ShopRecommendMoveMenu.ExpeditionLevel)
        {
            if (ExpeditionManager.instance.expeditionLevel >= 10)
                return false;
        }
        else if(moveType == ShopRecommendMoveMenu.FriendAddShop)
        {
            if (FriendManager.instance.maxGameFriend >= 100)
                return false;
        }

        return true;
    }
}
