/*
 * Lists shop items priced in event coins, accepting only items tied to the active shop coin event,
 * and answers bulk-purchase questions over the loaded list. Each calculation combines an item's
 * price (purchaseNum), its per-limit purchase count and the purchases already recorded in
 * LimitCountManager. The budgeted variants also cap spending at the lord user's eventCoin, filling
 * items greedily in list order. The count methods return -1 or null when no list is loaded, so
 * callers can tell missing data from a zero total.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class ContentsShopCoinEventListGUI : ContentsShopListGUI
{
	protected override void Awake()
	{
		itemPriceType = RewardType.CoinEvent;
	}

	protected override void OnEnable()
	{
		EventGenerator.instance.OnGUIEvent += OnGUIEvent;
		ShopManager.instance.startItemID = -1;
	}
	
	protected override void OnDisable()
	{
		EventGenerator.instance.OnGUIEvent -= OnGUIEvent;
	}

	protected override void OnDestroy()
	{
	}

	protected override void InitComponent()
	{
		WidgetGUIPrefabs widgetGUIPrefabs = GUIManager.instance.GetWindow(WindowType.WidgetGUIPrefabs) as WidgetGUIPrefabs;

		shopListItem = widgetGUIPrefabs.normalShopListItem.gameObject;
	}

	/// <summary>
	/// Rejects everything when no coin event is active for shop use; items without a valid event
	/// code are still accepted when they sit on tab 3.
	/// </summary>
	protected override bool IsEanableSpecificCondition(ShopContentsData shopData)
	{
		EventCoinEventInfo coinEventInfo = EventManager.instance.GetCoinEventInfo(CoinEventUseType.CoinEventUseShop);
		if (coinEventInfo == null)
		{
			return false;
		}

		if (Global.IsInvalidValue( shopData.eventCode) && shopData.tab == 3)
		{
			return true;
		}

		// 현재는 코인이벤트 상품이 무조건 코인 이벤트 코드에 종속되니까
		if (coinEventInfo.eventCode != shopData.eventCode)
		{
			return false;
		}

		return true;
	}

	public int GetCoinToBuyAllShopItems()
	{
		if (shopContentsDataList == null)
		{
			return -1;
		}

		int totalCoin = 0;

		for (int i = 0; i < shopContentsDataList.Count; ++i)
		{
			ShopContentsData shopData = shopContentsDataList[i];
			if (shopData == null)
			{
				continue;
			}

			int purchaseCount = LimitCountManager.instance.GetLimitCount(LimitCountType.ShopPurchaseCount, shopData.shopId);
			int remainPurchaseCount = shopData.purchasecountperlimit - purchaseCount;

			// Cost of buying out every item: price 10 with limit 5 and 2 already bought adds 10 ×
			// 3 = 30.
			totalCoin += shopData.purchaseNum * remainPurchaseCount;
		}

		return totalCoin;
	}

	public int GetCoinToBuyShopItems()
	{
		if(shopContentsDataList == null)
		{
			return -1;
		}
				
		int totalCoin = 0;

		for(int i = 0; i < shopContentsDataList.Count; ++i)
		{
			ShopContentsData shopData = shopContentsDataList[i];
			if(shopData == null)
			{
				continue;
			}

			if(totalCoin > LordUserManager.instance.lordUser.eventCoin)
			{
				break;
			}

			int purchaseCount = LimitCountManager.instance.GetLimitCount(LimitCountType.ShopPurchaseCount, shopData.shopId);
			int remainPurchaseCount = shopData.purchasecountperlimit - purchaseCount;

			// Adds one purchase at a time while it still fits in eventCoin; with 25 coins, an item
			// at 10 with 3 left takes two (20), then an item at 5 takes one (25). A cheaper later
			// item can still fit after a pricier one has stopped.
			for (int j = 0; j < remainPurchaseCount; ++j )
			{
				if (totalCoin + shopData.purchaseNum > LordUserManager.instance.lordUser.eventCoin)
				{
					break;
				}
					
				totalCoin += shopData.purchaseNum;
			}
		}

		return totalCoin;
	}

	public List<int> GetBuyShopItemsCountArray()
	{
		if(shopContentsDataList == null)
		{
			return null;
		}

		List<int> buyCount = new List<int>();
		int totalCoin = 0;

		for(int i = 0; i < shopContentsDataList.Count; ++i)
		{
			ShopContentsData shopData = shopContentsDataList[i];
			if(shopData == null)
			{
				continue;
			}

			if(totalCoin > LordUserManager.instance.lordUser.eventCoin)
			{

				buyCount.Add(0);
				continue;
			}

			int purchaseCount = LimitCountManager.instance.GetLimitCount(LimitCountType.ShopPurchaseCount, shopData.shopId);
			int remainPurchaseCount = shopData.purchasecountperlimit - purchaseCount;
			int purchaseableCount = 0;

			for (int j = 0; j < remainPurchaseCount; ++j )
			{
				if (totalCoin + shopData.purchaseNum > LordUserManager.instance.lordUser.eventCoin)
				{
					break;
				}
					
				totalCoin += shopData.purchaseNum;
				purchaseableCount += 1;
			}

			// Null entries add nothing, so the counts line up with the non-null items in list
			// order, using the same greedy fill as GetCoinToBuyShopItems.
			buyCount.Add(purchaseableCount);
		}

		return buyCount;
	}

	public List<ShopContentsData> GetAllShopItems()
	{
		return shopContentsDataList;
	}

	public bool isBuyAllShopItemsFinished()
	{
		for(int i = 0; i < shopContentsDataList.Count; ++i)
		{
			if(shopContentsDataList[i] == null)
			{
				continue;
			}

			int purchaseCount = LimitCountManager.instance.GetLimitCount(LimitCountType.ShopPurchaseCount, shopContentsDataList[i].shopId);

			// Any item still below its purchase limit means not finished; an empty list counts as
			// finished.
			if(purchaseCount < shopContentsDataList[i].purchasecountperlimit)
			{
				return false;
			}
		}

		//모두 구매했음.
		return true;
	}
	protected override void UpdateItemsAsDraggable(UIListItem item, int index)
	{
		NormalShopListItem script = item.Target.GetComponent<NormalShopListItem>();

		if(Global.IsInvalidValue(index) == true)
		{
			script.gameObject.SetActive(false);
			return;
		}

		// Indexes past the data hide the pooled row instead of leaving old content visible.
		if(index >= shopContentsDataList.Count)
		{
			script.gameObject.SetActive(false);
			return;
		}

		ShopContentsData itemData = shopContentsDataList[index];

		script.SetData(itemData);
		script.gameObject.SetActive(true);

		// Each row is recorded in scrollItems once, even though it is refreshed many times.
		if(false == scrollItems.Contains(item))
		{
			scrollItems.Add(item);
		}
	}
}
