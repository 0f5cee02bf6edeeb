/*
 * Package-shop entry button used in the integrated shop through SetData and in the main lobby
 * through SetDateMainLobby. In the shop it turns on only when a type-13 package popup passes its
 * show conditions. In the lobby it is on whenever rows exist, and it shows a new badge until it is
 * clicked on the current UTC day. A click switches to the package shop, requests the data list and
 * stores today's day in GameConfig.giftDay. It then closes the main lobby window once the
 * shop-open event fires.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class IntegratedShopPackageButton : SpriteOnOff
{
	[SerializeField]		private UISprite		BGSprite;
	[SerializeField]		private UILabel			subLabel;
	[SerializeField]		private GameObject 		newObject;
	
	ShopSuggestionTable _data = new ShopSuggestionTable();
	
	private void OnEnable()	
	{
		UIEventListener.Get(this.gameObject).onClick	+= OnClickIntegratedShopPackageButton;
	}
	
	private void OnDisable()
	{
		UIEventListener.Get(gameObject).onClick			-= OnClickIntegratedShopPackageButton;
	}
	
	public void SetData(ShopSuggestionTable[] data)
	{
		SetOffLabel(StringTableManager.GetString(UIText.PackageShopTitle));
				
		if(data.Length <= 0)
		{	
			state = ButtonState.Off;
			return;
		}
		
		// Stays off unless the scan below finds a qualifying popup. The on label, description and
		// background come from data[0] either way.
		state								= ButtonState.Off;
		_data								= data[0];
		SetOnLabel(_data.title);
		subLabel.text						= _data.desText;
		BGSprite.atlas						= AtlasManager.GetAtlasAsAtalsTableSprite(data[0].image, string.Empty);
		BGSprite.spriteName					= SpriteManager.GetSpriteAsAtlasTableDisplay(data[0].image, string.Empty);
				
		PackagePopUpTable[] popTables		= PackagePopUpTableManager.instance.GetDatasInPackageShop();
		PackageEventControl packageControl	= null;
		PackagePopUpTable packageTable		= null;
		
		// Any type-13 popup that has control data and passes its condition turns the button on.
		// The first such popup whose first product has iconTag 1 shows the new badge and ends the
		// scan. Otherwise the badge is hidden and the scan continues. If nothing matches,
		// newObject is left unchanged.
		foreach (PackagePopUpTable popTable in popTables)
		{
			packageControl = PackageEventControlManager.GetData(popTable.popupId);
			
			if (packageControl != null)
			{
				PackageShopManager.PopupShowData		data2 = PackageShopManager.instance.GetPopupShowDataWithReset(packageControl);
				
				if (PackageShopManager.instance.IsPassedPackageShopCondition(data2, packageControl))
				{
					packageTable = PackagePopUpTableManager.GetData(popTable.popupId);

					if (packageTable != null && packageTable.popupType == 13)
					{
						state = ButtonState.On;
					
						List<PackageProductData>	datas	= PackageShopManager.instance.GeneratePackageProductDatas(packageTable.packagegroupId);
		
						if(datas.Count > 0 && datas[0].packageShopData.iconTag == 1)
						{
							newObject.SetActive(true);						
							return;
						}
											
						newObject.SetActive(false);
					}
				}
			}
		}
	}
	
	public void SetDateMainLobby(ShopSuggestionTable[] data)
	{
		SetOffLabel(StringTableManager.GetString(MenuType.PackagesGroup));

		if(data.Length <= 0)
		{	
			gameObject.SetActive(false);
			return;
		}
		
		gameObject.SetActive(true);
		state								= ButtonState.On;
		
		SetOnLabel(StringTableManager.GetString(MenuType.PackagesGroup));
		
		DateTime	nowTime					= UtilFunc.GetUtcNow();
		int			shopTime				= GameConfig.instance.giftDay;
		
		// Compares only the day of the month. With giftDay -1, or giftDay 14 on the 15th, the
		// badge shows; giftDay 15 on the 15th hides it.
		if(shopTime == -1 || shopTime != nowTime.Day)
		{
			newObject.SetActive(true);
		}
		else
		{
			newObject.SetActive(false);
		}
	}
	
	public void OnClickIntegratedShopPackageButton(GameObject go)
	{
		if (state == ButtonState.Off)
			return;
	
		SoundManager.PlayTouchSound(UITouchSoundType.ButtonOK);
		
		// Removing before adding keeps one subscription across repeated clicks.
		EventGenerator.instance.OnShopOpenComplete -= OnShopOpenComplete;
        EventGenerator.instance.OnShopOpenComplete += OnShopOpenComplete;

		ShopSuggestionTableManager.instance.ShopType = ShopType.PackageShop;
		PackagePopUpTableManager.instance.PackagePopUpTableID = -1;
		NetworkManager.instance.SendShopDataList();

		DateTime nowTime	= UtilFunc.GetUtcNow();
		// Hides the lobby new badge for the rest of this UTC day.
		GameConfig.instance.giftDay = nowTime.Day;
	}
	
    private void OnShopOpenComplete()
    {
        // One-shot handler: it unsubscribes itself before closing the lobby.
        if (EventGenerator.instance != null)
            EventGenerator.instance.OnShopOpenComplete -= OnShopOpenComplete;

		MainLobbyGUI	mainLobbyGUI	= GUIManager.instance.GetWindow(WindowType.MainLobby) as MainLobbyGUI;
		
		if (mainLobbyGUI != null)
		{
			mainLobbyGUI.CloseWindow();
		}
    }
}
