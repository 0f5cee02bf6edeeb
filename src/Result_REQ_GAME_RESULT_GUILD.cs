//==================================================================//
/// Result Packet :: REQ_GAME_RESULT_GUILD
/// 길드 레이드 결과
//==================================================================//

/// <summary>
/// Guild raid result; ExcuteGuildRaidGameResult reads the same reply as a Result_GAME_RESULT.
/// </summary>
public class Result_REQ_GAME_RESULT_GUILD : Result_GAME_RESULT
{
}
