using UnityEngine;
using System.Collections.Generic;

public class GachaShopButton : MonoBehaviour 
{
	[SerializeField]
	private			UILabel			titleLabel;
	[SerializeField]
	private			UISprite		ItemSprite;
	
	[SerializeField]
	private			GameObject		buyButtonObject;
	[SerializeField]
	private			GameObject		freeButtonObject;
	[SerializeField] 
	private 		UILabel			freeButtonLabel;
	[SerializeField]
	private			UISprite		priceSprite;
	[SerializeField]
	private			UILabel			priceLabel;	
	[SerializeField]
	private			GameObject		leftFreeParentObject;
	[SerializeField]
	protected		UILabel			leftFreeTitleLabel;
	[SerializeField]
	private			UILabel			leftFreeTimeLabel;	
	
	[SerializeField]
	private			GameObject		repurchaseObject;
	[SerializeField]
	protected 		UILabel			repurchaseTitleLabel;
	[SerializeField]
	protected 		UILabel			repurchaseLeftTimeLabel;	
	[SerializeField]
	protected 		GachaRankChoiseGUI	gachaRankChoiseGUI;
	
	protected		System.DateTime	repurchaseLeftTime;
	private			bool			isUpdateTime				= false;
	private			double			elpasedMilliSencondTime		= 0.0;
	
	private			ShopData		currentShopData;
	
	private			GachaType		currentType;
	
	private 		List<ShopData> 	shopDataList = new List<ShopData>();
	
	protected virtual void Awake() {
		EventGenerator.instance.OnShopBuyComplete += OnShopBuyComplete;
		
		EventGenerator.instance.OnShopEvent += OnShopEvent;	
		freeButtonLabel.text = StringTableManager.GetString( UIText.GachaShopFreeButton );
	}
	
	protected virtual void OnEnable() {
		UIEventListener.Get(gameObject).onClick += OnClickSelect;	
	}
	
	protected virtual void OnDisable() {
		UIEventListener.Get(gameObject).onClick -= OnClickSelect;	
	}
	
	protected virtual void OnDestroy() {
		EventGenerator.instance.OnShopBuyComplete -= OnShopBuyComplete;
		EventGenerator.instance.OnShopEvent -= OnShopEvent;	
	}
	
	void Update() {
		if(isUpdateTime == false) {
			return ;
		}
		
		bool isDirect;
		
		elpasedMilliSencondTime += Time.deltaTime * 1000.0;
		if(elpasedMilliSencondTime < 200.0) {
			return ;
		}
		elpasedMilliSencondTime = 0.0;
		repurchaseLeftTimeLabel.text = GameRule.instance.GetLeftTimeString(repurchaseLeftTime, out isDirect);
	}
	
