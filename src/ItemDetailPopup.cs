/*
 * Shows one item's icon, name and description for an item id. UpdateDisplay loads the item and
 * creates the icon on first use. It then fills the labels and opens the window itself, so callers
 * only pass the id. Enabling binds the close and OK buttons and the background, and pushes two
 * popup actions to InputController; disabling undoes each of these.
 */
using UnityEngine;

public class ItemDetailPopup : WindowGUI
{
	public delegate void OnDungeonSearchHandler();
	public event OnDungeonSearchHandler OnDungeonSearchEvent;

	[SerializeField] private GameObject iconParent;
	[SerializeField] private UILabel itemNameLabel;
	[SerializeField] private UILabel descriptionLabel;
	[SerializeField] private UIButton closeButton;
	[SerializeField] private UIButton OkButton;
	
	[SerializeField] private UISprite uiBackground;

	
	/// <summary>
	/// Created on the first UpdateDisplay call and reused afterwards.
	/// </summary>
	private PortraitIconAsItem itemIcon;
	private Item curItemData;
	private int materialDungeonID = -1;

	protected override void Awake()
	{
		if(OkButton != null)
		{
			OkButton.titleText = StringTableManager.GetString(UIText.OK);
		}
	}

	protected override void OnEnable()
	{
		if( GUIManager.instance != null )
		{
			if( GUIManager.instance.IsOpen( WindowType.EquipmentDivert ) )
			{
				EventGenerator.instance.UpdateEquipInventory( EquipInventoryEventType.OpenMessageBox, -1, true );
			}
		}
		
		// Two popup actions are pushed: OnClickOKButton first, then OnClickClose. OnDisable
		// removes both by the same methods.
		InputController.instance.PushPopup(OnClickOKButton, false);
		
		if(closeButton != null)
		{
			UIEventListener.Get(closeButton.gameObject).onClick += OnClickClose;
		}

		if(OkButton != null)
		{
			UIEventListener.Get(OkButton.gameObject).onClick += OnClickOKButton;
		}

		InputController.instance.PushPopup(OnClickClose, false);

		if(uiBackground != null)
		{
			UIEventListener.Get(uiBackground.gameObject).onClick += OnClickClose;
		}
	}

	protected override void OnDisable()
	{
		if( GUIManager.instance != null )
		{
			if( GUIManager.instance.IsOpen( WindowType.EquipmentDivert ) )
			{
				EventGenerator.instance.UpdateEquipInventory( EquipInventoryEventType.CloseMessageBox, -1, true );
			}
		}
		
		// This removal has no null check on InputController, unlike the OnClickClose removal
		// below.
		InputController.instance.RemoveAtPopupAction(OnClickOKButton);
		
		if(closeButton != null)
		{
			UIEventListener.Get(closeButton.gameObject).onClick -= OnClickClose;
		}

		if(OkButton != null)
		{
			UIEventListener.Get(OkButton.gameObject).onClick -= OnClickOKButton;
		}
		
		if(InputController.instance != null)
		{
			InputController.instance.RemoveAtPopupAction(OnClickClose);
		}

		if(uiBackground != null)
		{
			UIEventListener.Get(uiBackground.gameObject).onClick -= OnClickClose;
		}
	}

	/// <summary>
	/// The call order matters: CreateIcon must run before UpdateInfo, because UpdateInfo uses
	/// itemIcon in both of its branches.
	/// </summary>
	public void UpdateDisplay(int itemDataID)
	{
		curItemData = ItemManager.GetItem(itemDataID);
		CreateIcon();
		UpdateInfo();

		OpenWindow();
	}

	private void CreateIcon()
	{
		// An icon that already exists is kept, so repeated calls do not create duplicate icon
		// objects under iconParent.
		if(itemIcon != null)
		{
			return;
		}
		
		WidgetGUIPrefabs widgetGUIPreFabs = GUIManager.instance.GetWindow(WindowType.WidgetGUIPrefabs) as WidgetGUIPrefabs;
		PortraitIconAsItem iconPrefab = widgetGUIPreFabs.itemIconPrefab;
		itemIcon = Instantiate(iconPrefab) as PortraitIconAsItem;
		UtilFunc.SetTransform (itemIcon.gameObject, iconParent.transform, iconPrefab.transform);
		// Centres the new icon on iconParent after copying the prefab's transform settings.
		itemIcon.transform.localPosition = Vector3.zero;
	}
	
	private void UpdateInfo()
	{
		// When no item is loaded, the icon is reset with the no-argument UpdateDisplay and both
		// labels are emptied.
		if(curItemData == null)
		{
			itemIcon.UpdateDisplay();
			descriptionLabel.text = string.Empty;
			itemNameLabel.text = string.Empty;
			return;
		}
		
		// The icon shows the loaded item with a count of 1.
		itemIcon.UpdateDisplay(curItemData, 1);
		itemNameLabel.text = curItemData.name;
		descriptionLabel.text = curItemData.desc;
	}
	
	private void OnClickClose(GameObject go)
	{
		SoundManager.PlayTouchSound(UITouchSoundType.ButtonCancel);
		
		CloseWindow();
	}

	private void OnClickOKButton(GameObject go)
	{
		SoundManager.PlayTouchSound(UITouchSoundType.ButtonOK);

		CloseWindow();
	}
}
