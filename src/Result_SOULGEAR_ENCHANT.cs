//==================================================================//
/// Result Packet :: SOULGEAR_ENCHANT
/// 소울기어 진화
//==================================================================//
using System.Collections.Generic;

public class Result_SOULGEAR_ENCHANT : ResultPacket
{
    public LordInfo lord_info;
    public List<ItemInfo> item_list;
    public bool is_win;
    /// <summary>
    /// The evolved soul gear; read only on success.
    /// </summary>
    public SoulGearInfo soulgear;
}
