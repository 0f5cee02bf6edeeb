//==================================================================//
/// Result Packet :: SOULGEAR_MAKE
/// 소울기어 제작
//==================================================================//
using System.Collections.Generic;

/// <summary>
/// Carries the made soul gear and item_list, named as in Result_SOULGEAR_ENCHANT rather than items.
/// </summary>
public class Result_SOULGEAR_MAKE : ResultPacket
{
    public SoulGearInfo soulgear;
    public List<ItemInfo> item_list;
}
