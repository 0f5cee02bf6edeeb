//==================================================================//
/// Result Packet :: START_GAME
/// 던전 시작 1차 (던전 키, 추천 용병)
//==================================================================//
using System.Collections.Generic;

public class Result_START_GAME : ResultPacket
{
    /// <summary>
    /// Key for this run, sent back in the second start request and the result.
    /// </summary>
    public int dungeon_key;
    /// <summary>
    /// When true the client records and sends replay data with the result.
    /// </summary>
    public bool replay;
    /// 추천 용병 리스트
    public List<LordFriend> recommend_list;
}
