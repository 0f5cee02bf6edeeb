//==================================================================//
/// Result Packet :: GET_BINGO_VIEW
/// 빙고 정보 조회
//==================================================================//
using System.Collections.Generic;

/// <summary>
/// No field has an initializer, so the lists and special_print are null and the ints zero until
/// something assigns them.
/// </summary>
public class Result_GET_BINGO_VIEW : ResultPacket
{
    public int event_id;
    public int bingo;
    public List<BingoCardInfo> bingo_card;
    public List<int> bingo_reward;
    public BingoSpecialPrint special_print;
}
