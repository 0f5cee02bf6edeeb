/*
 * Drives the gacha shop window. On each enable it refreshes the NPC text, the three purchase
 * buttons and the mileage gauges, and hooks the shared lord-info bar's close and home buttons and
 * the mileage button; disable undoes those hooks. The inventory-use subscription lasts for the
 * object's whole life, so using the matching item refreshes the window even while it is hidden.
 * The remaining handlers move the player to friend info, the expedition screen or the lobby, first
 * invoking any OnRemoveGachaGUIEvent subscribers.
 */
using UnityEngine;
using System.Collections.Generic;


public class GachaShopGUI : WindowGUI 
{
	[SerializeField]
	private		SpriteOnOff			uiMileageButton;
	
	[SerializeField]
	private	UISprite	npcSprite;
	[SerializeField]
	private	UILabel		npcLabel;
	
	[SerializeField]
	private		List<GachaShopButton>	gachaShopButtonList	= new List<GachaShopButton>();
	
	[SerializeField]
	private		List<UISlider>			mileageGaugeList	= new List<UISlider>();
	
	/// <summary>
	/// Callers add handlers here to be told when this window is left for friend info or the
	/// expedition screen.
	/// </summary>
	public delegate		void OnRemoveGachaGUIHandler();	
	public OnRemoveGachaGUIHandler OnRemoveGachaGUIEvent;
	
	
	protected override WindowType windowType { get { return (WindowType.GachaShop);} }
	
	protected override void Awake() {	
		EventGenerator.instance.OnUseInvenItemEvent += OnUseInvenItemEvent;
	}
	
	protected override void OnEnable() {
		// SetData runs on every enable, so prices, free counts and mileage are re-read each time
		// the window is shown.
		SetData();
		
		// 하단 메뉴
		LordInfoGUI lordInfoGUI = GUIManager.instance.GetWindow(WindowType.LordInfo) as LordInfoGUI;
		lordInfoGUI.OpenWindow();
		
		lordInfoGUI.InitAsMenu( MenuType.GachaShop );	    
		lordInfoGUI.AddOnCloseButtonInLordInfoEvent(OnExitButtonPressed);
		lordInfoGUI.OnHomeButtonInLordInfoEvent += OnHomeButtonPressed;
		
		UIEventListener.Get(uiMileageButton.gameObject).onClick += OnClickMileageButton;
		
		uiMileageButton.SetLabel( StringTableManager.GetString( UIText.GachaShopMaileage ) );
	}
	
	protected override void OnDisable() {
		LordInfoGUI lordInfoGUI = GUIManager.instance.GetWindow(WindowType.LordInfo) as LordInfoGUI;
		lordInfoGUI.SubOnCloseButtonInLordInfoEvent(OnExitButtonPressed);
		lordInfoGUI.OnHomeButtonInLordInfoEvent -= OnHomeButtonPressed;
		lordInfoGUI.CloseWindow();	  
		
		
		UIEventListener.Get(uiMileageButton.gameObject).onClick -= OnClickMileageButton;
	}
	
	protected override void OnDestroy() {
		EventGenerator.instance.OnUseInvenItemEvent -= OnUseInvenItemEvent;
	}
	
	public void SetData() {
	    // Three shop list IDs are tried in order, and the first one found supplies the NPC image
	    // and text.
	    var data = ShopListTableManager.instance.GetDataByShopListID(1430);		
		if( data == null ) { data = ShopListTableManager.instance.GetDataByShopListID(1420); }
		if( data == null ) { data = ShopListTableManager.instance.GetDataByShopListID(1410);}
		npcSprite.atlas = AtlasManager.GetAtlasAsAtalsTableSprite(data.npcImage);
		npcSprite.spriteName = SpriteManager.GetSpriteAsAtlasTableDisplay(data.npcImage);
		npcLabel.text = data.desText;
		
		// List position fixes the gacha type: index 0 is Red, 1 is Rainbow and 2 is Gold. With
		// fewer than three buttons, no button is set up.
		if(gachaShopButtonList.Count >= 3) {	
			gachaShopButtonList[0].SetData(GachaType.Red);
			gachaShopButtonList[1].SetData(GachaType.Rainbow);
			gachaShopButtonList[2].SetData(GachaType.Gold);
			
		}
		
		//////////////////////////////////////////////////////////////////////////////////
		// 마일리지
		
		for(int i = 0; i < 3; i++) {
			// Every gauge is hidden first; the loop below re-shows them one by one. This needs at
			// least three sliders in mileageGaugeList.
			mileageGaugeList[i].gameObject.SetActive(false);
		}
		
		int minimumMileage = 0;
		for(int i = 0; i < 3; i++) {
			mileageGaugeList[i].gameObject.SetActive(true);
			// Each gauge fills the span between the previous tier's maximum and its own. With tier
			// maxima 100, 300 and 600 and a current mileage of 200: gauge 0 gets min(200/100, 1) =
			// 1; gauge 1 gets (200-100)/(300-100) = 0.5, and the loop stops. Gauge 2 stays hidden.
			mileageGaugeList[i].value = Mathf.Min((float)(MileageRewardManager.instance.currentMileage - minimumMileage)/(float)(MileageRewardManager.instance.GetMaxMileage(i) - minimumMileage), 1.0f);
			
			minimumMileage = MileageRewardManager.instance.GetMaxMileage(i);
			// The loop stops at the first gauge that is not full, so later tiers stay hidden until
			// the earlier ones are complete.
			if(mileageGaugeList[i].value < 1.0f) {
				break;
			}
		}
		
	}
	
