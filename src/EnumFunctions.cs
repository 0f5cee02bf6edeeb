using System;

/// <summary>
/// Conversions between the game's enums: what the server or a table names as a resource, as the
/// reward kind the icons and names are made from.
/// </summary>
public class EnumFunctions
{
    public static EnumFunctions instance = new EnumFunctions();

    /// <summary>
    /// The reward kind of a server resource; a resource with no reward kind of its own (a costume,
    /// a soul gear, a shop, nightmare stamina …) gives None.
    /// </summary>
    public RewardType GetRewardType(ServerResourceType resourceType)
    {
        switch (resourceType)
        {
            case ServerResourceType.Cash:               return RewardType.RedRuby;
            case ServerResourceType.Cash_jewelry:       return RewardType.RealCash;
            case ServerResourceType.Gold:               return RewardType.Gold;
            case ServerResourceType.FriendShipPoint:    return RewardType.FriendshipPoint;
            case ServerResourceType.Manastone:          return RewardType.ManaStone;
            case ServerResourceType.Coin:               return RewardType.Coin;
            case ServerResourceType.Stamina:            return RewardType.Stamina;
            case ServerResourceType.EventCoin:          return RewardType.CoinEvent;
            case ServerResourceType.Equipment:          return RewardType.Equipment;
            case ServerResourceType.Rune:               return RewardType.Rune;
            case ServerResourceType.Monster:            return RewardType.Monster;
            case ServerResourceType.Item:               return RewardType.Item;
            case ServerResourceType.Gene:               return RewardType.Gene;
            case ServerResourceType.Gacha:
            case ServerResourceType.GachaSet:
            case ServerResourceType.GuildGacha:
            case ServerResourceType.GachaRune:
            case ServerResourceType.TicketGacha:        return RewardType.Gacha;
            default:                                    return RewardType.None;
        }
    }

    /// <summary>
    /// What a shop product gives, from the shop table's itemCategory. None (0) is a product that
    /// gives a currency of its shop category (the callers then look at ShopCategory); Potion (1) is
    /// an item. Every other itemCategory is the number of the ServerResourceType the product gives
    /// (10 Equipment, 12 Monster, 14 Item, 17 Gacha, 23 Select_Equip …); a number no resource has
    /// gives None.
    /// </summary>
    public ServerResourceType GetServerResourceType(ShopItemCategory itemCategory)
    {
        switch (itemCategory)
        {
            case ShopItemCategory.None:
                return ServerResourceType.None;
            case ShopItemCategory.Potion:
                return ServerResourceType.Item;
        }

        ServerResourceType resourceType = (ServerResourceType)(int)itemCategory;
        return Enum.IsDefined(typeof(ServerResourceType), resourceType) ? resourceType : ServerResourceType.None;
    }
}
