/*
 * Rebuilds a wrapping banner carousel from an array of suggestion rows and keeps the pagination
 * dots matched to the current page.
 */
using UnityEngine;
using System.Collections.Generic;

public class IntegratedShopBannerList : MonoBehaviour 
{
	[SerializeField]
	private		CustomWrapContent			wrapContent;
	[SerializeField]
	private		SpriteOnOffGroup			pagenation;

	private		List<IntegratedShopBannerItem>	listItems = new List<IntegratedShopBannerItem>();

	private		List<ShopSuggestionTable>		dataList = new List<ShopSuggestionTable>();
	
	private void OnDisable()
	{
		// Clears the page callback while disabled; SetData installs it again.
		wrapContent.updatePageDelegate = null;
	}	
		
	public void SetData( ShopSuggestionTable[] data )
	{
		// Old banners are destroyed first, so repeated SetData calls do not stack up children.
		listItems.Clear();
		wrapContent.DestroyAllChildObject();
		dataList = new List<ShopSuggestionTable>(data);

		for(int i = 0; i < dataList.Count; i++) {
			MakeBanner(dataList[i]);
		}
		
		wrapContent.SortAlphabetically();
		wrapContent.WrapContent();

		// Looping is enabled only when there is more than one banner.
		wrapContent.isLoop = dataList.Count > 1;
		wrapContent.updatePageDelegate = pagenation.SetOn;

		pagenation.SetGroup(dataList.Count, 0);
	}

	private void MakeBanner( ShopSuggestionTable data )
	{
		var guiPrefabs = GUIManager.instance.GetWindow(WindowType.WidgetGUIPrefabs) as WidgetGUIPrefabs;

		// suggestionImageType 0 uses the first banner prefab, and any other value uses the second.
		if( data.suggestionImageType == 0)
		{ 
			listItems.Add(NGUITools.AddChild(wrapContent.gameObject, guiPrefabs.IntegratedShopBannerItem00.gameObject).GetComponent<IntegratedShopBannerItem>() );
		}
		else
		{
			listItems.Add(NGUITools.AddChild(wrapContent.gameObject, guiPrefabs.IntegratedShopBannerItem01.gameObject).GetComponent<IntegratedShopBannerItem>() );
		}

		// The index is padded to width 3, for example "element_  7", so the alphabetical sort in
		// SetData keeps creation order.
		listItems[listItems.Count - 1].name = string.Format("element_{0,3}", listItems.Count - 1);

		listItems[listItems.Count - 1].SetData(data);
	}
}
