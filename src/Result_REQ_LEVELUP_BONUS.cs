//==================================================================//
/// Result Packet :: REQ_LEVELUP_BONUS
//==================================================================//
using System.Collections.Generic;

/// <summary>
/// The reward of a level-up package: the lord after it and what it gave (the Result_SHOP_BUY
/// goods); shop_code is the package's hex shop code and levelup_bonus every level-up package
/// reward received, as the login reply lists them.
/// </summary>
public class Result_REQ_LEVELUP_BONUS : Result_SHOP_BUY
{
    public string shop_code;
    public List<int> levelup_bonus;
}