	public void SetData(GachaType type) {
		currentType = type;
		
		var listData = ShopListTableManager.instance.GetDataByShopListID((int) type);
		
		titleLabel.text = listData.title;
		ItemSprite.atlas = AtlasManager.GetAtlasAsAtalsTableSprite(listData.icon);
		ItemSprite.spriteName = SpriteManager.GetSpriteAsAtlasTableDisplay(listData.icon);
		
		var data = ShopListTableManager.instance.GetDataByShopListType((int) type);
		if(data == null || data.Length <= 0) {
			return ;
		}
		
		//displayNumber가 있으면 그 값을 기준으로 정렬해서 쓴다
		System.Array.Sort(data, delegate(ShopListTable element1, ShopListTable element2) { return element1.displayNum.CompareTo(element2.displayNum); })	;
		
		var listDetailData = data[0];
		
		if(type != GachaType.Rainbow) {
			shopDataList = new List<ShopData>(System.Array.FindAll(ShopDataManager.instance.data, delegate(ShopData element){
						return element.tabId == listDetailData.shoplistId;
						}));
			
			currentShopData = shopDataList.Find(delegate(ShopData element){ return GetPrice(element) == 0; });
			if(currentShopData != null) {
				int purchaseCount = LimitCountManager.instance.GetLimitCount(LimitCountType.ShopPurchaseCount, currentShopData.shopId);
				int purchaseLimitCount = currentShopData.purchasecountperlimit;
				if(purchaseCount >= purchaseLimitCount) {
					currentShopData = shopDataList.Find(delegate(ShopData element){ return GetPrice(element) > 0; });
				}
			}
			else {
				currentShopData = shopDataList.Find(delegate(ShopData element){ return GetPrice(element) > 0; });
			}
			
			UpdateRepurchase(currentShopData);
			UpdatePrice(GetPriceType(currentShopData), GetPrice(currentShopData));
			
			repurchaseTitleLabel.text = StringTableManager.GetString( UIText.ShopHonorLeftTime );
			
		}
		else {
			//팔거 없으면 null
			currentShopData = null;
			
			for(int i = 0; i < data.Length; i++) {
				var tempData = data[i];
				
				var tempList = new List<ShopData>(System.Array.FindAll(ShopDataManager.instance.data, delegate(ShopData element){
					return element.tabId == tempData.shoplistId;
				}));
				
				var tempShopData = tempList.Find(delegate(ShopData element){ return GetPrice(element) == 0; });
				if(tempShopData == null) {
					continue;
				}
				
				int purchaseCount = LimitCountManager.instance.GetLimitCount(LimitCountType.ShopPurchaseCount, tempShopData.shopId);
				int purchaseLimitCount = tempShopData.purchasecountperlimit;
				if(purchaseCount >= purchaseLimitCount) {
					UpdateRepurchase(tempShopData, true);
					continue;
				}
				else {
					currentShopData = tempShopData;
					UpdateRepurchase(currentShopData, true);
					UpdatePrice(GetPriceType(currentShopData), GetPrice(currentShopData));
					
					return;
				}
			}
			
			if(currentShopData == null) {
				shopDataList = new List<ShopData>(System.Array.FindAll(ShopDataManager.instance.data, delegate(ShopData element){
						return element.tabId == listDetailData.shoplistId;
						}));
				
				//횟수 1회 남았으면 그거로 보여준다
				var tempShopData = shopDataList.Find(delegate(ShopData element){ return GetPrice(element) > 0 && element.count == 1; });
				if(tempShopData != null) {
					currentShopData = tempShopData;
				}
				else {
					currentShopData = shopDataList.Find(delegate(ShopData element){ return GetPrice(element) > 0; });
				}
				
				UpdatePrice(GetPriceType(currentShopData), GetPrice(currentShopData));
			}
			
			
			repurchaseTitleLabel.text = StringTableManager.GetString( UIText.GachaShopFreeLeftTime );
			
		}
		
	}
	private void UpdateRepurchase(ShopData data, bool isFree = false) {
		
		repurchaseObject.SetActive(false);
		leftFreeParentObject.SetActive(false);
		isUpdateTime = false;
		
		if(isFree) {
			LimitCountPeriodType limeCountPeriodType = (LimitCountPeriodType) data.purchaselimittype;
			int purchaseCount = LimitCountManager.instance.GetLimitCount(LimitCountType.ShopPurchaseCount, data.shopId);
			int purchaseLimitCount = data.purchasecountperlimit;
			
			if(purchaseCount >= purchaseLimitCount
				&& limeCountPeriodType != LimitCountPeriodType.Lifely
				&& limeCountPeriodType != LimitCountPeriodType.None) {
				leftFreeParentObject.SetActive(true);
				
				leftFreeTitleLabel.text = "free";
				isUpdateTime = true;
				elpasedMilliSencondTime = 0.0;
				repurchaseLeftTime = GameRule.instance.GetLimitTime(limeCountPeriodType);
			}	
			
		}
		else {
			LimitCountPeriodType limeCountPeriodType = (LimitCountPeriodType) data.purchaselimittype;
			int purchaseCount = LimitCountManager.instance.GetLimitCount(LimitCountType.ShopPurchaseCount, data.shopId);
			int purchaseLimitCount = data.purchasecountperlimit;
			
			if(purchaseCount >= purchaseLimitCount) {
				repurchaseObject.SetActive(true);
				if(limeCountPeriodType != LimitCountPeriodType.Lifely
					&& limeCountPeriodType != LimitCountPeriodType.None ) {
					leftFreeParentObject.SetActive(true);
					
					repurchaseTitleLabel.text = "repurchase";
					isUpdateTime = true;
					elpasedMilliSencondTime = 0.0;
					repurchaseLeftTime = GameRule.instance.GetLimitTime(limeCountPeriodType);
				}
			}
			
		}
	}
	
