using UnityEngine;

/// <summary>
/// One page of the capsule shop's banner: a capsule list's (ShopListTable) banner picture, title
/// and description, with its new, hot and sale marks. The shop turns the pages and shows the
/// products of the page's list.
/// </summary>
public class GachaShopBannerItem : MonoBehaviour
{
    [SerializeField]
    private UISprite bannerSprite;

    [SerializeField]
    private UILabel titleLabel;

    [SerializeField]
    private UILabel descLabel;

    [SerializeField]
    private GameObject newObject;

    [SerializeField]
    private GameObject hotObject;

    [SerializeField]
    private GameObject saleObject;

    public void SetData(ShopListTable shopListTable)
    {
        if (shopListTable == null)
        {
            bannerSprite.gameObject.SetActive(false);
            titleLabel.text = string.Empty;
            descLabel.text = string.Empty;
            newObject.SetActive(false);
            hotObject.SetActive(false);
            saleObject.SetActive(false);
            return;
        }

        bannerSprite.atlas = AtlasManager.GetAtlasAsAtalsTableSprite(shopListTable.icon, string.Empty);
        bannerSprite.spriteName = SpriteManager.GetSpriteAsAtlasTableDisplay(shopListTable.icon, string.Empty);
        bannerSprite.gameObject.SetActive(Global.IsValidValue(shopListTable.icon));

        titleLabel.text = shopListTable.title;
        descLabel.text = shopListTable.desText;

        // A mark shows when its table value is valid; sale gives way to hot, so the two never show
        // together.
        newObject.SetActive(Global.IsValidValue(shopListTable.tagNew));
        hotObject.SetActive(Global.IsValidValue(shopListTable.tagHot));
        saleObject.SetActive(Global.IsValidValue(shopListTable.tagSale) && Global.IsInvalidValue(shopListTable.tagHot));
    }
}
