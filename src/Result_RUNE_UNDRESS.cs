//==================================================================//
/// Result Packet :: RUNE_UNDRESS
/// 룬 해제
//==================================================================//

/// <summary>
/// Applied through ProcessSetRune, so it carries the Result_RUNE_MOUNT fields.
/// </summary>
public class Result_RUNE_UNDRESS : Result_RUNE_MOUNT
{
}
