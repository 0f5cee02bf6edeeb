/*
 * Packet for SHOP_SELL with sell_sutff_type and a List<long> stuff_array; mon_level_type defaults
 * to -1.
 */
using System.Collections.Generic;

public class Packet_SHOP_SELL : PacketAuth
{
	public string sell_sutff_type;

	public List<long> stuff_array;

	public short mon_level_type = -1;

	public Packet_SHOP_SELL()
	{
		CMD = "SHOP_SELL";
	}
}
