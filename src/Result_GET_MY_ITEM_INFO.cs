//==================================================================//
/// Result Packet :: GET_MY_ITEM_INFO
/// 내 아이템
//==================================================================//
using System.Collections.Generic;

public class Result_GET_MY_ITEM_INFO : ResultPacket
{
    /// <summary>
    /// The lord's items as ItemInfo, the type METAL_PROCCESS and READ_MAIL_ALL also use for their
    /// item lists.
    /// </summary>
    public List<ItemInfo> items;
}
