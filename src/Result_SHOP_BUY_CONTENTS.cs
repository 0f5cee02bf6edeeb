//==================================================================//
/// Result Packet :: SHOP_BUY_CONTENTS
//==================================================================//

/// <summary>
/// A contents (event coin) shop purchase, applied through the shop purchase path.
/// </summary>
public class Result_SHOP_BUY_CONTENTS : Result_SHOP_BUY
{
}
