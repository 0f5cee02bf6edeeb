/*
 * Drives the event-shop entry of the integrated shop. SetData turns the button on only when a
 * coin-use event is valid and suggestion rows exist, and UpdateEventCoin then fills the banner and
 * the player's event-coin count. A click on an on button points the shop managers at the event
 * shop and requests the shop data list.
 */
using UnityEngine;

public class IntegratedShopEventButton : SpriteOnOff
{
	[SerializeField]		private UISprite		BGSprite;
	[SerializeField]		private UILabel			subLabel;
	[SerializeField]		private GameObject		badgeParentObject;
	[SerializeField]		private GameObject		newObject;
	[SerializeField]		private	GameObject[]	badgeObjects;
	[SerializeField]		private	UILabel			eventCoinTitleLabel;
	[SerializeField]		private	UISprite		eventCoinIconImage;
	[SerializeField]		private	UILabel			eventCoinCountLabel;
	
	private void OnEnable()	
	{
		UIEventListener.Get(this.gameObject).onClick	+= OnClickIntegratedShopEventButton;
	}
	
	private void OnDisable()
	{
		UIEventListener.Get(gameObject).onClick			-= OnClickIntegratedShopEventButton;
	}
	
	public void SetData(ShopSuggestionTable[] data)
	{
		bool	hasEventShopEvent = EventManager.instance.IsValidCoinUseEvent(CoinEventUseType.CoinEventUseShop);
		bool	hasEventEquipGradeEvent = EventManager.instance.IsValidCoinUseEvent(CoinEventUseType.CoinEventUseEquipGrade);

		// && binds tighter than ||, so the button is off when neither coin event is valid, or when
		// data is empty even with a valid event; data must be non-null because Length is read.
		if(hasEventShopEvent == false && hasEventEquipGradeEvent == false || data.Length <= 0)
		{	
			state = ButtonState.Off;
			SetLabel(StringTableManager.GetString(UIText.EventShopTitle));
			return;
		}
				
		state								= ButtonState.On;
		UpdateEventCoin(data);
	}
	
	/// <summary>
	/// Reads only data[0]; SetData calls this only after ruling out an empty array.
	/// </summary>
	void UpdateEventCoin(ShopSuggestionTable[] data)
	{
		SetLabel(data[0].title);			
		subLabel.text						= EventManager.instance.GetCoinEventFuncTime();
		BGSprite.atlas						= AtlasManager.GetAtlasAsAtalsTableSprite(data[0].image, string.Empty);
		BGSprite.spriteName					= SpriteManager.GetSpriteAsAtlasTableDisplay(data[0].image, string.Empty);
		
		eventCoinTitleLabel.text			= EventManager.instance.coinEventName;
		eventCoinIconImage.atlas			= AtlasManager.GetAtlasAsAtalsTableSprite(EventManager.instance.coinEventSprite, string.Empty);
		eventCoinIconImage.spriteName		= SpriteManager.GetSpriteAsAtlasTableDisplay(EventManager.instance.coinEventSprite, string.Empty);
		// The count is formatted with the StatInteger string, and the count unit string is
		// appended with no separator.
		string	countString					= string.Format(StringTableManager.GetString(UIText.StatInteger), LordUserManager.instance.lordUser.eventCoin);
		eventCoinCountLabel.text			= string.Format("{0}{1}", countString, StringTableManager.GetString(ShopPopupMessage.ItemNationalCount));
		
		newObject.SetActive(false);
	}	
	
	private void OnClickIntegratedShopEventButton(GameObject go)
	{
		if (state == ButtonState.Off)
			return;
	
		SoundManager.PlayTouchSound(UITouchSoundType.ButtonOK);
		
		// No window is opened here: the shop type and the coin-event tab are set before the
		// data-list request is sent.
		ShopSuggestionTableManager.instance.ShopType = ShopType.EventShop;
		ContentsShopManager.instance.SetOpenUITab(ShopContentMenuType.CoinEvent, 0, -1);
		
		NetworkManager.instance.SendShopDataList();				
	}
}
