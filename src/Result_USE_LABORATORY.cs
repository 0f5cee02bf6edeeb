//==================================================================//
/// Result Packet :: USE_LABORATORY
//==================================================================//

/// <summary>
/// A laboratory tool used: the lord after it, the items it spent and what it gave (the
/// Result_SHOP_BUY fields).
/// </summary>
public class Result_USE_LABORATORY : Result_SHOP_BUY
{
}
