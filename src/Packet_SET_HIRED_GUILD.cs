/// <summary>
/// Packet for SET_HIRED_GUILD wrapping one GuildRaidHiredSoldierInfo object, null until assigned.
/// </summary>
public class Packet_SET_HIRED_GUILD : PacketAuth
{
	public GuildRaidHiredSoldierInfo guild_hired_soldier_info;

	public Packet_SET_HIRED_GUILD()
	{
		CMD = "SET_HIRED_GUILD";
	}
}
