/// <summary>
/// Menu a shop recommendation leads to (the open popup table's place); None leads nowhere.
/// </summary>
public enum ShopRecommendMoveMenu
{
    None,
    ExpeditionLevel,
    FriendAddShop,
}
