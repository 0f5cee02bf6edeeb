//==================================================================//
/// Result Packet :: GET_BINGO_PRINT
/// 빙고 카드 조각 사용
//==================================================================//
using System.Collections.Generic;

public class Result_GET_BINGO_PRINT : ResultPacket
{
    /// <summary>
    /// Result of using a card piece; add_print_list holds the ints added by this use.
    /// </summary>
    public BingoSpecialPrint special_print;
    public int light;
    public List<int> add_print_list;
    public int bingo;   //추가한 빙고 수
}