	private int GetPrice(ShopData data) {
		
		int price = 0;
		
		if(data.cashPrice >= 0) {
			price = data.cashPrice;
		}
		else if(data.gamecashPrice >= 0) {
			price = data.gamecashPrice;
		}
		else if(data.friendPrice >= 0) {
			price = data.friendPrice;
		}
		else if(data.coinPrice >= 0) {
			price = data.coinPrice;
		}
		else if(data.goldPrice >= 0) {
			price = data.goldPrice;
		}			
		
		return price;
	}
	
	private RewardType GetPriceType(ShopData data) {
		RewardType type = RewardType.None;
		
		if(data.cashPrice >= 0) {
			type = RewardType.RealCash;
		}
		else if(data.gamecashPrice >= 0) {
			type = RewardType.RedRuby;
		}
		else if(data.friendPrice >= 0) {
			type = RewardType.FriendshipPoint;
		}
		else if(data.coinPrice >= 0) {
			type = RewardType.Coin;
		}
		else if(data.goldPrice >= 0) {
			type = RewardType.Gold;
		}
		
		return type;
	}
	
	private void UpdatePrice( RewardType priceType, int price) {	
		
		buyButtonObject.SetActive(price > 0);
		freeButtonObject.SetActive(price <= 0);
		
		if(price > 0) {
			priceLabel.text = string.Format(StringTableManager.GetString(UIText.StatInteger), price);
			priceLabel.gameObject.SetActive(true);
			priceSprite.atlas = AtlasManager.GetAtlasRewardType(priceType);
			priceSprite.spriteName = SpriteManager.GetRewardType(priceType);
			priceSprite.gameObject.SetActive(true);
		}
	}
	
	
	protected virtual void OnClickSelect(GameObject go) {
		
		if(repurchaseObject.activeSelf) {
			SoundManager.PlayTouchSound(UITouchSoundType.ButtonCancel);	
		}
		else {
			SoundManager.PlayTouchSound(UITouchSoundType.ButtonOK);
			
			if(currentType == GachaType.Rainbow) {
				
				// 등급선택 팝업 오픈
				if(gachaRankChoiseGUI != null) {
					gachaRankChoiseGUI.Open();
				}
				
			}
			else if(currentType == GachaType.Gold) {
				
				// 메시지 보여준 후
				
				ShowPurchaseMessageBox(currentShopData.shopId, currentShopData.name, GetPrice(currentShopData), 
					
					(LimitCountPeriodType)currentShopData.purchaselimittype, currentShopData.purchasecountperlimit,
					currentShopData.sale);
				
			}
			else if(currentType == GachaType.Red) {
				
				// 메시지 보여준 후
				ShowPurchaseMessageBox(currentShopData.shopId, currentShopData.name, GetPrice(currentShopData), 
					(LimitCountPeriodType)currentShopData.purchaselimittype, currentShopData.purchasecountperlimit,
					currentShopData.sale);
			}
		}
	}
	
