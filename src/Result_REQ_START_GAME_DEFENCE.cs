//==================================================================//
/// Result Packet :: REQ_START_GAME_DEFENCE
//==================================================================//

/// <summary>
/// Defense start reuses the Result_START_GAME fields without adding any.
/// </summary>
public class Result_REQ_START_GAME_DEFENCE : Result_START_GAME
{
}
