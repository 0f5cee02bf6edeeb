/*
 * Fills a recycling scroll view with shop list rows. SetData keeps its own list of the rows and
 * sizes the view, then the view calls UpdateItem for each slot it shows.
 */
using UnityEngine;
using System.Collections.Generic;

public class IntegratedShopNormalList : MonoBehaviour
{	
	[SerializeField]		private UIScrollView2		scrollView;
	
	private GameObject						prefabElement;
	private List<UIListItem> 				listItems	= new List<UIListItem>();
	
	private List<ShopListTable>				dataList	= new List<ShopListTable>();

	public void SetData(ShopListTable[] data)
	{
		listItems.Clear();
		
		dataList		= new List<ShopListTable>(data);
		
		WidgetGUIPrefabs	widgetGUIPrefabs	= GUIManager.instance.GetWindow(WindowType.WidgetGUIPrefabs) as WidgetGUIPrefabs;
		prefabElement	= widgetGUIPrefabs.integratedShopNormalItem.gameObject;
		
		// After count and callback are set, ResetPosition and UpdateItemCallback redraw the slots
		// immediately.
		scrollView.Init(dataList.Count, UpdateItem, prefabElement, -1);
		scrollView.ResetPosition();
		scrollView.UpdateItemCallback();
	}

	protected void UpdateItem(UIListItem item, int index)
	{
		if (Global.IsInvalidValue(index))
		{
			item.Target.SetActive(false);
			return;
		}
		
		// Hides slots past the data: with 5 rows, index 5 and above are turned off.
		if (index >= dataList.Count)
		{
			item.Target.SetActive(false);
			return;
		}
		
		IntegratedShopNormalItem	element	= item.Target.GetComponent<IntegratedShopNormalItem>();
		element.SetData(dataList[index]);
		item.Target.SetActive(true);
		
		// listItems holds each bound slot once and is emptied by SetData.
		if (!listItems.Contains(item))
		{
			listItems.Add(item);
		}
	}
}
