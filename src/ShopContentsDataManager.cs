/// <summary>
/// The contents shop table (Tables/ShopContentsDataManager.json): products of the coin shops inside
/// game contents.
/// </summary>
public class ShopContentsDataManager
{
    public static ShopContentsDataManager instance = new ShopContentsDataManager();

    public ShopContentsData[] data;

    public ShopContentsDataManager()
    {
        data = GameTable.Load<ShopContentsData>("ShopContentsDataManager");
    }
}
