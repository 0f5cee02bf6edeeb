/*
 * Fills one shop suggestion banner from a ShopSuggestionTable row and forwards clicks on it.
 * SetData must run before any click, because OnClickBanner reads the stored row.
 */
using UnityEngine;

public class IntegratedShopBannerItem : MonoBehaviour
{
	[SerializeField]
	private UISprite				BGSprite;	
	[SerializeField]
	private UISprite				mainSprite;
	[SerializeField]
	private UISprite				creatureSprite;

	[SerializeField]
	private UILabel					mainLabel;
	[SerializeField]
	private UILabel					subLabel;
	[SerializeField]
	private UILabel					periodLabel;
	[SerializeField]
	private UILabel					bannerTypeLabel;

	private	ShopSuggestionTable		currentData;

	private void OnEnable()
	{
		UIEventListener.Get( gameObject ).onClick += OnClickBanner;
	}
	
	private void OnDisable()
	{
		UIEventListener.Get( gameObject ).onClick -= OnClickBanner;
	}

	public void SetData( ShopSuggestionTable data )
	{
		currentData = data;

		BGSprite.atlas		= AtlasManager.GetAtlasAsAtalsTableSprite( data.image );
		BGSprite.spriteName = SpriteManager.GetSpriteAsAtlasTableDisplay( data.image );

		// The optional main and creature images are hidden first and shown only when the row holds
		// a valid value. A reused banner therefore keeps no image from an earlier row.
		mainSprite.gameObject.SetActive( false );
		if( Global.IsValidValue( data.image1 ) )
		{
			mainSprite.atlas		= AtlasManager.GetAtlasAsAtalsTableSprite( data.image1 );
			mainSprite.spriteName	= SpriteManager.GetSpriteAsAtlasTableDisplay( data.image1 );

			mainSprite.gameObject.SetActive( true );
		}

		creatureSprite.gameObject.SetActive( false );
		if( Global.IsValidValue( data.image2 ) )
		{
			// image2 is read as a hex creature id and converted to decimal. If no creature data
			// matches, the creature sprite stays hidden.
			CreatureData creatureData = CreatureDataManager.GetData( DataFunc.ConverHexToDec( data.image2 ) );
			if( creatureData != null )
			{
				string spriteName = GameRule.GetCreatureIllustSpriteName( creatureData.creatureIcon, 1 );

				var atlas = AtlasManager.GetAtlasAsCreatureIcon( AtlasType.PlayerIcon, spriteName );

				creatureSprite.atlas = atlas;
				creatureSprite.spriteName = spriteName;
	
				creatureSprite.gameObject.SetActive( true );
			}
		}

		mainLabel.text	 = data.title;
		subLabel.text	 = data.desText;
		// The period and type labels are cleared first, so the row's suggestionItemType decides
		// what they show.
		periodLabel.text = string.Empty;
		bannerTypeLabel.text = string.Empty;
		bannerTypeLabel.gameObject.SetActive( false );

		if( currentData.suggestionItemType == 0 )
		{
			PackagePopUpTable packagePopUpData = PackagePopUpTableManager.GetData( currentData.suggestionItemId );
			// If the package row is missing, the banner keeps its empty period label and hidden
			// type tag.
			if( packagePopUpData == null )
				return;

			periodLabel.text = packagePopUpData.popupTite;
			bannerTypeLabel.text = StringTableManager.GetString( UIText.PackageShopTitle );
			bannerTypeLabel.gameObject.SetActive( true );

		}
		else if( currentData.suggestionItemType == 1 )
		{
			bannerTypeLabel.text = StringTableManager.GetString( UIText.EventShopTitle );
			bannerTypeLabel.gameObject.SetActive( true );
		}
	}
	
	public void OnClickBanner( GameObject go )
	{
		// Rows of type 4 or 6 ignore clicks.
		if( currentData.type == 4 || currentData.type == 6  )
			return;

		ShopSuggestionTableManager.instance.ClickShopSuggestionTable( currentData.suggestionId );
	}
}
