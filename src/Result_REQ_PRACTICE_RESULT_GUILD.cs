//==================================================================//
/// Result Packet :: REQ_PRACTICE_RESULT_GUILD
/// 길드 레이드 연습 결과
//==================================================================//

/// <summary>
/// Practice raid result, read the same way as the real raid result.
/// </summary>
public class Result_REQ_PRACTICE_RESULT_GUILD : Result_REQ_GAME_RESULT_GUILD
{
}
