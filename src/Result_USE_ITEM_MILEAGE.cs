//==================================================================//
/// Result Packet :: USE_ITEM_MILEAGE
//==================================================================//
using System.Collections.Generic;

/// <summary>
/// A capsule mileage reward taken: the lord after it, what it gave and the mileage left (the
/// Result_SHOP_BUY goods), and the rewards sent by mail.
/// </summary>
public class Result_USE_ITEM_MILEAGE : Result_SHOP_BUY
{
    public List<RewardObject> game_reward;
}