	private void ShowPurchaseMessageBox(int shopID, string shopName, int price, LimitCountPeriodType purchaseLimtType, int purchaseLimitCount, float sale) {
		if(purchaseLimtType != LimitCountPeriodType.None) {
			int purchaseCount = LimitCountManager.instance.GetLimitCount(LimitCountType.ShopPurchaseCount, currentShopData.shopId);
			if(purchaseLimtType == LimitCountPeriodType.Daily) {
				if(purchaseCount >= purchaseLimitCount) {
					ShopManager.instance.OpenShopMessageBox(OpenMessageBoxType.CompletedPopupGUI, null, StringTableManager.GetString( ShopPopupMessage.DailyPurchasedItem ) ); /// 구매 가능한 횟수가 남지 않아서 구매할 수 없습니다 
					return ;
				}
				else {
					ShopManager.instance.SetPotionCountData(1, price, price);
				}
			}
			
			if(ShopManager.instance.IsEnablePurchasePrice(currentShopData) == false) {
				return ;
			}
			
			string buyMessage = null;
			if(purchaseLimtType == LimitCountPeriodType.Daily) {
				buyMessage = string.Format( StringTableManager.GetString( ShopPopupMessage.BuyDailyLimitCount ),   shopName, purchaseCount, purchaseLimitCount );
			}
			else {
				buyMessage = string.Format( StringTableManager.GetString( ShopPopupMessage.BuyPeriodLimitCount ),   shopName, purchaseCount, purchaseLimitCount );
			}
			
			ServerResourceType serverResourceType = ServerResourceType.None;
			int getCount = 1;
			
			serverResourceType = EnumFunctions.instance.GetServerResourceType((ShopItemCategory)currentShopData.itemCategory);
			getCount = currentShopData.count;
			
			MessageBoxGUIIcon messageBox = GUIManager.instance.OpenAndReturnWindow(WindowType.MessageBoxGUIIcon) as MessageBoxGUIIcon;
			MessageBoxIconData messageBoxIconData = new MessageBoxIconData();
			messageBoxIconData.SetMessageBoxData(string.Empty, buyMessage, string.Format(StringTableManager.GetString(UIText.StatInteger), price), string.Empty, 
				SpriteManager.GetShopMoneyIconName(GetPriceType(currentShopData)),
				OnMessageBoxConfirmPurchase);
			messageBoxIconData.iconAtlas = priceSprite.atlas;
			messageBox.Show(messageBoxIconData);
		}
		else {
			
			if(ShopManager.instance.IsEnablePurchasePrice(currentShopData) == false) {
				return;
			}
			
			string buyMessage = string.Format( StringTableManager.GetString( ShopPopupMessage.BuyRebirthMaterialMonster ),   shopName );
			
			ServerResourceType serverResourceType = ServerResourceType.None;
			int getCount = 1;
			
			serverResourceType = EnumFunctions.instance.GetServerResourceType((ShopItemCategory)currentShopData.itemCategory);
			getCount = currentShopData.count;
			
			ShopManager.instance.OpenShopMessageBox(OpenMessageBoxType.NormalPopupGUI, new MessageBoxData.DelegateResultHanlder(OnMessageBoxConfirmPurchase), 
						buyMessage, string.Format(StringTableManager.GetString(UIText.StatInteger), price), string.Empty, 
						SpriteManager.GetShopMoneyIconName(GetPriceType(currentShopData)), 0, string.Empty, MessageBoxShowType.OK, null, null,
						null, null);
		}
	}
	
	public void OnMessageBoxConfirmPurchase(MessageBoxResult resoultType) {
		if(resoultType.resultType != MessageBoxResultType.OK) {
			return ;
		}
		
		TryPurchase( 1 );
	}
	
	private void TryPurchase(int purchaseCount)
	{
		// 구매 가능 여부 : 가격이 되는지?
		if(ShopManager.instance.IsEnablePurchasePrice( currentShopData ) == false) {
			return ;
		}
		
		if(currentShopData.category == (int) ShopItemCategory.Potion)
		{
			///	 포션 슬롯 꽉 참
			if(ShopManager.instance.IsCanPurchaseEquipment(false, 0) == false)
			{
#if UNITY_EDITOR
				Debug.Log("IsCanPurchaseEquipment == false");
#endif
				return ;
			}
		}
		
		NetworkManager.instance.SendShopBuy( currentShopData.shopId.ToString("X"), purchaseCount );
	}
	
	void OnShopBuyComplete(int shopID, Result_SHOP_BUY buyResult)
	{
	    //currentShopData는 구매코드
		if(currentShopData == null){ return; }
		// 코드 확인
		if( currentShopData.shopId != shopID ) {
			
			return ;
		}
		GUIManager.instance.SetActiveForDirect(false);
		
		ShopManager.instance.temporyItemSprietName = priceSprite.spriteName;
		ShopManager.instance.temporyPriceText = priceLabel.text;
		GachaManager.instance.StartDirection( currentShopData, OnRepurchaseGacha, buyResult, WindowType.GachaShop );
	}
	
	protected void OnRepurchaseGacha( )
	{
		TryPurchase( 1 );
	}	
	
	public void OnMessageBoxComplete(MessageBoxResult resoultType) {
		if(resoultType.resultType != MessageBoxResultType.OK) {
			return ;
		}
		
		if( GameApp.instance.gameSceneType == GameSceneType.Dungeon ) {
			GameStage.instance.ResurrectionShowMessageBoxWithCash();
			GUIManager.instance.CloseWindow( WindowType.MiniShop );
		}
	}
	
	private void OnShopEvent(ShopEvent shopEvent, int shopID, int itemID) {
		if(shopEvent != ShopEvent.Update) {
			return ;
		}
		
		if(currentShopData.shopId == shopID) {
			return ;
		}
		
		if(currentShopData.itemId != itemID) {
			return ;
		}
	}
}
