//==================================================================//
/// Result Packet :: RUNE_SWAP
/// 룬 교환
//==================================================================//

/// <summary>
/// Applied through ProcessSetRune, so it carries the Result_RUNE_MOUNT fields.
/// </summary>
public class Result_RUNE_SWAP : Result_RUNE_MOUNT
{
}
