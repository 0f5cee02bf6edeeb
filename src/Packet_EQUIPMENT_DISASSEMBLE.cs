/*
 * Packet for EQUIPMENT_DISASSEMBLE carrying equip_list, a List<long> left null until assigned.
 */
using System.Collections.Generic;

public class Packet_EQUIPMENT_DISASSEMBLE : PacketAuth
{
	public List<long> equip_list;

	public Packet_EQUIPMENT_DISASSEMBLE()
	{
		CMD = "EQUIPMENT_DISASSEMBLE";
	}
}
