//==================================================================//
/// Result Packet :: GET_INFINITY_LIST
/// 지하감옥 목록
//==================================================================//
using System.Collections.Generic;

public class Result_GET_INFINITY_LIST : ResultPacket
{
    /// <summary>
    /// Dungeon month as yymm (2405 is May 2024).
    /// </summary>
    public int yymm;
    /// <summary>
    /// False when the client's list (system_infinity_update_idx) is current; system_infinity_data
    /// is then not sent.
    /// </summary>
    public bool is_update;
    public int system_infinity_update_idx;
    public List<InfinityStage> system_infinity_stage;
    /// <summary>
    /// One entry per local dungeon row, in the same order.
    /// </summary>
    public List<InfinityData> system_infinity_data;
}
