/*
 * One tile in the normal shop list. SetData stores a ShopListTable row and shows its title, icon
 * and tag badges, and a click routes by that row's shoplistId. Ids 1500, 1600 and 1700 open their
 * own windows. Any other id selects the normal shop for that row and requests the shop data list.
 */
using UnityEngine;

public class IntegratedShopNormalItem : SpriteOnOff 
{
	[SerializeField]		private UISprite		shopIconSprite;
	[SerializeField]		private GameObject		newObject;
	[SerializeField]		private	GameObject		saleObject;
	[SerializeField]		private	GameObject		hotObject;
	
	/// <summary>
	/// Starts as an empty row, so a click before SetData still has a row to read.
	/// </summary>
	private ShopListTable 	_data = new ShopListTable();
	
	private void OnEnable()
	{
		UIEventListener.Get(this.gameObject).onClick	+= OnClickItem;
	}
	
	private void OnDisable()
	{
		UIEventListener.Get(gameObject).onClick			-= OnClickItem;
	}
	
	public void SetData(int id)
	{
		SetData(ShopListTableManager.instance.GetDataByShopListID(id));
	}
	
	public void SetData(ShopListTable shopListTable)
	{
		_data	= shopListTable;
		
		UpdateItem(_data);
	}
	
	private void UpdateItem(ShopListTable data)
	{
		SetLabel(data.title);
				
		shopIconSprite.atlas				= AtlasManager.GetAtlasAsAtalsTableSprite(data.icon, string.Empty);
		shopIconSprite.spriteName			= SpriteManager.GetSpriteAsAtlasTableDisplay(data.icon, string.Empty);
		
		newObject.SetActive(Global.IsValidValue(data.tagNew));
		hotObject.SetActive(Global.IsValidValue(data.tagHot));
		// Hot wins over sale: the sale badge shows only when tagSale is valid and tagHot is not.
		saleObject.SetActive(Global.IsValidValue(data.tagSale) && Global.IsInvalidValue(data.tagHot));
	}
	
	private void OnClickItem(GameObject go)
	{
		// Ignores clicks delivered for any other object.
		if (gameObject != go)
			return;
	
		SoundManager.PlayTouchSound(UITouchSoundType.ButtonOK);
		
		if (_data.shoplistId == 1500)
		{
			// This branch plays the popup sound after the OK sound above.
			SoundManager.PlayTouchSound(UITouchSoundType.Popup);
			
			EventGenerator.instance.UpdateGUI(GUIEventType.Create, WindowType.DailyCoocooPopupGUI);		
			GUIManager.instance.OpenWindow(WindowType.DailyCoocooPopupGUI);	
		}
		else if (_data.shoplistId == 1600)
		{
			GUIManager.instance.OpenWindow(WindowType.NewbieEvent);	
		}
		else if (_data.shoplistId == 1700)
		{
			EventGenerator.instance.UpdateGUI(GUIEventType.Create, WindowType.PayEventVIP);		
			GUIManager.instance.OpenWindow(WindowType.PayEventVIP);				
		}
		else
		{
			ShopSuggestionTableManager.instance.ShopType = ShopType.NormalShop;
			ShopManager.instance.ShopListTableID		 = _data.shoplistId;
			
			NetworkManager.instance.SendShopDataList();
		}
	}
}
