//==================================================================//
/// Result Packet :: USE_ITEM
//==================================================================//

/// <summary>
/// An item used: the lord after it, the used item's stack left (use_item; item_count 0 when none is
/// left) and what it gave (the Result_SHOP_BUY goods).
/// </summary>
public class Result_USE_ITEM : Result_SHOP_BUY
{
    public ItemInfo use_item;
}
