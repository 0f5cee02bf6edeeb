//==================================================================//
/// Result Packet :: GET_BUY_CASH_AND_CN
/// 월정액 구매 확인
//==================================================================//

/// <summary>
/// Applied through the shop purchase path (OnUpdateShopBuy), so it carries the Result_SHOP_BUY
/// fields.
/// </summary>
public class Result_GET_BUY_CASH_AND_CN : Result_SHOP_BUY
{
    /// <summary>
    /// Hex shop code of the purchase being applied.
    /// </summary>
    public string shop_code;
}
