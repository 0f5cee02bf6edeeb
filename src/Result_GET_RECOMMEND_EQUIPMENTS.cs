//==================================================================//
/// Result Packet :: GET_RECOMMEND_EQUIPMENTS
//==================================================================//
using System.Collections.Generic;

/// <summary>
/// Set group ids (EquipTable.setgroupid) of the equipment sets recommended now.
/// </summary>
public class Result_GET_RECOMMEND_EQUIPMENTS : ResultPacket
{
    public List<int> set_group_list;
}
