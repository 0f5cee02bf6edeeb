//==================================================================//
/// Result Packet :: GET_MY_EXPEDITION_INFO
/// 내 파견
//==================================================================//
using System.Collections.Generic;

public class Result_GET_MY_EXPEDITION_INFO : ResultPacket
{
    /// <summary>
    /// Expedition groups, each an ExpeditionGroupInfo; the expedition mercenary's index comes in
    /// GET_MY_INFO instead.
    /// </summary>
    public List<ExpeditionGroupInfo> expeditions;
}
