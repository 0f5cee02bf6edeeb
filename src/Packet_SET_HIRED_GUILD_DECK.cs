/*
 * Packet for SET_HIRED_GUILD_DECK pairing crs_idx with a DayOfWeek, which defaults to Sunday, the
 * enum's zero value.
 */
using System;

public class Packet_SET_HIRED_GUILD_DECK : PacketAuth
{
	public long crs_idx;

	public DayOfWeek day_of_week;

	public Packet_SET_HIRED_GUILD_DECK()
	{
		CMD = "SET_HIRED_GUILD_DECK";
	}
}