	public override bool OpenWindow() {
		EventGenerator.instance.UpdateShopOpenComplete();
		return base.OpenWindow();
	}
	
	/// <summary>
	/// Closes the icon, count and complete message boxes that a purchase on this screen may have
	/// left open, then the window itself.
	/// </summary>
	public override bool CloseWindow() {
		GUIManager.instance.CloseWindow(WindowType.MessageBoxGUIIcon);
		GUIManager.instance.CloseWindow(WindowType.MessageBoxGUICount);
		GUIManager.instance.CloseWindow(WindowType.MessageBoxGUIComplete);
		return base.CloseWindow();
	}
	
	public void RemoveGachGUIEvnet() {
		if( TutorialManager.instance.curTutorialState == TutorialNumbering.FreeShopEquipGacha )
		{
			ShopManager.instance.ProcessEventOpen();
		}
		// Passing the delegate as both arguments to RemoveAll strips every subscriber, which
		// leaves the field null.
		OnRemoveGachaGUIEvent = (OnRemoveGachaGUIHandler) System.Delegate.RemoveAll( OnRemoveGachaGUIEvent, OnRemoveGachaGUIEvent );
	}
	
	
	public void OnMovePageFriendInfo(MessageBoxResult result)
	{
		if(result.resultType == MessageBoxResultType.Cancel){
			return;
		}
		
		if( OnRemoveGachaGUIEvent != null ) {
			OnRemoveGachaGUIEvent();
		}
		
		GUIManager.instance.CloseWindow( WindowType.GachaShop );
		GUIManager.instance.OpenWindow( WindowType.FriendInfo );
		GUIManager.instance.CloseWindow( WindowType.MainLobby );
		
		// Unsubscribing before subscribing keeps one registration even if this handler runs
		// several times.
		EventGenerator.instance.OnFriendBackEvent -= OnMoveLobbyPage;
		EventGenerator.instance.OnFriendBackEvent += OnMoveLobbyPage;
	}	
	
	public void OnMoveExpeditionGUI(MessageBoxResult result) {
		if(result.resultType == MessageBoxResultType.Cancel) {
			return;
		}
		
		if(! GameRule.CanOpenMenuByDungeonClear( MenuLockType.Expedition )) {
			AlarmManager.instance.AlarmClientMessage(StringTableManager.GetString(MenuLockType.Expedition));
 			return ;
		}
		
		if( OnRemoveGachaGUIEvent != null ) {
			OnRemoveGachaGUIEvent();
		}
		
		GUIManager.instance.CloseWindow( WindowType.GachaShop );
		
		
		GUIManager.instance.OpenWindow( WindowType.Expedetion );
		
		GUIManager.instance.CloseWindow( WindowType.MainLobby );
	}	
	
	public void OnMoveLobbyPage(FriendMenuTransferType transferType){
		
		
		GUIManager.instance.OpenWindow( WindowType.MainLobby );
		
		// The handler unsubscribes itself, so the lobby opens once per trip to friend info.
		EventGenerator.instance.OnFriendBackEvent -= OnMoveLobbyPage;
	}
    private void OnClickMileageButton(GameObject go) {
		// Reacts only to clicks on the mileage button's own object.
		if(uiMileageButton.gameObject != go) {
			return ;
		}
		
		GUIManager.instance.OpenWindow(WindowType.GachaMileagePopupGUI);
	}
	
	private void OnExitButtonPressed()
	{
        CloseWindow();
        GUIManager.instance.OpenWindow(WindowType.MainLobby);
	}
	
	private void OnUseInvenItemEvent(ItemInfo itemInfo) {
		// Only one item code, compared after hex conversion, triggers a refresh; other items are
		// ignored.
		if(DataFunc.ConvertHexU32(itemInfo.item_code) != 2424833) {
			return ;
		}
		
		SetData();
	}
	
	private void OnHomeButtonPressed()
	{
        CloseWindow();
        GUIManager.instance.OpenWindow(WindowType.MainLobby);
	}
}
