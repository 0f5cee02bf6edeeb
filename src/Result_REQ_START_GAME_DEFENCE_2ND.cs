//==================================================================//
/// Result Packet :: REQ_START_GAME_DEFENCE_2ND
//==================================================================//

/// <summary>
/// Second defense start reuses the Result_START_GAME_2ND fields without adding any.
/// </summary>
public class Result_REQ_START_GAME_DEFENCE_2ND : Result_START_GAME_2ND
{
}
