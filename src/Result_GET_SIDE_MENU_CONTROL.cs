//==================================================================//
/// Result Packet :: GET_SIDE_MENU_CONTROL
//==================================================================//
using System.Collections.Generic;

/// <summary>
/// The lobby's side menu entries the server runs.
/// </summary>
public class Result_GET_SIDE_MENU_CONTROL : ResultPacket
{
    public List<SideMenuControl> side_menu_list;
}
