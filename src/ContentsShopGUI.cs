/*
 * Hosts the honor shop as a tabbed window where the tab button at index i pairs with
 * shopListGUI[i]. Both arrays must line up, and shopListGUI needs at least as many entries as
 * tabButton. Opening also opens the LordInfo window as the menu bar and hooks its close and home
 * events; closing unhooks them and closes that window first. Selecting a tab turns its button On
 * and activates and initializes its list, while every other tab is turned Off and hidden.
 */
using UnityEngine;

public class ContentsShopGUI : WindowGUI
{
	[SerializeField] private SpriteOnOff[] tabButton;
	[SerializeField] private ContentsShopListGUI[] shopListGUI;
	[SerializeField] private UILabel coocooScript;
	[SerializeField] private GameObject localizeBarGameObject;

	// rightbutton
	[SerializeField] private SpriteOnOff showSpecialTradeLowButton;
	[SerializeField] private SpriteOnOff showPurchaseTradeLowButton;
	[SerializeField] private SpriteOnOff showOwendGoodsButton;

	/// <summary>
	/// -1 until the first SelectTab, so no tab click matches it before the window has opened.
	/// </summary>
	private int selectedTabIndex = -1;
	
	protected override void Awake()
	{
		// Only the first tab gets a localized label here.
		tabButton[0].SetLabel( StringTableManager.GetString( UIText.ShopHonorShop) );
		coocooScript.text = StringTableManager.GetString(UIText.ShopHonorCoocooScrip);
		showSpecialTradeLowButton.SetLabel(StringTableManager.GetString(UIText.ShowSpecialTradeLow));
		showPurchaseTradeLowButton.SetLabel(StringTableManager.GetString(UIText.ShowPurchaseTradeLow));
		showOwendGoodsButton.SetLabel(StringTableManager.GetString(UIText.OwnProperty));
		localizeBarGameObject.SetActive(false);
	}

	protected override void OnEnable ()
	{
		for(int i = 0; i < tabButton.Length; ++i)
		{
			UIEventListener.Get(tabButton[i].gameObject).onClick += OnClickTab;
		}

		UIEventListener.Get(showSpecialTradeLowButton.gameObject).onClick += OnClickShowSpecialTradeLowButton;
		UIEventListener.Get(showPurchaseTradeLowButton.gameObject).onClick += OnClickShowPurchaseTradeLowButton;
		UIEventListener.Get(showOwendGoodsButton.gameObject).onClick += OnClickShowOwendGoodsButton;
	}

	protected override void OnDisable()
	{
		for(int i = 0; i < tabButton.Length; ++i)
		{
			if(tabButton[i] != null)
			{
				UIEventListener.Get(tabButton[i].gameObject).onClick -= OnClickTab;
			}
		}

		if (showSpecialTradeLowButton != null)
		{
			UIEventListener.Get(showSpecialTradeLowButton.gameObject).onClick -= OnClickShowSpecialTradeLowButton;
		}

		if (showPurchaseTradeLowButton != null)
		{
			UIEventListener.Get(showPurchaseTradeLowButton.gameObject).onClick -= OnClickShowPurchaseTradeLowButton;
		}

		if (showOwendGoodsButton != null)
		{
			UIEventListener.Get(showOwendGoodsButton.gameObject).onClick -= OnClickShowOwendGoodsButton;
		}
	}

	public override bool OpenWindow()
	{
		LordInfoGUI window = GUIManager.instance.GetWindow (WindowType.LordInfo) as LordInfoGUI;
		window.OpenWindow ();
		window.InitAsMenu (MenuType.PVPHonorShop);
		// The LordInfo close button closes this window too; CloseWindow removes this handler and
		// the home handler.
		window.AddOnCloseButtonInLordInfoEvent (OnExitButtonPressed);
		window.OnHomeButtonInLordInfoEvent += OnHomeButtonPressed;

        bool result = base.OpenWindow();
		// Tab 0 is selected after base.OpenWindow on every open, so reopening always returns to
		// the first tab.
		SelectTab(0);
		ContentsShopManager.instance.SetOpenUITab(ShopContentMenuType.None, 0, -1);
		return result;
	}

	public override bool CloseWindow()
	{
		LordInfoGUI window = GUIManager.instance.GetWindow (WindowType.LordInfo) as LordInfoGUI;

		if(null != window)
		{
			window.SubOnCloseButtonInLordInfoEvent (OnExitButtonPressed);
			window.OnHomeButtonInLordInfoEvent -= OnHomeButtonPressed;
			window.CloseWindow();
		}

		return base.CloseWindow();
	}

	private void SelectTab(int index, int startItemID=-1)
	{
		selectedTabIndex = index;

		for(int i = 0; i < tabButton.Length; ++i)
		{
			if((int)selectedTabIndex == i)
			{
				tabButton[i].state = ButtonState.On;
				shopListGUI[i].gameObject.SetActive( true );
				// The second argument is the tab index plus one, so tab 0 initializes its list
				// with 1.
				shopListGUI[i].InitShop( 1, selectedTabIndex + 1 );
			}
			else
			{
				tabButton[i].state = ButtonState.Off;
				shopListGUI[i].gameObject.SetActive( false );
			}
		}
	}

	private void OnExitButtonPressed()
	{
		CloseWindow();
	}

	private void OnHomeButtonPressed()
	{
	}

	#region Event Message Function

	public void OnClickTab(GameObject go)
	{
		for(int i = 0; i < tabButton.Length; ++i)
		{
			if(tabButton[i].gameObject == go)
			{
				// Clicking the tab already shown returns without sound or a reload.
				if(selectedTabIndex == i)
					return;

				SoundManager.PlayTouchSound(UITouchSoundType.ButtonOK);
				SelectTab(i);
				break;
			}
		}
	}

	/// <summary>
	/// This button and the purchase-trade one only play the touch sound.
	/// </summary>
	public void OnClickShowSpecialTradeLowButton(GameObject go)
	{
		SoundManager.PlayTouchSound(UITouchSoundType.ButtonOK);
	}

	public void OnClickShowPurchaseTradeLowButton(GameObject go)
	{
		SoundManager.PlayTouchSound(UITouchSoundType.ButtonOK);
	}

	public void OnClickShowOwendGoodsButton(GameObject go)
	{
		SoundManager.PlayTouchSound(UITouchSoundType.ButtonOK);
		GUIManager.instance.OpenWindow(WindowType.OwnProperty);
	}
    #endregion // Event Message Function
}
