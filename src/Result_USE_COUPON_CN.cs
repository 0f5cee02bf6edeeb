//==================================================================//
/// Result Packet :: USE_COUPON_CN
//==================================================================//
using System.Collections.Generic;

/// <summary>
/// A coupon redeemed: the lord after it and what it gave (the Result_SHOP_BUY goods), and the
/// rewards sent by mail.
/// </summary>
public class Result_USE_COUPON_CN : Result_SHOP_BUY
{
    public List<RewardObject> game_reward;
}
