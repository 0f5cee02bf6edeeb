//==================================================================//
/// Result Packet :: REQ_PRACTICE_START_GUILD
/// 길드 레이드 연습 시작
//==================================================================//

/// <summary>
/// Practice raid start; the dungeon key it may carry is not kept (practice runs leave it 0).
/// </summary>
public class Result_REQ_PRACTICE_START_GUILD : Result_REQ_START_GAME_GUILD
{
}
