/*
 * Main integrated-shop window. Initialize pulls the shop tables, filters and sorts them, and hands
 * them to the normal list, banner list, event button, package button and recommend panel. It runs
 * on enable, after a completed purchase and on a ShopMainReposition GUI event, so every child is
 * rebuilt from fresh table data. Opening and closing the window also opens and closes the LordInfo
 * bar, whose close and home buttons are tied to OnExitButtonPressed.
 */
using UnityEngine;

public class IntegratedShopGUI : WindowGUI
{
	[SerializeField]		private IntegratedShopPackageButton		integratedShopPackageButton;
	[SerializeField]		private IntegratedShopEventButton		integratedShopEventButton;
	[SerializeField]		private IntegratedShopNormalList		integratedShopNormalList;
	[SerializeField]		private IntegratedShopBannerList		integratedShopBannerList;
	[SerializeField]		private ShopRecommendGUI				shopRecommendGUI;
	
	[SerializeField]		protected	UISprite				_uiSpriteZoomParent;	// 확대 기준이 될 스프라이트 쿼리
	protected				UISprite								uiSpriteZoomParent			{ get { return _uiSpriteZoomParent; } }
	
	protected override void OnEnable() 
	{
		base.OnEnable();
		
		Initialize();
		
		EventGenerator.instance.OnShopBuyComplete	+= OnPackageProductBuyComplete;
		EventGenerator.instance.OnGUIEvent			+= OnGUIEvent;
		
		WindowZoomInit();
	}
	
	protected override void OnDisable()
	{
		base.OnDisable();

		// If no EventGenerator instance exists, the handlers are not removed.
		if (EventGenerator.instance != null)
		{
			EventGenerator.instance.OnShopBuyComplete	-= OnPackageProductBuyComplete;
			EventGenerator.instance.OnGUIEvent			-= OnGUIEvent;
		}
	}
	
	public void Initialize()
	{
		ShopListTable[]	shopList1	= ShopListTableManager.instance.GetDataByShopListType(0);
		
		// Rows are dropped in three cases: 1600 when the newbie icon is hidden, 1500 when every
		// Coocoo gift is bought and none is renewable, and 1700 when no accumulate payment event
		// is enabled. Every other id stays.
		shopList1					= System.Array.FindAll<ShopListTable>(shopList1, (ShopListTable element) =>
		{
			// 뉴비 이벤트
			if (element.shoplistId == 1600 && GameRule.instance.IsShowNewbieIcon() == false)
			{
				return false;
			}

			// 까꾸문 데일리 쿠폰
			if (element.shoplistId == 1500)	
			{
				if (LordUserManager.instance.lordUser.IsCoocooGiftPurchasedAll() && !LordUserManager.instance.lordUser.IsCoocooGiftRenewable())
				{
					return false;
				}
			}
			
			if (element.shoplistId == 1700)	
			{
				if (EventManager.instance.GetEnablePaymentEvent(PaymentEventType.Accumlate) == null)	
				{
					return (false);
				}
			}
			
			return true; 
		});
		
		// Sorts ascending by displayNum, so 3,1,2 becomes 1,2,3. Array.Sort is unstable, so rows
		// with equal displayNum may come out in any order.
		System.Array.Sort<ShopListTable>(shopList1, (ShopListTable element1, ShopListTable element2)=> 
		{
			return element1.displayNum.CompareTo(element2.displayNum);
		});
			
		integratedShopNormalList.SetData(shopList1);	
		
		ShopSuggestionTable[]	shopList2	= ShopSuggestionTableManager.instance.GetDataByType(0);
		
		System.Array.Sort<ShopSuggestionTable>(shopList2, (ShopSuggestionTable element1, ShopSuggestionTable element2)=> 
		{
			return element1.displayNum.CompareTo(element2.displayNum);
		});
		
		integratedShopBannerList.SetData(shopList2);
		
		// Suggestion type 0 feeds the banners, type 2 the event button and type 1 the package
		// button.
		ShopSuggestionTable[] eventList = ShopSuggestionTableManager.instance.GetDataByType(2);
		integratedShopEventButton.SetData(eventList);
		
		// Reset to -1 before the package button is filled.
		PackagePopUpTableManager.instance.PackagePopUpTableID = -1;
		
		ShopSuggestionTable[] packageList = ShopSuggestionTableManager.instance.GetDataByType(1);
		integratedShopPackageButton.SetData(packageList);
		
		shopRecommendGUI.InitShop(ShopDataTabMenu.None);
	}
	
	public override bool OpenWindow()
	{
		bool result = base.OpenWindow();
		
		LordInfoGUI	lordInfoGUI	= GUIManager.instance.GetWindow(WindowType.LordInfo) as LordInfoGUI;
		lordInfoGUI.OpenWindow();
		lordInfoGUI.InitAsMenu(MenuType.Shop);
		// CloseWindow removes both handlers with an equal delegate, so each open needs a matching
		// close to keep a single subscription.
		lordInfoGUI.AddOnCloseButtonInLordInfoEvent(new LordInfoGUI.OnCloseButtonInLordInfoHandler(OnExitButtonPressed));
		lordInfoGUI.OnHomeButtonInLordInfoEvent	+= OnExitButtonPressed;
		
		// Keeps x and y and moves the window to z -1000.
		transform.localPosition = new Vector3(transform.localPosition.x, transform.localPosition.y, -1000f);
		
		EventGenerator.instance.UpdateShopOpenComplete();
		
		return result;
	}
	
	public override bool CloseWindow()
	{
		LordInfoGUI	lordInfoGUI	= GUIManager.instance.GetWindow(WindowType.LordInfo) as LordInfoGUI;
		lordInfoGUI.SubOnCloseButtonInLordInfoEvent(new LordInfoGUI.OnCloseButtonInLordInfoHandler(OnExitButtonPressed));
		lordInfoGUI.OnHomeButtonInLordInfoEvent	-= OnExitButtonPressed;
		
		lordInfoGUI.CloseWindow();
		
		return base.CloseWindow();
	}
	
	/// <summary>
	/// CloseWindow first unhooks and closes the LordInfo bar, then the main lobby is opened.
	/// </summary>
	private void OnExitButtonPressed()
	{
		CloseWindow();
		GUIManager.instance.OpenWindow(WindowType.MainLobby);
	}
	
	private void OnPackageProductBuyComplete(int shopId, Result_SHOP_BUY buyResult)
	{
		Initialize();
	}
	
	private void OnGUIEvent(GUIEventType guiEvent, WindowType windowType)
	{
		switch (guiEvent)
		{
			case GUIEventType.ShopMainReposition		: Initialize(); break;
			
			default										: break;
		}
	}
	
	public void WindowZoomInit()
	{
		// Does nothing without a zoom sprite. Otherwise it anchors the sprite to the object found
		// at GUI/GameGUI/Camera with all offsets zero.
		if(uiSpriteZoomParent != null)
		{
			uiSpriteZoomParent.SetAnchor(GameObject.Find(@"GUI/GameGUI/Camera"), 0, 0, 0, 0);
		}		
	}
}
