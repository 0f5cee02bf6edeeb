//==================================================================//
/// Result Packet :: GET_EQUIP_BOOK
//==================================================================//
using System.Collections.Generic;

/// <summary>
/// The dictionary entries the client lacked (none when what it holds is complete).
/// </summary>
public class Result_GET_EQUIP_BOOK : ResultPacket
{
    public List<EquipBook> equip_books;
}
